// Stand-in for UnityEngine.Random: a seeded generator, seeded anew by Engine.Reset, so that runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// The seed is fixed, so every run repeats. Unity seeds from an arbitrary value instead.
		/// </summary>
		internal const int defaultSeed = 20140101;
		internal static System.Random rng = new System.Random(defaultSeed);

		public static float value { get { return (float)rng.NextDouble(); } }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
					{
						return v;
					}
				}
			}
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}
	}
}
