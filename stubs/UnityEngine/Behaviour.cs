// Stand-in for UnityEngine.Behaviour, written from this game's calls: enabled. Turning a
// MonoBehaviour on or off on an active object runs its OnEnable / OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				HeadlessPlayer.EnabledChanged(this);
			}
		}
	}
}
