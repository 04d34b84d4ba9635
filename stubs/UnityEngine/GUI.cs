// Stand-in for UnityEngine.GUI, Gizmos and Camera: a button is clicked when the host clicks inside it; gizmos are recorded.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class GUI
	{
		internal static Vector2? click;

		public static bool Button(Rect position, string text)
		{
			if (click == null || !position.Contains(click.Value))
			{
				return false;
			}
			click = null;
			return true;
		}
	}

	public static class Gizmos
	{
		public static readonly List<string> drawn = new List<string>();

		static Gizmos()
		{
			Engine.resetting += drawn.Clear;
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
			drawn.Add("DrawWireSphere " + center + " " + radius.ToString(CultureInfo.InvariantCulture));
			Console.WriteLine("Gizmos." + drawn[drawn.Count - 1]);
		}
	}

	public class Camera : Behaviour
	{
	}
}
