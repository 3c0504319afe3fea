// Stand-in for UnityEngine.Collider, written from this game's calls: a component whose enabled
// flag the game turns on and off to allow or refuse taps on a button.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}
}
