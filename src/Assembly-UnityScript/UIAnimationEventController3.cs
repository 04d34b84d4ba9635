/*
 * For the entry at index theValue, plays that animation on one object and sends a named message to
 * a paired controller object.
 */
using System;
using UnityEngine;

[Serializable]
public class UIAnimationEventController3 : MonoBehaviour
{
    public GameObject[] targets;
    public string[] stringNames1;
    public GameObject[] targetsController;
    public string[] stringNames2;

    public virtual void PlayAnimationEventController(int theValue)
    {
        GameObject smallerTarget = targets[theValue];
        string name = stringNames1[theValue];
        smallerTarget.animation.Play(name);
        GameObject smallerTargetController = targetsController[theValue];
        // SendMessage calls the method named in stringNames2 on the controller's scripts.
        smallerTargetController.SendMessage(stringNames2[theValue]);
    }
}
