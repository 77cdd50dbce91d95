/*
 * Dialog for typing a player name to invite. SetName fills the input and attaches submit and press
 * handlers, which Terminate detaches. The prompt text is cleared when the input is pressed and put
 * back when an empty name or the player's own name is submitted. OK checks the name before sending
 * the invite and closing.
 */
using UnityEngine;

public class UIFriendAdd : BaseUIFriendAdd , IModal
{
	private const string DEFAULTSTRING = "请在此处输入玩家名称";
	
    public void SetName()
    {
        SetName(DEFAULTSTRING);
    }

    public void SetName(string str)
    {
        mInput.value = str;
		EventDelegate.Add(mInput.onSubmit, OnSubmit);
		UIEventListener.Get(mInput.gameObject).onPress += PressHandler;
    }
	
	protected override void Terminate ()
	{
		EventDelegate.Remove(mInput.onSubmit, OnSubmit);
		UIEventListener.Get(mInput.gameObject).onPress -= PressHandler;
		
		base.Terminate ();
	}
	
	private void OnSubmit()
	{
		if(mInput.value == string.Empty || mInput.value == Global.Player.Name)
		{
			mInput.value = DEFAULTSTRING;
		}
	}
	
	/// <summary>
	/// Clears the prompt only on press-down, so a name the player has typed is kept.
	/// </summary>
	private void PressHandler(GameObject go, bool state)
	{
		if(state)
		{
			if(mInput.value == DEFAULTSTRING)
			{
				mInput.value = string.Empty;
			}
		}
	}
	
	protected override void ButtonClickHandler (GameObject go)
	{
		// Checks run in order: own name, already a friend, then neither the prompt nor empty. Only
		// a name that passes all three is sent.
		if( go == mBtnOk.gameObject )
		{
			if(mInput.value == Global.Player.Name)
			{
				UIManager.Message("不允许添加自己为好友!", 3000);
			}
			else if( Friend.IsAlreadyMyFriend(mInput.value) )
			{
				UIManager.Message("该玩家已经在您的好友列表中!", 3000);
			}
			else if(mInput.value != DEFAULTSTRING && mInput.value != string.Empty)
            {
				mHttp.Request(Protocol.PackFriendInviteFriend(mInput.value));
				UIManager.Close<UIFriendAdd>();
            }
            else
            {
				UIManager.Message("用户名不合法！", 3000);
            }
		}
		else
		{
			UIManager.Close<UIFriendAdd>();
		}
	}
}
