// Stand-in for UnityEngine.Input, written from this game's calls: the mouse button goes down in
// the frame after HeadlessPlayer.Tap() or Touch(), and stays held while the finger is down (until
// Release); no touches, no keys, the mouse at zero.
namespace UnityEngine
{
	public enum KeyCode
	{
		Space = 32,
		Escape = 27,
		Menu = 319,
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static bool s_mouseDown;

		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }

		public static bool GetMouseButton(int button) { return button == 0 && (s_mouseDown || HeadlessPlayer.s_pressed != null); }

		public static int touchCount { get { return 0; } }

		public static Touch[] touches { get { return new Touch[0]; } }

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetKey(KeyCode key) { return false; }

		public static bool GetKeyDown(KeyCode key) { return false; }
	}
}
