// Stand-in for UnityEngine.AudioSource, written from this game's calls (SoundManager): clip,
// volume, mute, loop and time are kept as set; Play and Stop make no sound and only change
// isPlaying. As with a real source, Play without a clip plays nothing. `new AudioSource()`
// is public (SoundManager.Awake makes one before replacing it with an added component).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioSource() { }

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }

		public void Stop()
		{
			isPlaying = false;
			time = 0f;
		}
	}
}
