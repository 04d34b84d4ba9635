/*
 * Sends named messages to groups of controller objects, pairing each object with the method name
 * at the same index. Calls can target one entry of the open group, every open entry, or every
 * close entry.
 */
using System;
using UnityEngine;

[Serializable]
public class UIAnimationEventController4 : MonoBehaviour
{
    public GameObject[] targetsControllerOpen;
    public string[] stringNamesOpen;
    public GameObject[] targetsControllerClose;
    public string[] stringNamesClose;

    public virtual void PlayAnimationEventController(int theValue)
    {
        // theValue must be a valid index into both open arrays.
        GameObject smallerTargetOpen = targetsControllerOpen[theValue];
        smallerTargetOpen.SendMessage(stringNamesOpen[theValue]);
    }

    public virtual void ControllerPlayOpen()
    {
        for (int i = 0; i < targetsControllerOpen.Length; i++)
        {
            GameObject smallerTargetOpen = targetsControllerOpen[i];
            smallerTargetOpen.SendMessage(stringNamesOpen[i]);
        }
    }

    public virtual void ControllerPlayClose()
    {
        for (int i = 0; i < targetsControllerClose.Length; i++)
        {
            GameObject smallerTargetClose = targetsControllerClose[i];
            smallerTargetClose.SendMessage(stringNamesClose[i]);
        }
    }
}
