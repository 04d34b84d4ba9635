/*
 * Plays the tk2d clip named pipes_ followed by the index that Pipe broadcasts.
 */
using UnityEngine;

public class PipeAnimation : MonoBehaviour {
	tk2dSpriteAnimator animated;
	string animName = "pipes_";
	
	void Start() {
		animated = GetComponent<tk2dSpriteAnimator>();
	}
	
	void Play(int index) {
		animated.Play(animName+index);
	}
}
