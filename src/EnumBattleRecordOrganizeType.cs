/// <summary>
/// Starts at 1; zero is not a defined organize type.
/// </summary>
public enum EnumBattleRecordOrganizeType: uint
{
    SIMPLE = 1,  //简单
    REPLY,  //实际战斗
}
