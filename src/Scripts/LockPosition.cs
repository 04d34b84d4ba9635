/*
 * Pins an object in the editor: while locked, each gizmo draw snaps it back to where it stood when
 * locking began.
 */
using UnityEngine;

public class LockPosition : MonoBehaviour
{
    public bool locked = false;
    bool reallyLocked = false;
    Vector3 lockPos;

    void Start()
    {
        // The component removes itself as soon as play starts.
        Destroy(this);
    }

    void OnDrawGizmos()
    {
        if (locked)
        {
            if (!reallyLocked)
            {
                reallyLocked = true;
                lockPos = transform.position;
            }
            else
            {
                transform.position = lockPos;
            }
        }
        else
        {
            reallyLocked = false;
        }
    }
}
