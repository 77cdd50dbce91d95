/// <summary>
/// Price currency as uint with explicit codes, where GOLD is 1 and INGOT 3, listed out of numeric
/// order.
/// </summary>
public enum PriceType : uint
{
    INGOT = 3,
    GOLD = 1
}
