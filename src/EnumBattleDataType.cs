/// <summary>
/// HERO is zero, the default value of this type.
/// </summary>
public enum EnumBattleDataType: uint
{    
    HERO = 0,           //冒险者
    MONSTER,       //敌人
    MACHINE,       //器灵
}
