// Stand-in for Prime31.Utils, written from this game's calls: logObject(object), which the game
// uses to log the store's lists and the Facebook results. A list is logged item by item.
using System.Collections;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			IEnumerable list = obj as IEnumerable;
			if (list == null || obj is string)
			{
				Debug.Log(obj);
				return;
			}
			foreach (object item in list) Debug.Log(item);
		}
	}
}
