// Stand-in for NGUI's ActiveAnimation: plays a legacy Animation forwards or backwards in real time and says when it ends.
using System;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	public delegate void OnFinished(ActiveAnimation anim);

	public OnFinished onFinished;
	AnimationState mState;
	bool mRunning;
	float mLastReal;

	// The direction is the project's own AnimationOrTween.Direction (Forward 1, Reverse -1), which this assembly cannot name.
	public static ActiveAnimation Play(Animation anim, Enum playDirection)
	{
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null)
		{
			aa = anim.gameObject.AddComponent<ActiveAnimation>();
		}
		aa.mState = anim.Play() ? anim[anim.clip.name] : null;
		if (aa.mState != null)
		{
			int direction = Convert.ToInt32(playDirection);
			aa.mState.speed = Mathf.Abs(aa.mState.speed) * direction;
			if (direction < 0 && aa.mState.time <= 0f)
			{
				aa.mState.time = aa.mState.length;
			}
		}
		aa.mRunning = true;
		aa.mLastReal = Time.realtimeSinceStartup;
		return aa;
	}

	void Update()
	{
		if (!mRunning)
		{
			return;
		}
		if (mState == null || !mState.enabled)
		{
			mRunning = false;
			if (onFinished != null)
			{
				onFinished(this);
			}
			return;
		}
		// The Animation adds the scaled step after this; together the clip moves by the real step, as UI does in a pause.
		float now = Time.realtimeSinceStartup;
		mState.time += mState.speed * (now - mLastReal - Time.deltaTime);
		mLastReal = now;
	}
}
