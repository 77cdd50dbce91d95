/// <summary>
/// Fixed int caps and amounts: level ceilings for each kind, a round limit, a skip-appear time,
/// experience amounts, and fund VIP and payment thresholds.
/// </summary>
public class MaxConstType
{
	public const int PLAYER_MAX_LEVEL	    =120;
	public const int HERO_MAX_LEVEL		=100;
	public const int MACHINE_MAX_LEVEL	=100;
	public const int EQUIP_MAX_LEVEL	=120;
	public const int RUNE_MAX_LEVEL		=15 ;
	public const int TOTEM_MAX_LEVEL		=15 ;

	public const int ROUND_MAX_COUNT		= 20;
	public const int BATTLE_SKIP_APPEAR_TIME	= 12;

	public const int SKYTOWER_EXP		= 1000;

    public const int SPORTS_EXP = 200;

	//基金福利
	public const int FUND_VIP_LEVEL_LIMIT	= 2;
	public const int FUND_PAY_MONEY		= 100;
}
