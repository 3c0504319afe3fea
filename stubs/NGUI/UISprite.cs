// Stand-in for NGUI's UISprite. Written from this game's calls: it keeps the sprite name, atlas
// and fill amount the game sets, and its atlas sprite data is never null (every sprite measures
// 64 by 64 here, as there are no atlases).
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
	public float fillAmount = 1f;

	public UIAtlas.Sprite GetAtlasSprite()
	{
		return new UIAtlas.Sprite();
	}
}
