// Stand-in for NGUI's TweenVolume. Written from this game's calls: Begin(go, duration, volume)
// brings the volume of the AudioSource on that object to volume; with none, the tween keeps the
// volume itself.
using UnityEngine;

public class TweenVolume : UITweener
{
	float mFrom = 1f;
	float mTo = 1f;
	float mVolume = 1f;

	float volume
	{
		get
		{
			AudioSource[] sources = GetComponents<AudioSource>();
			return (sources.Length > 0) ? sources[0].volume : mVolume;
		}
		set
		{
			mVolume = value;
			AudioSource[] sources = GetComponents<AudioSource>();
			if (sources.Length > 0) sources[0].volume = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		volume = Mix(mFrom, mTo, factor);
	}

	public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
	{
		TweenVolume comp = UITweener.Begin<TweenVolume>(go, duration);
		comp.mFrom = comp.volume;
		comp.mTo = targetVolume;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
