// Stand-in for UnityEngine.Vector4, written from this game's calls: UIPanel.clipRange is read
// into a local and its x and y are written.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x;
		public float y;
	}
}
