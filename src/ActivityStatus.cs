/// <summary>
/// Activity states stored as uint, numbered from OPEN = 1 through FINISH = 5, so zero matches no
/// member.
/// </summary>
public enum ActivityStatus : uint
{
    OPEN = 1,
    PRE_UNDONE,
    NOT_OPEN,
    CLOSE,
    FINISH
}
