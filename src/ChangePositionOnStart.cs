/*
 * Places the object at one of the Positions transforms, chosen at random, on Start, and moves it
 * to a different random one each time ChangePosOnButtonPress is called.
 */
using UnityEngine;

public class ChangePositionOnStart : MonoBehaviour
{
    public Transform[] Positions;
    public int posNum;
    private int lastPosNum;

    // Start is called before the first frame update
    void Start()
    {
        // With ints, Random.Range excludes the upper bound and gives 0 to Length - 1, so Positions
        // needs at least one entry.
        posNum = Random.Range(0, Positions.Length);

        transform.position = Positions[posNum].position;
        transform.rotation = Positions[posNum].rotation;
        lastPosNum = posNum;

    }

    public void ChangePosOnButtonPress()
    {
        posNum = Random.Range(0, Positions.Length);

        // Re-rolls until the index differs from the last one; with only one position the loop is
        // skipped and that position is reused.
        while (Positions.Length > 1)
        {
            if (posNum != lastPosNum)
            {
                break;
            }
            posNum = Random.Range(0, Positions.Length);
        }

        transform.position = Positions[posNum].position;
        transform.rotation = Positions[posNum].rotation;
        lastPosNum = posNum;
    }
}
