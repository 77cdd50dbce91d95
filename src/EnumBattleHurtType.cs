/// <summary>
/// Battle damage kind as uint, with NONE zero, PHYSICS 1 and MAGIC 2.
/// </summary>
public enum EnumBattleHurtType: uint
{
    NONE = 0,
    PHYSICS,
    MAGIC,    
}
