/// <summary>
/// Battle number prefix kinds as uint, running from MISS = 0 through NULL = 8.
/// </summary>
public enum EnumBattleNumberPrefixType: uint
{
    MISS = 0,           
    RETURN,       
    RESUME,
    PURIFY,
    IMMUNITY,
    DAMAGE,
    ABSORB,
    BLOCK,
    NULL,
}
