// Stand-in for UnityEngine.Texture, written from this game's calls: Resources.Load<Texture>
// gives one (empty, there is no art here) that is handed to a UITexture.
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
