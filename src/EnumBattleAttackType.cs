/// <summary>
/// Starts at 1; MACHINE_SKILL is 4.
/// </summary>
public enum EnumBattleAttackType: uint
{
    NORMAL = 1,  //普攻
    SKILL,       // 斗技
    FIT_SKILL,   //组合技
    MACHINE_SKILL //器灵技,
}
