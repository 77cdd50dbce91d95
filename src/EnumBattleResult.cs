/// <summary>
/// Battle outcome as uint, where WIN is 1 and LOSE 2, so zero names neither.
/// </summary>
public enum EnumBattleResult : uint
{
    WIN = 1,
    LOSE
}
