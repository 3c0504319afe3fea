// Stand-in for NGUI's TweenPosition. Written from this game's calls: Begin(go, duration, pos)
// moves the object's local position to pos.
using UnityEngine;

public class TweenPosition : UITweener
{
	Vector3 mFrom;
	Vector3 mTo;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = new Vector3(Mix(mFrom.x, mTo.x, factor), Mix(mFrom.y, mTo.y, factor), Mix(mFrom.z, mTo.z, factor));
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.mFrom = comp.transform.localPosition;
		comp.mTo = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
