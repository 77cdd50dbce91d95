/// <summary>
/// Every value is explicit, so adding members keeps existing records readable.
/// </summary>
public enum EnumBattleRecordType: uint
{
    // 战斗公共信息
    DUNGEON_INFO = 0,

    // 战斗结束信息
    DUNGEON_END = 1,
    
    // 英雄攻击信息
    HERO_ATTACK = 2,
    
    // 机械攻击信息
    MECHINE_ATTACK = 3,
    
    // 机械变形信息
    MECHINE_DEFORM = 4,
    
    // 对象持续Buff相关
    BUFF_DOT = 5,

    // 单位移动
    TEAM_MOVE = 6,
    // 直接出现
    TEAM_DIRECT_APPEAR = 7,
    // 转入下一个tunr
    TEAM_TURN_NEXT = 8,
    // 怪物击杀
    MONSTER_SWEEP = 9,
    //必杀
    SUPER_STRIKE = 10
}
