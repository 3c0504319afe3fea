// Stand-in for the NGUI inventory example's InvDatabase: a component holding a list of item
// templates; every enabled database is in InvDatabase.list. Written from the calls of the copied
// example scripts (InvDatabase.FindByID(id), InvDatabase.list[0].items).
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mList = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	public static InvDatabase[] list { get { return mList.ToArray(); } }

	void OnEnable()
	{
		if (!mList.Contains(this)) mList.Add(this);
	}

	void OnDisable()
	{
		mList.Remove(this);
	}

	// The first template with this id in any database, or null.
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in mList)
		{
			foreach (InvBaseItem item in db.items)
			{
				if (item != null && item.id == id) return item;
			}
		}
		return null;
	}
}
