/*
 * Disable rules whose signs follow the play direction values: after Forward is 1, after Reverse is
 * -1, and zero disables nothing.
 */
namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DoNotDisable = 0,
		DisableAfterForward = 1,
		DisableAfterReverse = -1,
	}
}
