/// <summary>
/// Friend request states, with INVITE 1, CONFIRM 2 and REFUSE following at 3.
/// </summary>
public enum FriendStatus
{
    INVITE = 1,
    CONFIRM = 2,
    REFUSE
}
