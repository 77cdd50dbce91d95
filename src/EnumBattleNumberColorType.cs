/// <summary>
/// RED_DAMAGE is zero, so an unset color reads as plain red damage.
/// </summary>
public enum EnumBattleNumberColorType: uint
{
	RED_DAMAGE = 0,   //红色
	RED_CRIT_DAMAGE,   //暴击红色
	GREEN_ADD_HP,       // 绿色
	BLUE_GAIN     //蓝色
}
