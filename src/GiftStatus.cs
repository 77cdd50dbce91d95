/// <summary>
/// Gift states, where SENT is 1 and ACCEPT follows as 2.
/// </summary>
public enum GiftStatus
{
    SENT = 1,
    ACCEPT
}
