// 释放出现的效果
public enum EnumGainType:uint
{
    // buffer hot
    BUFF_HOT = 0,
    // 技能吸血
    SKILL_VAMPIRE,
    // 技能治疗
    SKILL_CURE,
    // 重生治疗
    SKILL_REBIRTH_CURE,
    //副本活动战斗结束之后的爆出来的物品
    ACTIVITY_DUNGEON_FILM_REWARD
}
