// Stand-in for UnityEngine.Random, written from this game's calls: Range(int, int) gives
// min .. max-1 (the game's comments rely on the upper bound being excluded), Range(float, float)
// gives min .. max with both ends included, RandomRange is the float one under its old name.
namespace UnityEngine
{
	public static class Random
	{
		public static int Range(int min, int max)
		{
			return max > min ? System.Random.Shared.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			// 0 .. 2^24 over 2^24: both ends can come out
			float t = System.Random.Shared.Next(0, (1 << 24) + 1) / (float)(1 << 24);
			return min + (max - min) * t;
		}

		public static float RandomRange(float min, float max) { return Range(min, max); }
	}
}
