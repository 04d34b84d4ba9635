/*
 * Plays Collided when MoveBox broadcasts it, and returns to StandBy whenever any clip completes,
 * through the callback set in Start.
 */
using UnityEngine;
using System.Collections;

public class MoveBox_Sprite : MonoBehaviour {
	tk2dSpriteAnimator tk2dAnimator;
	
	void Start() {
		tk2dAnimator=GetComponent<tk2dSpriteAnimator>();
		tk2dAnimator.AnimationCompleted = AnimationCompleteDelegate;
	}
	
	public void Standby() {
		tk2dAnimator.Play("StandBy");
	}
	
	public IEnumerator Collided() {
		tk2dAnimator.Play("Collided");
		yield return null;
	}
	
	void AnimationCompleteDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animClip) {
		tk2dAnimator.Play("StandBy");
	}
}
