/// <summary>
/// Weekly limit kinds, with NONE at zero as the only member.
/// </summary>
public enum WeeklyLimitType 
{
    NONE = 0
}
