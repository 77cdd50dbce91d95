/*
 * Shows one hero's six equipment slots next to a pool of pieces that hero is not wearing, and lets
 * the player put pieces on and take them off locally. The working state is equipped, with slot
 * index = Position - 1, and equips, the pool; PullOn and PullOff update both, refresh the two
 * lists and report the effect change. Nothing reaches the server until SaveHeroEquip runs, which
 * happens on a swipe to another hero, on opening upgrade, or on going home. mBackType records
 * which of these started the save, and when a request was needed HttpRequestEventHandler resumes
 * that action on the EQUIP_SWITCH reply. Swipes cycle through the hero list in the last saved sort
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 伙伴 物品穿脱
 */
public class UIHeroEquip : BaseUIHeroEquip, IModal
{
    /// <summary>
    /// Index 0 is the unfiltered view, and indices 1 to 6 match equipment Position values, so worn
    /// slot i shows name i + 1.
    /// </summary>
    private string[] equipPosName = new string[]{"全部装备", "武器", "戒指", "衣服", "鞋子", "帽子", "项链"};

    /// <summary>
    /// nextHero holds the swipe target while the save request is pending.
    /// </summary>
    private Hero hero, nextHero;
    private Equip selectedEquip;

    /// <summary>
    /// 1 means go home, 2 means open upgrade and 3 means switch to nextHero;
    /// HttpRequestEventHandler reads it after a save.
    /// </summary>
    private int mBackType;

    private List<Equip> equips;
    /// <summary>
    /// One entry per slot, null when empty; it is edited locally and compared with the hero's
    /// current list in SaveHeroEquip.
    /// </summary>
    private Equip[] equipped;
    /// <summary>
    /// 0 shows all positions, and 1 to 6 filters the pool; the value also decides which slot is
    /// reselected after switching heroes.
    /// </summary>
    private int curFilterPos;

    //伙伴变换:滑动伙伴
    private List<Hero> heroList;

    //可以激活的缘分技能
    private Dictionary<int, int> mCanActiveFateSkillList= new Dictionary<int, int>();
    
    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.HOME, null);

        EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;

        mHttp.AddEventListener(Protocol.EQUIP_SWITCH, HttpRequestEventHandler);

        // Upgrade is disabled when the player owns no equipment.
        mBtnUpgrade.disabled = Global.Player.Equips.Count == 0;

        //根据上次记录的顺序排列伙伴列表
        heroList = Global.Player.GetSortedHeroList(RuntimeConfig.GetInt<UIHeroList>("sortType"));
    }

    protected override void Terminate()
    {
        EasyTouch.On_SwipeEnd -= EasyTouch_On_SwipeEnd;

        mHttp.RemoveEventListener(Protocol.EQUIP_SWITCH, HttpRequestEventHandler);

        base.Terminate();
    }

    /// <summary>
    /// If SetHero was called before Start, that hero is kept; the stored hero id is used only as a
    /// fallback.
    /// </summary>
    private void Start()
    {
        //若没有传递伙伴ID，则选中上次记录的伙伴
        if (hero == null)
            SetHero(Global.Player.GetHero(RuntimeConfig.GetInt<UIHeroEquip>("heroId")));
    }

    private void EasyTouch_On_SwipeEnd(Gesture gesture)
    {
        // Ignores swipes shorter than 60 and swipes that start outside the hero model texture.
        if (gesture.swipeLength < 60f || !gesture.IsStartInRect(Function.GetNGUIObjectRect(mTexture.gameObject)))
            return;

        int newCurrentIndex = 0;

        if (gesture.swipe == EasyTouch.SwipeType.Left)
        {
            newCurrentIndex = 1;
        }
        else if (gesture.swipe == EasyTouch.SwipeType.Right)
        {
            newCurrentIndex = -1;
        }
        else
        {
            return;
        }

        int swipeIndex = heroList.IndexOf(hero);

        Hero nextHero = null;

        swipeIndex += newCurrentIndex;

        // The index wraps: with 5 heroes at index 0, a right swipe gives -1, which becomes 4, and
        // a left swipe from 4 gives 5, which becomes 0.
        if (swipeIndex < 0)
        {
            swipeIndex = heroList.Count - 1;
        }
        else if (swipeIndex >= heroList.Count)
        {
            swipeIndex = 0;
        }

        nextHero = heroList[swipeIndex];

        // The wrap lands back on the same hero, for example when the list holds a single hero.
        if (nextHero == hero)
        {
            //只有一个英雄时
            UIManager.Message("没有找到其他伙伴", 3000);
            return;
        }

        
        this.nextHero = nextHero;

        // When saving needs a request, the switch waits for the reply with back type 3.
        if (SaveHeroEquip(3))
            SetHero(nextHero);
    }

    /**
     * 设置界面展示哪位伙伴。可选择同时打开某个装备展示
     */
    public void SetHero(Hero hero, Equip defaultEquip = null)
    {
        this.hero = hero;

		// Stored so that Start can reopen on this hero.
		RuntimeConfig.Set<UIHeroEquip>("heroId", hero.Id);

        //可以激活的缘分技能列表
        mCanActiveFateSkillList.Clear();
        foreach (var fateItem in hero.FateDict)
        {
            string[] fateDat = DataBase.SelectWhere("FateSkill", fateItem.Key);

            //判断是否为装备技能
            if (int.Parse(fateDat[2]) == 1)
            {
                //判断这个缘分技能是否可以激活
                mCanActiveFateSkillList[int.Parse(fateDat[3])] = fateItem.Key;
            }
        }

        mHeroIconBox.SetIcon(hero.Quality);
        mHeroJob.job = hero.Job;
        mHeroStar.Set(hero.StarMax, hero.Star, false);
        mHeroModel.model = hero.Model;
        mTxtHeroName.text = hero.Name;
		mTxtHeroLevel.text = "Lv." + hero.Level;

        equipped = hero.GetEquipArray();
		mEquippedList.clearDatas(true);
        
		for (int i = 0; i < equipped.Length; i++)
			mEquippedList.addData(equipped[i] ?? (object)false);

        //获取所有未出战的伙伴的装备
        equips = new List<Equip>();

        foreach (Equip equip in Global.Player.Equips.Values)
        {
            // The pool leaves out this hero's own pieces but keeps pieces worn by other heroes,
            // which are drawn with their owner's icon.
            if (equip.HeroId == hero.Id)
                continue;

            equips.Add(equip);
        }

        ShowEquipInfo(0);

        //判断是否是穿戴升级完成后传入的装备
        if (defaultEquip != null)
        {
            int index = mEquippedList.getDataIndex(defaultEquip);

            // If the default piece is worn, its slot is selected; otherwise the full pool is shown
            // and scrolled to that piece.
            if (index >= 0)
            {
                mEquippedList.setSelected(index);
            }
            else
            {
                SelectEquipPosition(0);

                mEquipList.gotoData(defaultEquip);
            }
        }
        else
        {
            //优先显示当前装备栏下标
            if (curFilterPos > 0)
				mEquippedList.setSelected(curFilterPos - 1);
            else
                SelectEquipPosition(0);
        }
    }

    /**
     * 设置装备过滤条件为指定部位
     */
    private void SelectEquipPosition(int pos)
    {
        curFilterPos = pos;

        mTxtFilterName.text = equipPosName[pos];
        mTxtDesc.gameObject.SetActive(pos == 0);
        mBtnAllEquip.gameObject.SetActive(pos != 0);

        FillEquipList();
    }

    private void FillEquipList()
    {
        int level = hero.Level;
        // Pieces with HeroId 0 or equal to the hero's HeroId come before pieces on other heroes,
        // then higher quality, then lower Position, then higher EntryId.
        equips.Sort((Equip x, Equip y) => {

            int eida = x.HeroId == hero.HeroId ? 0 : x.HeroId;
            int eidb = y.HeroId == hero.HeroId ? 0 : y.HeroId;
            if (eida > 0 && eidb == 0) return 1;
            if (eida == 0 && eidb > 0) return -1;

            if (x.Quality == y.Quality)
            {
                if (x.Position == y.Position)
                    return y.EntryId.CompareTo(x.EntryId);
                return x.Position.CompareTo(y.Position);
            }
            else
            {
                return y.Quality.CompareTo(x.Quality);
            }
        });

		mEquipList.clearDatas(true);

        foreach (Equip equip in equips)
        {
            if (curFilterPos == 0 || curFilterPos == equip.Position)
                mEquipList.addData(equip);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnAllEquip.gameObject)
        {
            selectedEquip = null;
			mEquippedList.removeSelected(mEquippedList.curSelectedIndex);
            SelectEquipPosition(0);
        }
        else if (go == mBtnUpgrade.gameObject)
        {
            //保存后才能去升级
            if (SaveHeroEquip(2))
            {
                // With no changes the upgrade screen opens at once; otherwise
                // HttpRequestEventHandler opens it after the save.
                UIManager.Replace<UIHeroEquip, UIHeroEquipUpgrade>().Init(this.selectedEquip);
            }
        }
    }

	/// <summary>
	/// Returns true when equipped matches the hero's current list, so the caller proceeds at once;
	/// otherwise it sends every equipped id in slot order and returns false, and
	/// HttpRequestEventHandler finishes the action through mBackType.
	/// </summary>
	private bool SaveHeroEquip(int backType)
	{
        mBackType = backType;

		bool l = false;
		int lc = 0;
		List<string> _changedEquipedItems = new List<string>();

		List<Equip> ec = hero.GetEquipList();

		for (int i = 0; i < this.equipped.Length; i++)
		{
			Equip equip = this.equipped[i];

			if (equip != null)
			{
				if (!l)
				{
					// l becomes true at the first equipped piece the hero is not already wearing,
					// and lc counts equipped pieces up to that point. With no new pieces, a
					// removal still shows: ec = [A, B] with only A equipped gives lc = 1, so a
					// save is sent.
					if (!ec.Contains(equip))
					{
						l = true;
					}

					lc++;
				}

				_changedEquipedItems.Add(equip.Id.ToString());
			}

		}

		if (l || lc != ec.Count)
		{
			this.mHttp.Request(Protocol.PackEquipSwitch(this.hero.Id, string.Join(",", _changedEquipedItems.ToArray())));
			return false;
		}

        return true;
	}

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        Transform item = go.transform;
        Equip equip = panel.getData(go) as Equip;

        if (panel == mEquipList)
		{
            PanelEquipList.Cell cell = PanelEquipList.Get(go);
            
			// Marks pieces that would activate a fate skill for this hero.
			cell.iconYuan.gameObject.SetActive(mCanActiveFateSkillList.ContainsKey(equip.EntryId));
			cell.txtName.text = equip.Name;
			cell.iconBox.SetIcon(UIIconBox.IconType.ITEM, equip.Icon, equip.Quality, string.Empty, false, null, string.Empty);
            cell.txtLevel.text = "LV." + equip.Level;
            
            if (equip.HeroId > 0 && equip.HeroId != hero.Id)
            {
                cell.heroIconBox.gameObject.SetActive(true);
                Hero hero = Global.Player.Heros[equip.HeroId];
                cell.heroIconBox.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality, string.Empty, false, null, string.Empty);
            }
            else
            {
                cell.heroIconBox.gameObject.SetActive(false);
            }
            
			string txt = string.Empty;

            // The first effect is shown in green, and when there is a second one it follows in
            // another colour.
            PropertyEffect eft = equip.effectList[0];
            txt += eft.name + "<font color='#00ff00'>+" + eft.valueStr + "</font>";

            if (equip.effectList.Count > 1)
            {
                eft = equip.effectList[1];
                txt += " <font color='#8e4911'>" + eft.name + "+" + eft.valueStr + "</font>";
            }

			cell.txtEffect.text = txt;
		}
		else
		{
            int index = panel.getDataIndex(go);
            PanelEquippedList.Cell cell = PanelEquippedList.Get(go);

            if (equip == null)
            {
                cell.btnDrop.gameObject.SetActive(false);
                // An empty slot shows the position name for its slot index.
                cell.iconBox.SetIcon(UIIconBox.IconType.EMPTY, string.Empty, 0, equipPosName[mEquippedList.getDataIndex(go) + 1], false, null, string.Empty);
            }
            else
            {
                cell.btnDrop.gameObject.SetActive(true);
                cell.iconBox.SetIcon(ItemType.Equip, equip.EntryId, "Lv." + equip.Level, false);
            }
		}
    }

    /**
     * 显示选中装备的属性(position为0，表示显示所有部位)
     */
    private void ShowEquipInfo(int position)
    {
        Equip equip = null;

        // position is 1-based; 0 or an empty slot hides the property panel.
        if (position > 0)
            equip = equipped[position - 1];

        if (equip == null)
        {   
            mHeroProps.gameObject.SetActive(false);
        }
        else
        {
			mHeroProps.gameObject.SetActive(true);

			mTxtEquipName.text = equip.Name;

			string txt = string.Empty;

			foreach (PropertyEffect eft in equip.effectList)
				txt += eft.name + " <font color='#00ff00'>+" + eft.valueStr + "</font>\n";

			// Drops the trailing newline.
			if (!string.IsNullOrEmpty(txt))
				txt = txt.Substring(0, txt.Length - 1);

			mTxtEffects.text = txt;
        }
    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        if (panel == mEquipList)
        {
            Equip equip = panel.getData(go) as Equip;
            int index = equip.Position - 1;

            // A piece can replace a worn one only when that slot is selected first; an empty slot
            // accepts it directly.
            if (equipped[index] != null && mEquippedList.curSelectedIndex != index)
            {
                UIManager.Popup("该部位已有装备，请先选中一个装备部位再进行更换装备的操作。", 3000);
                return;
            }

            UIManager.Lock();
            
            Vector3 pos = go.transform.localPosition;

            TweenTransform.Begin(go, 0.2f, mEquippedList.getItem(index).transform);
            TweenScale.Begin(go, 0.3f, Vector3.zero);

            // The 310 ms wait covers the 0.2 s move and the 0.3 s shrink; the tweens are removed
            // and the reused cell restored before PullOn rebuilds the lists.
            TaskManager.Timeout(() => {
                
                GameObject.Destroy(go.GetComponent<TweenScale>());
                GameObject.Destroy(go.GetComponent<TweenTransform>());

                Function.PlayParticle("UI_yingxionghecheng_01", mEquippedList.getItem(index).transform);
                go.transform.localPosition = pos;
                go.transform.localScale = Vector3.one;

                PullOn(equip);
                
                AudioManager.PlaySound("UI_SoundNormal1006");

                UIManager.Unlock();
            }, 310);
        }
        else
        {
            int dataIndex = panel.getDataIndex(go);
            // Worn-list indices are 0-based, while positions and filters are 1-based.
            int index = dataIndex + 1;
            
            selectedEquip = equipped[index - 1];
            SelectEquipPosition(index);
            ShowEquipInfo(index);
        }
    }

    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
    {
        int index = panel.getDataIndex(go);
        // Takes off the piece in the clicked slot of the worn list.
        Equip equip = equipped[index];
        PullOff(equip);
    }

    private void PullOn(Equip equip)
    {
        selectedEquip = equip;

        // The new piece goes into the slot for its Position; a piece already there returns to the
        // pool and the pool list is rebuilt to keep its order, otherwise only the one cell is
        // removed.
        int index = equip.Position - 1;
        Equip oldEquip = equipped[index];
        
        equipped[index] = equip;

		mEquippedList.setData(equip, index);

        equips.Remove(equip);
        
        if (oldEquip != null)
        {
            equips.Add(oldEquip);
            FillEquipList();
        }
        else
        {
            mEquipList.removeData(equip);
        }

        ShowEquipInfo(equip.Position);

        ChangeEquip(oldEquip, equip);
    }

    private void PullOff(Equip equip)
    {
        //清除指定装备
        selectedEquip = null;
        // The piece returns to the pool before its slot index is looked up, and the slot data goes
        // back to the false placeholder.
        equips.Add(equip);
        FillEquipList();

		int index = mEquippedList.getDataIndex(equip);
		equipped[index] = null;

		mEquippedList.setData(false, index);

        //清除显示
        ShowEquipInfo(index + 1);

        ChangeEquip(equip, null);
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        // Resumes the action SaveHeroEquip deferred; back type 1, or any other value, returns
        // home.
        if (mBackType == 2)
        {
            UIManager.Replace<UIHeroEquip, UIHeroEquipUpgrade>().Init(this.selectedEquip);
            return;
        }
        else if (mBackType == 3)
        {
            SetHero(nextHero);
            return;
        }

        ReturnToHome(false);
    }

    protected override bool IsReadyToHome()
    {
        // Going home waits for a save whenever there are changes.
        return SaveHeroEquip(1);
    }

    /**
     * 穿戴属性变化
     */
    private void ChangeEquip(Equip r1, Equip r2)
    {
        // Old effects are summed as negatives and new ones as positives per effect type; e.g. old
        // attack 50, new attack 80 and old defence 20 give attack +30 in green and defence -20 in
        // red.
        int id = 0, iId = 0;
        
        Dictionary<int, int> changeEffect = new Dictionary<int, int>();
        
        if (r1 != null)
        {
            foreach (PropertyEffect eft in r1.effectList)
            {
                if (changeEffect.ContainsKey(eft.type))
                {
                    changeEffect[eft.type] -= eft.value;
                }
                else
                {
                    changeEffect[eft.type] = -eft.value;
                }
            }

            if (mCanActiveFateSkillList.ContainsKey(r1.EntryId))
            {
                id = mCanActiveFateSkillList[r1.EntryId];
            }
        }

        if (r2 != null)
        {
            foreach (PropertyEffect eft in r2.effectList)
            {
                if (changeEffect.ContainsKey(eft.type))
                {
                    changeEffect[eft.type] += eft.value;
                }
                else
                {
                    changeEffect[eft.type] = eft.value;
                }
            }

            if (mCanActiveFateSkillList.ContainsKey(r2.EntryId))
            {
                iId = mCanActiveFateSkillList[r2.EntryId];
            }
        }

        string txt = string.Empty;

        bool flag = false;
        
        foreach (KeyValuePair<int, int> changeItem in changeEffect)
        {
            // A net change of zero falls into the green branch as +0 and still counts as a gain.
            PropertyEffect eft = new PropertyEffect(changeItem.Key, Mathf.Abs(changeItem.Value));

            if (changeItem.Value < 0)
            {
                txt += eft.name + "<font color='#ff0000'>-" + eft.valueStr + "</font> ";
            }
            else
            {
                flag = true;
                txt += eft.name + "<font color='#00ff00'>+" + eft.valueStr + "</font> ";
            }
        }

        if (txt != string.Empty)
            txt = txt.Substring(0, txt.Length - 1);

        //缘分技能是否发生了变化
        if (id != iId)
        {
            if (id > 0)
            {
                string[] fateDat = DataBase.SelectWhere("FateSkill", id);
                txt += "<br/>" + string.Format("<font color='#ff0000'>{0}</font> 技能关闭！", fateDat[1]);
            }

            if (iId > 0)
            {
                flag = true;
                string[] fateDat = DataBase.SelectWhere("FateSkill", iId);
                txt += "<br/>" + string.Format("成功激活 <font color='#00ff00'>{0}</font>！", fateDat[1]);
            }
        }

        UIManager.Message(txt, 3000);
        
        // The sound plays only when something was gained or a skill was activated.
        if (flag)
        {
            AudioManager.PlaySound("UI_SoundNormal31");
        }
    }
}
