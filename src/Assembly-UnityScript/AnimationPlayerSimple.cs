using System;
using UnityEngine;

[Serializable]
public class AnimationPlayerSimple : MonoBehaviour
{
    public GameObject[] targets;
    public string[] stringNames;

    public virtual void UIAnimationEventController1(string theValue)
    {
        switch (theValue)
        {
            case "gotoAndPlay":
                for (int i = 0; i < targets.Length; i++)
                {
                    GameObject smallerTarget = targets[i];
                    string name = stringNames[i];
                    smallerTarget.animation.Play(name);
                }
                break;
            // Any other value, including null, plays nothing and only logs this message.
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
            smallerTarget.animation.Play(name);
        }
    }
}
