// Stand-in for NGUI's TweenColor. Written from this game's calls: Begin(go, duration, color)
// tints the first widget on that object or under it; with none, the tween keeps the color itself.
using UnityEngine;

public class TweenColor : UITweener
{
	Color mFrom = Color.white;
	Color mTo = Color.white;
	Color mColor = Color.white;

	Color color
	{
		get
		{
			UIWidget w = GetComponentInChildren<UIWidget>();
			return (w != null) ? w.color : mColor;
		}
		set
		{
			mColor = value;
			UIWidget w = GetComponentInChildren<UIWidget>();
			if (w != null) w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = new Color(Mix(mFrom.r, mTo.r, factor), Mix(mFrom.g, mTo.g, factor), Mix(mFrom.b, mTo.b, factor), Mix(mFrom.a, mTo.a, factor));
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.mFrom = comp.color;
		comp.mTo = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
