// Stand-in for UnityEngine.Input, Touch, TouchPhase, KeyCode, Screen and SleepTimeout: input is what the host set for this frame.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps input in static fields. EndFrame clears presses, drops ended or canceled touches and
	/// marks the rest Stationary, and SetTouch adds or replaces a touch by finger id.
	/// </summary>
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		internal int finger;
		internal Vector2 pos;
		internal TouchPhase ph;

		public int fingerId { get { return finger; } }
		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return ph; } }
	}

	public static class Input
	{
		internal static Vector3 mouse;
		internal static bool[] held = new bool[3];
		internal static bool[] downs = new bool[3];
		internal static bool[] ups = new bool[3];
		internal static List<KeyCode> keys = new List<KeyCode>();
		internal static List<Touch> touchList = new List<Touch>();
		internal static Vector3 accel;

		static Input()
		{
			Engine.resetting += delegate
			{
				EndFrame();
				mouse = accel = Vector3.zero;
				held = new bool[3];
				touchList.Clear();
			};
		}

		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector3 acceleration { get { return accel; } }
		public static int touchCount { get { return touchList.Count; } }

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return downs[button]; }
		public static bool GetMouseButtonUp(int button) { return ups[button]; }
		public static Touch GetTouch(int index) { return touchList[index]; }

		internal static void EndFrame()
		{
			keys.Clear();
			downs = new bool[3];
			ups = new bool[3];
			GUI.click = null;
			touchList.RemoveAll(delegate(Touch t) { return t.ph == TouchPhase.Ended || t.ph == TouchPhase.Canceled; });
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.ph = TouchPhase.Stationary;
				touchList[i] = t;
			}
		}

		internal static void SetTouch(int fingerId, TouchPhase phase, Vector2 position)
		{
			Touch t = new Touch();
			t.finger = fingerId;
			t.pos = position;
			t.ph = phase;
			int i = touchList.FindIndex(delegate(Touch o) { return o.finger == fingerId; });
			if (i < 0)
			{
				touchList.Add(t);
			}
			else
			{
				touchList[i] = t;
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 480 by 800 here, unlike Unity's real screen size.
		/// </summary>
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}
}
