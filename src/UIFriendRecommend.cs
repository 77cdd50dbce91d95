/*
 * Dialog for inviting one recommended player. Init shows the name and hero icon, OK sends an
 * invite unless the name is already a friend, and the dialog closes when the FRIEND_INVITEFRIEND
 * response arrives.
 */
using UnityEngine;

public class UIFriendRecommend : BaseUIFriendRecommend , IModal
{
	protected override void Initialite ()
	{
		base.Initialite ();
		mHttp.AddEventListener( Protocol.FRIEND_INVITEFRIEND, HttpRequestEventHandler );
	}
	
	protected override void Terminate ()
	{
		mHttp.RemoveEventListener( Protocol.FRIEND_INVITEFRIEND, HttpRequestEventHandler );
		base.Terminate ();
	}
	
	public void Init( string name, int HeroId, int level )
	{
		mTxtName.text = name;
		mIconBox.SetIcon(ItemType.Hero, HeroId, string.Format("LV.{0}", level),false);
	}
	
	protected override void ButtonClickHandler( GameObject go )
	{
		if( go == mBtnOk.gameObject )
		{
			if( Friend.IsAlreadyMyFriend( mTxtName.text ))
			{
				UIManager.Alert("该玩家已经在您的好友列表中!");
			}
			else
			{
				mHttp.Request(Protocol.PackFriendInviteFriend(mTxtName.text));
			}
		}
		else
		{
			UIManager.Close<UIFriendRecommend>();
		}
	}
	
	/// <summary>
	/// Reacts only to the invite response it registered for in Initialite, and closes the dialog.
	/// </summary>
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		HttpRequestEvent evt = e as HttpRequestEvent;
		
		if(evt.Type == Protocol.FRIEND_INVITEFRIEND)
		{
			UIManager.Close<UIFriendRecommend>();
		}
	}
}
