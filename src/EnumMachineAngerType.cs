/// <summary>
/// Machine rage steps: MAX fills the attack bar (the same 8 as the bar's repeat cycle after the
/// last deform); ONE_STAGE fills the 3-pip deform bar.
/// </summary>
public enum EnumMachineAngerType: uint
{
    ONE_STAGE = 3,  // 变身槽
    MAX = 8,        // 攻击槽
}
