// Stand-in for UnityEngine.AudioClip, written from this game's calls: length is read. There is
// no sound here, so every clip is empty: length 0.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get { return 0f; } }
	}
}
