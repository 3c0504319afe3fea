// Stand-in for UnityEngine.Transform, written from this game's calls: parent (setting it keeps
// the world position), the children in order (childCount, GetChild, root), Find/FindChild with
// "a/b" paths that see inactive children (a blank placeholder child where none has the name),
// positions and scales as plain values (world position = parent world position + parent world
// scale * local position), and the rotation kept as a plain local value (Rotate, eulerAngles).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform newParent, bool keepWorld)
		{
			if (ReferenceEquals(newParent, m_parent)) return;
			Vector3 world = position;
			Vector3 worldScale = lossyScale;
			bool was = m_gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = newParent;
			if (newParent != null) newParent.m_children.Add(this);
			if (keepWorld)
			{
				position = world;
				Vector3 ps = newParent != null ? newParent.lossyScale : Vector3.one;
				m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			bool now = m_gameObject.activeInHierarchy;
			if (was != now) HeadlessPlayer.ActiveChanged(m_gameObject, now);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

		public Vector3 position
		{
			get
			{
				if (m_parent == null) return m_localPosition;
				// The parent's rotation plays no part here, unlike Unity, where the local offset
				// is also turned by the parent's world rotation.
				Vector3 p = m_parent.position, s = m_parent.lossyScale;
				return new Vector3(p.x + s.x * m_localPosition.x, p.y + s.y * m_localPosition.y, p.z + s.z * m_localPosition.z);
			}
			set
			{
				if (m_parent == null) { m_localPosition = value; return; }
				Vector3 p = m_parent.position, s = m_parent.lossyScale;
				m_localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
			}
		}

		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		internal Vector3 lossyScale
		{
			get
			{
				if (m_parent == null) return m_localScale;
				return Vector3.Scale(m_parent.lossyScale, m_localScale);
			}
		}

		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }

		/// <summary>
		/// The world rotation is the local one here, with no parent rotation composed in, unlike
		/// Unity.
		/// </summary>
		public Quaternion rotation { get { return m_localRotation; } set { m_localRotation = value; } }

		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public Vector3 eulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

		public void Rotate(Vector3 axis, float angle) { m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis); }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null) t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) { return m_children[index]; }

		/// <summary>
		/// Where no child has a part's name, a blank child is created under that name and the walk
		/// goes on, so this never gives null, unlike Unity, which gives null.
		/// </summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children)
					if (c.m_gameObject.name == part && !c.m_gameObject.m_destroyed) { next = c; break; }
				if (next == null)
				{
					next = new GameObject(part).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
	}
}
