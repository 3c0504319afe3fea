// Stand-in for UnityEngine.Screen, written from this game's calls: width and height, read for
// the camera aspect and to map touches to UI space. A portrait 640 x 960 screen, the game's own
// reference size.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}
}
