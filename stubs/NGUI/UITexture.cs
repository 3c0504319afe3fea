// Stand-in for NGUI's UITexture. Written from this game's calls: it keeps the texture and the
// uv rectangle the game sets.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
