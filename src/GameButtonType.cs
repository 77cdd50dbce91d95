/// <summary>
/// The suggestion buttons after a lost battle: each value is the number of the button
/// lossContainer/btn1..btn4 that UIBattleLose shows for it.
/// </summary>
public enum GameButtonType
{
    TEAM_SWITCH = 1,       // 调整阵容
    TEAM_HEROUPGRADE = 2,  // 英雄升级
    TEAM_TRANS = 3,        // 变形器升级
    TEAM_FORMULA = 4,      // 装备锻造
}
