/*
 * Runs the home-world menu: it loads the main scene, opens the formation and props panels, and
 * sends clicks from buttons, slot markers and 3D models to other screens or to a slot selection.
 * Selecting slot 1–5 (hero) or 6 (transformer) fills an info panel, moves the camera and fades
 * that model; HiddenHeroView clears the selection to -1. ChangePos sends a position request and
 * updates the formation's actor array right away, and HttpRequestEventHandler closes the selection
 * screens and rebuilds on the reply. Badge counts on the friend, adventure and shop buttons come
 * from player data and player events. Listeners added in Load are removed in Terminate.
 */
using UnityEngine;
using System;

public class UIHomeworldMenu : BaseUIHomeworldMenu
{
	/// <summary>
	/// Its onHero, onBlank and onTransformer callbacks drive the show and hide views; it is active
	/// only while a slot is selected.
	/// </summary>
	StageCancel maskCollider;

	Hero selectedHero;//被选中的英雄
	/// <summary>
	/// Values 1–5 are hero slots (team index is this minus one) and 6 is the transformer slot.
	/// HiddenHeroView sets -1 for no selection; until then the field holds its default of 0.
	/// </summary>
	int selectedPosIndex;//被选中英雄对应的位置
	
	int ChangePosIndex;//位置修改完成后的位置
	Hero ChangePosHero;//修改的英雄位置

	GameObject UnSelected;
    
	private GameObject mNewMsgFriend;
	private GameObject mNewMsgQiYu;
	private GameObject mNewMsgShop;
    
	/// <summary>
	/// Set by OnDisable and cleared by OnEnable and OpenHeroSelect. While it is set,
	/// HERO_SETPOSITION_ERROR does not rebuild the formation.
	/// </summary>
	bool disabled = false;
    
	/// <summary>
	/// Set when a position reply arrives while the menu is hidden; OnEnable consumes it and
	/// rebuilds all hero models from the team.
	/// </summary>
	public bool RefreshHero = false;
    public bool RefreshTransformer = false;

	private UIWidget mBottomCenterW;
	private UIWidget mBottomRightW;
	private UIWidget mBottomLeftW;

	public UIHomeworldFormation formation;

	/// <summary>
	/// Stops any tween on the main camera and resets the camera before loading the scene. All real
	/// setup waits for the Load callback.
	/// </summary>
	protected override void Initialite()
	{
        if(Camera.main.gameObject != null)
        {
            iTween.Stop(Camera.main.gameObject);
        }
        HomeworldCameraController.DefaultCamera();
        // Load runs only after the scene has loaded, so setup that needs scene objects such as
        // /Gos and the pos markers happens there.
        UILoading.LoadScene("Scene-zhujiemian", Load);
    }
	private void Load() {
		base.Initialite(UIBase.HomeButtonType.NONE);
        UIBase.homeType = UIBase.HomeButtonType.HOME;
		AudioManager.PlayMusic("Music_1");
		formation = UIManager.Open<UIHomeworldFormation>();
		maskCollider = mCollider.GetComponent<StageCancel>();
		maskCollider.onHero = ShowHeroView;
		maskCollider.onBlank = HiddenHeroView;
        maskCollider.onTransformer = ShowTransformerView;
        NGUITools.SetActive(maskCollider.gameObject, false);
		// The badge objects must be found before the Refresh calls, because SetNewNum dereferences
		// them.
		FindNewMsg(mBtnMenuFriend, ref mNewMsgFriend);
		FindNewMsg(mBtnMenuQiYu, ref mNewMsgQiYu);
		FindNewMsg(mBtnMenuShop, ref mNewMsgShop);
		RefreshNewMsgFriend();
		RefreshNewMsgQiYu();
		RefreshNewMsgShop();
		// One handler serves all four protocols and switches on the event type. Terminate removes
		// the same four registrations.
		mHttp.AddEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
		mHttp.AddEventListener(Protocol.HERO_SETPOSITION_ERROR, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.MB_CHOICEUSERMB, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.MB_CHOICEUSERMB_ERROR, HttpRequestEventHandler);
		// These player-event subscriptions are undone in Terminate, so the player no longer calls
		// back into a closed menu.
		Global.Player.onChat += OnChat;
		Global.Player.onFriendUpdate += OnFriendUpdate;
		Global.Player.onTaskUpdate += OnTaskUpdate;
		Global.Player.onAdventureChange += RefreshNewMsgQiYu;

		// Model clicks from the formation use the same handler as the buttons, so slot markers and
		// actor models are resolved there.
		formation.onModelClick = ButtonClickHandler;
        formation.MyLoad(Global.Player.Team, Global.Player.BattleTrans);

		RefreshMenuBtns();
		var parent = NGUITools.FindInParents<UIPanel>(gameObject).transform;
		mBottomLeftW = mBottomLeft.GetComponent<UIWidget>();
		mBottomLeftW.SetAnchor(parent);

		mBottomCenterW = mBottomCenter.GetComponent<UIWidget>();
		mBottomCenterW.SetAnchor(parent);

		mBottomRightW = mBottomRight.GetComponent<UIWidget>();
		mBottomRightW.SetAnchor(parent);

        // ShowHeroView, ShowTransformerView, OnEnable and OnDisable pause and resume this camera
        // scroll through IsRunning.
        scroll = Camera.main.gameObject.AddComponent<HomeworldScroll>();

        SetBtnActive(HomeButtonType.BATTLE);

        UIManager.Open<UIHomeworldProps>();
		UIGuide.Open();
	}
	void Start()
	{
	}
	/// <summary>
	/// Searches only the button's direct children for "NewNumber". If none matches, target is left
	/// unchanged.
	/// </summary>
	void FindNewMsg(UIZoomButton btn, ref GameObject target) {
		foreach (Transform child in btn.transform) {
			if(child.name == "NewNumber") {
				target = child.gameObject;
				break;
			}
		}
	}
	void SetNewNum(GameObject go, int num) {
		SetNewNum (go, num, false);
	}
	/// <summary>
	/// In set mode the badge is shown only when num &gt; 0, and num is written to the first
	/// UILabel, including inactive ones. In add mode the badge is shown and its label goes up by
	/// one whatever num is: "3" becomes "4", and text that does not parse becomes "1".
	/// </summary>
	void SetNewNum(GameObject go, int num, bool isAdd) {
		if(!isAdd)
		{
			if(num > 0) {
				NGUITools.SetActiveSelf(go, true);
			} else {
				NGUITools.SetActiveSelf(go, false);
			}
			UILabel txt = go.GetComponentsInChildren<UILabel>(true)[0];
			txt.text = num.ToString();
		}
		else if(isAdd)
		{
			if(!NGUITools.GetActive(go))
				NGUITools.SetActiveSelf(go, true);
			UILabel txt = go.GetComponentsInChildren<UILabel>(true)[0];
			int current;
			if(int.TryParse(txt.text, out current))
				txt.text = (current + 1).ToString();
			else
				txt.text = "1";
		}
	}
	/// <summary>
	/// Checks the named buttons first, then slot markers by name (pos1–pos5, then pos6), then the
	/// transformer model, and last the hero actor models.
	/// </summary>
	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == mBtnChange.gameObject)
		{
			OpenHeroSelect();
        }
        else if(go == mBtnTChange.gameObject)
        {
            OpenTransformerSelect();
        }
        else if(go == mBtnTLook.gameObject)
        {
            UIManager.Replace<UIHomeworldMenu, UITransformerList>();
        }
		else if (go == mBtnLook.gameObject)
		{
			if(selectedHero != null)
            { 
                UIManager.Replace<UIHomeworldMenu, UIHeroList>().SetHero(selectedHero);
            }
		}
		else if (go == mBtnBattle.gameObject)
		{
			UIManager.Close<UIHomeworldMenu>();
			UIManager.Open<UIDungeon>();
        }
		else if (go == mBtnHome.gameObject)
		{
			HiddenHeroView();
		}
		else if (go == mBtnMenuFormation.gameObject)
		{
			UIManager.Replace<UIHomeworldMenu, UIHeroTeam>();
		}
		else if (go == mBtnMenuQiYu.gameObject)
		{
			UIManager.Replace<UIHomeworldMenu, UIAdventure>();
		}
		else if (go == mBtnMenuSetting.gameObject)
		{
			UIManager.Replace<UIHomeworldMenu, UISetting>();
		}
		else if (go == mBtnMenuHero.gameObject)
		{
			UIManager.Replace<UIHomeworldMenu, UIHeroList>();
		}
		else if (go == mBtnMenuBag.gameObject)
		{
			UIManager.Replace<UIHomeworldMenu, UIBagUse>();
		}
		else if (go == mBtnMenuShop.gameObject)
		{
			UIManager.Replace<UIHomeworldMenu, UIShop>();
		}
		else if (go == mBtnMenuFriend.gameObject)
		{
			UIManager.Replace<UIHomeworldMenu, UIFriend>();

		}
        else if (go.name == "pos1" || go.name == "pos2" || go.name == "pos3" || go.name == "pos4" || go.name == "pos5")
        {
            // hase becomes true if any actor's curPos is the clicked marker. An occupied marker
            // does nothing here; the click on the model itself selects that slot.
            bool hase = false;
            foreach (GameObject img in formation.PlayerActorPrefabs)
            {
                if (img != null)
                {
                    IntertractWithModel model = img.GetComponent<IntertractWithModel>();
                    if (model != null && model.curPos == go)
                    {
                        hase = true;
                    }
                }
            }

            if (!hase)
            {
                // If the slot is empty and the team is full, shows the tip for the first hero
                // grade not yet open. If all grades are open, no message appears.
                if (Global.Player.InTeamNum >= Global.Player.InTeamLimit)
                {
                    GradOpenType[] gradType = Global.Player.HeroGrads;
                    foreach (GradOpenType s in gradType)
                    {
                        if (!Global.Player.IsGradOpen(s))
                        {
                            UIManager.Message(Global.Player.GradOpenNotOpenTips(s), 3000);
                            break;
                        }
                    }
                }
                else
                {
                    ShowHeroView(go);
                    OpenHeroSelect();
                }
            }
        }
        else if (go.name == "pos6")
        {
            if (!Global.Player.IsGradOpen(GradOpenType.MACHINEPET))
            {
                UIManager.Message(Global.Player.GradOpenNotOpenTips(GradOpenType.MACHINEPET), 3000);
            }
            else
            {
                ShowTransformerView();
                OpenTransformerSelect();
            }
        }
        else if(go == formation.MachineMonster)
        {
            ShowTransformerView();
        }
		else
		{
			// An actor model click selects the slot named by the marker the model stands on.
			foreach (GameObject img in formation.PlayerActorPrefabs)
			{
                if (img == go)
                {
                    ShowHeroView(go.GetComponent<IntertractWithModel>().curPos);
                    break;
                }
			}
		}
	}
	/// <summary>
	/// Needs a current selection. The selected hero is passed to the select screen and may be null
	/// for an empty slot.
	/// </summary>
	private void OpenHeroSelect()
	{
		if (selectedPosIndex != -1)
		{
			UIManager.Close(this, false);	
			UIManager.Open<UIHeroSelect>().Init(selectedHero);

			// OnDisable hides Gos and Map and sets disabled. They are turned back on here so the
			// 3D formation stays visible behind the select screen, and disabled is cleared so a
			// position error can still rebuild.
			if (formation.Gos != null)
				NGUITools.SetActive(formation.Gos, true);
			formation.CamCtrl.focusActor(GameObject.Find("/Gos/pos" + selectedPosIndex.ToString()));
			// Passes the zero-based slot index, selectedPosIndex - 1.
			formation.SetActorsActive(selectedPosIndex-1, false);
            if (formation.MachineMonster != null)
                NGUITools.SetActive(formation.MachineMonster, true);
            NGUITools.SetActive(formation.Map, true);
            disabled = false;
		}
	}
    /// <summary>
    /// Same sequence as OpenHeroSelect for marker pos6, but without a selection check.
    /// </summary>
    private void OpenTransformerSelect()
    {
        UIManager.Close(this, false);
        UIManager.Open<UITransformerSelect>();

        if (formation.Gos != null)
            NGUITools.SetActive(formation.Gos, true);
        formation.CamCtrl.focusTransformer(GameObject.Find("/Gos/pos6"));
        formation.SetActorsActive(false);
        if (formation.MachineMonster != null)
            NGUITools.SetActive(formation.MachineMonster, true);
        NGUITools.SetActive(formation.Map, true);
    }
    private void RefreshMenuBtns() {
		mMenuContainer.Layout();
	}
	public void RefreshNewMsgShop() {
		int count = UIShop.GetShopTipsCount();
		SetNewNum (mNewMsgShop, count);
	}
	public void RefreshNewMsgFriend() {
		int count = ChatMessage.GetAllNewWhisperNumber + Friend.SysMsgNum;
		SetNewNum (mNewMsgFriend, count);
	}
	/// <summary>
	/// Badge total = pending achievement, mission and compound rewards, plus one for the map box
	/// when all its conditions hold, plus one per seller that CanGet, plus one if loginReward &lt;
	/// loginDay. Example: 2 + 1 + 0 rewards, box ready, one seller ready, login pending gives 6.
	/// </summary>
	public void RefreshNewMsgQiYu() {
	    
		int count = Global.Player.AchivementsReward.Count + Global.Player.MissionsReward.Count + Global.Player.CompoundsReward.Count;
		
		// The box adds one only if every MapBox has a nonzero acceptId. An empty MapBoxes leaves
		// flg true and still counts.
		if (Global.Player.IsGradOpen(GradOpenType.REMARKABLEHERO) && Global.Player.mapBox == 1 && !Global.Player.ContainsLiftLimit(LimitType.BOX_S_REWARD)) {
		    bool flg = true;

		    foreach (MapBox mb in Global.Player.MapBoxes.Values) {
		        if (mb.acceptId == 0) {
		            flg = false;
		            break;
		        }
		    }
		    if (flg) {
		        ++count;
		    }
		}
		

		if (Global.Player.IsGradOpen(GradOpenType.MYBUSINESSMAN)) {
            for (int i = 0; i < Global.Player.Sellers.Count; i++) {
                Seller seller = Global.Player.Sellers[i];
                if (seller.CanGet()) {
                    count++;
                }
            }
        }

        if (Global.Player.loginReward < Global.Player.loginDay) {
            ++count;
        }
		
		SetNewNum(mNewMsgQiYu, count);
	}
	/// <summary>
	/// Closes the props and formation panels that Load opened, stops the scroll, and removes the
	/// listeners from Load before the base teardown.
	/// </summary>
	protected override void Terminate()
	{
		UIManager.Close<UIHomeworldProps>();
		UIManager.Close<UIHomeworldFormation>();
        if(scroll != null)
        {
            scroll.Terminate();
        }
		mHttp.RemoveEventListener(Protocol.HERO_SETPOSITION, HttpRequestEventHandler);
		mHttp.RemoveEventListener(Protocol.HERO_SETPOSITION_ERROR, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.MB_CHOICEUSERMB, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.MB_CHOICEUSERMB_ERROR, HttpRequestEventHandler);
		Global.Player.onChat -= OnChat;
		Global.Player.onFriendUpdate -= OnFriendUpdate;
		Global.Player.onTaskUpdate -= OnTaskUpdate;
		Global.Player.onAdventureChange -= RefreshNewMsgQiYu;
		base.Terminate();
	}
	/// <summary>
	/// formation is null until Load runs, so this is skipped on the first activation before the
	/// scene loads.
	/// </summary>
	void OnEnable()
	{
		if (formation != null)
		{
			if (formation.Gos != null)
				NGUITools.SetActive(formation.Gos, true);
			if (formation.Map != null)
				NGUITools.SetActive(formation.Map, true);
			// Rebuilding from Global.Player.Team drops any model changes ChangePos made locally;
			// otherwise only the outlines are reapplied.
			if (RefreshHero)
			{
				RefreshHero = false;
				formation.SetActorsActive(true);
				formation.RemoveAllHeroes();
				formation.CreateAllHeroes(Global.Player.Team);
			}
			else
				formation.SetOutLine(); //重新设定人物外边框
            disabled = false;

            scroll.IsRunning = true;
            
			UIHomeworldProps props = UIManager.Get<UIHomeworldProps>();
            // Every return to the menu starts with no slot selected.
            HiddenHeroView();
			if (props != null && NGUITools.GetActive(props)!= false)
				props.Refresh();

			RefreshNewMsgShop();
			RefreshMenuBtns();
		}
	}
	/// <summary>
	/// Hides the 3D scene objects and pauses the scroll while another screen replaces the menu.
	/// </summary>
	void OnDisable()
	{
		if (formation != null)
		{
			if (formation.Gos != null)
				NGUITools.SetActive(formation.Gos, false);
			if (formation.Map != null)
				NGUITools.SetActive(formation.Map, false);
            disabled = true;
            
            scroll.IsRunning = false;
                
			UIHomeworldProps props = UIManager.Get<UIHomeworldProps>();
			if (props != null && NGUITools.GetActive(props) != false)
				props.Refresh();
		}
	}

	//Http请求消息回调
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		// On HERO_SETPOSITION, if the select screen is open the menu is hidden, so RefreshHero is
		// set. Reopening the menu then triggers OnEnable, which rebuilds the heroes.
		HttpRequestEvent ev = (HttpRequestEvent)e;
		if (ev.Type == Protocol.HERO_SETPOSITION)
		{
			if (!NGUITools.GetActive(gameObject))
			{
				RefreshHero = true;
			}
            
            if(UIManager.Get<UIHeroSelect>() != null)
            {
                UIManager.Close<UIHeroSelect>();
                UIManager.Open<UIHomeworldMenu>();
            }
            
            formation.HeroPosCheck();
		}
		else if (ev.Type == Protocol.HERO_SETPOSITION_ERROR)
		{
			// On a failed position request, the models ChangePos changed locally are discarded by
			// rebuilding from the player's team.
			if (!disabled)
			{
                if (UIManager.Get<UIHeroSelect>() != null)
                {
                    HiddenHeroView();
                }
					formation.SetActorsActive(true); 
					formation.RemoveAllHeroes();
					formation.CreateAllHeroes(Global.Player.Team);
	                formation.HeroPosCheck();
            }
        }
        else if (ev.Type == Protocol.MB_CHOICEUSERMB)
        {
            if (!NGUITools.GetActive(gameObject))
            {
                RefreshHero = true;
            }
            if (UIManager.Get<UITransformerSelect>() != null)
            {
                UIManager.Close<UITransformerSelect>();
                // After a transformer choice succeeds, the menu reopens with the transformer slot
                // selected.
                UIManager.Open<UIHomeworldMenu>().ShowTransformerView();
            }
        }
    }
	/// <summary>
	/// Each whisper adds one to the friend badge without a full recount; RefreshNewMsgFriend
	/// recounts when friends update.
	/// </summary>
	private void OnChat(ChatMessage msg) {
		if (msg.IsWhisper) {
			SetNewNum(mNewMsgFriend, 1, true);
		}
	}
	private void OnFriendUpdate(HttpRequestEvent evt, params Friend[] friends) {
		RefreshNewMsgFriend();
	}
	private void OnTaskUpdate(HttpRequestEvent evt) {
		RefreshNewMsgQiYu();
	}
	//交换位置
	public void ChangePos(Hero hero, int targetPosIndex, int startPosIndex)
	{
		if (targetPosIndex < 1 || targetPosIndex > 5)
            return;
		ChangePosIndex = targetPosIndex;
		ChangePosHero = hero;
		
		if (hero != null) {
			mHttp.Request(Protocol.PackHeroSetPosition(targetPosIndex, hero.Id));
			// A hero not in the team replaces whatever model stands at the target. Its model value
			// is parsed from the hero's database row.
			if (!hero.InTeam) {
				if (Global.Player.Team[targetPosIndex-1] != null)
					formation.RemoveActor(targetPosIndex);
				var _mode = int.Parse(DataBase.SelectWhere("Hero", hero.HeroId)[29]);
				formation.PlayerActorPrefabs[targetPosIndex-1] = formation.CreateActor(_mode, targetPosIndex, false);
			}
			else
			{
				// For a hero already in the team, the models are swapped between start and target.
				// An invalid start, or a start equal to the target, returns after the request is
				// already sent.
				if (startPosIndex < 1 || startPosIndex > 5 || startPosIndex == targetPosIndex)
					return;
				var obj = formation.PlayerActorPrefabs[targetPosIndex-1];
				formation.PlayerActorPrefabs[targetPosIndex-1] = formation.PlayerActorPrefabs[startPosIndex-1];
				if (obj != null)
					formation.PlayerActorPrefabs[startPosIndex-1] = obj;
			}
		}
		else
		{
			// A null hero clears the slot: hero id 0 is sent and any model there is removed.
			mHttp.Request(Protocol.PackHeroSetPosition(targetPosIndex, 0));
			if (Global.Player.Team[targetPosIndex-1] != null)
				formation.RemoveActor(targetPosIndex);
		}
	}
	/// <summary>
	/// Start and target are both the selected slot, so for a hero already in the team only the
	/// request is sent. Example: with slot 3 selected this is ChangePos(hero, 3, 3).
	/// </summary>
	public void ChangePos(Hero hero)
	{
		ChangePos(hero, selectedPosIndex, selectedPosIndex);
	}
    /// <summary>
    /// Ignored for null or for the current battle transformer. A transformer not in the team
    /// replaces the slot-6 model locally before the request.
    /// </summary>
    public void ChangePos(Transformer t)
    {
		if (t != null && t != Global.Player.BattleTrans)
		{
	        if(!t.InTeam)
	        {
	            formation.RemoveActor(6);
	            formation.CreateTransformer(t);
	        }
	        mHttp.Request(Protocol.PackMbChoiceUserMb(t.Id));
	    }
    }
	/// <summary>
	/// 显示左中右布局
	/// </summary>
	public void ShowHeroView()
	{
		ShowHeroView(selectedPosIndex);
	}
	/// <summary>
	/// 显示左中右布局
	/// </summary>
	public void ShowHeroView(GameObject pos)
	{
		if (UIManager.Get<UIHeroSelect>() != null)
		{
			return;
		}
		var _name = pos.name;
		var _index = int.Parse(_name.Substring(_name.Length-1));
		ShowHeroView(_index);
	}
	/// <summary>
	/// 显示左中右布局
	/// </summary>
	public void ShowHeroView(int posIndex)
	{
		// The scroll is paused before the early returns, so it stays paused even if the view is
		// not shown.
		scroll.IsRunning = false;
		if (UIManager.Get<UIHeroSelect>() != null)
			return;
		if (posIndex == selectedPosIndex)
		{
			HiddenHeroView();
			return;
		}
		selectedHero = Global.Player.Team[posIndex-1];//获得需要上阵的英雄
		
		selectedPosIndex = posIndex;
		NGUITools.SetActive(mHeroSelected.gameObject, false);
		NGUITools.SetActive(maskCollider.gameObject, true);
		if(UnSelected != null) {
			NGUITools.SetActive(UnSelected, false);
		}

		NGUITools.SetActive(mTransformerSelected.gameObject, false);

		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		panel.Refresh();

		formation.SetActorsActive(true);
		if (selectedHero != null)
		{
				AudioManager.PlaySound(Function.GetDungeonTalkListRandom(selectedHero.Model)[1]);
				mHeroJob.job = selectedHero.Job;
				mHeroStar.Set(selectedHero.StarMax, selectedHero.Star, false);
				mTxtHeroName.text = selectedHero.Name;
				mTxtHeroName.fontColor = Global.GetQuailtyColor(selectedHero.Quality);
				mTxtHeroLv.text = StringUtil.Substitution("Lv.%1", selectedHero.Level);
			NGUITools.SetActive(mHero.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(mHero.gameObject, false);
			//重置点击事件为Hero父物体的点击 EventHandler
			UIEventListener listener = GameObject.Find("/Gos/pos" + selectedPosIndex.ToString()).GetComponent<UIEventListener>();
			if (listener != null)
				listener.enabled = true;
		}
		// Fades the selected slot's model to 0.3 alpha. The camera then pans to the x position of
		// that slot's marker.
		formation.SetAllAlphaf(formation.PlayerActorPrefabs[selectedPosIndex - 1], 0.3f);
		formation.CamCtrl.moveHorizontally(GameObject.Find("pos" + selectedPosIndex.ToString()).transform.localPosition.x);
        SetBtnActive(HomeButtonType.HOME);

        AnimationController.PlayAnim(formation.PlayerActorPrefabs[selectedPosIndex - 1]);
    }
    //布阵界面上的英雄被选中时设置英雄信息面板
    public void SetBoard()
    {
        // Places the selection marker over the selected model. Slot 6 uses MachineMonster, any
        // other slot uses the hero actor.
        if (selectedPosIndex != -1)
        {
            bool isHero = selectedPosIndex != 6;
            GameObject go = isHero ? formation.PlayerActorPrefabs[selectedPosIndex - 1] : formation.MachineMonster;
            if (go != null) {
                // The world position becomes a viewport point through the main camera, and then a
                // world point through the UI-layer camera. Example: a model at screen centre,
                // viewport (0.5, 0.5), lands at the UI camera's centre.
                Vector3 posViewport = Camera.main.WorldToViewportPoint(go.transform.position);
                Vector3 posOS = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI")).ViewportToWorldPoint(posViewport);
                if (isHero)
                {
                    NGUITools.SetActive(mHeroSelected.gameObject, true);
                    mHeroSelected.transform.position = new Vector3(posOS.x, posOS.y, 0);
                    // Local coordinates are rounded to whole units, and z is forced to 0.
                    mHeroSelected.transform.localPosition = new Vector3(Mathf.Round(mHeroSelected.transform.localPosition.x), Mathf.Round(mHeroSelected.transform.localPosition.y), 0);
                }
                else
                {
                    NGUITools.SetActive(mTransformerSelected.gameObject, true);
                    mTransformerSelected.transform.position = new Vector3(posOS.x, posOS.y, 0);
                    mTransformerSelected.transform.localPosition = new Vector3(Mathf.Round(mTransformerSelected.transform.localPosition.x), Mathf.Round(mTransformerSelected.transform.localPosition.y), 0);
                }
            }
        }
    }
    public HomeworldScroll scroll;

    public void RunScroll()
    {
        scroll.IsRunning = true;
    }

    /// <summary>
    /// 显示变成器布局
    /// </summary>
    public void ShowTransformerView()
    {
        scroll.IsRunning = false;
        if (selectedPosIndex == 6)
        {
            HiddenHeroView();
            return;
        }

        selectedPosIndex = 6;
        NGUITools.SetActive(mTransformerSelected.gameObject, false);

        if (!mTransformerSelected.gameObject.activeSelf)
        {
            NGUITools.SetActive(maskCollider.gameObject, true);
            if (UnSelected != null)
            {
                NGUITools.SetActive(UnSelected, false);
            }
            NGUITools.SetActive(mHeroSelected.gameObject, false);
            
            //重排面板
            UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
            panel.Refresh();
        }

        formation.SetActorsActive(true);

        Transformer curTransformer = Global.Player.BattleTrans;
        if(curTransformer != null)
        {
            mTxtTransformerName.text = curTransformer.Name;
            mTxtTransformerName.fontColor = Global.GetQuailtyColor(curTransformer.Quality);
            mTxtCore.text = StringUtil.Substitution("内核等级：%1", Transformer.UpgradeName(curTransformer.Star));
            mTxtTransformerLv.text = StringUtil.Substitution("LV.%1", curTransformer.Level);
   
            NGUITools.SetActive(mTransformer.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(mTransformer.gameObject, false);
        }
        //摄像机移动到位置
        formation.CamCtrl.moveHorizontally(GameObject.Find("pos6").transform.localPosition.x);
        //变形怪物透明度
        if (formation.MachineMonster)
        {
            formation.SetAllAlphaf(formation.MachineMonster, 0.3f);
        }
        SetBtnActive(HomeButtonType.HOME);
        AnimationController.PlayAnim(formation.MachineMonster);
    }

    //隐藏左中右布局
    public void HiddenHeroView()
    {
        if(UIManager.Get<UIHeroSelect>() != null)
        {
            UIManager.Close<UIHeroSelect>();
        }
        if (!NGUITools.GetActive(gameObject))
        {
            UIManager.Open<UIHomeworldMenu>();
        }
        if (UnSelected != null)
        {
            NGUITools.SetActive(UnSelected, true);
        }
        NGUITools.SetActive(maskCollider.gameObject, false);
        NGUITools.SetActive(mHeroSelected.gameObject, false);
        NGUITools.SetActive(mTransformerSelected.gameObject, false);

        //重排面板
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        panel.Refresh();

        formation.CamCtrl.resetCameraPos();
        //选中信息置空
        selectedHero = null;
        // -1 means no selection. OpenHeroSelect does nothing and a later ShowHeroView call will
        // not act as a toggle.
        selectedPosIndex = -1;

        formation.SetActorsActive(true);
        // Every model goes back to full opacity, undoing the 0.3 fade applied by the show views.
        formation.SetAllAlphaf(1f);
        SetBtnActive(HomeButtonType.BATTLE);
     }

    /// <summary>
    /// BATTLE shows only the battle button, HOME shows only the home button, and NONE hides both.
    /// </summary>
    private void SetBtnActive(HomeButtonType type)
    {
        switch (type)
        {
            case HomeButtonType.BATTLE:
                NGUITools.SetActiveSelf(mBtnBattle.gameObject, true);
                NGUITools.SetActiveSelf(mBtnHome.gameObject, false);
                break;
            case HomeButtonType.HOME:
                NGUITools.SetActiveSelf(mBtnBattle.gameObject, false);
                NGUITools.SetActiveSelf(mBtnHome.gameObject, true);
                break;
            case HomeButtonType.NONE:
                NGUITools.SetActiveSelf(mBtnBattle.gameObject, false);
                NGUITools.SetActiveSelf(mBtnHome.gameObject, false);
                break;
        }
    }
}
