// Stand-in for NGUI's UITweener, the base of the game's tweens (TweenAlpha, TweenColor,
// TweenPosition, TweenRotation, TweenScale, TweenVolume). Written from this game's calls:
// a tween runs with the frames (Time.deltaTime, or an unscaled 1/60 s a frame when
// ignoreTimeScale), waits out its delay, eases by its method, and a Once tween lands exactly on
// its end (tweenFactor 1 forward, 0 reversed), disables itself and then sends callWhenFinished
// to eventReceiver with the tween as argument. PingPong tweens keep going. Play never
// finishes a tween inside the call. Begin reuses and resets the tween on the object.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
	}

	public enum Style
	{
		Once,
		PingPong,
	}

	const float UNSCALED_FRAME_TIME = 1f / 60f;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float mFactor = 0f;
	bool mForward = true;
	bool mStarted = false;
	float mDelayLeft = 0f;

	public float tweenFactor { get { return mFactor; } }

	void Update()
	{
		float delta = ignoreTimeScale ? UNSCALED_FRAME_TIME : Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			return;
		}

		float step = (duration > 0f) ? delta / duration : 1000f * delta;
		mFactor += mForward ? step : -step;

		if (style == Style.Once)
		{
			if (mForward ? mFactor >= 1f : mFactor <= 0f)
			{
				mFactor = mForward ? 1f : 0f;
				Sample(mFactor, true);
				enabled = false;
				if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
				{
					eventReceiver.SendMessage(callWhenFinished, this);
				}
				return;
			}
		}
		else
		{
			if (mFactor > 1f)
			{
				mFactor = 2f - mFactor;
				mForward = false;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mForward = true;
			}
			if (mFactor > 1f) mFactor = 1f;
			if (mFactor < 0f) mFactor = 0f;
		}
		Sample(mFactor, false);
	}

	public void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	public void Reset()
	{
		mStarted = false;
		mFactor = mForward ? 0f : 1f;
		Sample(mFactor, false);
	}

	protected void Sample(float factor, bool isFinished)
	{
		OnUpdate(Ease(method, factor), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		UITweener tw = comp;
		tw.mStarted = false;
		tw.duration = duration;
		tw.mFactor = 0f;
		tw.mForward = true;
		tw.style = Style.Once;
		tw.eventReceiver = null;
		tw.callWhenFinished = null;
		tw.enabled = true;
		return comp;
	}

	// From and to mixed so that the ends give exactly from (factor 0) and exactly to (factor 1).
	protected static float Mix(float from, float to, float factor)
	{
		return from * (1f - factor) + to * factor;
	}

	static float Ease(Method m, float f)
	{
		if (f <= 0f) return 0f;
		if (f >= 1f) return 1f;
		switch (m)
		{
			case Method.EaseIn: return f * f;
			case Method.EaseOut: return 1f - (1f - f) * (1f - f);
			case Method.EaseInOut: return (f < 0.5f) ? 2f * f * f : 1f - 2f * (1f - f) * (1f - f);
			case Method.BounceIn: return 1f - Bounce(1f - f);
			case Method.BounceOut: return Bounce(f);
			default: return f;
		}
	}

	// Rises to 1 in one arc, then three ever smaller bounces.
	static float Bounce(float f)
	{
		const float k = 7.5625f;
		if (f < 1f / 2.75f) return k * f * f;
		if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return k * f * f + 0.75f; }
		if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return k * f * f + 0.9375f; }
		f -= 2.625f / 2.75f;
		return k * f * f + 0.984375f;
	}
}
