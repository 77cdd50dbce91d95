/// <summary>
/// Daily limit kinds, each given an explicit value from 1 to 14 so the numbers do not depend on the
/// order of the entries.
/// </summary>
public enum DailyLimitType
{
    DBATTLE_FINISH = 1,
    DGOODS_BUY = 2,
    DITEM_USE = 3,
    DLOGIN = 4,
    DTASK_FINISH = 5,
    DRECHARGE = 6,
    DBAR_DROP1 = 7,
    DBAR_DROP2 = 8,
    DBAR_DROP3 = 9,
    DGRADE = 10,
    DSEND_GIFT = 11,
    DACCEPT_GIFT = 12,
    ENERGY_LUNCH = 13,
    ENERGY_DINNER = 14
}
