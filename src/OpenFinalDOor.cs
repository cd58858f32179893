/*
 * OpenDoor raises DoorLocked or DoorOpend depending on IsLocked, which UnclockDoor clears so the
 * next call opens the door.
 */
using UnityEngine;
using UnityEngine.Events;

public class OpenFinalDOor : MonoBehaviour
{
    public bool IsLocked = false;

    public UnityEvent DoorLocked;
    public UnityEvent DoorOpend;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    public void OpenDoor()
    {
        if (IsLocked)
        {
            DoorLocked.Invoke();
        }
        else
        {
            DoorOpend.Invoke();
        }
    }

    public void UnclockDoor()
    {
        IsLocked = false;
    }
}
