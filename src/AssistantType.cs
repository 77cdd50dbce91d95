/// <summary>
/// Assistant notice kinds numbered from FRIEND_INVITE = 1 to ENERGYDINNER = 16, with singular and
/// plural friend invite and gift notices kept as separate values.
/// </summary>
public enum AssistantType
{
    FRIEND_INVITE = 1,
    FRIEND_INVITES,
    FRIEND_GIFT,
    FRIEND_GIFTS,
    FRIEND_BOSS,
    ACHIEVEMENT,
    MISSION,
    ADVENTURE_SELLER,
    ADVENTURE_HERO,
    ADVENTURE_INVITE,
    ADVENTURE_GRADE,
    PIECESOFWAR,
    PIECESOFWARMUCH,
    DAILYMISSION,
    ENERGYLUNCH,
    ENERGYDINNER
}
