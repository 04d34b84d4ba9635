/*
 * Plays the sprite animation on each BeHit message, using the animator cached in Start.
 */
using UnityEngine;

public class RockAnimation : MonoBehaviour
{
	private tk2dSpriteAnimator anim;
	
	void Start ()
	{
		anim = GetComponent<tk2dSpriteAnimator>();
	}
	
	void BeHit ()
	{
		anim.Play();
	}
}
