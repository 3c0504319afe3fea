// Stand-in for Prime31's FacebookSessionDefaultAudience, written from this game's calls: the
// audience the game asks publish permissions for.
namespace Prime31
{
	public enum FacebookSessionDefaultAudience
	{
		Everyone
	}
}
