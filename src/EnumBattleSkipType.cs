/// <summary>
/// NORMAL is zero, the default when no skip type is set.
/// </summary>
public enum EnumBattleSkipType : uint
{
    NORMAL = 0,   // 正常播放
    SKIP,    //跳过播放
}
