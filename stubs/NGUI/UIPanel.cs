// Stand-in for NGUI's UIPanel. Written from this game's calls: it keeps its clip range, and the
// alpha a TweenAlpha on the panel's object gives it. It clips and draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	public float alpha = 1f;
}
