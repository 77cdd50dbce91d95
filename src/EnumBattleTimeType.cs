/// <summary>
/// ONE through THREE match their speed multiplier numerically; AUTO is 4.
/// </summary>
public enum EnumBattleTimeType : uint
{
    ONE = 1, //1倍显示速度
	TWO,//2倍
	THREE,//3倍
    AUTO//自动加速
}
