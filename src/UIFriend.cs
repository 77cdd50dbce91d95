/*
 * Runs the friend screen, which switches between three views: a combined list (an optional
 * system-message row followed by confirmed friends), a single-friend view with whisper chat and
 * gift buttons, and a pending-invite view. Initialite hooks list clicks, touch gestures, player
 * friend and chat events and gift HTTP responses, and Terminate removes the player, gesture and
 * HTTP subscriptions again. mWhisperFriend records whose single view is open and is null in the
 * list and invite views. The swipe fields mark at most one list row whose delete controls are
 * showing. Button and row clicks send requests, and OnFriendUpdate redraws the views and shows
 * gift messages when the results come back.
 */
using UnityEngine;
using System.Collections;

public class UIFriend : BaseUIFriend, IModal {
	/// <summary>
	/// 好友上限
	/// </summary>
	private const int FRIEND_LIMIT = 30;
	/// <summary>
	/// Energy per gift. AcceptHandler uses it for the overflow check, and the send and accept
	/// messages display it.
	/// </summary>
	private const int GIFT_PLUS_ENERGY = 2;

	/// <summary>
	/// Set in Initialite from the m* components. allMsgContainer's active state is how the swipe
	/// and tap handlers know the list view is showing.
	/// </summary>
	private GameObject allMsgContainer;
	private GameObject friendsMsgContainer;
	private GameObject singleMsgContainer;
	private GameObject systemMsgContainer;
	
	/// <summary>
	/// Header cell of the single view. Clicking it returns to the list through ShowAllList.
	/// </summary>
	private GameObject selectionCell;
	
	protected override void Initialite()
	{
		base.Initialite( UIBase.HomeButtonType.HOME,"Friend");
		
		// Both lists send clicks to OnContentClick, which tells them apart by the panel argument.
		mAllList.onContentClick = OnContentClick;
		mSysList.onContentClick = OnContentClick;
		
		allMsgContainer = mAllMsgContainer.gameObject;
		singleMsgContainer = mSingleMsgContainer.gameObject;
		friendsMsgContainer = mFriendsMsgContainer.gameObject;
		systemMsgContainer = mSystemMsgContainer.gameObject;
		
		selectionCell = mSelectionCell.gameObject;
		
		UIEventListener.Get( selectionCell ).onClick = ButtonClickHandler;
		
		// Terminate removes every subscription made here except the list click callbacks. Anything
		// added here needs a matching removal there, or the handler stays attached to
		// Global.Player or EasyTouch after the screen closes.
		Global.Player.onFriendUpdate += OnFriendUpdate;
		
		RefreshUI();
		
		EasyTouch.On_SwipeEnd += OnSwipeEnd;
		EasyTouch.On_SimpleTap += OnSimpleTap;
		
		Global.Player.onChat += OnChat;
		
		mHttp.AddEventListener( Protocol.FRIEND_SENDGIFT, HttpRequestEventHandler );
		mHttp.AddEventListener( Protocol.FRIEND_ACCEPTGIFT, HttpRequestEventHandler );
	}
	
	/// <summary>
	/// Shows mExist and rebuilds the list when there is at least one system message or confirmed
	/// friend. Otherwise it shows the empty mNone state, whose add button is mBtnNoneAdd. The
	/// rebuild itself only happens while mAllList is active.
	/// </summary>
	public void RefreshUI()
	{
		if( Friend.SysMsgNum > 0 || Friend.GetConfirmFriends().Length > 0 )
		{
			NGUITools.SetActive( mExist.gameObject, true );
			NGUITools.SetActive( mNone.gameObject, false );
			InitAllListData();
		}
		else
		{
			NGUITools.SetActive( mExist.gameObject, false );
			NGUITools.SetActive( mNone.gameObject, true );
		}
	}
	
	/// <summary>
	/// Opens the chat view for a friend by id. An id not found by Friend.FindFriend does nothing.
	/// </summary>
	public void Whisper( int userId )
	{
		Friend friend = Friend.FindFriend( userId );
		if(friend != null)
		{
			InitSingleMsg( friend );
		}
	}
	
	/// <summary>
	/// Closing the screen also refreshes the home menu's friend indicator, if that menu is open,
	/// and closes any UIRoleHomeworld.
	/// </summary>
	protected override void Terminate()
	{
		mHttp.RemoveEventListener( Protocol.FRIEND_SENDGIFT, HttpRequestEventHandler );
		mHttp.RemoveEventListener( Protocol.FRIEND_ACCEPTGIFT, HttpRequestEventHandler );
		
		Global.Player.onFriendUpdate -= OnFriendUpdate;
		EasyTouch.On_SwipeEnd -= OnSwipeEnd;
		EasyTouch.On_SimpleTap -= OnSimpleTap;
		Global.Player.onChat -= OnChat;
		
		UIHomeworldMenu uiMenu = UIManager.Get<UIHomeworldMenu>();
		if(uiMenu != null)
		{
			uiMenu.RefreshNewMsgFriend();
		}
		
		UIManager.Close<UIRoleHomeworld>();
		
		base.Terminate();
	}
	
	/// <summary>
	/// mSelectedFriend is the row whose delete controls are shown. It only matters while mIsSwiping
	/// is true, and OnContentUpdate reads both fields.
	/// </summary>
	private bool mIsSwiping = false;
	private Friend mSelectedFriend = null;
	private void OnSwipeEnd( Gesture gesture )
	{
		// Only horizontal swipes with a deltaTime of at least 0.003 count, and only while the list
		// view is showing and the selected object's name contains "Grid".
		if( NGUITools.GetActive( allMsgContainer ) && gesture.deltaTime >= 0.003f )
		{
			if( gesture.swipe == EasyTouch.SwipeType.Left || gesture.swipe == EasyTouch.SwipeType.Right )
			{
				if( UICamera.selectedObject != null && UICamera.selectedObject.name.IndexOf("Grid") >= 0 )
				{
					GameObject item = mAllList.CheckItem( gesture.startPosition );
					if( item != null )
					{
						Friend friend = mAllList.getData( item ) as Friend;
						if(friend != null)
						{
							// Swiping a different row closes any open one and opens the new one.
							// Swiping the same row again just closes it. For example, swiping row
							// A sets mSelectedFriend to A, and a second swipe on A resets it to
							// null. refresh redraws the rows so OnContentUpdate shows the change.
							if( mSelectedFriend != friend )
							{
								CancelSwipeDel();
								mIsSwiping = true;
								mSelectedFriend = friend;
								mAllList.refresh();
							}
							else
							{
								CancelSwipeDel();
							}
						}
					}
				}
			}
		}
	}
	
	private void OnSimpleTap( Gesture gesture )
	{
		CancelSwipeDel();
	}
	
	/// <summary>
	/// A tap closes open delete controls, except when the selected object is "btnDel". In that case
	/// the row stays in swipe state so the delete click still reaches OnContentClick.
	/// </summary>
	private void CancelSwipeDel()
	{
		if( mIsSwiping && NGUITools.GetActive( allMsgContainer ) )
		{
			if( UICamera.selectedObject != null && UICamera.selectedObject.name == "btnDel" )
			{
				return;
			}
			
			mIsSwiping = false;
			mSelectedFriend = null;
			mAllList.refresh();
		}
	}
	
	private Friend mWhisperFriend;
	private void OnChat(ChatMessage msg)
	{
		// Any whisper rebuilds the list so the unread badges change. If it comes from the friend
		// whose chat is open, it makes the same SetNewTime call that InitSingleMsg makes on
		// opening.
		if(msg.IsWhisper)
		{
			RefreshUI();
			if(mWhisperFriend != null)
			{
				if( msg.id == mWhisperFriend.Id )
				{
					ChatMessage.SetNewTime( mWhisperFriend.Id );
				}
			}
		}
	}
	
	/// <summary>
	/// Row order is: a system row first (only when SysMsgNum &gt; 0), then confirmed friends for
	/// whom FriendGift is true, newest login first, then all other confirmed friends sorted by chat
	/// recency. Friends of any other status are left out.
	/// </summary>
	private void InitAllListData()
	{
		if( NGUITools.GetActive( mAllList.gameObject ) )
		{
			mAllList.clearDatas();
			
			if(Friend.SysMsgNum > 0)
			{
				// false is not a Friend, so getData(...) as Friend gives null for this row.
				// OnContentUpdate and OnContentSelected treat that null as the system row.
				mAllList.addData(false);
			}
			
			System.Collections.Generic.List<Friend> hasGotList = new System.Collections.Generic.List<Friend>();//已领取
			System.Collections.Generic.List<Friend> gotList = new System.Collections.Generic.List<Friend>();//未领取
			foreach( Friend friend in Global.Player.Friends.Values )
			{
				if( friend.Status == FriendStatus.CONFIRM )
				{
					if( FriendGift( friend ) )
					{
						gotList.Add( friend );
					}
					else
					{
						hasGotList.Add(friend);
					}
				}
			}
			
			gotList.Sort((Friend x, Friend y) => {
				return y.LoginTime.CompareTo( x.LoginTime );
			});
			
			// First key is the newest GetLastMsg(id, true) message, and a friend who has one comes
			// before one who doesn't. Ties go to GetLastMsg(id, false), then to newest LoginTime.
			// Example: x has a message at serverTime 100 and y has none, so SortFriend returns -1
			// and x goes first.
			hasGotList.Sort((Friend x, Friend y) => {
				ChatMessage xMsg = ChatMessage.GetLastMsg( x.Id, true );
				ChatMessage yMsg = ChatMessage.GetLastMsg( y.Id, true );
				int ret = SortFriend( xMsg, yMsg );
				
				if(ret == 0)
				{
					xMsg = ChatMessage.GetLastMsg( x.Id, false );
					yMsg = ChatMessage.GetLastMsg( y.Id, false );
					ret = SortFriend( xMsg, yMsg );
					if(ret == 0)
					{
						return y.LoginTime.CompareTo(x.LoginTime);
					}
					else
					{
						return ret;
					}
				}
				else
				{
					return ret;
				}
			});
			
			// Appending keeps every friend in gotList ahead of the hasGotList friends.
			foreach(Friend data in hasGotList)
			{
				gotList.Add(data);
			}
			
			foreach(Friend data in gotList)
			{
                mAllList.addData(data);
            }
			
			// With 12 friends this reads "12/30".
			mNumbers.text = string.Format("{0}/{1}", Global.Player.FriendNum, FRIEND_LIMIT);
		}
	}
	
	/// <summary>
	/// Newer serverTime sorts first, and a friend with a message beats one without. 0 is returned
	/// only when both are null or the times are equal, which lets the comparator fall through to
	/// its next key.
	/// </summary>
	private int SortFriend(ChatMessage msgX, ChatMessage msgY)
	{
		if(msgX != null && msgY != null)
		{
			return msgY.serverTime.CompareTo(msgX.serverTime);
		}
		else if(msgX != null)
		{
			return -1;
		}
		else if(msgY != null)
		{
			return 1;
		}

		return 0;
	}
	
	/// <summary>
	/// Lists only friends in INVITE status, and only while mSysList is active. The count label is
	/// updated either way.
	/// </summary>
	private void InitSysListData()
	{
		if( NGUITools.GetActive( mSysList.gameObject ) )
		{
			mSysList.clearDatas();
			
			foreach( Friend friend in Global.Player.Friends.Values )
			{
				if( friend.Status == FriendStatus.INVITE )
				{
					mSysList.addData( friend );
				}
			}
			
			gameObject.GetComponent<UIPanel>().Refresh();
		}
		
		mNumbers.text = string.Format("{0}/{1}", Global.Player.FriendNum, FRIEND_LIMIT);
	}
	
	/// <summary>
	/// After a send or accept gift response, redraws the single view's header cell for the open
	/// friend so its tags and buttons match the new gift state. Nothing happens when no friend view
	/// is open.
	/// </summary>
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		HttpRequestEvent htpEvt = e as HttpRequestEvent;
		if(htpEvt != null)
		{
			if(htpEvt.Type == Protocol.FRIEND_ACCEPTGIFT || htpEvt.Type == Protocol.FRIEND_SENDGIFT)
			{
				if(mWhisperFriend != null)
				{
					InitSingleMsgData(mSelectionCell, mWhisperFriend);
				}
			}
		}
	}
	
	/// <summary>
	/// Used after confirming invites. It removes those friends from the invite list, updates the
	/// count, and falls back to the list view once no invites are left.
	/// </summary>
	private void RefreshSysList(params Friend[] friends)
	{
		RemoveSysMsgData(friends);
		
		mNumbers.text = string.Format("{0}/{1}", Global.Player.FriendNum, FRIEND_LIMIT);
		
		if(mSysList.datasCount <= 0)
		{
			ShowAllList();
		}
	}
	
	private void RemoveSysMsgData( params Friend[] friends )
	{
		if( NGUITools.GetActive( mSysList.gameObject ) )
		{
			foreach(Friend friend in friends)
			{
				mSysList.removeData(friend);
			}
		}
	}
	
	/// <summary>
	/// Dispatches on the request type. Most types just rebuild through RefreshUI. FRIEND_PUSHREFUSE
	/// and FRIEND_INVITEFRIEND do nothing here.
	/// </summary>
	protected void OnFriendUpdate( HttpRequestEvent evt, params Friend[] friends )
	{
		if( evt.Type == Protocol.FRIEND_GETUSERFRIEND )
		{
			RefreshUI();
		}
		else if( evt.Type == Protocol.FRIEND_CONFIRM )
		{
			RefreshSysList(friends);
		}
		else if( evt.Type == Protocol.FRIEND_PUSHCONFIRM )
		{
			RefreshUI();
		}
		else if( evt.Type == Protocol.FRIEND_REFUSE )
		{
			RemoveSysMsgData(friends);
			
			if(mSysList.datasCount <= 0)
			{
				ShowAllList();
			}
		}
		else if( evt.Type == Protocol.FRIEND_PUSHREFUSE )
		{
		}
		else if( evt.Type == Protocol.FRIEND_INVITEFRIEND )
		{
		}
		else if( evt.Type == Protocol.FRIEND_PUSHINVITE )
		{
			// InitSysListData goes first so an open invite view picks up the new invite. It does
			// nothing while that view is inactive.
			InitSysListData();
			RefreshUI();
		}
		else if( evt.Type == Protocol.FRIEND_DEL )
		{
			RefreshUI();
		}
		else if( evt.Type == Protocol.FRIEND_PUSHDEL )
		{
			RefreshUI();
		}
		else if( evt.Type == Protocol.FRIEND_SENDGIFT )
		{
			RefreshUI();
			
			try
			{
				// Expects evt.data to be a Hashtable whose "newGift" ArrayList has a Hashtable
				// first element. If any cast or index fails, the empty catch skips only the
				// message, because RefreshUI has already run.
				Hashtable hasTable = (Hashtable)( (ArrayList)((Hashtable)evt.data)["newGift"] )[0];
				int acceptId = 0;
				HashUtil.TryGetValue( hasTable, "acceptId", ref acceptId );
				if(Global.Player.Friends.ContainsKey( acceptId ))
				{
					string descString = string.Empty;
					if(Global.Player.RestSendGiftNum > 0)
					{
						// Arguments: {0} is the friend's name, {1} the remaining send count, {2}
						// the energy per gift.
						descString = string.Format("你已经向好友<font color='#F98A90'>{0}</font>赠送了<font color='#FF6934'>{2}</font>点体力,你获得1点体力\n<font color='#53E82B'>(今天还可以赠送</font><font color='#FF6934'>{1}</font><font color='#53E82B'>次！)</font>",
							Global.Player.Friends[acceptId].Name, Global.Player.RestSendGiftNum, GIFT_PLUS_ENERGY);
					}
					else
					{
						descString = string.Format("你已经向好友<font color='#F98A90'>{0}</font>赠送了<font color='#FF6934'>{1}</font>点体力,你获得1点体力\n<font color='#53E82B'>(明日可继续赠送!)</font>",
							Global.Player.Friends[acceptId].Name, GIFT_PLUS_ENERGY);
					}
					UIManager.Message(descString, 3000);
				}
			}
			catch
			{
				
			}
		}
		else if( evt.Type == Protocol.FRIEND_ACCEPTGIFT )
		{
			RefreshUI();
			
			string descString = string.Empty;
			if(Global.Player.RestAcceptGiftNum > 0)
			{
				// Here {0} is the remaining accept count and {1} the energy per gift, the reverse
				// of the send message above.
				descString = string.Format("你成功领取<font color='#FF6934'>{1}</font>点体力\n<font color='#53E82B'>(今天还可以领取</font><font color='#FF6934'>{0}</font><font color='#53E82B'>次！)</font>", Global.Player.RestAcceptGiftNum, GIFT_PLUS_ENERGY);
			}
			else
			{
				descString = string.Format("你成功领取<font color='#FF6934'>{0}</font>点体力\n<font color='#53E82B'>(明日可继续领取！)</font>", GIFT_PLUS_ENERGY);
			}
			
			UIManager.Message(descString, 3000);
		}
		else if( evt.Type == Protocol.FRIEND_NEWGIFT )
		{
			RefreshUI();
		}
	}
	
	/// <summary>
	/// A null fData opens the invite view; a Friend fills the header cell and starts a whisper chat
	/// with that friend. mWhisperFriend is set to fData either way, so the invite view leaves it
	/// null.
	/// </summary>
	private void InitSingleMsg( Friend fData )
	{
		NGUITools.SetActiveSelf(allMsgContainer, false);
		NGUITools.SetActiveSelf(singleMsgContainer, true);
		
		if(fData == null)
		{
			NGUITools.SetActiveSelf(friendsMsgContainer, false);
			NGUITools.SetActiveSelf(systemMsgContainer, true);
			SetCellToSys(mSelectionCell, true);
			
			InitSysListData();
		}
		else
		{
			SetCellToSys(mSelectionCell, false);
			
			NGUITools.SetActiveSelf(friendsMsgContainer, true);
			NGUITools.SetActiveSelf(systemMsgContainer, false);
			
			InitSingleMsgData(mSelectionCell, fData);
			
			mUIChatBox.Clear();
			mUIChatBox.AddSystemMessage("在下方底板输入框打字可以和好友聊天；\n　　　　再次点击好友收起聊天面板↑", false);
			mUIChatBox.Init(true, fData.Name, this);
			
			ChatMessage.SetNewTime( fData.Id );
		}
		
		mWhisperFriend = fData;
		
		GetComponent<UIPanel>().Refresh();
	}
	
	protected override void ButtonClickHandler( GameObject go )
	{
		if( mBtnAdd.gameObject == go || mBtnNoneAdd.gameObject == go )
		{
			// Adding is allowed only while FriendNum is below 30. At 30 a message is shown
			// instead.
			if( Global.Player.FriendNum < FRIEND_LIMIT )
			{
				UIManager.Open<UIFriendAdd>().SetName();
			}
			else
			{
				UIManager.Message("好友数量达到上限！", 3000);
			}
		}
		else if( selectionCell.gameObject == go )
		{
			ShowAllList();
		}
		else if( mBtnAccept.gameObject == go )
		{
			if(mWhisperFriend != null)
			{
				AcceptHandler(mWhisperFriend);
			}
		}
		else if( mBtnSend.gameObject == go )
		{
			if(mWhisperFriend != null)
			{
				SendHandler(mWhisperFriend);
			}
		}
	}
	
	/// <summary>
	/// Clearing mWhisperFriend stops gift responses from redrawing the header cell, and
	/// IsReadyToHome no longer intercepts the home button.
	/// </summary>
	private void ShowAllList()
	{
		NGUITools.SetActive( allMsgContainer, true );
		NGUITools.SetActive( singleMsgContainer, false );
		
		InitAllListData();
		
		mWhisperFriend = null;
		GetComponent<UIPanel>().Refresh();
	}
	
	/// <summary>
	/// Passes selectionCell to OnContentSelected as an mAllList row. InitSingleMsg opens the invite
	/// view when that lookup gives no Friend.
	/// </summary>
	private void ShowSystemList()
	{
		OnContentSelected( mAllList, selectionCell.gameObject, true );
	}
	
	/// <summary>
	/// True when some GotGifts entry has this friend as sendId, status SENT, and a sender still in
	/// Friends. The hard casts assume every entry has "sendId" and "status".
	/// </summary>
	private bool FriendGift( Friend friend )
	{
		foreach( Hashtable data in Global.Player.GotGifts )
		{
			int sendId = (int)data["sendId"];
			GiftStatus status = (GiftStatus)(int)data["status"];
			if(Global.Player.Friends.ContainsKey(sendId) && status == GiftStatus.SENT && friend.Id == sendId)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Static entry points open the screen and then jump straight to the invite view, or to one
	/// friend's view.
	/// </summary>
	public static void OffCall_Invite()
	{
		UIFriend uiFriend = UIManager.Open<UIFriend>();
		uiFriend.ShowSystemList();
	}

    public static void OffCall_Gift(Friend FriendOfGift)
    {
        UIFriend uiFriend = UIManager.Open<UIFriend>();
        uiFriend.InitSingleMsg(FriendOfGift);
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        if (panel == mAllList)
        {
            Friend data = mAllList.getData( go ) as Friend;
            InitSingleMsg( data );
        }
        else if (panel == mSysList)
        {

        }
    }

    /// <summary>
    /// Redraws a recycled row. A friend row gets its unread count, its header fields and the swipe
    /// or tag controls. A null row becomes the system row, showing SysMsgNum.
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        Transform trans = go.transform;
        if (panel == mAllList)
        {
            Friend data = mAllList.getData( go ) as Friend;
            PanelAllList.Cell cell = PanelAllList.Get(go);
            if (data != null)
            {
                SetCellNewMsg(cell, ChatMessage.GetNewWhisperNumber(data.Id));
                SetCellToSys(trans, false);
                InitSingleMsgData(trans, data);
				
				if(mIsSwiping && mSelectedFriend == data)
				{
					NGUITools.SetActiveSelf(cell.Swipe.gameObject, true);
					NGUITools.SetActiveSelf(cell.SwipeNone.gameObject, false);
					NGUITools.SetActiveSelf(cell.Tags.gameObject, false);
				}
				else
				{
					NGUITools.SetActiveSelf(cell.Swipe.gameObject, false);
					NGUITools.SetActiveSelf(cell.SwipeNone.gameObject, true);
					NGUITools.SetActiveSelf(cell.Tags.gameObject, true);
				}
            }
            else
            {
                SetCellToSys(trans, true);
                SetCellNewMsg(cell, Friend.SysMsgNum);
            }
            
        }
        else if (panel == mSysList)
        {
            Friend friend = mSysList.getData( go ) as Friend;
            if(friend != null)
            {
                PanelSysList.Cell cell = PanelSysList.Get(go);
                cell.txtName.text = friend.Name;
                cell.HeroJob.job = friend.Job;
                cell.IconBox.SetIcon(UIIconBox.IconType.HERO, friend.Icon, friend.Quality, "LV."+friend.Level,false,null,string.Empty);
                // The time text comes from the seconds elapsed since the friend's LoginTime.
                cell.txtTime.text = string.Format("{0}登录", TimeConverter.ConvertToTime( Now.Seconds - friend.LoginTime ));
            }
        }
    }
	
	/// <summary>
	/// The badge is shown with the count only for positive numbers; zero or less hides it.
	/// </summary>
	private void SetCellNewMsg(PanelAllList.Cell cell, int num)
	{
		if(num > 0)
		{
			NGUITools.SetActiveSelf( cell.NewNumber.gameObject, true );
			cell.NewNumber.GetComponentInChildren<UILabel>().text = num.ToString();
		}
		else
		{
			NGUITools.SetActiveSelf( cell.NewNumber.gameObject, false );
		}
	}
	
	/// <summary>
	/// true shows the "SysSelectionCell" child and hides "UserSelectionCell"; false does the
	/// reverse.
	/// </summary>
	private void SetCellToSys( Transform trans, bool bl )
	{
		GameObject sysCell = Function.GetChindrenTransform("SysSelectionCell", trans).gameObject;
		GameObject userCell = Function.GetChindrenTransform("UserSelectionCell", trans).gameObject;
		NGUITools.SetActiveSelf(sysCell, bl);
		NGUITools.SetActiveSelf(userCell, !bl );
	}

    /// <summary>
    /// Fills the name, icon, job, login time and power, then sets the gift controls. A received
    /// gift in SENT status shows its energy and the accept button only while RestAcceptGiftNum &gt;
    /// 0. A non-SENT gift with SendTime at or after RefreshDiffSeconds minus 86410 shows the
    /// accepted tag. Anything else hides all three.
    /// </summary>
    private void InitSingleMsgData( Transform trans, Friend fData)
    {
        trans.GetComponentInChildren<UIIconBox>().SetIcon(UIIconBox.IconType.HERO, fData.Icon, fData.Quality, "Lv."+fData.Level,false,null,string.Empty);
        Function.GetChindrenTransform("txtName", trans).GetComponent<UILabel>().text = fData.Name;
		Function.GetChindrenTransform("HeroJob", trans).GetComponent<UIHeroJob>().job = fData.Job;
        Function.GetChindrenTransform("txtTime", trans).GetComponent<UIRichText>().text
            = string.Format("{0}登录", TimeConverter.ConvertToTime(Now.Seconds - fData.LoginTime));
        Function.GetChindrenTransform("txtFp", trans).GetComponent<UIRichText>().text = fData.power.ToString();
		
		GameObject tags = Function.GetChindrenTransform("Tags", trans).gameObject;
		GameObject acceptedTag = Function.GetChindrenTransform("TagAccepted",tags.transform).gameObject;
		GameObject givenTag = Function.GetChindrenTransform("TagGiven",tags.transform).gameObject;
		GameObject btnAccept = Function.GetChindrenTransform("btnAccept", trans).gameObject;
		GameObject btnSend = Function.GetChindrenTransform("btnSend", trans).gameObject;
		
		Friend.Gift gotGift =  fData.SentGiftToPlayer();
		bool bl = Friend.isNull(gotGift);
		
		Transform energyContainer = Function.GetChindrenTransform("EnergyContainer", trans);
		UILabel txtEnergy = Function.GetChindrenTransform("txtEnergy", energyContainer).GetComponent<UILabel>();
		
		if(!bl)
		{
			txtEnergy.text = "+"+gotGift.ItemNum;
			if(gotGift.Status == GiftStatus.SENT)
			{
				NGUITools.SetActive( energyContainer.gameObject, Global.Player.RestAcceptGiftNum > 0 );
				NGUITools.SetActive( acceptedTag, false );
				NGUITools.SetActive( btnAccept, Global.Player.RestAcceptGiftNum > 0 );
			}
			else if(gotGift.SendTime >= Now.RefreshDiffSeconds - 86410)
			{
				NGUITools.SetActive( energyContainer.gameObject, false );
				NGUITools.SetActive( acceptedTag, true );
				NGUITools.SetActive( btnAccept, false );
			}
			else
			{
				NGUITools.SetActive( energyContainer.gameObject, false );
				NGUITools.SetActive( acceptedTag, false );
				NGUITools.SetActive( btnAccept, false );
			}
		}
		else
		{
			NGUITools.SetActive( energyContainer.gameObject, false );
			NGUITools.SetActive( acceptedTag, false );
			NGUITools.SetActive( btnAccept, false );
		}
		
		// For the player's gift to this friend, a SendTime in the same 86410-second window shows
		// the given tag. Otherwise the send button appears while RestSendGiftNum > 0.
		gotGift = fData.GotGiftFromPlayer();
		bl = Friend.isNull(gotGift);
		if(!bl && gotGift.SendTime >= Now.RefreshDiffSeconds - 86410)
		{
			NGUITools.SetActive( givenTag, true );
			NGUITools.SetActive( btnSend, false );
		}
		else
		{
			NGUITools.SetActive( givenTag, false );
			NGUITools.SetActive( btnSend, Global.Player.RestSendGiftNum > 0 );
		}
    }

    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
    {
        Transform trans = go.transform;
        if (panel == mAllList)
        {
            Friend fData =  mAllList.getData( go ) as Friend;
            PanelAllList.Cell cell = PanelAllList.Get(go);
			// The system row on this list has no Friend, so there is nothing to act on here.
			if(fData == null)
			{
				return;
			}
			cell.HeroJob.job = fData.Job;
            if(target == cell.btnAccept.gameObject)
            {
                AcceptHandler(fData);
            }
            else if(target == cell.btnSend.gameObject)
            {
                SendHandler(fData);
				// The row is updated right away, without waiting for the send response.
				fData.UpdateSendTime();
				
				GameObject givenTag = Function.GetChindrenTransform("TagGiven",cell.Tags.transform).gameObject;
				NGUITools.SetActive( givenTag, true );
				NGUITools.SetActive( cell.btnSend.gameObject, false );
            }
            else if(target == cell.btnDel.gameObject)
            {
                // After confirmation, removes the FRIEND_GIFT assistant entry and requests the
                // delete. The FRIEND_DEL update then rebuilds the list through RefreshUI.
                UIManager.Confirm(string.Format("确认要与好友<font color='#F98A90'>{0}</font>断绝好友关系吗？", fData.Name),
                                 null,delegate(bool bl){
									if(bl)
									{
										Global.Player.RemoveAssistant(AssistantType.FRIEND_GIFT, fData);
										mHttp.Request(Protocol.PackFriendDel(fData.Id.ToString()));
									}
								}
				);
            }
			else
			{
				// A click anywhere else on a row, unless the row is the player, closes this screen
				// and visits that friend.
				if(fData != null && fData.Id != Global.Player.Id )
				{
					UIManager.Close(this);
					UIManager.Open<UIRoleHomeworld>().Visit(fData.Id);
				}
			}
        }
        else if (panel == mSysList)
        {
            Friend fData = mSysList.getData( go ) as Friend;
            PanelSysList.Cell btns = PanelSysList.Get(go);
            // Accept and refuse both send a request and remove the FRIEND_INVITE assistant entry.
            // The list itself changes when the FRIEND_CONFIRM or FRIEND_REFUSE update arrives in
            // OnFriendUpdate.
            if(target == btns.btnAdd.gameObject)
            {
                mHttp.Request(Protocol.PackFriendConfirm(fData.Id.ToString()));
				Global.Player.RemoveAssistant(AssistantType.FRIEND_INVITE, fData);
            }
            else if(target == btns.btnRefuse.gameObject)
            {
                mHttp.Request(Protocol.PackFriendRefuse(fData.Id.ToString()));
				Global.Player.RemoveAssistant(AssistantType.FRIEND_INVITE, fData);
            }
			else
			{
				if(fData != null && fData.Id != Global.Player.Id )
				{
					UIManager.Close(this);
					UIManager.Open<UIRoleHomeworld>().Visit(fData.Id);
				}
			}
        }
    }

    /// <summary>
    /// Sets "status" to 2 on only the first GotGifts entry whose sendId matches. Entries without
    /// "sendId" keep the default of 0 and are compared as that.
    /// </summary>
    private void UpdateGift(int fId)
    {
        for (int i = 0; i < Global.Player.GotGifts.Count; i++)
        {
            Hashtable data = Global.Player.GotGifts[i] as Hashtable;
            int sendId = 0;
            HashUtil.TryGetValue(data, "sendId", ref sendId);
            if (sendId == fId)
            {
                data["status"] = 2;
                break;
            }

        }
    }

	/// <summary>
	/// Example with a maximum of 100: energy 97 accepts directly, 99 asks first because 101 would
	/// overflow, and 100 only shows the full-energy message.
	/// </summary>
	private void AcceptHandler(Friend fData)
	{
		if(Global.Player.Energy < Global.Player.EnergyMax)
		{
			if(Global.Player.Energy + GIFT_PLUS_ENERGY <= Global.Player.EnergyMax)
			{
				AcceptDetailHandler(fData);
			}
			else
			{
				UIManager.Confirm( "领取后的体力值将超出上限，溢出部分不返还，您确认要领取？",null,
						delegate(bool res){
							if(res){ AcceptDetailHandler(fData);}
						});
			}
		}
		else
		{
			UIManager.Message("当前体力已满，不需要领取体力!", 3000);
		}
	}
	
	private void SendHandler(Friend fData)
	{
		mHttp.Request(Protocol.PackFriendSendGift(fData.Id.ToString(), 1) );
	}
	
	/// <summary>
	/// The local gift state is changed before the request is built, and SentGiftToPlayer's
	/// ItemEntryId is read after those changes.
	/// </summary>
	private void AcceptDetailHandler(Friend fData)
	{
		Global.Player.AcceptGift(fData.Id);
		UpdateGift(fData.Id);
		mHttp.Request(Protocol.PackFriendAcceptGift(fData.Id.ToString(), fData.SentGiftToPlayer().ItemEntryId) );
		Global.Player.RemoveAssistant(AssistantType.FRIEND_GIFT, fData);
	}

    /// <summary>
    /// While a friend view is open, the home button first returns to the list and reports not
    /// ready. The invite view leaves mWhisperFriend null, so it goes home directly.
    /// </summary>
    protected override bool IsReadyToHome()
    {
        if (mWhisperFriend != null)
        {
			ShowAllList();
            return false;
        }
        return base.IsReadyToHome();
        
    }

}
