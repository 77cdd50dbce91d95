/// <summary>
/// Starts at 1; zero matches neither enemy type.
/// </summary>
public enum EnumEnemyType: uint
{
    HERO = 1, // 玩家数据
    MONSTER, // 怪物数据
}
