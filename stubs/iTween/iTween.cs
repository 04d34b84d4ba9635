// Stand-in for the iTween library: the game starts no tweens, so pausing and resuming them has nothing to act on.
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Empty here; iTween pauses every running tween.
	/// </summary>
	public static void Pause()
	{
	}

	public static void Resume()
	{
	}
}
