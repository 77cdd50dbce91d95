/*
 * Drives the home-screen top bar: player name, level, currencies, experience, month-card state,
 * and badge counts for mail, assistants and diamonds. Initialite finds the child labels, fills the
 * bar, and subscribes handlers to Global.Player events so each one redraws its part. Terminate
 * removes those same handlers before the base teardown. Button clicks go through
 * ButtonClickHandler into GotoUI, which swaps whichever host screen is open for the target screen.
 * Energy text and its countdown are handed to a Timetxt component on this object.
 */
using UnityEngine;

public class UIHomeworldProps : BaseUIHomeworldProps
{
	#region Private Fields
	
	private Timetxt mTimeTxt = null;
	/// <summary>
	/// Once the mailbox holds this many mails or more, the badge shows the full marker instead of
	/// the unread count.
	/// </summary>
	private static int MAIL_MAX = 50;

	private UIWidget mTopMiddleW = null;
	private UIWidget mTopRightW = null;
	private UIWidget mTopLeftW = null;
	
	private UIRichText mTxtNews = null;
	private UIRichText mTxtDiamond = null;
	private Transform mBoxDiamond = null;
	
	#endregion
	
	#region Override Methods
	
	protected override void Initialite ()
	{
		base.Initialite ();
		
		// These child lookups must run before InitBaseInfo and RefreshNews, which write to the
		// labels and box found here.
		mTxtNews = Function.GetChindrenTransform ("txtNews", mBtnNews.transform).GetComponent<UIRichText>();
		mTxtDiamond  = Function.GetChindrenTransform ("txtDiamond", mBtnDiamond.transform).GetComponent<UIRichText>();
		mBoxDiamond = Function.GetChindrenTransform("boxDiamond", mBtnDiamond.transform);
		
		// Runs before mTimeTxt exists, so its timer refresh is skipped on this first pass. It also
		// ends in Refresh, which reruns the friend-boss check with no event.
		InitBaseInfo ();
		
		NGUITools.SetActiveSelf (mNewMailTag.gameObject, false);
		NGUITools.SetActiveSelf (mTxtEnergy.gameObject, true);
		NGUITools.SetActiveSelf (mTxtEnergyTime.gameObject, false);

		UnityEngine.Transform anchor = NGUITools.FindInParents<UIPanel> (gameObject).transform;
		
		mTopLeftW = mTopLeft.GetComponent<UIWidget>();
		mTopLeftW.SetAnchor (anchor);
			
		mTopMiddleW = mTopMiddle.GetComponent<UIWidget>();
		mTopMiddleW.SetAnchor(anchor);
		
		mSprTop.SetAnchor (anchor);
		
		Global.Player.AddPropertyUpdatedHandler (InitBaseInfo);
		UIEventListener.Get (mIconBox.gameObject).onClick = ButtonClickHandler;
		UIEventListener.Get (mSprPropsBg.gameObject).onClick = ButtonClickHandler;
		UIEventListener.Get (mBuyEnergyArea.gameObject).onClick = ButtonClickHandler;
		
		// 精英怪物
		Global.Player.onFriendBossUpdate += this.OnFriendBossUpdate;
		
		Global.Player.onAssistantChange += this.OnAssistantChange;

        Global.Player.onDiamondChange += this.OnDiamondChange;

        Global.Player.AddGradOpenedHandler(OnGradeOpen);

        // On open, the push alert appears only when the friend-boss feature is unlocked and
        // UIPushAlert.ShouldShow is true.
        if (Global.Player.IsGradOpen(GradOpenType.FRIENDBOSS))
        {
            if (UIPushAlert.ShouldShow)
            {
                UIManager.Open<UIPushAlert>();
            }
        }
		
		RefreshNews();

		// 邮箱
		Global.Player.onMail += OnMail;
		Global.Player.onMailsChange += OnMailsChange;
		RefreshMailCounts ();
		
		// A Timetxt is added only when none is attached. If one already exists, mTimeTxt stays
		// null and InitBaseInfo never calls RefreshTxt.
		if (GetComponent<Timetxt>() == null)
		{
			mTimeTxt = gameObject.AddComponent<Timetxt>();
            mTimeTxt.Init(mTxtEnergy, mTxtEnergyTime, Timetxt.TimeType.ENERGY);
		}
	}
	
	private void OnMail(Mail mail)
	{
		RefreshMailCounts ();
	}
	
	private void OnMailsChange()
	{
		RefreshMailCounts ();
	}
	
	private void OnDiamondChange()
	{
		RefreshNews ();
	}
	
	private void OnAssistantChange()
	{
		RefreshNews ();
	}
    
    private void OnGradeOpen(GradOpenType type)
    {
        RefreshNews();
    }

	/// <summary>
	/// Called by push events and by Refresh with a null event. Only the three boss push protocols,
	/// with the feature open, can open the alert.
	/// </summary>
	private void OnFriendBossUpdate(HttpRequestEvent evt, params FriendBoss[] friendBosses)
	{
        var homeMeunUi = UIManager.Get<UIHomeworldMenu>();
        var friendBossInfoCount = FriendBossInfoCount;
        var isGradeOpen = Global.Player.IsGradOpen(GradOpenType.FRIENDBOSS);

        if (isGradeOpen && evt != null && UIPushAlert.ShouldShow)
        {
            if (evt.Type == Protocol.BOSS_PUSHCHANGE || evt.Type == Protocol.BOSS_PUSHKILL || evt.Type == Protocol.BOSS_PUSHHELP)
            {
                UIManager.Open<UIPushAlert>();
            }
        }
        var showIcon = isGradeOpen && friendBossInfoCount > 0 && homeMeunUi != null && NGUITools.GetActive(homeMeunUi);
	}
	
	/// <summary>
	/// Counts bosses that are attackable, plus dead ones for which CheckCanGetReward is true. Dead
	/// bosses without a claimable reward are not counted.
	/// </summary>
	private int FriendBossInfoCount
	{
		get
		{
			int friendBossInfoCount = 0;
			
			foreach (FriendBoss friendBoss in Global.Player.FriendBosses.Values)
			{
				if (friendBoss.Status == FriendBoss.StatusType.Attackable || 
					(friendBoss.Status == FriendBoss.StatusType.Dead && friendBoss.CheckCanGetReward ()))
				{
					friendBossInfoCount ++;
				}
			}
			
			return friendBossInfoCount;
		}
	}
	
	private void InitBaseInfo()
	{
		// The month-card icon turns gray once the expiry time, in seconds, is earlier than the
		// current time.
		Function.SetGray(mSprMonthCard.gameObject, Global.Player.McExpire < Now.Seconds);
		mIconBox.SetIcon(UIIconBox.IconType.HERO, Global.Player.HeadIconId, Global.Player.HeadQuality, string.Empty, false, null, string.Empty);
		if (null != mTimeTxt)
		{
			mTimeTxt.RefreshTxt ();
		}
		mTxtGold.text = Global.NumberFormat(Global.Player.Gold);
		mTxtName.text = Global.Player.Name;
		mTxtMoney.text = Global.NumberFormat(Global.Player.Money);
		mTxtLv.text = "LV." + Global.Player.Level.ToString ();
		mTxtFp.text = string.Format("{0}",Global.Player.Power);
		mTxtVip.text = string.Format("VIP{0}",Global.Player.VipLevel.ToString());

		mExpBar.SetValue((float)Global.Player.LevelExp, (float)Global.Player.LevelExpMax);
		
		Refresh();
	}
	
	public void Refresh()
	{
		OnFriendBossUpdate(null);
	}
	
	/// <summary>
	/// Searches in two passes. First it looks for a boss this player created that is attackable or
	/// dead, with no reward check. Then it looks for another player's boss that is attackable, or
	/// dead with a reward to claim. Returns null when neither pass matches.
	/// </summary>
	private string FriendBossIcon
	{
		get
		{
			foreach (FriendBoss friendBoss in Global.Player.FriendBosses.Values)
			{
				if (friendBoss.CreatorId == Global.Player.Id &&
					(friendBoss.Status == FriendBoss.StatusType.Attackable || friendBoss.Status == FriendBoss.StatusType.Dead))
				{
					return friendBoss.BossIcon;
				}
			}

			foreach (FriendBoss friendBoss in Global.Player.FriendBosses.Values)
			{
				if (friendBoss.CreatorId != Global.Player.Id &&
					(friendBoss.Status == FriendBoss.StatusType.Attackable ||
					(friendBoss.Status == FriendBoss.StatusType.Dead && friendBoss.CheckCanGetReward ())))
				{
					return friendBoss.BossIcon;
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Detaches every handler attached in Initialite, so Global.Player stops calling into this
	/// closed bar.
	/// </summary>
	protected override void Terminate ()
	{
		Global.Player.onMail -= OnMail;
		Global.Player.onMailsChange -= OnMailsChange;
		Global.Player.onFriendBossUpdate -= this.OnFriendBossUpdate;
		Global.Player.onAssistantChange -= this.OnAssistantChange;
		Global.Player.onDiamondChange -= this.OnDiamondChange;
        Global.Player.RemoveGradOpenedHandler(OnGradeOpen);
		
		Global.Player.RemovePropertyUpdatedHandler (InitBaseInfo);
		
		base.Terminate ();
	}

	protected override void ButtonClickHandler (UnityEngine.GameObject go)
	{
		if (go == mBtnNews.gameObject)
		{
			GotoUI<UIAssistant>();
		}
		else if (go == mBtnDiamond.gameObject)
        {
			GotoUI<UIDiamond>();
		}
		else if (go == mBtnRank.gameObject)
        {
			GotoUI<UIRank>();
		}
		else if (go == mBtnMail.gameObject) 
        {
			GotoUI<UIMail>();
		}
        else if (go == mIconBox.gameObject || go == mSprPropsBg.gameObject)
		{ 	// 角色信息
			GotoUI<UIPlayerInfo>();
		}
        else if (go == this.mBuyEnergyArea.gameObject)
        {
            // Hands the energy purchase to FastConsume with the current energy, its maximum and
            // the remaining purchase count.
            FastConsume.Consume("体力", Global.Player.Energy, Global.Player.EnergyMax, new int[3] { 3, 75, 74 }, 3, 12, -1, Global.Player.RestEnergyNum);
        }
	}
	
	/// <summary>
	/// Prefers replacing the dungeon screen, otherwise the home menu. When neither is open, the
	/// click does nothing.
	/// </summary>
	private void GotoUI<T>() where T : UIBase
	{
		if (UIManager.Exist<UIDungeon>())
		{
			UIManager.Replace<UIDungeon,T>();
		}
		else if (UIManager.Exist<UIHomeworldMenu>())
		{
			UIManager.Replace<UIHomeworldMenu,T>(false);
		}
	}
	
	/// <summary>
	/// The badge count is the number of assistants plus one meal bonus. The bonus applies during
	/// server hours 12 to 14 if the lunch limit is not recorded, or 21 to 23 if dinner is not. For
	/// example, 2 assistants at 13:00 with no lunch record shows 3. A count of 0 hides the button.
	/// </summary>
	private void RefreshNews()
	{
        int assistantCount = Global.Player.Assistants.Count;

        // 外卖
        int hour = Now.ServerDate.Hour;
        if (hour >= 12 && hour < 15)
        {
            if (!Global.Player.ContainsDaliyLimit(DailyLimitType.ENERGY_LUNCH))
            {
                assistantCount += 1;
            }
        }
        else if (hour >= 21 && hour < 24)
        {
            if (!Global.Player.ContainsDaliyLimit(DailyLimitType.ENERGY_DINNER))
            {
                assistantCount += 1;
            }
        }
        NGUITools.SetActive(mBtnNews.gameObject, assistantCount > 0);
        mTxtNews.text = assistantCount.ToString();

        // Sums diamonds and the compound count. The box hides at 0, but its label is still
        // written.
        int count = Global.Player.Diamonds.Count + Global.Player.GetCompoundCount();
        NGUITools.SetActive(this.mBoxDiamond.gameObject, count > 0);
        mTxtDiamond.text = count.ToString();
	}

	/// <summary>
	/// With 50 or more mails, the tag always shows the full marker. Below that, 49 mails with 3
	/// unread shows 3, and 0 unread hides the tag and clears the text.
	/// </summary>
	private void RefreshMailCounts ()
	{
		if (Global.Player.Mails.Count < UIHomeworldProps.MAIL_MAX)
		{
			int mailsNum = unreadMailNums;
			NGUITools.SetActiveSelf (mNewMailTag.gameObject, mailsNum > 0);
			mTxtNewMail.text = mailsNum > 0 ? mailsNum.ToString () : string.Empty;
		}
		else
		{
			NGUITools.SetActiveSelf(mNewMailTag.gameObject, true);
			mTxtNewMail.text = "满";
		}
	}

	/// <summary>
	/// Treats a mail as unread when its status equals 1.
	/// </summary>
	private int unreadMailNums
	{
		get
		{
			int mailsNum = 0;
			
			foreach(var mail in Global.Player.Mails.Values)
			{
				if (mail.status == 1)
				{
					mailsNum ++;
				}
			}
			
			return mailsNum;
		}
	}

	#endregion

}
