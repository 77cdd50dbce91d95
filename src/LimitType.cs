/// <summary>
/// Limit kinds numbered from BATTLE_FINISH = 1 through MAX_PK = 16.
/// </summary>
public enum LimitType
{
    BATTLE_FINISH = 1,
    GOODS_BUY,
    ITEM_USE,
    FIRST_RECHARGE, //首冲
    LEVEL,
    VIPLEVEL,
    TASK_FINISH,
    LOGIN_DAY,
    FIRST_EQUIP,
    INVITE_COIN,
    BOX_A_REWARD,
    BOX_S_REWARD,
    BOSS_MAX_ENERGY,
    MAX_ENERGY,
    MAX_CAMP_STAR,
    MAX_PK
}
