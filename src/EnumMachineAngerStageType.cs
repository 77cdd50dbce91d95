/// <summary>
/// Which rage threshold a machine reached, as BattleGlobe.getMachineAttackCount returns it and
/// UIBattle.MachineReset compares it: TWO and FOUR are the first and second deform.
/// </summary>
public enum EnumMachineAngerStageType: uint
{
    ONE = 1,  // 第一次攻击
    TWO,      // 第一次变身
    THREE,    // 变身后攻击
    FOUR,     // 第二次变身
    FIVE,     // 循环攻击
}
