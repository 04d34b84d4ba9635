/*
 * Holds the exit-hole transforms that WormHoleCollider teleports objects to. It exposes itself
 * through a static instance.
 */
using UnityEngine;

public class WormHolePos : MonoBehaviour
{
    private Transform keepOutWormHolePos;
    private Transform outWormHolePos;

    public Transform[] outHolePos;
    public static WormHolePos instance;


    void Awake()
    {
        // Each Awake overwrites the static, so with several instances the last one to wake wins.
        instance = this;
    }

    /// <summary>
    /// Fills slots 0–5 from children named OutHole1–OutHole6. Other children are skipped, and a
    /// missing name leaves its slot unchanged. The array must have at least six slots.
    /// </summary>
    public void WormHoleNumer()
    {
        
              
        foreach (Transform child in transform)
        {
            if (child.name == "OutHole1")
            {
                outHolePos[0] = child;
            }

            if (child.name == "OutHole2")
            {
                outHolePos[1] = child;
            }

            if (child.name == "OutHole3")
            {
                outHolePos[2] = child;
            }

            if (child.name == "OutHole4")
            {
                outHolePos[3] = child;
            }

            if (child.name == "OutHole5")
            {
                outHolePos[4] = child;
            }

            if (child.name == "OutHole6")
            {
                outHolePos[5] = child;
            }
        }
    }

   
}
