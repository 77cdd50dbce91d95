/// <summary>
/// AimData.self_status and aim_status. NORMAL is zero; self_status 1 is a crit, aim_status 1 a
/// dodge and aim_status 2 a block, as ProcessHurt and ProcessDodge read them.
/// </summary>
public enum EnumBattleHurtStatus: uint
{
    NORMAL = 0,  // 正常
    CRIT = 1,    // 暴击 (self_status)
    AVOID = 1,   // 闪避 (aim_status)
    BLOCK = 2,   // 格挡 (aim_status)
}
