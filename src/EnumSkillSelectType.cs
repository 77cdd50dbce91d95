/// <summary>
/// NORMAL is zero; CURING is 5.
/// </summary>
public enum EnumSkillSelectType: uint
{
    NORMAL = 0,  // 普通
    REBIRTH,   // 重生
    PURIFY,    // 解除单个负面
    PURIFY_ALL,// 解除所有负面
    VAMPIRE,   // 吸血
    CURING      // 治疗
}
