// Stand-in for NGUI's UILabel. Written from this game's calls: it keeps the text and the settings
// the game writes, so a screen's texts can be read back; its printed size is a plain measure
// (the longest line's character count by the line count) and its font is never null.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Outline,
	}

	public string text = "";
	public int lineWidth;
	public int maxLineCount;
	public Effect effectStyle = Effect.None;
	public UIFont font = new UIFont();
	public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.None;

	public Vector2 relativeSize { get { return UIFont.Measure(text); } }
}
