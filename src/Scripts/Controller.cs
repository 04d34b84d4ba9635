/*
 * Moves the object sideways between the borders and turns taps into an upward Action broadcast.
 * Each Update uses the drag distance OnDrag gathered since the last frame, or tilt instead when
 * the GControl pref is 1 (the default), clamps x so the collider stays inside the borders, and
 * gives Life the step actually taken.
 */
using UnityEngine;
using System.Collections;

public class Controller : MonoBehaviour
{
	public float leftBorder = -10f;
	public float rightBorder = 10f;

	private float leftLimit;
	private float rightLimit;
	private float dragX;
	private bool dragged;

	void Awake ()
	{
		SlidingGestures.genericEventHandler = gameObject;
	}

	void Start ()
	{
		CheckSideLimit();
	}

	void Update ()
	{
		float moveX = dragX;
		dragX = 0f;
		if (PlayerPrefs.GetInt("GControl", 1) == 1) {
			// A tilt of 1 moves the full border width, 20 units with the defaults, per second.
			moveX = Input.acceleration.x * (rightBorder - leftBorder) * Time.deltaTime;
		}

		Vector3 position = transform.position;
		float x = Mathf.Clamp(position.x + moveX, leftLimit, rightLimit);
		Life.instance.controllerMoveX = x - position.x;
		position.x = x;
		transform.position = position;

		bool tap = Input.GetMouseButtonUp(0);
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.GetTouch(i).phase == TouchPhase.Ended) {
				tap = true;
			}
		}
		if (tap) {
			// A release that ends a drag does not count as a tap.
			if (!dragged) {
				BroadcastMessage("Action", Vector3.up, SendMessageOptions.DontRequireReceiver);
				CheckSideLimit();
			}
			dragged = false;
		}
	}

	void OnDrag (Vector2 delta)
	{
		if (!enabled) {
			return;
		}

		dragged = true;
		if (PlayerPrefs.GetInt("GControl", 1) == 0) {
			// Dragging across the whole screen width moves the full border width.
			dragX += delta.x * (rightBorder - leftBorder) / Screen.width;
		}
	}

	void CheckSideLimit ()
	{
		Bounds bounds = collider.bounds;
		// With borders at -10 and x at 0, a collider reaching 1 left of center gives leftLimit -9.
		leftLimit = leftBorder + transform.position.x - bounds.min.x;
		rightLimit = rightBorder - (bounds.max.x - transform.position.x);
	}

	void CrabBallSideLimit (Bounds ballBounds)
	{
		Bounds bounds = collider.bounds;
		// Widened so that the ball's bounds stay inside the borders too.
		leftLimit = leftBorder + transform.position.x - Mathf.Min(bounds.min.x, ballBounds.min.x);
		rightLimit = rightBorder - (Mathf.Max(bounds.max.x, ballBounds.max.x) - transform.position.x);
	}

	IEnumerator Fail ()
	{
		Animation failAnimation = GetComponent<Animation>();
		if (failAnimation != null) {
			failAnimation.Play();
		}
		// Also waits out a pause (timeScale 0) before telling Life.
		while ((failAnimation != null && failAnimation.isPlaying) || Time.timeScale == 0f) {
			yield return null;
		}

		Life.instance.FailAnimationEnded();
	}

	void MorayTime ()
	{
		Moray moray = gameObject.AddComponent<Moray>();
		moray.buffTime = 100f;
	}
}
