// Stand-in for UnityEngine.TextAsset, written from this game's calls: the CSV tables come back
// from Resources.Load as a TextAsset (copied with Instantiate) whose text is read.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() { text = ""; }

		public string text { get; internal set; }
	}
}
