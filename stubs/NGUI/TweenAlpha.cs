// Stand-in for NGUI's TweenAlpha. Written from this game's calls: Begin(go, duration, alpha)
// fades the panel on that object, or else the first widget on it or under it; with neither, the
// tween keeps the alpha itself. alpha reads back exactly the value last applied.
using UnityEngine;

public class TweenAlpha : UITweener
{
	float mFrom = 1f;
	float mTo = 1f;
	float mAlpha = 1f;

	public float alpha
	{
		get
		{
			UIPanel p = TargetPanel();
			if (p != null) return p.alpha;
			UIWidget w = TargetWidget();
			if (w != null) return w.alpha;
			return mAlpha;
		}
		set
		{
			mAlpha = value;
			UIPanel p = TargetPanel();
			if (p != null) { p.alpha = value; return; }
			UIWidget w = TargetWidget();
			if (w != null) w.alpha = value;
		}
	}

	UIPanel TargetPanel()
	{
		UIPanel[] panels = GetComponents<UIPanel>();
		return (panels.Length > 0) ? panels[0] : null;
	}

	UIWidget TargetWidget()
	{
		return GetComponentInChildren<UIWidget>();
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mix(mFrom, mTo, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.mFrom = comp.alpha;
		comp.mTo = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
