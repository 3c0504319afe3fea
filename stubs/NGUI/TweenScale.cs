// Stand-in for NGUI's TweenScale. Written from this game's calls: Begin(go, duration, scale)
// brings the object's local scale to scale.
using UnityEngine;

public class TweenScale : UITweener
{
	Vector3 mFrom = new Vector3(1f, 1f, 1f);
	Vector3 mTo = new Vector3(1f, 1f, 1f);

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = new Vector3(Mix(mFrom.x, mTo.x, factor), Mix(mFrom.y, mTo.y, factor), Mix(mFrom.z, mTo.z, factor));
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.mFrom = comp.transform.localScale;
		comp.mTo = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
