// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and WrapMode: named clips whose time advances with the frames.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal Animation owner;
		internal string stateName;
		internal AnimationClip stateClip;
		public float time;
		public float speed = 1f;
		public WrapMode wrapMode;
		public bool enabled;

		public AnimationClip clip { get { return stateClip; } }
		public float length { get { return stateClip.length; } }

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		List<AnimationState> states = new List<AnimationState>();
		WrapMode mode;

		List<AnimationState> States
		{
			get
			{
				if (states.Count > 0 && states[0].owner != this)
				{
					List<AnimationState> copies = new List<AnimationState>();
					foreach (AnimationState s in states)
					{
						AnimationState c = s.Copy();
						c.owner = this;
						copies.Add(c);
					}
					states = copies;
				}
				return states;
			}
		}

		public WrapMode wrapMode
		{
			get { return mode; }
			set
			{
				mode = value;
				foreach (AnimationState s in States)
				{
					s.wrapMode = value;
				}
			}
		}

		public AnimationState this[string name]
		{
			get { return States.Find(delegate(AnimationState s) { return s.stateName == name; }); }
		}

		public bool isPlaying
		{
			get { return States.Exists(delegate(AnimationState s) { return s.enabled; }); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null)
			{
				s = new AnimationState();
				s.owner = this;
				s.stateName = newName;
				States.Add(s);
			}
			s.stateClip = clip;
			s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : mode;
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			if (this[clip.name] == null)
			{
				AddClip(clip, clip.name);
			}
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			if (target == null)
			{
				return false;
			}
			foreach (AnimationState s in States)
			{
				if (s != target && s.enabled)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			target.enabled = true;
			return true;
		}

		/// <summary>
		/// Switches at once, exactly as Play does, whereas Unity fades the weights over a default
		/// 0.3 seconds.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		internal override void EngineTick()
		{
			foreach (AnimationState s in States)
			{
				if (!s.enabled)
				{
					continue;
				}
				float length = s.length;
				s.time += Time.deltaTime * s.speed;
				// PingPong wraps around like Loop here, whereas Unity runs the clip forward then
				// backward.
				if (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong)
				{
					s.time = length > 0f ? (s.time % length + length) % length : 0f;
				}
				else if (s.wrapMode == WrapMode.ClampForever)
				{
					s.time = Mathf.Clamp(s.time, 0f, length);
				}
				else if (s.speed >= 0f ? s.time >= length : s.time <= 0f)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}
	}
}
