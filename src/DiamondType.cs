/// <summary>
/// Diamond source kinds numbered LOGIN = 1, COMPOUND 2, ACHIEVEMENT 3 and TIPS 4.
/// </summary>
public enum DiamondType
{
    LOGIN = 1,
    COMPOUND,
    ACHIEVEMENT,
    TIPS
}
