/// <summary>
/// Actor placement as uint, where PLACE is zero and NEED_RUN is 1.
/// </summary>
public enum EnumActorPosType: uint
{
    PLACE = 0,
    NEED_RUN,
}
