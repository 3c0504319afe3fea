// Stand-in for UnityEngine.MonoBehaviour, written from this game's calls: the base of the
// game's scripts. The engine stand-in (HeadlessPlayer) finds Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy and message receivers on it by name.
namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
	}
}
