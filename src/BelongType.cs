/// <summary>
/// Ownership kind as uint with explicit values, STORE = 1 and GOLD = 2.
/// </summary>
public enum BelongType : uint
{
    STORE = 1,
    GOLD = 2
}
