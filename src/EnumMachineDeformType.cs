/// <summary>
/// How many times a machine can deform, as held in BattleData.machineMaxDeformCount (0, 1 or 2);
/// machineLevel counts the deforms done with the same values.
/// </summary>
public enum EnumMachineDeformType: uint
{
    NO_DEFORM = 0,  // 不变身
    ONE_DEFORM,     // 一变
    TWO_DEFORM,     // 二变
}
