// Stand-in for NGUI's UIWidget, the base of the game's labels, sprites and textures.
// Written from this game's calls: it keeps what the game sets (color/alpha, depth, pivot) so the
// screen can be read back, and gives a panel that is never null. It draws nothing.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		Left,
		Center,
		Right,
	}

	public Color color = Color.white;
	public int depth;
	public Pivot pivot = Pivot.Center;

	UIPanel mPanel;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Transform cachedTransform { get { return transform; } }

	// The nearest UIPanel on this object or above it; where there is none, one is added here.
	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				for (Transform t = transform; t != null && mPanel == null; t = t.parent)
				{
					UIPanel[] found = t.GetComponents<UIPanel>();
					if (found.Length > 0) mPanel = found[0];
				}
				if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			}
			return mPanel;
		}
	}
}
