using UnityEngine;
using System.Collections;

public class MoveBox_Sprite : MonoBehaviour {
	tk2dSpriteAnimator tkadAnimator;
	
	void Start() {
		tkadAnimator=GetComponent<tk2dSpriteAnimator>();
		tkadAnimator.AnimationCompleted = AnimationCompleteDelegate;
	}
	
	public void Standby() {
		tkadAnimator.Play("StandBy");
	}
	
	public IEnumerator Collided() {
		tkadAnimator.Play("Collided");
		yield return null;
	}
	
	void AnimationCompleteDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip animClip) {
		tkadAnimator.Play("StandBy");
	}
}
