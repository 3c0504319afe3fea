// Stand-in for UnityEngine.Object, written from this game's calls: name, the "fake null"
// comparisons (a destroyed object equals null), Destroy (takes effect at the end of the frame),
// DontDestroyOnLoad, Instantiate (a deep clone of a GameObject hierarchy) and FindObjectOfType.
using System;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>
		/// Compares references only, so a destroyed object's Equals(null) is false here, unlike
		/// Unity, where Equals follows the same destroyed-equals-null rule as ==.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { HeadlessPlayer.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.m_dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return HeadlessPlayer.Clone(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = HeadlessPlayer.Clone(original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : clone is Component ? ((Component)clone).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in HeadlessPlayer.AllObjects)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			}
			return null;
		}
	}
}
