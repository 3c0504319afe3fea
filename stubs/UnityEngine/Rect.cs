// Stand-in for UnityEngine.Rect, written from this game's calls: width and height of atlas
// sprite rectangles, and x of a UITexture's uvRect moved in place.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.width = width; this.height = height; }
	}
}
