// Stand-in for NGUI's UIScrollBar, which this game only reaches as a draggable panel's vertical
// scroll bar to hide it (alpha = 0). Written from this game's calls; it keeps the alpha.
public class UIScrollBar
{
	public float alpha = 1f;
}
