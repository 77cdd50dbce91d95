/// <summary>
/// Compound tiers starting at GREEN = 2, so BLUE is 3 and PURPLE 4, and no member has value 0 or 1.
/// </summary>
public enum CompoundType
{
    GREEN = 2,
    BLUE,
    PURPLE
}
