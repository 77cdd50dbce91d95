/// <summary>
/// REALITY is zero, the default run time type.
/// </summary>
public enum EnumRunTimeType: uint
{
	REALITY = 0,  // 现实时间
	VIRTUAL,  // 虚拟时间
}
