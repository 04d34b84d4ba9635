/*
 * Switches the ball's sprite clips by id. Start plays the default clip unless a clip was already
 * chosen. Action plays the clip after the original one and moves to clip 2 when it ends. Stay
 * returns to the default, and the fish methods pick named clips.
 */
using UnityEngine;

public class BallAnimation : MonoBehaviour {
	
	tk2dSpriteAnimator animated;
	int clipId = 0;
	int oriClipId;
	
	void Start()
	{
		if(animated == null)
		{
			animated = GetComponent<tk2dSpriteAnimator>();
		}
		// clipId stays 0 only if no fish method ran first; Starfish can run before Start, which is
		// why it fetches the animator itself.
		if(clipId == 0){
			clipId = animated.DefaultClipId;
			oriClipId = clipId;
		}
		animated.Play(animated.GetClipById(clipId));
	}
	
	void Action()
	{
		if(clipId == oriClipId){
			animated.Play(animated.GetClipById(clipId+1));
			clipId++;
			// This completion handler runs once, clearing itself before switching to clip 2.
			animated.AnimationCompleted =  (animator, clip) => {
				animated.AnimationCompleted = null;
				animated.Play(animated.GetClipById(2));
				clipId = 2;
			};
		}
	}
	void Stay()
	{
		if(clipId == 2 || clipId == 1){
			animated.Play(animated.DefaultClip);
			clipId = animated.DefaultClipId;
		}
	}
	void SeaUrchin()
	{
		animated.Play("seaurchin_ball");
		clipId = animated.GetClipIdByName("seaurchin_ball");
	}
	void Starfish()
	{
		if(animated == null)
		{
			animated = GetComponent<tk2dSpriteAnimator>();
		}
		animated.Play("starfish ball_1");
		clipId = animated.GetClipIdByName("starfish ball_1");
	}
	void Conch()
	{
		animated.Play("conch ball_1");
		clipId = animated.GetClipIdByName("conch ball_1");
	}
	void Recover()
	{
		animated.Play(animated.GetClipById(2));
		clipId = 2;
	}
}
