// Stand-in for UnityEngine.Time: each host frame is a fixed 1/60 s step, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal const float step = 1f / 60f;
		internal static double now;
		static double real;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime { get { return step; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance()
		{
			deltaTime = step * timeScale;
			now += deltaTime;
			real += step;
		}

		internal static void Reset()
		{
			now = real = 0;
			deltaTime = 0f;
			timeScale = 1f;
		}
	}
}
