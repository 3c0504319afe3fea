// Stand-in for NGUI's TweenRotation. Written from this game's calls: Begin(go, duration, rot)
// turns the object's local rotation to rot (exactly rot at the end).
using UnityEngine;

public class TweenRotation : UITweener
{
	Quaternion mFrom = Quaternion.identity;
	Quaternion mTo = Quaternion.identity;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (factor <= 0f) { transform.localRotation = mFrom; return; }
		if (factor >= 1f) { transform.localRotation = mTo; return; }

		// Normalised mix of the two, along the shorter way round.
		float sign = (mFrom.x * mTo.x + mFrom.y * mTo.y + mFrom.z * mTo.z + mFrom.w * mTo.w < 0f) ? -1f : 1f;
		float x = Mix(mFrom.x, sign * mTo.x, factor);
		float y = Mix(mFrom.y, sign * mTo.y, factor);
		float z = Mix(mFrom.z, sign * mTo.z, factor);
		float w = Mix(mFrom.w, sign * mTo.w, factor);
		float len = (float)System.Math.Sqrt(x * x + y * y + z * z + w * w);
		if (len > 0f) transform.localRotation = new Quaternion(x / len, y / len, z / len, w / len);
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
		comp.mFrom = comp.transform.localRotation;
		comp.mTo = rot;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
