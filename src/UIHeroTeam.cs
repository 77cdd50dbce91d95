using UnityEngine;

/// <summary>
/// Team (formation) screen. The team page shows the five slots of Global.Player.Team, the battle
/// machine and the active totem, and leads on to the hero list, the bag, equip upgrade, the
/// machine list and the totem screen. Tapping an open slot switches to the select page, which
/// lists the heroes that can go into it; choosing one sends HERO_SETPOSITION and the screen is
/// rebuilt from the team once the server answers.
/// </summary>
public class UIHeroTeam : BaseUITeam, IModal
{
	private const int SLOT_COUNT = 5;

	private UIIconBox[] mIconBoxes;
	private UIHeroJob[] mHeroJobs;
	private UIRichText[] mTxtTips;
	private UIRichText[] mTxtNames;
	private UIRichText[] mTxtValues;
	/// <summary>
	/// The slot roots heroList/hero0..hero4; they take the clicks, also for empty slots whose icon
	/// box is hidden (the guide points at them).
	/// </summary>
	private GameObject[] mSlots;

	/// <summary>
	/// Slot being filled on the select page, 1 to 5 as the server counts positions; 0 while the
	/// team page is shown.
	/// </summary>
	private int mSelectedPos;

	protected override void Initialite()
	{
		base.Initialite(HomeButtonType.HOME, null);

		mIconBoxes = new UIIconBox[] { mIconBox0, mIconBox1, mIconBox2, mIconBox3, mIconBox4 };
		mHeroJobs = new UIHeroJob[] { mHeroJob, mHeroJob1, mHeroJob2, mHeroJob3, mHeroJob4 };
		mTxtTips = new UIRichText[] { mTxtTip, mTxtTip1, mTxtTip2, mTxtTip3, mTxtTip4 };
		mTxtNames = new UIRichText[] { mTxtName0, mTxtName1, mTxtName2, mTxtName3, mTxtName4 };
		mTxtValues = new UIRichText[] { mTxtValue0, mTxtValue1, mTxtValue2, mTxtValue3, mTxtValue4 };

		mSlots = new GameObject[SLOT_COUNT];
		for (int i = 0; i < SLOT_COUNT; i++)
		{
			mSlots[i] = ObjectUtil.Find("hero" + i, mHeroList).gameObject;
			// Assigned once: the guide adds its own handlers to these objects afterwards.
			UIEventListener.Get(mSlots[i]).onClick = OnSlotClick;
		}
		UIEventListener.Get(mClickMachine.gameObject).onClick = ButtonClickHandler;
		UIEventListener.Get(mClickTotem.gameObject).onClick = ButtonClickHandler;

		mTxtTitle.text = "阵型";

		mHttp.AddEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
		mHttp.AddEventListener(Protocol.HERO_SETPOSITION_ERROR, HttpRequestEventHandler);

		RefreshTeam();
		RefreshMachine();
		RefreshTotem();
		ShowTeamPage();
	}

	protected override void Terminate()
	{
		mHttp.RemoveEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
		mHttp.RemoveEventListener(Protocol.HERO_SETPOSITION_ERROR, HttpRequestEventHandler);

		base.Terminate();
	}

	/// <summary>
	/// The back button first leaves the select page; only the team page goes back to the previous
	/// screen.
	/// </summary>
	protected override bool IsReadyToHome()
	{
		if (mSelectedPos != 0)
		{
			ShowTeamPage();
			return false;
		}
		return true;
	}

	#region Team page

	private void ShowTeamPage()
	{
		mSelectedPos = 0;
		mPageHeroSelect.gameObject.SetActive(false);
		mPageTeamInfo.gameObject.SetActive(true);
	}

	private void RefreshTeam()
	{
		Player player = Global.Player;
		int limit = player.InTeamLimit;

		for (int i = 0; i < SLOT_COUNT; i++)
		{
			Hero hero = player.Team[i];

			if (i >= limit)
			{
				// Locked: the icon box stays visible with a lock and the unlock condition, so the
				// guide does not take the slot for an empty one.
				mIconBoxes[i].gameObject.SetActive(true);
				mIconBoxes[i].SetIcon(UIIconBox.IconType.CLOSED);
				mHeroJobs[i].gameObject.SetActive(false);
				mTxtTips[i].text = GetLockTip(i);
				mTxtNames[i].text = "未开放";
				mTxtNames[i].fontColor = Color.white;
				mTxtValues[i].text = string.Empty;
			}
			else if (hero == null)
			{
				// Empty and open: no icon box, the slot itself takes the tap.
				mIconBoxes[i].gameObject.SetActive(false);
				mTxtNames[i].text = "点击上阵";
				mTxtNames[i].fontColor = Color.white;
				mTxtValues[i].text = string.Empty;
			}
			else
			{
				mIconBoxes[i].gameObject.SetActive(true);
				mIconBoxes[i].SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, "Lv." + hero.Level);
				mHeroJobs[i].gameObject.SetActive(true);
				mHeroJobs[i].job = hero.Job;
				mTxtTips[i].text = string.Empty;
				mTxtNames[i].text = hero.Name;
				mTxtNames[i].fontColor = Global.GetQuailtyColor(hero.Quality);
				mTxtValues[i].text = string.Format("战力:{0}", hero.Power);
			}
		}

		mTxtTeamCount.text = string.Format("{0}/{1}", player.InTeamNum, limit);

		// Slots 1-2 are the front row; a tank standing behind a non-tank is pointed out.
		if (player.IsTeamPositionRight)
		{
			mTxtTeamTip.text = "前排伙伴优先承受伤害";
		}
		else
		{
			mTxtTeamTip.text = "<font color='#ff0000'>建议将防御型伙伴放在前排</font>";
		}
	}

	/// <summary>
	/// Slot index i (0-based) opens with the hero-count grade that allows i + 1 heroes: TWOHERO
	/// for slot 1 up to FIVEHERO for slot 4. Returns the index into Player.HeroGrads.
	/// </summary>
	private int GetSlotGradIndex(int index)
	{
		return Mathf.Clamp(index - 1, 0, Global.Player.HeroGrads.Length - 1);
	}

	private string GetSlotNotOpenTips(int index)
	{
		return Global.Player.GradOpenNotOpenTips(Global.Player.HeroGrads[GetSlotGradIndex(index)]);
	}

	/// <summary>
	/// Column 3 of the GradeOpen row is the player level that opens the grade.
	/// </summary>
	private string GetLockTip(int index)
	{
		string[] row = DataBase.SelectWhere("GradeOpen", (int)Global.Player.HeroGrads[GetSlotGradIndex(index)]);
		if (row == null)
		{
			return string.Empty;
		}
		return string.Format("{0}级开放", row[3]);
	}

	private void RefreshMachine()
	{
		Player player = Global.Player;
		Transformer machine = player.BattleTrans;
		bool isOpen = player.IsGradOpen(GradOpenType.MACHINEPET);
		bool hasMachine = isOpen && machine != null;

		mSubPageHasMachine.gameObject.SetActive(hasMachine);
		mSubPageNoMachine.gameObject.SetActive(!hasMachine);
		mPointMachine.gameObject.SetActive(hasMachine);

		if (hasMachine)
		{
			mPointMachine.model = machine.Model;
			mTxtMachineTip.text = string.Format("{0} LV.{1}", machine.Name, machine.Level);
		}
		else if (!isOpen)
		{
			mTxtNoMachineTip.text = player.GradOpenNotOpenTips(GradOpenType.MACHINEPET);
		}
		else
		{
			mTxtNoMachineTip.text = "点击设置出战机械兽";
		}
	}

	private void RefreshTotem()
	{
		Player player = Global.Player;
		Totem totem = player.EffectiveTotem;
		bool isOpen = player.IsGradOpen(GradOpenType.TOTEMS);
		bool hasTotem = isOpen && totem != null;

		mSubPageHasTotem.gameObject.SetActive(hasTotem);
		mSubPageNoTotem.gameObject.SetActive(!hasTotem);
		mPointTotem.gameObject.SetActive(hasTotem);

		if (hasTotem)
		{
			// The same placement the totem screen uses for its model.
			mPointTotem.modelPath = totem.ModelName;
			mPointTotem.SetModelTransform(new Vector3(-90, 180, 0), Vector3.one * 1000);
			mTxtTotemTip.text = string.Format("{0} Lv {1}", totem.Name, totem.Level);
		}
		else if (!isOpen)
		{
			mTxtNoTotemTip.text = player.GradOpenNotOpenTips(GradOpenType.TOTEMS);
		}
		else
		{
			mTxtNoTotemTip.text = "点击设置出战图腾";
		}
	}

	private void OnSlotClick(GameObject go)
	{
		int index = System.Array.IndexOf(mSlots, go);
		if (index < 0)
		{
			return;
		}

		// Same tip as the home screen gives for a locked slot.
		if (index >= Global.Player.InTeamLimit)
		{
			UIManager.Message(GetSlotNotOpenTips(index), 3000);
			return;
		}

		ShowSelectPage(index + 1);
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		Player player = Global.Player;

		if (go == mBtnReturn.gameObject)
		{
			ShowTeamPage();
		}
		else if (go == mBtnHero.gameObject)
		{
			UIManager.Replace<UIHeroTeam, UIHeroList>();
		}
		else if (go == mBtnBag.gameObject)
		{
			UIManager.Replace<UIHeroTeam, UIBagUse>();
		}
		else if (go == mBtnEquipUpgrade.gameObject)
		{
			UIManager.Replace<UIHeroTeam, UIHeroEquipUpgrade>();
		}
		else if (go == mClickMachine.gameObject)
		{
			if (!player.IsGradOpen(GradOpenType.MACHINEPET))
			{
				UIManager.Message(player.GradOpenNotOpenTips(GradOpenType.MACHINEPET), 3000);
			}
			else
			{
				UIManager.Replace<UIHeroTeam, UITransformerList>();
			}
		}
		else if (go == mClickTotem.gameObject)
		{
			if (!player.IsGradOpen(GradOpenType.TOTEMS))
			{
				UIManager.Message(player.GradOpenNotOpenTips(GradOpenType.TOTEMS), 3000);
			}
			else
			{
				UIHeroTotem totemUI = UIManager.Replace<UIHeroTeam, UIHeroTotem>();
				if (player.EffectiveTotem != null)
				{
					totemUI.LockTotem(player.EffectiveTotem);
				}
			}
		}
	}

	#endregion

	#region Select page

	/// <summary>
	/// Fills the list as the home screen's hero selector does (UIHeroSelect.AddChoices).
	/// </summary>
	private void ShowSelectPage(int pos)
	{
		mSelectedPos = pos;
		Hero selectedHero = Global.Player.Team[pos - 1];

		mPageTeamInfo.gameObject.SetActive(false);
		mPageHeroSelect.gameObject.SetActive(true);

		mList.clearDatas(false);
		UIHeroSelect.AddChoices(mList, selectedHero);
	}

	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Hero hero = panel.getData(go) as Hero;
		bool isHero = hero != null;
		PanelList.Cell cell = PanelList.Get(go);

		cell.nonHero.gameObject.SetActive(!isHero);
		cell.heroInfo.gameObject.SetActive(isHero);

		if (isHero)
		{
			cell.IconBox.SetIcon(ItemType.Hero, hero.HeroId, "Lv." + hero.Level);
			cell.HeroStar.Set(hero.StarMax, hero.Star);
			cell.txtName.text = hero.Name;
			cell.HeroJob.job = hero.Job;
		}
		else
		{
			cell.IconBox.SetIcon(UIIconBox.IconType.CLOSED);
			cell.txtName1.text = "下阵";
		}
	}

	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		if (!isSelected || mSelectedPos == 0)
		{
			return;
		}

		Hero hero = panel.getData(go) as Hero;
		Hero current = Global.Player.Team[mSelectedPos - 1];

		// Nothing to send when the slot would stay as it is.
		if (hero == current)
		{
			ShowTeamPage();
			return;
		}

		if (hero != null)
		{
			string[] talk = Function.GetDungeonTalkListRandom(hero.Model);
			AudioManager.PlaySound(talk[1], false, true);
		}

		mHttp.Request(Protocol.PackHeroSetPosition(mSelectedPos, hero != null ? hero.Id : 0));
	}

	#endregion

	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		if (e.Type == Protocol.HERO_SETPOSITION_ERROR)
		{
			// This listener takes the error over from Http, so the reason is shown here.
			HttpRequestEvent evt = (HttpRequestEvent)e;
			UIManager.Alert(Global.GetErrorMsg(evt.error));
		}

		// Either way the team is redrawn from Global.Player, which the reply's changes updated.
		RefreshTeam();
		ShowTeamPage();
	}
}
