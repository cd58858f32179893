/*
 * Responds when a Player-tagged collider enters this trigger. While the player's vShooterManager
 * has no rWeapon, the first, second and third entries fire trigger1, trigger2 and trigger3 in
 * turn. Later entries, and any entry with rWeapon set, change this object's v_AIController
 * detection distances and its first child's sphere radius instead.
 */
using Invector;
using UnityEngine;
using UnityEngine.Events;

public class CheckForPlayerGun : MonoBehaviour
{
    public UnityEvent trigger1;
    public UnityEvent trigger2;
    public UnityEvent trigger3;

    /// <summary>
    /// Counts only entries made without rWeapon and is never reset, so each of the three events
    /// fires at most once per component.
    /// </summary>
    private int count;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void offthis()
    {
        // Removes only this component; the game object and its AI stay in place.
        Destroy(this);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (other.gameObject.GetComponent<vShooterManager>().rWeapon == null)
            {
                count += 1;
                switch (count)
                {
                    case 1:
                        trigger1.Invoke();
                        break;
                    case 2:
                        trigger2.Invoke();
                        break;
                    case 3:
                        trigger3.Invoke();
                        break;
                    default:
                        // On the fourth and later unarmed entries, max detection becomes 5, min
                        // becomes 2 and the child sphere radius becomes 5. This needs a
                        // v_AIController on this object and a SphereCollider on child 0.
                        gameObject.GetComponent<v_AIController>().maxDetectDistance = 5;
                        gameObject.GetComponent<v_AIController>().minDetectDistance = 2;
                        gameObject.transform.GetChild(0).GetComponent<SphereCollider>().radius = 5;
                        break;
                }
            }
            else
            {
                gameObject.GetComponent<v_AIController>().maxDetectDistance = 5;
                gameObject.GetComponent<v_AIController>().minDetectDistance = 2;
                gameObject.transform.GetChild(0).GetComponent<SphereCollider>().radius = 5;
            }
        }
    }
}
