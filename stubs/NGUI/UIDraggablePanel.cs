// Stand-in for NGUI's UIDraggablePanel. Written from this game's calls: the game switches it on
// and off and hides its vertical scroll bar, which is therefore never null. Its children stay
// where and in the order they are; nothing is dragged or laid out.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar = new UIScrollBar();
}
