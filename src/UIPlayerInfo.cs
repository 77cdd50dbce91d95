/*
 * Shows the player's profile as a modal: level, experience, currencies, arena grade, level caps
 * and a month-card countdown that an interval task redraws every second. Clicking the head icon
 * opens a list of team heroes. Picking one sends a change-icon request, and the icons refresh only
 * when the server's reply arrives. Terminate cancels the task and the listener set up in
 * Initialite.
 */
using UnityEngine;

public class UIPlayerInfo : BaseUIPlayerInfo, IModal
{
	private int mTaskId;
	
	#region Override Functions
	
	protected override void Initialite()
	{
		base.Initialite ();
		// Looks up the current level's row in the UserLevel table. Its second column is the
		// experience total shown in the progress text.
		int expMax = int.Parse (DataBase.SelectWhere ("UserLevel", Global.Player.Level)[1]);
		mExpBar.SetValue (Global.Player.LevelExp, Global.Player.LevelExpMax);
		RefreshIcon ();
		// SportsLV is queried only for a grade above 0; otherwise the fixed none text is shown.
		mTxtDegree.text = string.Format ("学位：{0}", Global.Player.ArenaGrade > 0 ? DataBase.SelectWhere ("SportsLV", 1, Global.Player.ArenaGrade) : "无");
		// The displayed caps are clamped to at most 120 for equipment and 100 for heroes.
		mTxtEquipLVLimit.text = string.Format ("装备等级上限：<font color='#ff5400'>LV.{0}</font>", Mathf.Min(Global.Player.MAX_OTHER_UPGRADE_LEVEL, 120));
		mTxtHeroLVLimit.text = string.Format ("伙伴等级上限：<font color='#ff5400'>LV.{0}</font>", Mathf.Min(Global.Player.MAX_HERO_UPGRADE_LEVEL, 100));
		mTxtName.text = Global.Player.Name;
		mTxtLv.text = "LV." + Global.Player.Level.ToString ();
		mTxtVip.text = string.Format("VIP{0}",Global.Player.VipLevel);
		mTxtFp.text = Global.Player.Power.ToString ();
		mTxtProgress.text = string.Format("{0}/{1}", Global.Player.Exp, expMax);
		mTxtGold.text = string.Format("金币:{0}", Global.Player.Gold.ToString ());
		mTxtMoney.text = string.Format("钻石:{0}", Global.Player.Money.ToString ());
		
		RefreshMc ();
		
		UIEventListener.Get (mIconBox.gameObject).onClick = ButtonClickHandler;
		UIEventListener.Get (mIcon1.gameObject).onClick = ButtonClickHandler;
		NGUITools.SetActiveSelf (mSelected.gameObject, false);
	
		mHttp.AddEventListener(Protocol.USER_CHANGEICON, HttpRequestEventHandler);
		
		// The handle is kept so Terminate can remove the 1000 ms interval.
		mTaskId = TaskManager.Interval(RefreshMc, 1000);
	}
	
	private void RefreshMc()
	{
		Function.SetGray(mSprMc.gameObject, Global.Player.McExpire < Now.Seconds);
		mTxtMC.text = Global.Player.McExpire > Now.Seconds
			? string.Format("月卡持续时间:{0}", TimeConverter.EncountTime(Now.Seconds, Global.Player.McExpire))
			: "无";
	}
	
	private void RefreshIcon ()
	{
		mIconBox.SetIcon (UIIconBox.IconType.HERO, Global.Player.HeadIconId, Global.Player.HeadQuality, string.Empty, false, null, string.Empty);
		mIcon1.SetIcon (UIIconBox.IconType.HERO, Global.Player.HeadIconId, Global.Player.HeadQuality, string.Empty, false, null, string.Empty);
	}

	/// <summary>
	/// Rebuilds the picker from scratch, skipping empty team slots and the hero whose HeroId
	/// matches the current IconId.
	/// </summary>
	private void RefreshList()
	{
		mList.clearDatas (true);
		foreach (var hero in Global.Player.Team)
		{
			if (hero != null && hero.HeroId != Global.Player.IconId)
			{
				mList.addData (hero);
			}
		}
	}

	protected override void Terminate ()
	{
		TaskManager.Remove (ref mTaskId);
		mHttp.RemoveEventListener(Protocol.USER_CHANGEICON, HttpRequestEventHandler);
		base.Terminate ();
	}

	protected override void ButtonClickHandler (GameObject go)
	{
		if (go == mIconBox.gameObject)
        {
			NGUITools.SetActiveSelf (mUnSelected.gameObject, false);
			NGUITools.SetActiveSelf (mSelected.gameObject, true);

			RefreshList();
		}
        else if (go == mIcon1.gameObject)
        {
			NGUITools.SetActiveSelf (mUnSelected.gameObject, true);
			NGUITools.SetActiveSelf (mSelected.gameObject, false);
		}
        else if (go == mBtnBack.gameObject)
        {
            this.ReturnToHome(true);
		}
        else if (go == mBtnVipInfo.gameObject)
        {
			UIManager.Replace<UIPlayerInfo, UIVip>();
		}
        else if (go == mBtnMcInfo.gameObject)
        {
			// Opens the month-card screen first, then closes this modal.
			UIManager.Open<UIMonthCard>();
			UIManager.Close(this);
		}
	}

	protected override void OnContentUpdate (UILoopDraggablePanel panel, GameObject go)
	{
		Hero hero = mList.getData(go) as Hero;
		PanelList.Get(go).Icon.SetIcon (UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, string.Empty, false, null, string.Empty);
	}

	/// <summary>
	/// Any selection sends the request and collapses the picker right away. The icons change later,
	/// in HttpRequestEventHandler.
	/// </summary>
	protected override void OnContentSelected (UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		Hero hero = panel.getData(go) as Hero;
		mHttp.Request (Protocol.PackUserChangeIcon (hero.Id));
		NGUITools.SetActiveSelf (mUnSelected.gameObject, true);
		NGUITools.SetActiveSelf (mSelected.gameObject, false);
	}
	
	/// <summary>
	/// Acts only on the change-icon reply: it shows a 3000 ms message and redraws both icons.
	/// </summary>
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		HttpRequestEvent evt = e as HttpRequestEvent;
		if (evt.Type == Protocol.USER_CHANGEICON)
		{
			UIManager.Message ("更换头像成功！", 3000);
			RefreshIcon ();
		}
	}
	
	#endregion 
}
