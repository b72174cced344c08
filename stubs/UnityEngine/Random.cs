// Part of the engine stand-in: UnityEngine.Random, backed by a System.Random that InitState reseeds.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// The upper bound is excluded; an empty range gives min.
		public static int Range(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			return generator.Next(min, max);
		}

		// Both bounds are included.
		public static float Range(float min, float max)
		{
			double t = generator.Next(0, 16777217) / 16777216.0;
			return (float)(min + (max - min) * t);
		}
	}
}
