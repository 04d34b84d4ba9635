/*
 * Plays or rewinds a named clip on each object in targets, reading the clip name and wrap mode
 * from stringNames and wrapMode at the same index. justPlay and justPlayBack reset time and speed
 * on every call, so either can follow the other and still start from a known frame.
 */
using System;
using UnityEngine;

[Serializable]
public class UIAnimationEventController2 : MonoBehaviour
{
    public GameObject[] targets;
    public string[] stringNames;
    public WrapMode[] wrapMode;

    public virtual void UIAnimationEventController(string theValue)
    {
        switch (theValue)
        {
            case "gotoAndPlay":
                for (int i = 0; i < targets.Length; i++)
                {
                    GameObject smallerTarget = targets[i];
                    string name = stringNames[i];
                    WrapMode aWrapMode = wrapMode[i];
                    // The wrap mode is set on the whole Animation component here, whereas the
                    // other two methods set it on the named state.
                    smallerTarget.animation.wrapMode = aWrapMode;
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
            WrapMode aWrapMode = wrapMode[i];
            // Resetting time to 0 and speed to 1 clears a reversed speed left by justPlayBack, so
            // playback runs forward from the first frame.
            smallerTarget.animation[name].time = 0;
            smallerTarget.animation[name].speed = 1;
            smallerTarget.animation[name].wrapMode = aWrapMode;
            smallerTarget.animation.Play(name);
        }
    }

    public virtual void justPlayBack()
    {
        for (int i = 0; i < targets.Length; i++)
        {
            GameObject smallerTarget = targets[i];
            string name = stringNames[i];
            WrapMode aWrapMode = wrapMode[i];
            // Starting at the clip's end with speed -2 plays it backwards at double speed; a
            // 1.5-second clip reaches its start after 0.75 seconds.
            smallerTarget.animation[name].time = smallerTarget.animation[name].clip.length;
            smallerTarget.animation[name].speed = -2;
            smallerTarget.animation[name].wrapMode = aWrapMode;
            smallerTarget.animation.Play(name);
        }
    }
}
