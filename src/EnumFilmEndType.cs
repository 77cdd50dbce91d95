// 战斗结束类型
public enum EnumFilmEndType:uint
{
   // 战斗前
   BATTLE_BEFORE = 1,
   // 战斗后
   BATTLE_AFTER,
   // 纯动画
    BATTLE_ONLY_FILM
}
