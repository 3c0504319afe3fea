// Stand-in for the Unity player's engine loop, written from this game's calls: the object
// registry, the lifecycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy found
// by name, private ones too, the most derived declaration), SendMessage and coroutines, Destroy
// at the end of the frame, Instantiate's deep clone, scene loads from the scene table, and the
// blank placeholders that stand for scene and prefab content that is not in the repository, and
// the finger: the trigger events between the collider it is on and the game's trigger receivers.
// The public members are the hooks the host uses; the rest is internal to the stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class HeadlessPlayer
	{
		// scene name -> builder that adds the components to the scene's root object (named after the scene)
		public static readonly Dictionary<string, Action<GameObject>> scenes = new Dictionary<string, Action<GameObject>>();

		const int MaxPlaceholderDepth = 3;
		const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_stubs = typeof(Object).Assembly;

		static readonly List<GameObject> s_all = new List<GameObject>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<CoroutineRunner> s_coroutines = new List<CoroutineRunner>();
		static readonly List<PendingLoad> s_loads = new List<PendingLoad>();
		static int s_suspend;
		static List<Component> s_pending;
		static int s_fillDepth;
		static bool s_inFrame;
		static bool s_tapPending;
		static GameObject s_fingerOn;
		// The object the finger went down on; null while it is lifted.
		internal static GameObject s_pressed;
		static Collider s_contact;
		// The object whose collider a trigger event is about: it answers only what it has.
		internal static GameObject s_triggerOther;

		sealed class PendingLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
			public int frame;
		}

		// ---- public hooks -------------------------------------------------------------------

		// Runs one frame: async loads asked for earlier, Start, Update, coroutines, LateUpdate,
		// then the destroys and the plain loads asked for during the frame.
		public static void Frame()
		{
			s_inFrame = true;
			Time.Advance();
			Input.s_mouseDown = s_tapPending;
			s_tapPending = false;
			try
			{
				foreach (PendingLoad l in s_loads.ToArray())
				{
					if (l.op == null || l.frame >= Time.frameCount) continue;
					s_loads.Remove(l);
					LoadNow(l.name, l.additive);
					l.op.isDone = true;
				}

				List<MonoBehaviour> list = Behaviours();
				foreach (MonoBehaviour mb in list)
				{
					if (mb.m_started || !Runs(mb)) continue;
					mb.m_started = true;
					Call(mb, "Start");
				}
				foreach (MonoBehaviour mb in list)
					if (mb.m_started && Runs(mb)) Call(mb, "Update");

				foreach (CoroutineRunner r in s_coroutines.ToArray())
				{
					if (r.m_startFrame == Time.frameCount) continue;
					if (r.owner.m_destroyed || !r.owner.m_gameObject.activeInHierarchy || !r.Step()) s_coroutines.Remove(r);
				}

				foreach (MonoBehaviour mb in list)
					if (mb.m_started && Runs(mb)) Call(mb, "LateUpdate");
				Triggers();

				ProcessDestroys();
				foreach (PendingLoad l in s_loads.ToArray())
				{
					if (l.op != null) continue;
					s_loads.Remove(l);
					LoadNow(l.name, l.additive);
				}
				ProcessDestroys();
			}
			finally
			{
				Input.s_mouseDown = false;
				s_inFrame = false;
			}
		}

		// Any object of that name (or "a/b" path), inactive ones too; an active one preferred.
		public static GameObject Find(string nameOrPath) { return FindObject(nameOrPath, false); }

		// Every live object.
		public static IEnumerable<GameObject> AllObjects
		{
			get
			{
				List<GameObject> list = new List<GameObject>();
				foreach (GameObject go in s_all)
					if (!go.m_destroyed) list.Add(go);
				return list;
			}
		}

		// The mouse goes down for the next frame.
		public static void Tap() { s_tapPending = true; }

		// The finger goes down on that object (the object gets OnPress(true), as NGUI's camera
		// sends it), or, already down, moves onto it.
		public static void Touch(GameObject go)
		{
			if (s_pressed == null)
			{
				s_tapPending = true;
				s_pressed = go;
				go.SendMessage("OnPress", true);
			}
			s_fingerOn = go;
		}

		// The finger is lifted: the object it went down on gets OnPress(false).
		public static void Release()
		{
			if (s_pressed != null) s_pressed.SendMessage("OnPress", false);
			s_pressed = s_fingerOn = null;
		}

		// ---- the finger's trigger events -----------------------------------------------------

		// There is no geometry: the collider the finger is on touches the game's trigger receivers
		// (the touch point the game keeps under the finger). As the physics step after the frame's
		// scripts: OnTriggerEnter when the finger comes onto a collider, OnTriggerStay while it
		// stays, OnTriggerExit when it leaves it or is lifted.
		static void Triggers()
		{
			Collider contact = (s_fingerOn != null && s_fingerOn.activeInHierarchy) ? s_fingerOn.GetComponent<Collider>() : null;
			if (contact != null && !contact.enabled) contact = null;
			if (contact != s_contact)
			{
				if (s_contact != null && !s_contact.m_destroyed) SendTrigger("OnTriggerExit", s_contact);
				if (contact != null) SendTrigger("OnTriggerEnter", contact);
			}
			else if (contact != null) SendTrigger("OnTriggerStay", contact);
			s_contact = contact;
		}

		static void SendTrigger(string name, Collider other)
		{
			s_triggerOther = other.gameObject;
			try
			{
				foreach (MonoBehaviour mb in Behaviours())
				{
					MethodInfo m = FindMethods(mb.GetType(), name).one;
					if (m != null && Runs(mb)) Invoke(mb, m, new object[] { other });
				}
			}
			finally
			{
				s_triggerOther = null;
			}
		}

		// ---- registry and look-ups ------------------------------------------------------------

		internal static void Register(GameObject go) { s_all.Add(go); }

		internal static GameObject FindObject(string path, bool activeOnly)
		{
			bool fromRoot = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			GameObject inactive = null;
			foreach (GameObject go in s_all)
			{
				if (go.m_destroyed || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.m_parent;
					match = t != null && t.m_gameObject.name == parts[i];
				}
				if (!match || (fromRoot && t.m_parent != null)) continue;
				if (go.activeInHierarchy) return go;
				if (inactive == null) inactive = go;
			}
			return activeOnly ? null : inactive;
		}

		// ---- components and lifecycle ---------------------------------------------------------

		internal static bool CanPlaceholder(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform);
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			if (type == typeof(Transform)) return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = go;
			c.m_placeholderDepth = s_fillDepth;
			go.m_components.Add(c);
			if (s_suspend > 0)
			{
				s_pending.Add(c);
				return c;
			}
			Fill(c);
			if (go.activeInHierarchy) Activate(c);
			return c;
		}

		static void Suspend(out List<Component> saved)
		{
			saved = s_pending;
			s_pending = new List<Component>();
			s_suspend++;
		}

		// Fills the placeholders of what was made while suspended, then (outermost) wakes it.
		static void Resume(List<Component> saved)
		{
			for (int i = 0; i < s_pending.Count; i++) Fill(s_pending[i]);
			List<Component> made = s_pending;
			s_pending = saved;
			s_suspend--;
			if (s_suspend > 0)
			{
				s_pending.AddRange(made);
				return;
			}
			foreach (Component c in made)
				if (!c.m_destroyed && c.m_gameObject.activeInHierarchy) Activate(c);
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.m_enableCalled && mb.m_gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_all.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_destroyed) list.Add(mb);
				}
			}
			return list;
		}

		// Awake (once) and OnEnable, as when the component's object becomes active.
		static void Activate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.m_destroyed) return;
			if (!mb.m_awoken)
			{
				if (s_suspend > 0) return;
				mb.m_awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_enabled && !mb.m_enableCalled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
			{
				mb.m_enableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Deactivate(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !mb.m_enableCalled) return;
			mb.m_enableCalled = false;
			Call(mb, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool now)
		{
			if (now) ActivateTree(go);
			else DeactivateTree(go);
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.m_activeSelf || go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
				if (go.activeInHierarchy) Activate(c);
			foreach (Transform child in go.transform.m_children.ToArray())
				ActivateTree(child.m_gameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) Deactivate(c);
			foreach (Transform child in go.transform.m_children.ToArray())
				DeactivateTree(child.m_gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_enabled)
			{
				if (b.m_awoken && !b.m_destroyed && b.m_gameObject.activeInHierarchy) Activate(b);
			}
			else Deactivate(b);
		}

		// ---- methods by name ------------------------------------------------------------------

		sealed class Receivers
		{
			public MethodInfo none;
			public MethodInfo one;
		}

		static readonly Dictionary<(Type, string), Receivers> s_methods = new Dictionary<(Type, string), Receivers>();

		// The most derived declaration of that name, walking base classes (private ones too).
		static Receivers FindMethods(Type type, string name)
		{
			Receivers r;
			if (s_methods.TryGetValue((type, name), out r)) return r;
			r = new Receivers();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && r.none == null) r.none = m;
					else if (n == 1 && r.one == null) r.one = m;
				}
				if (r.none != null || r.one != null) break;
			}
			s_methods[(type, name)] = r;
			return r;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethods(mb.GetType(), name).none;
			if (m != null) Invoke(mb, m, null);
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null) StartCoroutine(mb, routine);
		}

		// To every component of the object that has the method (none is not an error); the
		// argument goes to a one-parameter method.
		internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
		{
			if (go.m_destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				Receivers r = FindMethods(mb.GetType(), name);
				MethodInfo m = hasValue ? (r.one ?? r.none) : (r.none ?? r.one);
				if (m == null) continue;
				object[] args = null;
				if (m.GetParameters().Length == 1)
				{
					Type p = m.GetParameters()[0].ParameterType;
					object arg = p.IsInstanceOfType(value) ? value : (p.IsValueType ? Activator.CreateInstance(p) : null);
					args = new object[] { arg };
				}
				Invoke(mb, m, args);
			}
		}

		// Runs the routine to its first yield now; the rest with the frames.
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			CoroutineRunner r = new CoroutineRunner(owner, routine);
			r.m_startFrame = Time.frameCount;
			if (r.Step()) s_coroutines.Add(r);
		}

		// ---- destroy --------------------------------------------------------------------------

		internal static void QueueDestroy(Object obj)
		{
			if (Object.IsNull(obj) || s_destroyQueue.Contains(obj)) return;
			s_destroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] list = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object obj in list) DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is Transform) obj = ((Transform)obj).m_gameObject;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DeactivateTree(go);
				DestroyTree(go);
				Transform p = go.transform.m_parent;
				if (p != null) p.m_children.Remove(go.transform);
				go.transform.m_parent = null;
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				Deactivate(c);
				DestroyComponent(c);
				c.m_gameObject.m_components.Remove(c);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
			foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.m_gameObject);
			go.m_destroyed = true;
			s_all.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.m_awoken) Call(mb, "OnDestroy");
			c.m_destroyed = true;
		}

		// ---- scenes ---------------------------------------------------------------------------

		internal static bool IsLoading { get { return s_loads.Count > 0; } }

		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it is not in the scene table");
				return;
			}
			if (op == null && !s_inFrame)
			{
				LoadNow(name, additive);
				return;
			}
			s_loads.Add(new PendingLoad { name = name, additive = additive, op = op, frame = Time.frameCount });
		}

		static void LoadNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in s_all.ToArray())
				{
					if (go.m_destroyed || go.transform.m_parent != null || go.m_dontDestroy) continue;
					KeepMarked(go.transform);
					DeactivateTree(go);
					DestroyTree(go);
				}
			}
			List<Component> saved;
			Suspend(out saved);
			try
			{
				GameObject root = new GameObject(name);
				scenes[name](root);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				Resume(saved);
			}
		}

		// Moves the DontDestroyOnLoad objects under a root that is going to the top.
		static void KeepMarked(Transform t)
		{
			foreach (Transform child in t.m_children.ToArray())
			{
				if (child.m_gameObject.m_dontDestroy) child.SetParent(null, true);
				else KeepMarked(child);
			}
		}

		// ---- placeholders -----------------------------------------------------------------------

		// Fills each null public or [SerializeField] field of a game component: GameObject and
		// Component types with a new child named after the field, arrays and lists with empty ones.
		static void Fill(Component c)
		{
			if (c.m_destroyed || c.GetType().Assembly == s_stubs || c.m_placeholderDepth >= MaxPlaceholderDepth) return;
			for (Type t = c.GetType(); t != null && t.Assembly != s_stubs; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (!Serialized(f) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(GameObject))
						v = Child(c, f.Name);
					else if (typeof(Component).IsAssignableFrom(ft))
					{
						Type ct = Concrete(ft);
						if (ct == null) continue;
						GameObject child = Child(c, f.Name);
						int depth = s_fillDepth;
						s_fillDepth = c.m_placeholderDepth + 1;
						try { v = child.FindComponent(ct) ?? CreateComponent(child, ct); }
						finally { s_fillDepth = depth; }
					}
					else if (ft.IsArray && ft.GetArrayRank() == 1 && typeof(Component).IsAssignableFrom(ft.GetElementType()))
						v = NamedChildren(c, f.Name, ft.GetElementType());
					else if (ft.IsArray && ft.GetArrayRank() == 1 && SerializableType(ft.GetElementType()))
						v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(ft.GetGenericArguments()[0]))
						v = Activator.CreateInstance(ft);
					if (v != null) f.SetValue(c, v);
				}
			}
		}

		// An array of components: the ones on the children the scene names "field[0]", "field[1]", ...
		static Array NamedChildren(Component c, string name, Type type)
		{
			var list = new List<Component>();
			for (Transform t; (t = Existing(c.transform, name + "[" + list.Count + "]")) != null; )
				list.Add(t.gameObject.FindComponent(type) ?? CreateComponent(t.gameObject, type));
			Array a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
			return a;
		}

		static Transform Existing(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
				if (parent.GetChild(i).name == name) return parent.GetChild(i);
			return null;
		}

		// The scene's child of that name where it has one, else a new blank child.
		static GameObject Child(Component c, string name)
		{
			Transform existing = Existing(c.transform, name);
			if (existing != null) return existing.gameObject;
			GameObject go = new GameObject(name);
			go.transform.SetParent(c.transform, false);
			return go;
		}

		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t)) return false;
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static readonly Dictionary<Type, Type> s_concrete = new Dictionary<Type, Type>();

		// The type itself, or for an abstract one its first concrete subclass by name.
		static Type Concrete(Type t)
		{
			if (!t.IsAbstract) return t;
			Type found;
			if (s_concrete.TryGetValue(t, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type s in types)
				{
					if (s == null || s.IsAbstract || !t.IsAssignableFrom(s) || s.ContainsGenericParameters) continue;
					if (found == null || string.CompareOrdinal(s.FullName, found.FullName) < 0) found = s;
				}
			}
			s_concrete[t] = found;
			return found;
		}

		// ---- Instantiate ------------------------------------------------------------------------

		internal static Object Clone(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = go ?? comp.m_gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> saved;
			GameObject clone;
			Suspend(out saved);
			try
			{
				clone = CopyTree(src, null, map);
				clone.transform.position = src.transform.position;
				clone.name = src.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					Component from = pair.Key as Component;
					if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				}
			}
			finally
			{
				Resume(saved);
			}
			return go != null ? (Object)clone : map[comp];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.tag = src.tag;
			dst.m_activeSelf = src.m_activeSelf;
			if (parent != null) dst.transform.SetParent(parent, false);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.m_gameObject = dst;
				dst.m_components.Add(d);
				s_pending.Add(d);
				map[c] = d;
			}
			foreach (Transform child in src.transform.m_children)
				if (!child.m_gameObject.m_destroyed) CopyTree(child.m_gameObject, dst.transform, map);
			return dst;
		}

		// The serialized fields of a game component (every field of a stand-in's), with
		// references into the cloned hierarchy pointed at the clones.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
			{
				bool stub = t.Assembly == s_stubs;
				foreach (FieldInfo f in t.GetFields(InstanceFields))
				{
					if (f.IsLiteral || f.IsInitOnly && !stub) continue;
					if (!stub && (!Serialized(f) || !SerializableField(f.FieldType))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool SerializableField(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			return SerializableType(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in src) copy.Add(Remap(e, map));
				return copy;
			}
			return v;
		}
	}
}
