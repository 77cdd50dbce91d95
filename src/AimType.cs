/// <summary>
/// Skill target choice, the value of Skill column 21. SELF is zero; the order follows
/// BattleRecordCreator.GetBattleSelectAim, which picks the targets for each value.
/// </summary>
public enum AimType: uint
{
    SELF = 0,                  // 自己
    SINGLE,                    // 单体
    TEAM_RANDOM_ALL,           // 己方全体
    ENEMY_RANDOM_ALL,          // 敌方全体
    ENEMY_ROWS,                // 敌方横排
    ENEMY_COLUMNS,             // 敌方纵列
    TEAM_ROWS,                 // 己方横排
    TEAM_COLUMNS,              // 己方纵列
    TEAM_ASSIGN_RANDOM,        // 己方随机多人
    ENEMY_ASSIGN_RANDOM,       // 敌方随机多人
    TEAM_HP_LOWEST,            // 己方生命警报
    TEAM_STATE_DEATH,          // 己方死亡者一个
    ENEMY_HP_LOWEST,           // 敌方残血警报
    TEAM_EXCLUDE_BUFF,         // 己方指定buff随机多人
    ENEMY_EXCLUDE_BUFF,        // 敌方指定buff随机多人
    MACHINE_SINGLE,            // 敌方机甲单人
    MACHINE_GROUP,             // 敌方机甲全体
    SELF_ADJUST,               // 按自己前后位置相反
    ENEMY_FIRST_LINE,          // 优先敌方前排
    ENEMY_LATER_LINE,          // 优先敌方后排
    MACHINE_SINGLE_VARIABLE,   // 可变机甲单体
}
