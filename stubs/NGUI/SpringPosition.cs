// Stand-in for NGUI's SpringPosition. Written from this game's calls: the game only looks it up
// (a field of StatusMain, a component on a drag target) and destroys it, so it holds nothing.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
}
