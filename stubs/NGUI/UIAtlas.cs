// Stand-in for NGUI's UIAtlas, which this game only loads (Resources.Load<UIAtlas>) and sets on
// sprites, and for its sprite data, whose outer and inner rectangles the game reads to size
// things. Written from this game's calls; the rectangles are an invented 64 by 64.
using UnityEngine;

public class UIAtlas : Object
{
	public class Sprite
	{
		public Rect outer = new Rect(0f, 0f, 64f, 64f);
		public Rect inner = new Rect(0f, 0f, 64f, 64f);
	}
}
