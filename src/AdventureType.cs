/// <summary>
/// Adventure kinds numbered from LOGIN = 0 upward, ending with SELLER at 11.
/// </summary>
public enum AdventureType
{
    LOGIN = 0,
    GROWFUND,
    ADDCHARGE,
    ADDCONSUME,
    SINGLEMAXCHARGE,
    COMPOUND,
    HERO,
    GRADE,
    ENERGY,
    INVITE,
    MISSION,
    SELLER
}
