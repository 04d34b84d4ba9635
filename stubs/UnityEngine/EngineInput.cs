// Stand-in for the input Unity feeds the scripts from outside: the host's setters for the next frame.
namespace UnityEngine
{
	public static partial class Engine
	{
		public static void PressKey(KeyCode key)
		{
			Input.keys.Add(key);
		}

		public static void MouseDown(int button, Vector3 position)
		{
			Input.mouse = position;
			Input.downs[button] = !Input.held[button];
			Input.held[button] = true;
		}

		public static void MouseUp(int button, Vector3 position)
		{
			Input.mouse = position;
			Input.ups[button] = Input.held[button];
			Input.held[button] = false;
		}

		public static void Touch(int fingerId, TouchPhase phase, Vector2 position)
		{
			Input.SetTouch(fingerId, phase, position);
		}

		public static void SetAcceleration(Vector3 acceleration)
		{
			Input.accel = acceleration;
		}

		public static void ClickGUI(Vector2 point)
		{
			GUI.click = point;
		}
	}
}
