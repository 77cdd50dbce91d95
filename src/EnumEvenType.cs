/// <summary>
/// Both values are explicit.
/// </summary>
public enum EnumEvenType: uint
{
    MONSTER = 1, // 怪物数据
    PLOT = 2 , // 剧情
}
