/// <summary>
/// Activity kinds as uint values, where NOMAL is 1, FRIEND 2 and CHALLENG 3.
/// </summary>
public enum ActivityType : uint
{
    NOMAL = 1,
    FRIEND,
    CHALLENG
}
