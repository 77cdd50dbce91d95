/// <summary>
/// NORMAL is zero, the default damage type.
/// </summary>
public enum EnumDamageType: uint
{
    NORMAL = 0, // 普通
    BUFF_RETURN_DAMAGE, //伤害反弹
    BUFF_DOT, // dot伤害
    BUFF_ESCORT, // 护身buff
}
