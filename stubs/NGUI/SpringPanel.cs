// Stand-in for NGUI's SpringPanel. Written from this game's calls: target is a field (the game
// writes target.x += 640), and enabling it springs the object's local position to target on the
// frames (unscaled, 1/60 s a frame); once there it sits exactly on target and disables itself.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	const float STRENGTH = 10f;
	const float FRAME_TIME = 1f / 60f;

	public Vector3 target;

	void Update()
	{
		Vector3 pos = transform.localPosition;
		float t = 1f - (float)System.Math.Exp(-STRENGTH * FRAME_TIME);
		pos = new Vector3(pos.x + (target.x - pos.x) * t, pos.y + (target.y - pos.y) * t, pos.z + (target.z - pos.z) * t);

		float dx = target.x - pos.x, dy = target.y - pos.y, dz = target.z - pos.z;
		if (dx * dx + dy * dy + dz * dz < 0.0001f)
		{
			transform.localPosition = target;
			enabled = false;
			return;
		}
		transform.localPosition = pos;
	}
}
