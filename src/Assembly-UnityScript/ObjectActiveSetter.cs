/*
 * Sets one object's active flag from a string; only "true" or "false" change it, and any other
 * value leaves it untouched.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectActiveSetter : MonoBehaviour
{
    public GameObject targets;

    public virtual void UIOnOff(string theValue)
    {
        if (theValue == "true")
        {
            targets.active = true;
        }

        if (theValue == "false")
        {
            targets.active = false;
        }
    }
}
