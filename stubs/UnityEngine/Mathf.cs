// Stand-in for UnityEngine.Mathf, written from this game's calls: Abs, Clamp (int and float),
// Max over an int array, RoundToInt, Sin and PI.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = MathF.PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static int Max(params int[] values)
		{
			if (values.Length == 0) return 0;
			int m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
			return m;
		}

		// A value half way between two integers goes to the even one.
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Sin(float f) { return MathF.Sin(f); }
	}
}
