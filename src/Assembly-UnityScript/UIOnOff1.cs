/*
 * Sets the active flag of objects in two groups, taking each object's value from the boolean array
 * entry at the same index. The open and close groups are configured and switched separately.
 */
using System;
using UnityEngine;

[Serializable]
public class UIOnOff1 : MonoBehaviour
{
    public GameObject[] targetsOpen;
    public bool[] targetBooleanOpen;
    public GameObject[] targetsClose;
    public bool[] targetBooleanClose;

    public virtual void UIOnOffTargetOpen()
    {
        for (int i = 0; i < targetsOpen.Length; i++)
        {
            GameObject smallerTargetOpen = targetsOpen[i];
            // A false entry deactivates the object rather than skipping it.
            smallerTargetOpen.active = targetBooleanOpen[i];
        }
    }

    public virtual void UIOnOffTargetClose()
    {
        for (int i = 0; i < targetsClose.Length; i++)
        {
            GameObject smallerTargetClose = targetsClose[i];
            smallerTargetClose.active = targetBooleanClose[i];
        }
    }
}
