/*
 * Plays or rewinds a named clip on each object in targets, using five parallel arrays indexed
 * together for the clip name, wrap mode, forward speed and backward speed. Each shorter array must
 * still cover every index of targets, or the loop throws partway through.
 */
using System;
using UnityEngine;

[Serializable]
public class UIAnimationEventController21 : MonoBehaviour
{
    public GameObject[] targets;
    public string[] stringNames;
    public WrapMode[] wrapMode;
    public float[] PlaySpeed;
    public float[] PlayBackSpeed;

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
                    // Unlike justPlay, this branch sets the wrap mode on the Animation component
                    // and leaves each state's time and speed as they were.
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
            float playSpeed = PlaySpeed[i];
            // Time 0 with a per-entry speed starts from the first frame; a PlaySpeed of 2 plays a
            // 1-second clip in 0.5 seconds.
            smallerTarget.animation[name].time = 0;
            smallerTarget.animation[name].speed = playSpeed;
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
            float playBackSpeed = PlayBackSpeed[i];
            // Playback starts from the last frame, so PlayBackSpeed needs a negative value to run
            // the clip backwards; -1 rewinds a 2-second clip in 2 seconds.
            smallerTarget.animation[name].time = smallerTarget.animation[name].clip.length;
            smallerTarget.animation[name].speed = playBackSpeed;
            smallerTarget.animation[name].wrapMode = aWrapMode;
            smallerTarget.animation.Play(name);
        }
    }
}
