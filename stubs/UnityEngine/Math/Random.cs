// Stand-in for UnityEngine.Random (Unity engine): a seedable random source with Unity's ranges.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random random = new System.Random();

		public static void InitState(int seed) => random = new System.Random(seed);

		// 0..1, both ends included.
		public static float value => (float)(random.Next(0, 0x1000001) / (double)0x1000000);

		// min..max, both ends included.
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		// min..max-1; when max < min, max+1..min; when equal, min.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive) return random.Next(minInclusive, maxExclusive);
			if (minInclusive > maxExclusive) return maxExclusive + 1 + random.Next(0, minInclusive - maxExclusive);
			return minInclusive;
		}
	}
}
