/*
 * Plays a named animation on each object in targets, using the clip name at the same index in
 * stringNames. The string entry point plays them all only for "gotoAndPlay", and justPlay plays
 * them unconditionally after switching each Animation component back on.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationPlayer : MonoBehaviour
{
    public GameObject[] targets;
    public string[] stringNames;

    public virtual void UIAnimationEventController(string theValue)
    {
        switch (theValue)
        {
            case "gotoAndPlay":
                // stringNames needs at least as many entries as targets, or indexing it throws
                // partway through the loop.
                for (int i = 0; i < targets.Length; i++)
                {
                    GameObject smallerTarget = targets[i];
                    string name = stringNames[i];
                    smallerTarget.animation.Play(name);
                }
                break;
            default:
                print("AnimationEvent's name is null");
                break;
        }
    }

    public virtual void justPlay()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            GameObject smallerTarget = targets[i];
            string name = stringNames[i];
            smallerTarget.animation.enabled = true;
            smallerTarget.animation.Play(name);
        }
    }
}
