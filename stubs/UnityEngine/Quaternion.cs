// Stand-in for UnityEngine.Quaternion, written from this game's calls: identity, AngleAxis,
// Set(x, y, z, w) on a copy of Transform.rotation, and what the engine stand-in's Transform
// needs for rotation, eulerAngles and Rotate: Euler, eulerAngles and the product of two
// rotations.
// Euler angles are in degrees, applied z first, then x, then y.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		const float Deg2Rad = MathF.PI / 180f;
		const float Rad2Deg = 180f / MathF.PI;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public void Set(float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			float h = angle * Deg2Rad * 0.5f;
			float s = MathF.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, MathF.Cos(h));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, Vector3.right) * AngleAxis(euler.z, new Vector3(0f, 0f, 1f));
		}

		// Degrees, each in 0..360; the inverse of Euler.
		public Vector3 eulerAngles
		{
			get
			{
				float r02 = 2f * (x * z + w * y);
				float r22 = 1f - 2f * (x * x + y * y);
				float r12 = 2f * (y * z - w * x);
				float r10 = 2f * (x * y + w * z);
				float r11 = 1f - 2f * (x * x + z * z);
				float r00 = 1f - 2f * (y * y + z * z);
				float r20 = 2f * (x * z - w * y);
				float ax = MathF.Asin(Math.Clamp(-r12, -1f, 1f));
				float ay, az;
				if (MathF.Abs(r12) < 0.9999f)
				{
					ay = MathF.Atan2(r02, r22);
					az = MathF.Atan2(r10, r11);
				}
				else
				{
					ay = MathF.Atan2(-r20, r00);
					az = 0f;
				}
				return new Vector3(Wrap(ax * Rad2Deg), Wrap(ay * Rad2Deg), Wrap(az * Rad2Deg));
			}
		}

		static float Wrap(float deg)
		{
			deg %= 360f;
			if (deg < 0f) deg += 360f;
			return deg + 0f; // no -0
		}

		// The product rotates by b first, then by a.
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
	}
}
