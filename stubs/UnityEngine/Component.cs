// Stand-in for UnityEngine.Component, written from this game's calls: gameObject, transform,
// name and the GetComponent* look-ups (forwarded to the GameObject).
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		// the engine stand-in's bookkeeping (never copied by Instantiate)
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_enableCalled;
		internal int m_placeholderDepth;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }

		public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }

		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
	}
}
