// Stand-in for UnityEngine.Time, written from this game's calls: one frame of the headless
// player (HeadlessPlayer.Frame) lasts 1/60 s times timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameLength = 1f / 60f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;

		internal static void Advance()
		{
			deltaTime = FrameLength * timeScale;
			time += deltaTime;
			frameCount++;
		}
	}
}
