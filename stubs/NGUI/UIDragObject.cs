// Stand-in for NGUI's UIDragObject. Written from this game's calls: it keeps the target, the
// panel restriction and the drag effect the game sets. Nothing is dragged here.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public enum DragEffect
	{
		None,
	}

	public Transform target;
	public bool restrictWithinPanel;
	public DragEffect dragEffect = DragEffect.None;
}
