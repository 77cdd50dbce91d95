/*
 * Enable choice, where zero does nothing and 1 enables the target then plays it.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
