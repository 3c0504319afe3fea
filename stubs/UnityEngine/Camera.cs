// Stand-in for UnityEngine.Camera, written from this game's calls: orthographicSize and
// backgroundColor, kept as plain values.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 1f;
		public Color backgroundColor;
	}
}
