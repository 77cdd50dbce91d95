/*
 * Alert shown when the player has no friends to ask for boss help; cancel simply closes it.
 */
using UnityEngine;

public class UIFriendNoneAlert : BaseUIFriendNoneAlert, IForward, IModal
{
    protected override void Initialite()
    {
        base.Initialite();
        mTxtContent.text = "<font color='#ff4e00'>暂无好友</font>\n出门在外靠朋友快去加一些吧";
    }

    protected override void ButtonClickHandler(GameObject go)   
    {
        if (go == mBtnCancel.gameObject)
        {
            UIManager.Close<UIFriendNoneAlert>();
        }
        else if (go == mBtnOk.gameObject)
        {
            // OK also closes the help window and replaces the friend boss screen with the friend
            // screen.
            UIManager.Close<UIFriendNoneAlert>();
            UIManager.Close<UIAskForHelp>();
            UIManager.Replace<UIFriendBoss, UIFriend>();
        }
    }
}
