// Stand-in for UnityEngine.GameObject, written from this game's calls: name, tag, the active
// state (SetActive, activeSelf, activeInHierarchy), the component list (AddComponent and the
// GetComponent* look-ups), SendMessage, and the static Find / FindGameObjectsWithTag.
// GetComponent<T>() on an object without a T adds one (a blank placeholder), except on the object
// whose collider a trigger event is about (the game asks what it is); Find gives a blank
// placeholder root where no active object has the name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroy;
		readonly Transform m_transform;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			HeadlessPlayer.Register(this);
		}

		public Transform transform { get { return m_transform; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get { return m_tag; } set { m_tag = value; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now) HeadlessPlayer.ActiveChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)HeadlessPlayer.CreateComponent(this, typeof(T)); }

		// The first component assignable to type, none added.
		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && !m_destroyed && !ReferenceEquals(this, HeadlessPlayer.s_triggerOther) && HeadlessPlayer.CanPlaceholder(type)) c = HeadlessPlayer.CreateComponent(this, type);
			return c;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T && !c.m_destroyed) list.Add((T)c);
			return list.ToArray();
		}

		// The first T on this object or an active child; where none is active, an inactive one;
		// where none at all, a placeholder T added to this object.
		public T GetComponentInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			Collect(this, list, true, true);
			if (list.Count == 0) Collect(this, list, true, false);
			if (list.Count > 0) return list[0];
			if (!m_destroyed && HeadlessPlayer.CanPlaceholder(typeof(T))) return (T)HeadlessPlayer.CreateComponent(this, typeof(T));
			return null;
		}

		// Those on this object and its active children.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			Collect(this, list, false, true);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool first, bool activeOnly) where T : Component
		{
			if (activeOnly && !go.activeInHierarchy) return;
			foreach (Component c in go.m_components)
			{
				if (c is T && !c.m_destroyed)
				{
					list.Add((T)c);
					if (first) return;
				}
			}
			foreach (Transform child in go.transform.m_children)
			{
				Collect(child.m_gameObject, list, first, activeOnly);
				if (first && list.Count > 0) return;
			}
		}

		public void SendMessage(string methodName) { HeadlessPlayer.SendMessage(this, methodName, null, false); }

		public void SendMessage(string methodName, object value) { HeadlessPlayer.SendMessage(this, methodName, value, true); }

		// The active object of that name (or "a/b" path); a new placeholder root where none.
		public static GameObject Find(string name)
		{
			GameObject go = HeadlessPlayer.FindObject(name, true);
			if (go != null) return go;
			string[] parts = name.Trim('/').Split('/');
			if (parts.Length > 1) go = HeadlessPlayer.FindObject(parts[0], true);
			if (go == null) go = new GameObject(parts[0]);
			if (parts.Length == 1) return go;
			return go.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in HeadlessPlayer.AllObjects)
				if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
