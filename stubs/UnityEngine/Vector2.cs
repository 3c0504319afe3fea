// Stand-in for UnityEngine.Vector2, written from this game's calls: x and y are read
// (touch positions, label sizes), and a Vector2 converts to a Vector3 (see Vector3.cs).
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}
}
