/// <summary>
/// Starts at 1; zero is not a defined drop type.
/// </summary>
public enum EnumDropType: uint
{
    EQUIP = 1, // 装备
    ITEM, // 物品
    HERO, // 英雄
}
