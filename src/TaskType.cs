/// <summary>
/// Task kinds with explicit codes 1 to 5 and 10 to 14, and no member has a value from 6 to 9.
/// </summary>
public enum TaskType
{
    DAILYMISSION = 1,
    NORMALMISSION = 2,
    ACHIEVEMENT = 3,
    COMPOUND = 4,
    GROWFUND = 5,
    DAILYACTIVITY = 10,
    NORMALACTIVITY = 11,
    ADDCHARGE = 12,
    ADDCONSUME = 13,
    SINGLEMAXCHARGE = 14
}
