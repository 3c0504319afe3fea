// Stand-in for NGUI's UIGrid. Written from this game's calls: the game calls Reposition after
// adding cells. The children keep their order and places; nothing is laid out.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public void Reposition()
	{
	}
}
