/// <summary>
/// Achievement categories, with NONE as zero and the others numbered 1 to 4.
/// </summary>
public enum AchivementType
{
    NONE = 0,
    GROW,
    HONOR,
    SOCIAL,    
    MONEY,
}
