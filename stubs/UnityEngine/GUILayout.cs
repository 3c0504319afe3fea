// Stand-in for UnityEngine.GUILayout, written from this game's calls: Label and Space in the
// debug scenes' OnGUI. Nothing is drawn here.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void Label(string text) { }
		public static void Space(float pixels) { }
	}
}
