// Stand-in for UnityEngine.AddComponentMenu, written from this game's calls: an editor menu
// path on a class; nothing reads it here.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
