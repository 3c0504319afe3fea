// Stand-in for UnityEngine.AsyncOperation, written from this game's calls: progress (and
// isDone) of an asynchronous scene load, which completes on the next frame.
namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }

		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
