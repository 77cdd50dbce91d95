/// <summary>
/// Unlock feature identifiers, each given an explicit value from 1 to 28, followed by a separate
/// block of tip entries TIPS1 to TIPS8 at 1001 to 1008. The gap keeps tip values apart from feature
/// values, so any member above 1000 is a tip entry. New features numbered below 1001 stay clear of
/// the tips.
/// </summary>
public enum GradOpenType
{
    HEROTOUPGRADE = 1,
    EQUIPSYSTEM = 2,
    TWOHERO = 3,
    HEROLOTTERY = 4,
    HEROUPGRADESTAR = 5,
    HEROFORMULA = 6,
    PIECESOFWAR = 7,
    MYBUSINESSMAN = 8,
    RUNE = 9,
    MACHINEPETLEVEL = 10,
    MACHINEPETREFORM = 11,
    FRIENDBOSS = 12,
    FIVESTAREVALUATE = 13,
    REMARKABLEHERO = 14,
    INVITATIONOFGIFT = 15,
    ARENA = 16,
    TOTEMS = 17,
    SKYTOWER = 18,
    ACTIVITYOFDUNGEON = 19,
    MACHINEPET = 20,
    THREEHERO = 21,
    FOURHERO = 22,
    FIVEHERO = 23,
    MPCOMPONENTFORMULA = 24,
    TWOSPEED = 25,
    AUTOFIGHT = 26,
    WORLDBOSS = 27,
    RUNEUP = 28,

    //////////////提示/////////////////////
    TIPS1 = 1001,
    TIPS2 = 1002,
    TIPS3 = 1003,
    TIPS4 = 1004,
    TIPS5 = 1005,
    TIPS6 = 1006,
    TIPS7 = 1007,
    TIPS8 = 1008,
}
