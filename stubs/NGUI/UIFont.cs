// Stand-in for NGUI's UIFont, as this game uses it: a label's font, asked only for the printed
// size of a string. Written from this game's calls; the size is plain: the longest line's
// character count by the number of lines (each character 1 by 1).
using UnityEngine;

public class UIFont
{
	public enum SymbolStyle
	{
		None,
	}

	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		return Measure(text);
	}

	internal static Vector2 Measure(string text)
	{
		if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
		string[] lines = text.Split('\n');
		int width = 0;
		foreach (string line in lines) if (line.Length > width) width = line.Length;
		return new Vector2(width, lines.Length);
	}
}
