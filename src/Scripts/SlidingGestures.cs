/*
 * Tracks mouse buttons and touches and turns movement past a threshold into OnDrag messages sent
 * to genericEventHandler. Update feeds each pointer into ProcessTouch through the static
 * currentTouch and currentTouchID, which are set only around that call and cleared afterwards.
 * Mouse buttons 0 to 2 use the fixed mMouse records, while touches get records in mTouches that
 * are dropped when the touch ends. lastTouchPosition is shared by both paths.
 */
using UnityEngine;
using System.Collections.Generic;


/**
 * 滑動事件處理。
 * 
 * 
 */
public class SlidingGestures : MonoBehaviour
{
	/// <summary>
	/// A press sets Always; only BasedOnDelta is turned into None once movement passes the click
	/// threshold.
	/// </summary>
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}
	
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;

		public Camera pressedCam;
		public GameObject current;
		public GameObject pressed;

		public float clickTime = 0f;
		public ClickNotification clickNotification = ClickNotification.Always;
		/// <summary>
		/// True on a new record, so a touch first seen in any phase is still treated as a press.
		/// </summary>
		public bool touchBegan = true;
		public bool dragStarted = false;
	}

	private bool hold;
	private Dictionary<int, MouseOrTouch> mTouches = new Dictionary<int, MouseOrTouch>();

	public bool useMouse = true;
	public bool useTouch = true;
	public float mouseDragThreshold = 4f;
	public float mouseClickThreshold = 10f;
	public float touchDragThreshold = 40f;
	public float touchClickThreshold = 40f;

	private bool mIsEditor = false;
	/// <summary>
	/// Negative for mouse buttons (-1 minus the button) and 1 for the tracked finger.
	/// </summary>
	public static int currentTouchID = -1;
	public static Vector2 lastTouchPosition = Vector2.zero;
	/// <summary>
	/// Target for all drag messages; when it is null, presses record no target and no drags are
	/// sent.
	/// </summary>
	public static GameObject genericEventHandler;

	private static MouseOrTouch[] mMouse = new MouseOrTouch[]{
		new MouseOrTouch(),
		new MouseOrTouch(),
		new MouseOrTouch()
	};
	public static MouseOrTouch currentTouch = null;

	void Awake ()
	{
		// On phones only touch is read; in the editor the mouse path also runs when useTouch is
		// on.
		if (Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.IPhonePlayer) {
			useMouse = false;
			useTouch = true;
		} else if (Application.platform == RuntimePlatform.WindowsEditor
		    || Application.platform == RuntimePlatform.OSXEditor) {
			mIsEditor = true;
		}

		mMouse [0].pos.x = Input.mousePosition.x;
		mMouse [0].pos.y = Input.mousePosition.y;
		lastTouchPosition = mMouse [0].pos;
	}

	void Update ()
	{
		// 處理 滑鼠 事件 (編輯器/電腦)
		if (useMouse || (useTouch && mIsEditor))
			ProcessMouse ();

		// 處理 觸控 事件 (行動裝置)
		if (useTouch)
			ProcessTouches ();
	}

	/* 處理 滑鼠 事件。 */
	void ProcessMouse ()
	{
		// The target is refreshed when time is slowed or paused, or when any button is held or
		// just released.
		bool updateCurrent = (Time.timeScale < 0.9f);

		if (!updateCurrent) {
			for (int i = 0; i < 3; ++i) {
				if (Input.GetMouseButton (i) || Input.GetMouseButtonUp (i)) {
					updateCurrent = true;
					break;
				}
			}
		}


		mMouse [0].pos = Input.mousePosition;
		// Delta is measured from lastTouchPosition, which touch processing also writes.
		mMouse [0].delta = mMouse [0].pos - lastTouchPosition;
		lastTouchPosition = mMouse [0].pos;

		// We can't rely on OnHover as it may be level-dependent
		if (updateCurrent) {
			mMouse [0].current = genericEventHandler;
		}

		// Copy the event data from side 0 to other sides
		for (int i = 1; i < 3; ++i) {
			mMouse [i].pos = mMouse [0].pos;
			mMouse [i].delta = mMouse [0].delta;
			mMouse [i].current = mMouse [0].current;
		}

		// Each button is processed with its own ID, e.g. button 1 gets ID -2.
		for (int i = 0; i < 3; ++i) {
			bool pressedState = Input.GetMouseButtonDown (i);
			bool unpressedState = Input.GetMouseButtonUp (i);

			currentTouch = mMouse [i];
			currentTouchID = -1 - i;

			ProcessTouch (pressedState, unpressedState);
		}

		currentTouch = null;
	}

	/* 處理 觸控 事件。 */
	void ProcessTouches ()
	{
		// accesses Input class, therefore cannot run in multi-threaded in some case
		for (int i = 0; i < Input.touchCount; ++i) {
			Touch input = Input.GetTouch (i);
			// Only finger 0 is handled, and it maps to ID 1.
			if (input.fingerId == 0) {
				currentTouchID = input.fingerId == 0 ? 1 : 2 + input.fingerId;
				currentTouch = GetTouch (currentTouchID);

				// The pressed state doesn't change while the touch is in progress
				bool isPressed = input.phase == TouchPhase.Began || currentTouch.touchBegan;
				// Ended or cancelled touches release the press, and their record is removed after
				// processing.
				bool isUnpressed = input.phase == TouchPhase.Canceled || input.phase == TouchPhase.Ended;

				currentTouch.touchBegan = false;

				if (isPressed) {
					// No delta on the press frame, so the jump from the old position is not
					// counted as movement.
					currentTouch.delta = Vector2.zero;
				} else {
					currentTouch.delta = input.position - currentTouch.pos;
				}

				// Update the position and object
				currentTouch.pos = input.position;

				currentTouch.current = genericEventHandler;

				lastTouchPosition = currentTouch.pos;

				ProcessTouch (isPressed, isUnpressed);

				if (isUnpressed) {
					RemoveTouch (currentTouchID);
				}
				currentTouch = null;
			}
		}
	}

	/* 取得觸控資訊。 */
	MouseOrTouch GetTouch (int id)
	{
		MouseOrTouch touch = null;

		// Unknown IDs get a fresh record with touchBegan set, which ProcessTouches reads as a
		// press.
		if (!mTouches.TryGetValue (id, out touch)) {
			touch = new MouseOrTouch ();
			touch.touchBegan = true;
			mTouches.Add (id, touch);
		}

		return touch;
	}

	void ProcessTouch (bool pressed, bool unpressed)
	{
		// A press records the current target and resets accumulated movement.
		if (pressed) {
			currentTouch.pressed = currentTouch.current;
			currentTouch.clickNotification = ClickNotification.Always;
			currentTouch.totalDelta = Vector2.zero;
			currentTouch.dragStarted = false;
		} else if (currentTouch.pressed != null) {
			float delta = currentTouch.delta.magnitude;

			if (delta != 0f) {
				bool isMouse = (currentTouch == mMouse [0]);
				float threshold = isMouse ? mouseDragThreshold : touchDragThreshold;
				// The touch click threshold grows with the screen, e.g. 1080 pixels tall gives
				// max(40, 108) = 108. Only mMouse[0] uses the mouse thresholds.
				float click = isMouse ? mouseClickThreshold : Mathf.Max (touchClickThreshold, Screen.height * 0.1f);

				currentTouch.totalDelta += currentTouch.delta;
				delta = currentTouch.totalDelta.magnitude;

				// Check for a drag event
				if (!currentTouch.dragStarted && threshold < delta) {
					currentTouch.dragStarted = true;
					currentTouch.delta = currentTouch.totalDelta;
				}

				// If we're dragging the finger, send out drag notifications
				if (currentTouch.dragStarted) {
					bool clickDisabled = currentTouch.clickNotification == ClickNotification.None;

					Notify (currentTouch.pressed, "OnDrag", currentTouch.delta);

					if (clickDisabled) {
						currentTouch.clickNotification = ClickNotification.None;
					} else if (currentTouch.clickNotification == ClickNotification.BasedOnDelta && click < delta) {
						currentTouch.clickNotification = ClickNotification.None;
					}
				}
			}
		}

		// Release ends the drag and clears the target, even when the same frame also pressed.
		if (unpressed) {
			currentTouch.dragStarted = false;
			currentTouch.pressed = null;
		}
	}

	void RemoveTouch (int id)
	{
		mTouches.Remove (id);
	}

	/// <summary>
	/// Sends without requiring a receiver and skips a null target.
	/// </summary>
	static void Notify (GameObject go, string funcName, object obj)
	{
		if (go != null) {
			go.SendMessage (funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}
}
