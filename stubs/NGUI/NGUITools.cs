// Stand-in for NGUI's NGUITools, of which this game (the inventory example scripts) calls only
// RandomRange. Written from this game's calls: an int from min to max, both included.
public static class NGUITools
{
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}
}
