// Stand-in for 2D Toolkit's tk2dSpriteAnimator, tk2dSpriteAnimation and tk2dSpriteAnimationClip: plays the clips of a library in game time.
using System;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once,
	}

	public string name;
	public int frameCount = 1;
	public float fps = 30f;
	public WrapMode wrapMode;
}

public class tk2dSpriteAnimation
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library = new tk2dSpriteAnimation();
	public int DefaultClipId;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	tk2dSpriteAnimationClip current;
	float clipTime;
	bool playing;

	public tk2dSpriteAnimationClip DefaultClip
	{
		get { return GetClipById(DefaultClipId); }
	}

	public tk2dSpriteAnimationClip GetClipById(int id)
	{
		return id >= 0 && id < Library.clips.Length ? Library.clips[id] : null;
	}

	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < Library.clips.Length; i++)
		{
			if (Library.clips[i].name == name)
			{
				return i;
			}
		}
		return -1;
	}

	public bool IsPlaying(string name)
	{
		return playing && current.name == name;
	}

	public void Play()
	{
		Play(current != null ? current : DefaultClip);
	}

	public void Play(string name)
	{
		Play(GetClipById(GetClipIdByName(name)));
	}

	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null)
		{
			return;
		}
		current = clip;
		clipTime = 0f;
		playing = true;
	}

	/// <summary>
	/// This only advances clip time and signals the end of Once clips. Unlike 2D Toolkit, it never
	/// applies a frame to a sprite.
	/// </summary>
	void Update()
	{
		if (!playing)
		{
			return;
		}
		clipTime += Time.deltaTime;
		if (current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && clipTime * current.fps >= current.frameCount)
		{
			playing = false;
			if (AnimationCompleted != null)
			{
				AnimationCompleted(this, current);
			}
		}
	}
}
