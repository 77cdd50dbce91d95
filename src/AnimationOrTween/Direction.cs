/*
 * Play directions with signed values, so Reverse (-1) and Forward (1) are opposites and Toggle is
 * zero.
 */
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
