// Stand-in for NGUI's UITable. Written from this game's calls: Reposition after adding rows (no
// layout is done) and the list of its child transforms, in their order.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public List<Transform> children
	{
		get
		{
			List<Transform> list = new List<Transform>();
			for (int i = 0; i < transform.childCount; ++i) list.Add(transform.GetChild(i));
			return list;
		}
	}

	public void Reposition()
	{
	}
}
