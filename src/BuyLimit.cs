/// <summary>
/// Purchase limit period, where NONE is zero, then LIFEON 1, DAY 2 and WEEK 3.
/// </summary>
public enum BuyLimit
{
    NONE = 0,
    LIFEON,
    DAY,
    WEEK
}
