/// <summary>
/// Texts passed to UIManager.Popup.
/// </summary>
public class PopupKey
{
    public const string FriendBoss_SuccessFul = "魔王已全部被消灭！";
    public const string FriendBoss_BossFlee = "该魔王已经逃走了";
}
