/*
 * Drives the friend boss screen. It shows a scrolling list of bosses, sorted and filled cell by
 * cell, and a detail area for the selected boss, with buttons to attack, buy energy, ask friends
 * for help, claim prizes and open the ranking report. Selecting a row or clicking attack sends a
 * BOSS_GETBOSS request. The reply comes back through Global.Player.onFriendBossUpdate, which
 * rebuilds the list and the detail area, and starts the battle through Fight when an attack click
 * set mIsAttacking. The selected boss id is kept in RuntimeConfig under "BossId", so rebuilds
 * restore it. Start registers a one-second timer and the listeners, and Terminate removes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFriendBoss : BaseUIFriendBoss, IModal
{
    /// <summary>
    /// Lowest value the life slider shows, so a nearly dead boss still shows a sliver: 1 Hp of 100
    /// gives 0.01, which is raised to 0.08.
    /// </summary>
    private const float SLIDER_MIN = 0.08f;
    /// <summary>
    /// Public and static so the static Attack and Fight helpers and other screens use the same
    /// cost.
    /// </summary>
    public static int MAGIC_COST = 6;  //魔能消耗
    public static int BUY_ATK_COST = 50;    //购买攻击次数消耗
    private int mTaskId1;   //第一次定时器ID
    /// <summary>
    /// An attack click sets this just before its BOSS_GETBOSS request, and OnFriendBossUpdate
    /// passes it by ref to Fight, which starts the battle and clears it.
    /// </summary>
    private bool mIsAttacking;
    
    /// <summary>
    /// Boss shown in the detail area. Each RefreshList sets it back to null and then picks it again
    /// from the new list, so code running after a refresh sees the new list's object.
    /// </summary>
    private FriendBoss mSelectedFriendBoss = null;
    /// <summary>
    /// Set to -1 once the prize reply has marked that boss Earned.
    /// </summary>
    private int mPrizeBossId = 0;   //点击领取奖励的boss

    private Timetxt mTimeTxt;   //魔能计时器脚本

    /// <summary>
    /// Checked once in Start: when set, the screen asks for the user's bosses (BOSS_GETUSERBOSS)
    /// and clears the flag.
    /// </summary>
    public static bool NeedRefresh = false;

    /// <summary>
    /// Set by NoneBoss when there is nothing to show, so Start skips the timer and listener
    /// registration.
    /// </summary>
    private bool mIsDestroyed = false;

    /// <summary>
    /// Ignores both arguments and always passes HOME and "friendBoss" to the base.
    /// </summary>
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    { 
        base.Initialite(HomeButtonType.HOME, "friendBoss");
    }

    void Start()
    {
        // Runs before the mIsDestroyed check on purpose: with an empty list, RefreshList already
        // reaches NoneBoss, which returns home and sets the flag.
        RefreshList(true);
        UpdateUI();
        if (!mIsDestroyed)
        {
            mTaskId1 = TaskManager.Interval(ExpireHandler, 1000);
            // The energy timer component is added only once per GameObject. If one already exists,
            // mTimeTxt stays null and UpdateLeftAreaAndBottomUI skips RefreshTxt.
            if (GetComponent<Timetxt>() == null)
            {
                mTimeTxt = gameObject.AddComponent<Timetxt>();
                mTimeTxt.Init(mTxtMagic, mTxtMagicTime, Timetxt.TimeType.MAGICKA, MAGIC_COST, "魔能：{0}/{1}");
            }
            // Only the prize reply goes through HttpRequestEventHandler; replies carrying boss
            // data arrive through onFriendBossUpdate.
            mHttp.AddEventListener(Protocol.BOSS_GETPRIZE, HttpRequestEventHandler);
            Global.Player.AddPropertyUpdatedHandler(UpdateUI);
            Global.Player.onFriendBossUpdate += OnFriendBossUpdate;
            if (NeedRefresh)
            {
                mHttp.Request(Protocol.PackBossGetUserBoss());
                NeedRefresh = false;
            }
        }
    }

    /// <summary>
    /// Stores the boss to select. RefreshList reads this value on every rebuild, so it takes effect
    /// on the next rebuild.
    /// </summary>
    public void Init(int BossId)
    {
        RuntimeConfig.Set<UIFriendBoss>("BossId", BossId);
    }

    /// <summary>
    /// Used when no boss is left: pops a message for 4000 ms, returns home and marks the screen so
    /// Start registers nothing.
    /// </summary>
    void NoneBoss()
    {
        UIManager.Popup(PopupKey.FriendBoss_SuccessFul, 4000);
        ReturnToHome(true);

        mIsDestroyed = true;
    }

    /// <summary>
    /// BOSS_GETBOSS replies, sent both on selection and on attack clicks, rebuild the view and then
    /// call Fight, which does nothing unless mIsAttacking is set. Fight and user-boss replies only
    /// rebuild the view.
    /// </summary>
    private void OnFriendBossUpdate(HttpRequestEvent evt, params FriendBoss[] friends)
    {
        if (evt.Type == Protocol.BOSS_GETBOSS)
        {
            RefreshList();
            UpdateLeftAreaAndBottomUI();
            if (mSelectedFriendBoss != null)
            {
                Fight<UIFriendBoss>(mSelectedFriendBoss, ref mIsAttacking);
            }
        }
        else if (evt.Type == Protocol.BOSS_FIGHT || evt.Type == Protocol.BOSS_GETUSERBOSS)
        {
            RefreshList();
            UpdateLeftAreaAndBottomUI();
        }
    }

    protected override void Terminate()
    {
        UIManager.Close<UIHomeworldMenu>(false);
        // Undoes what Start registered: the timer, the property handler, the boss update event and
        // the prize listener.
        TaskManager.Remove(ref mTaskId1);
        Global.Player.RemovePropertyUpdatedHandler(UpdateUI);
        Global.Player.onFriendBossUpdate -= OnFriendBossUpdate;
        mHttp.RemoveEventListener(Protocol.BOSS_GETPRIZE, HttpRequestEventHandler);
        base.Terminate();
    }

    #region listPanel相关脚本

    /// <summary>
    /// Rebuilds the list from FriendBoss.GetBossList and restores the selection; isInit is passed
    /// to setSelected only when a saved boss is restored.
    /// </summary>
    private void RefreshList(bool isInit = false)
    {
        if (mList.datasCount > 0)
        {
            mList.clearDatas(true);
        }

        List<FriendBoss> tmpBossList = new List<FriendBoss>();
        tmpBossList = FriendBoss.GetBossList();
        // Bosses with a different status are ordered by numeric status, descending. Within one
        // status the player's own bosses come first, then other creators by creator id descending,
        // and one creator's bosses by creation time ascending. For example, with equal status, a
        // boss from creator 9 sorts before one from creator 4.
        tmpBossList.Sort((FriendBoss x, FriendBoss y) =>
        {
            if (x.Status == y.Status)
            {
                var xSelf = x.CreatorId == Global.Player.Id;
                var ySelf = y.CreatorId == Global.Player.Id;
                if (xSelf == ySelf)
                {
                    if (x.CreatorId == y.CreatorId)
                    {
                        return x.CreatedTime.CompareTo(y.CreatedTime);
                    }
                    else
                    {
                        return y.CreatorId.CompareTo(x.CreatorId);
                    }
                }
                else if (xSelf)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }

            return ((int)y.Status).CompareTo((int)x.Status);
        });
        foreach (var item in tmpBossList)
        {
            mList.addData(item);
        }

        mSelectedFriendBoss = null;
        // A saved boss that has fled is never restored. A restored boss stays selected only if it
        // is Attackable, or Dead with a claimable reward; in any other case the first row is
        // selected instead.
        int savedBossId = RuntimeConfig.GetInt<UIFriendBoss>("BossId", 0);
        for (int i = 0; i < mList.datasCount; i++)
        {
            FriendBoss boss = mList.getData(i) as FriendBoss;
            if (boss != null && boss.Id == savedBossId && boss.Status != FriendBoss.StatusType.Flee)
            {
                mSelectedFriendBoss = boss;
                break;
            }
        }
        if (mSelectedFriendBoss == null)
        {
            DefaultSelect();
        }
        else if (mSelectedFriendBoss.Status == FriendBoss.StatusType.Attackable ||
            (mSelectedFriendBoss.Status == FriendBoss.StatusType.Dead && mSelectedFriendBoss.CheckCanGetReward()))
        {
            mList.setSelected(isInit, mSelectedFriendBoss);
        }
        else
        {
            DefaultSelect();
        }
    }

    /// <summary>
    /// Selects the first row, or leaves the screen through NoneBoss when the list is empty, in
    /// which case mSelectedFriendBoss stays null.
    /// </summary>
    private void DefaultSelect()
    {
        if (mList.datasCount > 0)
        {
            mSelectedFriendBoss = mList.getData(0) as FriendBoss;
            mList.setSelected(0);
        }
        else
        {
            NoneBoss();
        }
    }

    #endregion

    /// <summary>
    /// Runs every 1000 ms from the interval and once from UpdateLeftAreaAndBottomUI. Unity's
    /// overloaded null check stops it once the component has been destroyed, and it only touches
    /// the view while the selected boss is Attackable.
    /// </summary>
    private void ExpireHandler()
    {
        if (this == null)
        {
            return;
        }

        if (mSelectedFriendBoss != null && mSelectedFriendBoss.Status == FriendBoss.StatusType.Attackable)
        {
            // Both values are in seconds. At zero or below the boss counts as gone: the owner's
            // attack button or a helper's help button is disabled, and so is the invite button.
            int interval = mSelectedFriendBoss.Expire - Now.Seconds;
            if (interval > 0)
            {
                mRTxtRemainTime.text = string.Format("{0}后消失", TimeConverter.ConvertToTimeDuration(interval));
            }
            else
            {
                if (mSelectedFriendBoss.OwnerIsPlayer)
                {
                    mBtnAttack.disabled = true;
                }
                else
                {
                    mBtnHelpAttack.disabled = true;
                }
                mBtnInvite.disabled = true;
                mRTxtRemainTime.text = "已消失";
            }
        }
    }

    private void UpdateLeftAreaAndBottomUI()
    {
        // Leaves through NoneBoss when the player has no bosses at all, and again if the list has
        // no first row to fall back to.
        if (Global.Player.FriendBosses.Count <= 0)
        {
            NoneBoss();
        }
        else
        {
            if (mSelectedFriendBoss == null)
            {
                mSelectedFriendBoss = mList.getData(0) as FriendBoss;
                if (mSelectedFriendBoss == null)
                {
                    NoneBoss();
                    return;
                }

                mList.setSelected(0);
            }

            NGUITools.SetActiveSelf(mBossBg1.gameObject, true);
            NGUITools.SetActiveSelf(mBottom.gameObject, true);
            NGUITools.SetActiveSelf(mMain.gameObject, true);
            NGUITools.SetActiveSelf(mBtnBuy.gameObject, true);
            NGUITools.SetActiveSelf(mBossInfoRoot.gameObject, true);
            // Attackable bosses show life, remaining time and attack count; every other status
            // shows the result and prize panel instead.
            if (mSelectedFriendBoss.Status == FriendBoss.StatusType.Attackable)
            {
                mProgressLife.GetComponent<UISlider>().value = Mathf.Max(SLIDER_MIN, mSelectedFriendBoss.Hp * 1f / mSelectedFriendBoss.HpMax * 1f);
                mTxtBossHp.text = string.Format("{0}/{1}", mSelectedFriendBoss.Hp, mSelectedFriendBoss.HpMax);
                mBtnInvite.disabled = false;

                ExpireHandler();

                NGUITools.SetActive(mFightScore.gameObject, false);
                NGUITools.SetActive(mSpriteSuccess.gameObject, false);
                NGUITools.SetActive(mProgressLife.gameObject, true);
                NGUITools.SetActive(mTxtBossHp.gameObject, true);
                NGUITools.SetActive(mRTxtRemainTime.gameObject, true);
                NGUITools.SetActive(mRTxtAttackCount.gameObject, true);
                NGUITools.SetActive(mTypePrize.gameObject, false);

                // With no attacks left, the count label shows the price BUY_ATK_COST, which
                // matches the confirm dialog that Attack opens in that case. isBossAlive uses the
                // same expiry test as ExpireHandler.
                int curAtkCout = mSelectedFriendBoss.CurAtkCount;
                bool isBossAlive = (mSelectedFriendBoss.Expire - Now.Seconds) > 0;
                if (mSelectedFriendBoss.OwnerIsPlayer)
                {
                    NGUITools.SetActive(mTypeAskHelp.gameObject, true);
                    NGUITools.SetActive(mTypeHelpOther.gameObject, false);
                    mBtnAttack.disabled = !isBossAlive;
                    if (curAtkCout > 0)
                    {
                        mTxtRemainCountInAskForHelp.text = string.Format("剩余{0}次", curAtkCout);
                    }
                    else
                    {
                        mTxtRemainCountInAskForHelp.text = string.Format("<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/>{0}", BUY_ATK_COST);
                    }
                }
                else
                {
                    NGUITools.SetActive(mTypeAskHelp.gameObject, false);
                    NGUITools.SetActive(mTypeHelpOther.gameObject, true);
                    if (curAtkCout > 0)
                    {
                        mTxtRemainCountInHelpOther.text = string.Format("剩余{0}次", curAtkCout);
                    }
                    else
                    {
                        mTxtRemainCountInHelpOther.text = string.Format("<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/>{0}", BUY_ATK_COST);
                    }
                    mBtnHelpAttack.disabled = !isBossAlive;
                }
                //被攻击次数
                mRTxtAttackCount.text = string.Format("已被攻击{0}次", mSelectedFriendBoss.AttackerList.Count);

                NGUITools.SetActiveSelf(mTex_BossAlive.gameObject, true);
                NGUITools.SetActiveSelf(mTex_BossDead.gameObject, false);
                NGUITools.SetActiveSelf(mAliveSprite_Bkg.gameObject, true);
                NGUITools.SetActiveSelf(mDeadSprite_Bkg.gameObject, false);
            }
            else
            {
                NGUITools.SetActive(mFightScore.gameObject, true);
                NGUITools.SetActive(mSpriteSuccess.gameObject, true);
                NGUITools.SetActive(mProgressLife.gameObject, false);
                NGUITools.SetActive(mTxtBossHp.gameObject, false);
                NGUITools.SetActive(mRTxtRemainTime.gameObject, false);
                NGUITools.SetActive(mRTxtAttackCount.gameObject, false);
                NGUITools.SetActive(mTypeAskHelp.gameObject, false);
                NGUITools.SetActive(mTypeHelpOther.gameObject, false);
                NGUITools.SetActive(mTypePrize.gameObject, true);

                // The first two rewards are read as the gold and item icons, so GetBossAward must
                // return at least two entries here.
                List<Reward> rewards = mSelectedFriendBoss.GetBossAward();
                mIconGold.SetIcon(rewards[0]);
                mIconItem.SetIcon(rewards[1]);
                mTxtKilledInfo.text = string.Format("{0}刀击杀，你攻击{1}次", mSelectedFriendBoss.AttackerList.Count, mSelectedFriendBoss.GetAttackNum(Global.Player.Id));
                // Only a Dead boss can be claimed; Earned and every other status in this branch
                // keep the prize button disabled.
                mBtnPrize.disabled = !(mSelectedFriendBoss.Status == FriendBoss.StatusType.Dead);
                mStar.Set(5, mSelectedFriendBoss.ResultStar());

                NGUITools.SetActiveSelf(mTex_BossAlive.gameObject, false);
                NGUITools.SetActiveSelf(mTex_BossDead.gameObject, true);
                NGUITools.SetActiveSelf(mAliveSprite_Bkg.gameObject, false);
                NGUITools.SetActiveSelf(mDeadSprite_Bkg.gameObject, true);
            }

            mTxtMonsterName.text = mSelectedFriendBoss.BossName;
            mTxtMonsterLevel.text = string.Format("LV.{0}", mSelectedFriendBoss.Level);
            // A rank of zero or less is shown as no rank.
            if (mSelectedFriendBoss.MyRank > 0)
            {
                mBtnReport.label.text = string.Format("排名:\n{0}", mSelectedFriendBoss.MyRank);
            }
            else
            {
                mBtnReport.label.text = string.Format("排名:\n无");
            }
        }

        if (mTimeTxt != null)
        {
            mTimeTxt.RefreshTxt();
        }

        // Buying energy is disabled only when energy equals the maximum exactly.
        mBtnBuy.disabled = Global.Player.BossEnergy == Global.Player.BossEnergyMax;
    }

    #region 通用脚本

    /// <summary>
    /// Fills one list cell from its boss. Status picks the prize and new marks: Dead shows the
    /// prize mark in color and Earned shows it grayed. The description is hidden for the player's
    /// own boss while it is attackable, and reads as a help request on other players' attackable
    /// bosses.
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        PanelList.Cell cell = PanelList.Get(go);
        FriendBoss boss = panel.getData(go) as FriendBoss;

        switch (boss.Status)
        {
            case FriendBoss.StatusType.Dead:
                NGUITools.SetActiveSelf(cell.Prizeable.gameObject, true);
                Function.SetGray(cell.Prizeable.gameObject, false);
                cell.TxtPrizeMarkContent.text = "可领奖";
                NGUITools.SetActiveSelf(cell.SpriteSuccessMarkInList.gameObject, true);
                NGUITools.SetActiveSelf(cell.SpriteNewMark.gameObject, false);
                break;
            case FriendBoss.StatusType.Earned:
                NGUITools.SetActiveSelf(cell.Prizeable.gameObject, true);
                Function.SetGray(cell.Prizeable.gameObject, true);
                cell.TxtPrizeMarkContent.text = "已领奖";
                NGUITools.SetActiveSelf(cell.SpriteSuccessMarkInList.gameObject, true);
                NGUITools.SetActiveSelf(cell.SpriteNewMark.gameObject, false);
                break;
            case FriendBoss.StatusType.Attackable:
                NGUITools.SetActiveSelf(cell.Prizeable.gameObject, false);
                NGUITools.SetActiveSelf(cell.SpriteSuccessMarkInList.gameObject, false);
                NGUITools.SetActiveSelf(cell.SpriteNewMark.gameObject, boss.IsNew);
                break;
        }

        string playerName = string.Empty;
        if (boss.CreatorId == Global.Player.Id)
        {
            playerName = "<font color='#693421' size='28'>你</font>";
            cell.TxtTaskDesc.gameObject.SetActive(boss.Status != FriendBoss.StatusType.Attackable);
            cell.TxtTaskDesc.text = "已经被击败";
        }
        else
        {
            cell.TxtTaskDesc.gameObject.SetActive(true);
            cell.TxtTaskDesc.text = boss.Status == FriendBoss.StatusType.Attackable ? "请求你的协助" : "已经被击败";

            playerName = string.Format("<font color='#693421' size='21'>{0}</font>", boss.CreatorName);
        }
        cell.IconBox.SetIcon(UIIconBox.IconType.HERO, boss.CreatorIcon, boss.CreatorQuality, StringUtil.Substitution("LV.%1", boss.CreatorLevel));
        cell.txtInfo.text = string.Format("{0}<effect x='1' y='1' color='#ffffff'><font color='#a84f00' size='21'> 发现了 </font></effect><effect x='1' y='1' color='#ffffff'><font color='#aa1401'>{1}</font></effect>", playerName, boss.BossName);

        var clipPanel = GetComponent<UIPanel>();
        if(clipPanel != null )
        {
            clipPanel.Refresh();
        }
    }

    /// <summary>
    /// Saves the row's id for RefreshList, requests its details (the reply comes through
    /// OnFriendBossUpdate) and clears the new mark locally.
    /// </summary>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        PanelList.Cell cell = PanelList.Get(go);
        FriendBoss data = panel.getData(go) as FriendBoss;
        RuntimeConfig.Set<UIFriendBoss>("BossId", data.Id);
        mHttp.Request(Protocol.PackBossGetBoss(data.Id));
        if (data.IsNew)
        {
            data.IsNew = false;
        }
    }

    #endregion

    private void UpdateUI()
    {
        UpdateLeftAreaAndBottomUI();
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        // Both attack buttons take the same path: the callback sets mIsAttacking before Attack
        // sends BOSS_GETBOSS, and the reply then starts the battle.
        if (go == mBtnAttack.gameObject)
        {
            if (mSelectedFriendBoss != null)
            {
                Attack(mSelectedFriendBoss, mIsAttacking, () =>
                {
                    mIsAttacking = true;
                });
            }
        }
        else if(go == mBtnHelpAttack.gameObject)
        {
            if (mSelectedFriendBoss != null)
            {
                Attack(mSelectedFriendBoss, mIsAttacking, () =>
                {
                    mIsAttacking = true;
                });
            }
        }
        else if (go == mBtnBuy.gameObject)  //魔能
        {
            FastConsume.Consume("魔能", Global.Player.BossEnergy, Global.Player.BossEnergyMax, new int[] { 4, 76 },
                4, 13, -1, Global.Player.RestBossEnergyPNum, false, null);
        }
        else if (go == mBtnInvite.gameObject)  //求助好友
        {
            if (mSelectedFriendBoss != null)
            {
                // With no friends, an alert opens instead; its OK button replaces this screen with
                // the friend screen.
                if(Global.Player.Friends.Count <= 0)
                {
                    UIManager.Open<UIFriendNoneAlert>();
                }
                else
                {
                    UIManager.Open<UIAskForHelp>().InitBaseInfo(mSelectedFriendBoss);
                }
            }
        }
        else if (go == mBtnPrize.gameObject)
        {
            // Claims only when the bag has room. The id is kept so the BOSS_GETPRIZE reply knows
            // which boss to mark.
            if (!UIFullAlert.IsBagFull() && mSelectedFriendBoss != null)
            {
                mPrizeBossId = mSelectedFriendBoss.Id;
                mHttp.Request(Protocol.PackBossGetPrize(mPrizeBossId));
            }
        }
        else if (go == mBtnReport.gameObject)
        {
            if (mSelectedFriendBoss != null)
            {
                UIManager.Open<UIFightReport>().Init(mSelectedFriendBoss);
            }
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent evt = (HttpRequestEvent)e;
        // Marks the boss Earned locally if it is still known. The list rebuild is the callback
        // given to the reward window, so the new status shows through that callback.
        if (evt.Type == Protocol.BOSS_GETPRIZE) //领取boss奖励
        {
            FriendBoss boss = null;
            if (Global.Player.FriendBosses.ContainsKey(mPrizeBossId))
            {
                boss = Global.Player.FriendBosses[mPrizeBossId];
                boss.Status = FriendBoss.StatusType.Earned;
                mPrizeBossId = -1;
            }

            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！", () =>
            {
                RefreshList();
            });
        }
    }

    /// <summary>
    /// Acts only when isAttacking is set and always clears it at the end, so one reply starts at
    /// most one battle. A boss with Hp above zero that has not fled gets a battle whose fifth
    /// argument is 1 when CurAtkCount is 0, else 0; its callback closes the home menu, props,
    /// dungeon and screen T. Otherwise the flee popup shows for 3000 ms and callBack runs.
    /// </summary>
    public static void Fight<T>(FriendBoss boss, ref bool isAttacking, System.Action callBack = null) where T : UIBase
    {
        if (isAttacking)
        {
            if (boss != null && boss.Hp > 0)
            {
                if (!boss.IsFlee)
                {
                    BattleFriendBoss bi = BattleInfoManager.Creat<BattleFriendBoss>();
                    bi.loadFriendBossBattle(boss.Id, boss.BossEntryId, boss.Hp, boss.CurAtkCount == 0 ? 1 : 0, boss.Arousal, () =>
                    {
                        UIManager.Close<UIHomeworldMenu>();
                        UIManager.Close<UIHomeworldProps>();
                        UIManager.Close<UIDungeon>();
                        UIManager.Close<T>();
                    });
                }
                else
                {
                    UIManager.Popup(PopupKey.FriendBoss_BossFlee, 3000);
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
            }
            else
            {
                UIManager.Popup(PopupKey.FriendBoss_BossFlee, 3000);
                if (callBack != null)
                {
                    callBack();
                }
            }
            isAttacking = false;
        }
    }

    /// <summary>
    /// Returns null when the id is not among the player's bosses; otherwise it defers to the
    /// overload.
    /// </summary>
    public static FriendBoss Attack(int BossId, bool isAttacking, System.Action callBack1 = null, System.Action callBack2 = null)
    {
        if (Global.Player.FriendBosses.ContainsKey(BossId))
        {
            return Attack(Global.Player.FriendBosses[BossId], isAttacking, callBack1, callBack2);
        }

        return null;
    }

    /// <summary>
    /// Requires a boss, room in the bag and the hero list, and MAGIC_COST energy through
    /// FastConsume.Use, which is given callBack2. It goes on only when not already attacking and
    /// the boss has not fled. callBack1 runs before the request, so the caller's flag is set by the
    /// time the reply arrives. Returns the boss it was given in every case.
    /// </summary>
    public static FriendBoss Attack(FriendBoss boss, bool isAttacking, System.Action callBack1 = null, System.Action callBack2 = null)
    {
        if (boss != null && !UIFullAlert.IsBagFull() && !UIFullAlert.isHeroFull())
        {
            if (FastConsume.Use("魔能", MAGIC_COST, Global.Player.BossEnergy, Global.Player.BossEnergyMax, 
                new int[] { 4, 76 }, 4, 13, -1
                , Global.Player.RestBossEnergyPNum, false, callBack2))
            {
                if (!isAttacking && !boss.IsFlee)
                {
                    if (boss.CurAtkCount > 0)
                    {
                        if (callBack1 != null)
                        {
                            callBack1();
                        }
                        Global.Http.Request(Protocol.PackBossGetBoss(boss.Id));
                    }
                    else
                    {
                        // With no attacks left, the player must confirm paying BUY_ATK_COST.
                        // callBack1 and the request run only after a yes and a passing
                        // CanUseMoney, which is also handed callBack2.
                        UIManager.Confirm(string.Format("是否要消耗<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/>{0}攻击{1}？", BUY_ATK_COST, boss.BossName), "提示", (bool bl) =>
                        {
                            if (bl && FastConsume.CanUseMoney<UIFriendBoss>(BUY_ATK_COST, () =>
                                {
                                    if(callBack2 != null)
                                    {
                                        callBack2();
                                    }
                                }))
                            {
                                if (callBack1 != null)
                                {
                                    callBack1();
                                }
                                Global.Http.Request(Protocol.PackBossGetBoss(boss.Id));
                            }
                        }, "确定", "取消", UIRichText.Direction.Left);
                    }
                }
            }
        }

        return boss;
    }
}
