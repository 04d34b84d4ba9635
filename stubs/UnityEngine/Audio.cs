// Stand-in for UnityEngine's AudioSource and AudioClip: nothing is heard; what plays is recorded.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public static readonly List<string> played = new List<string>();
		public bool mute;

		static AudioSource()
		{
			Engine.resetting += played.Clear;
		}

		public void PlayOneShot(AudioClip clip)
		{
			played.Add(mute ? clip.name + " (muted)" : clip.name);
		}
	}
}
