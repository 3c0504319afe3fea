// Stand-in for UnityEngine.SerializeField, written from this game's calls: marks a private
// field as set in the scene (the engine stand-in fills such fields with blank placeholders).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
