/*
 * Drives the in-battle heads-up display: per-slot health bars and skill icons for both camps, the
 * two machine panels, the skill-ready slot, boss and progress panels chosen by dungeon type, the
 * speed and skip buttons, round and fight banners, and resource counters. Initialite looks up
 * children named by slot index under each panel and hides them all, and battle code then calls the
 * Load/Show/Update methods to reveal and refresh individual pieces. Battle state is read through
 * the BattleGlobe singleton and its dungeon, while the chosen speed and the super-strike toggle
 * persist in PlayerPrefsX under "battleScaleTime" and "SuperStrike". Update polls skill cooldowns
 * every third frame and, when a camp has a ready skill but nothing queued, asks the globe to
 * choose one or shows a tip. A player click on a skill icon loads the ready slot and stores an
 * AttackAction in AttackActionQueue, and RemoveSkillReady clears that entry by saving null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Lifecycle runs through the overridden Initialite and Terminate; everything else is driven by
/// calls from battle code, by ButtonClickHandler and by the per-frame Update.
/// </summary>
public class UIBattle : BaseUIBattle, ITransitionNone
{
    /// <summary>
    /// Fired from PlayerSkillIconClicked with the clicked icon's GameObject before any ready-slot
    /// logic runs, including for limited skills; a null delegate is simply skipped.
    /// </summary>
    public delegate void SKILLICONCLICK(GameObject go);
    public SKILLICONCLICK SkillIconClick;


    /// <summary>
    /// Per-slot arrays indexed by actor index 0..ACTOR_COUNT-1, filled once in Initialite from
    /// children named "0", "1", and so on. downBloods holds the player's lower health rows only;
    /// there is no enemy counterpart, which is why UpdateBloodHp returns early for the enemy camp.
    /// </summary>
    UIActor[] playerUIs = new UIActor[BattleGlobe.ACTOR_COUNT];
    GameObject[] downBloods = new GameObject[BattleGlobe.ACTOR_COUNT];
    UIActor[] enemyUIs = new UIActor[BattleGlobe.ACTOR_COUNT];
    UISkillIcon[] playerSkillIconObject = new UISkillIcon[BattleGlobe.ACTOR_COUNT];
    /// <summary>
    /// Fit-skill icons are the second skill slot per actor; GetCampSkillIcon returns these for any
    /// SkillIconType other than SKILL.
    /// </summary>
    UISkillIcon[] playerFitSkillIconObject = new UISkillIcon[BattleGlobe.ACTOR_COUNT];
    UISkillIcon[] enemySkillIconObject = new UISkillIcon[BattleGlobe.ACTOR_COUNT];
    UISkillIcon[] enemyFitSkillIconObject = new UISkillIcon[BattleGlobe.ACTOR_COUNT];
    /// <summary>
    /// The machine panels are the child named "5" of each camp's actor panel, kept outside the
    /// indexed arrays.
    /// </summary>
    UIMachine playerMachineUI;
    UIMachine enemyMachineUI;

    /// <summary>
    /// Id of the interval task that counts down the skip button; Terminate removes it so the
    /// callback stops writing to the button after teardown.
    /// </summary>
    int battleSkipTaskId;
    /// <summary>
    /// Id of the timeout that hides the skill tip; ShowSkillTip removes the previous one before
    /// scheduling a new one so an older timer cannot hide a newer tip early.
    /// </summary>
    int skillTipTaskId;
    /// <summary>
    /// Both properties fetch the singleton on every access, so they follow whichever BattleGlobe
    /// instance and dungeon are current at the moment of use.
    /// </summary>
    private BattleGlobe globe { get { return BattleGlobe.GetInstance(); } }
    private Dungeon dungeon { get { return BattleGlobe.GetInstance().dungeon; } }
    /// <summary>
    /// Set by ReleaseBattleUI; once true, UpdateSkillReadyArea stops loading the ready slot and
    /// queueing attack actions. Nothing in this class sets it back to false.
    /// </summary>
    bool isBattleEnd = false;

    //第三个界面战斗资源统计
    int cardCount;
    /// <summary>
    /// Running totals behind the resource labels; ShowResourceAdd animates each label from the old
    /// total to old plus count before adding, and LoadUIPath zeros them.
    /// </summary>
    int moneyCount;
    int boxCount;
    /// <summary>
    /// Lets UpdateSkillIcons show the all-skills-ready tip once; it is cleared after the tip is
    /// shown and set again on every player skill click.
    /// </summary>
    bool IsNeedTipClickIcon = true;

    /// <summary>
    /// Gathers widget references and hides everything. base.Initialite runs first, so the panel
    /// fields are expected to be available by then; a missing child named by index makes FindChild
    /// return null and the following GetComponent throw.
    /// </summary>
    protected override void Initialite()
    {
        base.Initialite();
        mUIChatHomeworld.Init (true);
        for (int i = 0; i < BattleGlobe.ACTOR_COUNT; i++)
        {
            playerUIs[i] = (mPlayerUI.FindChild(i.ToString())).GetComponent<UIActor>();
            enemyUIs[i] = (mEnemyUI.FindChild(i.ToString())).GetComponent<UIActor>();
            downBloods[i] = (mPlayerSubBlood.FindChild(i.ToString())).gameObject;
            playerSkillIconObject[i] = (mPlayerSkillicons.FindChild(i.ToString())).GetComponent<UISkillIcon>();
            playerFitSkillIconObject[i] = (mPlayerFitSkillicons.FindChild(i.ToString())).GetComponent<UISkillIcon>();
            enemySkillIconObject[i] = (mEnemySkillicons.FindChild(i.ToString())).GetComponent<UISkillIcon>();
            enemyFitSkillIconObject[i] = (mEnemyFitSkillicons.FindChild(i.ToString())).GetComponent<UISkillIcon>();
            // Bars stay hidden until LoadActorUI, LoadMachineUI or ToggleActorUI enables them for
            // an occupied slot.
            playerUIs[i].SetEnableBlood(false);
            enemyUIs[i].SetEnableBlood(false);
            downBloods[i].SetActive(false);
            playerSkillIconObject[i].gameObject.SetActive(false);
            playerFitSkillIconObject[i].gameObject.SetActive(false);
            enemySkillIconObject[i].gameObject.SetActive(false);
            enemyFitSkillIconObject[i].gameObject.SetActive(false);
        }
        playerMachineUI = mPlayerUI.FindChild("5").GetComponent<UIMachine>();
        enemyMachineUI = mEnemyUI.FindChild("5").GetComponent<UIMachine>();
        playerMachineUI.gameObject.SetActive(false);
        enemyMachineUI.gameObject.SetActive(false);

        // By default only the player's ready slot is visible; the enemy slot stays hidden.
        mEnemyIconReady.gameObject.SetActive(false);
        mPlayerIconReady.gameObject.SetActive(true);

        mTipEffect.gameObject.SetActive(false);
        mSkillTip.gameObject.SetActive(false);
        // The tip text stays active; whether the tip is seen is controlled through mSkillTip and
        // its slide in ShowSkillTip and HideSkillTip.
        mTxtSkillTip.gameObject.SetActive(true);
        mIconSkillMovie.gameObject.SetActive(false);

        mTxtRoundTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides both regions at once with no tween, unlike HideDownRegion and FilmStart, which slide
    /// them.
    /// </summary>
    public void HideUIWhenBattleEnd()
    {
        mDownRegion.gameObject.SetActive(false);
        mUpRegion.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancels the skip countdown first, then marks the battle as ended, then lets the base class
    /// tear down.
    /// </summary>
    protected override void Terminate()
    {
        TaskManager.Remove(ref battleSkipTaskId);
        ReleaseBattleUI();
        base.Terminate();
    }

    /// <summary>
    /// Only raises isBattleEnd; widgets and queued actions are left as they are.
    /// </summary>
    public void ReleaseBattleUI()
    {
        isBattleEnd = true;
    }

    /// <summary>
    /// 加载资源计数
    /// </summary>
    public void LoadUIPath()
    {
        // Applies the saved speed before anything else, then zeros the counters and rebuilds the
        // mode panels through RefreshUI.
        SetTimeScal();
        mMoneyCount.text = "0";
        mCardCount.text = "0";
        mBoxCount.text = "0";
        cardCount = moneyCount = boxCount = 0;
        RefreshUI();
    }

    /// <summary>
    /// Hides every mode panel, then re-enables those whose Show* property matches the dungeon, so
    /// several can be active at once; for example a MONSTER dungeon shows both mResource and
    /// mDungeonProgress.
    /// </summary>
    void RefreshUI()
    {
        mActivityTwo.gameObject.SetActive(false);
        mDungeonProgress.gameObject.SetActive(false);
        mFriendBoss.gameObject.SetActive(false);
        mSky.gameObject.SetActive(false);
        mVsInfo.gameObject.SetActive(false);
        mResource.gameObject.SetActive(false);
        mBtnOperate.gameObject.SetActive(false);
        mBtnEscape.gameObject.SetActive(ShowBtnEscape);

        // When the escape button is visible, the top-left group shifts 75 units right to leave
        // room for it.
        if (ShowBtnEscape)
        {
            mPageTopLeft.localPosition = new Vector3(75, 0, 0);
        }
        else
        {
            mPageTopLeft.localPosition = Vector3.zero;
        }
        // In REALTIME battles the operate button becomes either the super-strike toggle or a skip
        // button, and if neither dungeon flag is set it stays hidden. Any other process type shows
        // a plain skip button, which ButtonClickHandler maps to DoSkipReply.
        switch (BattleGlobe.BattleProcessType)
        {
            case EnumBattleProcessType.REALTIME:
                if (dungeon.IsShowSuperStrikeDungeon)
                {
                    mBtnOperate.gameObject.SetActive(true);
                    // The button can be visible while super strike is not allowed; the checkmark
                    // then stays off regardless of the saved preference.
                    if (dungeon.IsCanSuperStrikeDungeon)
                    {
                        mBtnOperate.transform.Find("spSelected").gameObject.SetActive(PlayerPrefsX.GetInt("SuperStrike", 0) == 1);
                    }
                    else
                    {
                        mBtnOperate.transform.Find("spSelected").gameObject.SetActive(false);
                    }
                    mBtnOperate.text = "必杀";
                }
                else if (dungeon.IsCanBattleSkipDungeon)
                {
                    mBtnOperate.gameObject.SetActive(true);
                    mBtnOperate.transform.Find("spSelected").gameObject.SetActive(false);
                    // With McExpireIsOutData false, skipping is available immediately; otherwise
                    // the button is disabled behind a 12-second countdown.
                    if (!Global.Player.McExpireIsOutData)
                    {
                        mBtnOperate.text = "跳过";
                        mBtnOperate.disabled = false;
                    }
                    else
                    {
                        mBtnOperate.disabled = true;
                        var count = 12;
                        mBtnOperate.text = string.Format("{0}秒", count);
                        // The third argument is count as evaluated at the call, 12. Each tick
                        // pre-decrements, so the label reads 11, 10, and so on down to 0, and at 0
                        // the button is enabled and relabelled. The task id is kept so Terminate
                        // can cancel it.
                        battleSkipTaskId = TaskManager.Interval(() =>
                        {
                            mBtnOperate.text = string.Format("{0}秒", --count);
                            if (count <= 0)
                            {
                                mBtnOperate.disabled = false;
                                mBtnOperate.text = "跳过";
                            }
                        }, 1000, count);
                    }
                }
                break;
            default:
                mBtnOperate.gameObject.SetActive(true);
                mBtnOperate.text = "跳过";
                break;
        }

        if (ShowUIResource)
        {
            mResource.gameObject.SetActive(true);
        }

        if (ShowVSInfo)
        {
            mVsInfo.gameObject.SetActive(true);
            mVsName.text = dungeon.battleVsName;
        }

        if (ShowSky)
        {
            mSky.gameObject.SetActive(true);
            // Looks up the SkyTower row for this level; columns 2 and 4 are joined into the name
            // line with the second part styled in a font tag, and column 6 supplies the hero icon.
            var skyData = DataBase.SelectWhere("SkyTower", dungeon.skyLevelId);
            mSkyVsName.text = string.Format("{0} <font size='28' color='#00c0ff'>{1}</font>", skyData[2], skyData[4]);
            mSkyIconBox.SetIcon(UIIconBox.IconType.HERO, skyData[6]);
        }

        if (ShowFriendBoss)
        {
            mFriendBoss.gameObject.SetActive(true);
            var friendBossData = DataBase.SelectWhere("FriendBoss", dungeon.friendBossdID);
            // The awake flag picks columns 2 and 10 for name and max HP, otherwise columns 1 and
            // 7. The fill is start HP over max, e.g. 500 / 2000 = 0.25. The text clamps negative
            // HP to 0, but the fill uses the raw value, and float.Parse throws if the column is
            // not numeric.
            mFriendBossVsName.text = dungeon.isFriendBossAwake ? friendBossData[2] : friendBossData[1];
            mFriendBossIconBox.SetIcon(UIIconBox.IconType.HERO, friendBossData[12]);
            var maxHp = dungeon.isFriendBossAwake ? friendBossData[10] : friendBossData[7];
            mGreen.fillAmount = dungeon.friendBossStartHp / float.Parse(maxHp);
            mTxtBossHp.text = string.Format("{0}/{1}", dungeon.friendBossStartHp >= 0 ? dungeon.friendBossStartHp : 0, maxHp);

        }

        // The world boss reuses the friend-boss panel widgets. Column 4 is max HP: it must parse
        // as an int for the text, and both values go through Global.NumberFormat.
        if (ShowWorldBoss)
        {
            mFriendBoss.gameObject.SetActive(true);
            var worldBossData = DataBase.SelectWhere("WorldBoss", dungeon.worldBossDid);
            mFriendBossVsName.text = worldBossData[3];
            mFriendBossIconBox.SetIcon(UIIconBox.IconType.HERO, worldBossData[9]);
            mGreen.fillAmount = dungeon.worldStartHp / float.Parse(worldBossData[4]);
            var maxHp = worldBossData[4];
            mTxtBossHp.text = string.Format("{0}/{1}", dungeon.worldStartHp >= 0 ? Global.NumberFormat(dungeon.worldStartHp) : "0", Global.NumberFormat(int.Parse(maxHp)));

        }
        // InitMapTarget instantiates a fresh set of markers under mMapstart on every call, and the
        // arrow is placed back at the origin before UpdateDungeonProgress moves it.
        if (ShowDungeonProgress)
        {
            mDungeonProgress.gameObject.SetActive(true);
            InitMapTarget(globe.dungeon.type);
            mJiantou.transform.localPosition = Vector3.zero;
        }
        if (ShowActivityTwo)
        {
            mActivityTwo.gameObject.SetActive(true);
            UpdateActivityProgress();
        }
    }

    /// <summary>
    /// Shows up to three portraits per side for the activity mode, hiding those already passed.
    /// Both progress values are treated as 1-based: 0 is raised to 1 and then both are decremented,
    /// so indices below the result are hidden. Example: playerProgress 2 becomes 1, so player slot
    /// 0 is hidden and slots 1 and 2 show if names exist for them.
    /// </summary>
    public void UpdateActivityProgress()
    {
        if (!ShowActivityTwo)
        {
            return;
        }
        int playerProgress = BattleInfoManager.Get<BattleActivity>().playerProgress;
        int enemyProgress = BattleGlobe.GetInstance().duplicateProgress;
        if (playerProgress == 0)
        {
            playerProgress = 1;
        }
        if (enemyProgress == 0)
        {
            enemyProgress = 1;
        }
        playerProgress--;
        enemyProgress--;
        List<string> playerIconNames = new List<string>();
        // Each team array contributes one icon name, taken from its first non-null BattleData; a
        // team with no non-null entry contributes nothing, which shifts later names down.
        foreach (BattleData[] battleData in dungeon.playerBattleDatas)
        {
            for (int i = 0; i < battleData.Length; i++)
            {
                if (battleData[i] != null)
                {
                    playerIconNames.Add(battleData[i].iconName);
                    break;
                }
            }
        }
        List<string> enemyIconNames = new List<string>();
        // Enemy portrait names come from column 6 of this dungeon's Dungeon row, separated by ';'.
        string[] nameStrs = DataBase.SelectWhere("Dungeon", 6, dungeon.id).Split(';');
        for (int i = 0; i < nameStrs.Length; i++)
        {
            enemyIconNames.Add(nameStrs[i]);
        }
        // Only three slots exist per side, so names beyond index 2 are never shown.
        for (int i = 0; i < 3; i++)
        {
            UIIconBox playerIconBox = mActivityPlayer.Find("player" + i).GetComponent<UIIconBox>();
            if (i >= playerProgress && i < playerIconNames.Count)
            {
                playerIconBox.SetIcon(UIIconBox.IconType.HERO, playerIconNames[i]);
                playerIconBox.gameObject.SetActive(true);
            }
            else
            {
                playerIconBox.gameObject.SetActive(false);
            }
            UIIconBox enemyIconBox = mActivityEnemy.Find("enemy" + i).GetComponent<UIIconBox>();
            if (i >= enemyProgress && i < enemyIconNames.Count)
            {
                enemyIconBox.SetIcon(UIIconBox.IconType.HERO, enemyIconNames[i]);
                enemyIconBox.gameObject.SetActive(true);
            }
            else
            {
                enemyIconBox.gameObject.SetActive(false);
            }
        }
        int playerCount = 0;
        int enemyCount = 0;
        // A second pass packs the visible icons: player icons step left from x=68 and enemy icons
        // step right from x=177, 30 units apart. With two visible player icons, they sit at 68 and
        // 38.
        for (int i = 0; i < 3; i++)
        {
            UIIconBox playerIconBox = mActivityPlayer.Find("player" + i).GetComponent<UIIconBox>();
            if (playerIconBox.gameObject.activeSelf)
            {
                playerIconBox.gameObject.transform.localPosition = new Vector3(68 - (playerCount) * 30, -37);
                playerCount++;
            }
            UIIconBox enemyIconBox = mActivityEnemy.Find("enemy" + i).GetComponent<UIIconBox>();
            if (enemyIconBox.gameObject.activeSelf)
            {
                enemyIconBox.gameObject.transform.localPosition = new Vector3(177 + (enemyCount) * 30, -37);
                enemyCount++;
            }
        }
    }
    //刷新好友Boss血量
    public void UpdateFriendBossHp(int hp)
    {
        var friendBossData = DataBase.SelectWhere("FriendBoss", dungeon.friendBossdID);
        var maxHp = dungeon.isFriendBossAwake ? friendBossData[10] : friendBossData[7];
        mGreen.fillAmount = hp / float.Parse(maxHp);
        mTxtBossHp.text = string.Format("{0}/{1}", hp >= 0 ? hp : 0, maxHp);
    }
    //刷新世界BossBoss血量
    public void UpdateWorldBossHp(int hp)
    {
        var worldBossData = DataBase.SelectWhere("WorldBoss", dungeon.worldBossDid);
        mGreen.fillAmount = hp / float.Parse(worldBossData[4]);
        mTxtBossHp.text = string.Format("{0}/{1}",hp>=0?Global.NumberFormat(hp):"0", Global.NumberFormat(int.Parse(worldBossData[4])));
    }

    /// <summary>
    /// Builds one marker per dungeon stage across a 216-unit track. Spacing comes from type.Length
    /// rather than dungeonLength: with type.Length 4 the step is 54, so markers sit 54, 108, 162
    /// and 216 units right of the prefab's own x. Only the last marker is BOSS. Names "map_tag"
    /// plus the index let UpdateDungeonProgress find them.
    /// </summary>
    private void InitMapTarget(EnumEnemyType[] type)
    {
        var pintObject = Assets.Load("UI/UIBattle/UIMapPoint.prefab", typeof(GameObject), Global.AssetBundleUI) as GameObject;
        float offset = 216;
        float progress = offset / type.Length;
        for (int i = 0; i < dungeon.dungeonLength; i++)
        {
            GameObject go = Function.InstantiateChindren(pintObject, mMapstart);
            UIMapPoint point = go.GetComponent<UIMapPoint>();
            point.Progress = i;
            if (i < dungeon.dungeonLength - 1)
            {
                point.pintType = UIMapPoint.PointType.NORMAL;
            }
            else
            {
                point.pintType = UIMapPoint.PointType.BOSS;
            }
            go.transform.localPosition = new Vector3(go.transform.localPosition.x + (i + 1) * progress, go.transform.localPosition.y, go.transform.localPosition.z);
            go.name = "map_tag" + i;
        }
    }

    /// <summary>
    /// 到副本信息面板,更新副本进度
    /// </summary>
    public void UpdateDungeonProgress()
    {
        if (!ShowDungeonProgress)
        {
            return;
        }
        else
        {
            Vector3 mJiantouVector3 = Function.GetChindrenTransform("map_tag" + globe.duplicateProgress, mMapstart).localPosition;
            Vector3 mTo = new Vector3(mJiantouVector3.x, 13);
            var tp = TweenPosition.Begin(mJiantou.gameObject, globe.mapScript.mapScrollTime - 0.5f, mTo);
            EventDelegate.Add(tp.onFinished, () =>
            {
                GameObject.Destroy(tp);
            });
            if (globe.duplicateProgress > 0)
            {
                var mapTagScript1 = Function.GetChindrenTransform("map_tag" + (globe.duplicateProgress - 1), mMapstart).GetComponent<UIMapPoint>();
                mapTagScript1.UpdateIcon();
            }
        }
    }

    //---------------------------------------添加动态UI方法---------------------------------------

    #region  不同关卡类型显示UI的设置

    private bool ShowUIResource
    {
        get
        {
            // MONSTER and ACTIVITY dungeons show the card/money/box counters that ShowResourceAdd
            // animates.
            if (dungeon.dungeonType == EnumDungeonType.MONSTER || dungeon.dungeonType == EnumDungeonType.ACTIVITY)
            {
                return true;
            }
            return false;
        }
    }

    private bool ShowVSInfo
    {
        get
        {
            // ARENA and ORE dungeons show the versus panel with dungeon.battleVsName.
            if (dungeon.dungeonType == EnumDungeonType.ARENA || dungeon.dungeonType == EnumDungeonType.ORE)
            {
                return true;
            }
            return false;
        }
    }

    private bool ShowSky
    {
        get
        {
            if (dungeon.dungeonType == EnumDungeonType.SKY)
            {
                return true;
            }
            return false;
        }
    }

    private bool ShowFriendBoss
    {
        get
        {
            if (dungeon.dungeonType == EnumDungeonType.FIRENDBOSS)
            {
                return true;
            }
            return false;
        }
    }
    private bool ShowWorldBoss
    {
        get
        {
            if (dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// MONSTER dungeons, plus ACTIVITY dungeons of type NOMAL or CHALLENG, use the stage map; this
    /// never overlaps with ShowActivityTwo, which needs ACTIVITY with FRIEND.
    /// </summary>
    private bool ShowDungeonProgress
    {
        get
        {
            if (dungeon.dungeonType == EnumDungeonType.MONSTER || (dungeon.dungeonType == EnumDungeonType.ACTIVITY && (dungeon.activityType == ActivityType.NOMAL || dungeon.activityType == ActivityType.CHALLENG)))
            {
                return true;
            }
            return false;
        }
    }

    private bool ShowActivityTwo
    {
        get
        {
            if (dungeon.dungeonType == EnumDungeonType.ACTIVITY && dungeon.activityType == ActivityType.FRIEND)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Escaping is offered only in REALTIME battles and never in friend-boss dungeons.
    /// </summary>
    private bool ShowBtnEscape
    {
        get
        {
            if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME && dungeon.dungeonType != EnumDungeonType.FIRENDBOSS)
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region 回合数UI显示
    /// <summary>
    /// Does nothing when the battle is being skipped. The remaining count is 20 - round, so round
    /// 17 shows 3 and round 20 shows the final-round text. The banner runs a chain: slide in from
    /// x=-750 over 0.1 s, then RoundTipPosEnd, RoundScaleEnd and RoundTipScaleEnd.
    /// </summary>
    public void ShowRoundTip(int round)
    {
        if (BattleGlobe.BattleSkipType == EnumBattleSkipType.SKIP)
        {
            return;
        }
        if (20 - round == 0)
        {
            mTxtRoundTip.text = string.Format("最终回合");
        }
        else
        {
            mTxtRoundTip.text = string.Format("还剩<font color='#00ff00'>{0}</font>回合", 20 - round);
        }

        mTxtRoundTip.transform.localPosition = new Vector3(-750, mTxtRoundTip.transform.localPosition.y);
        mTxtRoundTip.gameObject.SetActive(true);
        var tp = TweenPosition.Begin(mTxtRoundTip.gameObject, 0.1f, new Vector3(0, mTxtRoundTip.transform.localPosition.y));
        // Handlers are added as one-shot (third argument true), so repeated banners do not pile up
        // callbacks on the reused tween.
        EventDelegate.Add(tp.onFinished, RoundTipPosEnd, true);
    }

    void RoundTipPosEnd()
    {
        // Grows the banner to 1.5 over 0.3 s, then hands off to RoundScaleEnd.
        var ts = TweenScale.Begin(mTxtRoundTip.gameObject, 0.3f, new Vector3(1.5f, 1.5f, 1.5f));
        EventDelegate.Add(ts.onFinished, RoundScaleEnd, true);

    }

    /// <summary>
    /// Reuses the scale tween from RoundTipPosEnd, sets its target to 1 and plays it in reverse,
    /// chaining RoundTipScaleEnd.
    /// </summary>
    void RoundScaleEnd()
    {
        TweenScale ts = mTxtRoundTip.gameObject.GetComponent<TweenScale>();
        ts.to = new Vector3(1, 1, 1);
        EventDelegate.Add(ts.onFinished, RoundTipScaleEnd, true);
        ts.PlayReverse();
    }

    void RoundTipScaleEnd()
    {
        // Removes the scale tween, then reuses the position tween with a target of x=750 to slide
        // the banner out, destroying that tween when it finishes so the next ShowRoundTip starts
        // from a clean object.
        TweenScale ts = mTxtRoundTip.gameObject.GetComponent<TweenScale>();
        GameObject.Destroy(ts);
        TweenPosition tpf = mTxtRoundTip.gameObject.GetComponent<TweenPosition>();
        tpf.ResetToBeginning();
       EventDelegate.Add(tpf.onFinished, () =>
        {
            GameObject.Destroy(tpf);

        } , true );
        tpf.to = new Vector3(750, mTxtRoundTip.transform.localPosition.y);
        tpf.Play(true);
    }
    #endregion

    //---------------------------------------主动技能图标skillIcon---------------------------------------

    public void LoadSkillIcon(int skillid, int actorCamp, int actorIndex, SkillIconType skillType)
    {
        // Activates and loads the slot's icon; for camp value 0 the icon is scaled to zero, so it
        // stays active and is refreshed by Update but cannot be seen or clicked.
        UISkillIcon iconUI = GetCampSkillIcon(actorCamp, actorIndex, skillType);
        iconUI.gameObject.SetActive(true);
        iconUI.Load();
        if (actorCamp == 0)//如果是怪物隐藏
        {
            iconUI.gameObject.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Reveals the player's lower health row for a slot with an ungrayed hero portrait, then fills
    /// its bar; it passes camp 1 literally to UpdateBloodHp.
    /// </summary>
    public void LoadPlayerSubBoold(int actorIndex, int heroid)
    {
        downBloods[actorIndex].SetActive(true);
        UIIconBox _icon = downBloods[actorIndex].GetComponentInChildren<UIIconBox>();
        _icon.SetIcon(ItemType.Hero, heroid, string.Empty, false);
        Function.SetGray(_icon.gameObject, false);
        UpdateBloodHp(1, actorIndex);
    }

    /// <summary>
    /// Routes clicks by comparing the clicked object with each button's GameObject.
    /// </summary>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnOperate.gameObject)
        {
            switch (BattleGlobe.BattleProcessType)
            {
                case EnumBattleProcessType.REALTIME:
                    // Super strike flips the saved flag between 0 and 1, then reads it back to set
                    // the checkmark, so the display always matches what was stored.
                    if (dungeon.IsCanSuperStrikeDungeon)
                    {
                        if (PlayerPrefsX.GetInt("SuperStrike", 0) == 1)
                        {
                            PlayerPrefsX.SetInt("SuperStrike", 0);
                        }
                        else
                        {
                            PlayerPrefsX.SetInt("SuperStrike", 1);
                        }
                        mBtnOperate.transform.Find("spSelected").gameObject.SetActive(PlayerPrefsX.GetInt("SuperStrike", 0) == 1);
                    }
                    else if (dungeon.IsCanBattleSkipDungeon)
                    {
                        BattleGlobe.GetInstance().DoBattleSkip();
                    }
                    else
                    {
                        // The same message is used at every place in this handler where a feature
                        // is not yet unlocked.
                        UIManager.Message("míngjiāng开放，请Qī待", 3 * 1000);
                    }
                    break;
                default:
                    BattleGlobe.GetInstance().DoSkipReply();
                    break;
            }

        }
        else if (go == mBtnEscape.gameObject)
        {
            BattleGlobe.GetInstance().DoEscape(EnumBattleResult.LOSE);
        }
        else if (go == mTimeScaleButton.gameObject)
        {

            // Speed cycles ONE, TWO, THREE, AUTO, then back to ONE, gated by unlocks and
            // McExpireIsOutData. When not expired, the cycle is ONE, TWO, THREE, AUTO (AUTO only
            // with AUTOFIGHT open). When expired, TWO needs TWOSPEED open and goes straight to
            // AUTO, and a missing unlock shows the message and falls back to ONE.
            if (globe.timeScalValue == EnumBattleTimeType.ONE)
            {
                if (Global.Player.IsGradOpen(GradOpenType.TWOSPEED) || !Global.Player.McExpireIsOutData)
                {
                    globe.timeScalValue = EnumBattleTimeType.TWO;
                }
                else
                {
                    UIManager.Message("míngjiāng开放，请Qī待", 3 * 1000);
                }
            }
            else if (globe.timeScalValue == EnumBattleTimeType.TWO)
            {
                if (Global.Player.McExpireIsOutData)
                {
                    if (Global.Player.IsGradOpen(GradOpenType.AUTOFIGHT))
                    {
                        globe.timeScalValue = EnumBattleTimeType.AUTO;
                    }
                    else
                    {
                        UIManager.Message( "míngjiāng开放，请Qī待", 3 * 1000);
                        globe.timeScalValue = EnumBattleTimeType.ONE;
                    }
                }
                else
                {
                    globe.timeScalValue = EnumBattleTimeType.THREE;
                }
            }
            else if (globe.timeScalValue == EnumBattleTimeType.THREE)
            {
                if (Global.Player.IsGradOpen(GradOpenType.AUTOFIGHT))
                {
                    globe.timeScalValue = EnumBattleTimeType.AUTO;
                }
                else
                {
                    UIManager.Message( "míngjiāng开放，请Qī待", 3 * 1000);
                    globe.timeScalValue = EnumBattleTimeType.ONE;
                }
            }
            else if (globe.timeScalValue == EnumBattleTimeType.AUTO)
            {
                globe.timeScalValue = EnumBattleTimeType.ONE;
            }

            // The choice must be saved before SetTimeScal, because SetTimeScal reads the speed
            // back from PlayerPrefsX; without this save the click would be undone.
            PlayerPrefsX.SetInt("battleScaleTime", (int)globe.timeScalValue);
            Function.SetParticlePlay(mParticleSpeedUp.gameObject.transform);
            SetTimeScal();
        }
    }
    /// <summary>
    /// 移除一个阵营里所有角色的Ui
    /// </summary>
    /// <param name="actorCamp"></param>
    public void RemoveActorAllUI(int actorCamp)
    {
        // Hides a whole camp's panels at once; the player side also hides its lower health rows
        // and icons container.
        if (globe.isPlayerCamp(actorCamp))
        {          
            mPlayerUI.gameObject.SetActive(false);
            mPlayerSubBlood.gameObject.SetActive(false);
            mPlayericons.gameObject.SetActive(false);            
        }
        else
        {
            mEnemyUI.gameObject.SetActive(false);
            mEnemySkillicons.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 根据战斗数据获取角色UI类
    /// </summary>
    /// <param name="battleData"></param>
    /// <returns></returns>
    public UIActor GetActorUI(int actorCamp, int actorIndex)
    {
        // No bounds check: actorIndex must be within 0..ACTOR_COUNT-1, and any camp that
        // isPlayerCamp rejects maps to the enemy side.
        if (globe.isPlayerCamp(actorCamp))
        {
            return playerUIs[actorIndex];
        }
        else
        {
            return enemyUIs[actorIndex];
        }
    }

    public UIMachine GetMachineUI(int actorCamp)
    {
        if (globe.isPlayerCamp(actorCamp))
        {
            return playerMachineUI;
        }
        else
        {
            return enemyMachineUI;
        }
    }

    /// <summary>
    /// 加载一个角色的UI
    /// </summary>
    public void LoadActorUI(int actorCamp, int actorIndex)
    {
        // Enables the bar before loading, so the slot is visible as soon as LoadActorUI fills it.
        var actorUI = GetActorUI(actorCamp, actorIndex);
        actorUI.SetEnableBlood(true);
        actorUI.LoadActorUI();
    }

    /// <summary>
    /// 切换角色UI的显示与隐藏
    /// </summary>
    /// <param name="actorCamp"></param>
    /// <param name="actorIndex"></param>
    public void ToggleActorUI(int actorCamp, int actorIndex, bool isShow)
    {
        var actorUI = GetActorUI(actorCamp, actorIndex);
        actorUI.SetEnableBlood(isShow);
    }

    public void RemoveActorUI(int camp, int index)
    {
        var actorUI = GetActorUI(camp, index);
        actorUI.SetEnableBlood(false);
    }

    public void LoadMachineUI(int camp)
    {
        // After loading, fills the anger display to MACHINE_COUNT through the attack path of
        // MachineAnger.
        var actorUI = GetMachineUI(camp);
        actorUI.SetEnableBlood(true);
        actorUI.LoadActorUI();
        MachineAnger(camp, BattleGlobe.MACHINE_COUNT, true);
    }

    /// <summary>
    /// 切换机甲UI的显示与隐藏
    /// </summary>
    /// <param name="actorCamp"></param>
    /// <param name="actorIndex"></param>
    public void ToggleMachineUI(int camp, bool isShow)
    {
        var actorUI = GetMachineUI(camp);
        actorUI.SetEnableBlood(isShow);
    }

    public void RemoveMachineUI(int camp)
    {
        var actorUI = GetMachineUI(camp);
        actorUI.SetEnableBlood(false);
    }

    /// <summary>
    /// 重置机甲状态
    /// </summary>
    public void MachineReset(int camp)
    {
        // Chooses the anger display from how many attacks the machine has made and its maximum
        // deform count. Counts 2 and 4 reset to the attack display. Otherwise: max 0 resets to
        // attack; max 1 shows deform below 3 attacks; max 2 shows deform below 5. Example: max 1
        // with count 1 calls MachineAnger(camp, 0, false). Any other max value changes nothing.
        var machineAttackCount = BattleGlobe.GetInstance().getMachineAttackCount(camp);
        if (machineAttackCount == 2)
        {
            MachineAnger(camp, 0, true);
        }
        else if (machineAttackCount == 4)
        {
            MachineAnger(camp, 0, true);
        }
        else
        {
            var battleData = BattleGlobe.GetInstance().GetCampMachineBattleData(camp);
            int macianMaxCount = (int)battleData.machineMaxDeformCount;
            if (macianMaxCount == 0)
            {
                MachineAnger(camp, 0, true);
            }
            else if (macianMaxCount == 1)
            {
                if (machineAttackCount < 3)
                {
                    MachineAnger(camp, 0, false);
                }
                else
                {
                    MachineAnger(camp, 0, true);
                }
            }
            else if (macianMaxCount == 2)
            {
                if (machineAttackCount < 5)
                {
                    MachineAnger(camp, 0, false);
                }
                else
                {
                    MachineAnger(camp, 0, true);
                }
            }
        }
    }

    /// <summary>
    /// 机甲的怒气资源刷新
    /// </summary>
    public void MachineAnger(int camp, int count, bool isgong = true)
    {
        // isgong selects RangerAttack over RangerDeform; machines marked empty are ignored, so
        // calling this for a camp without a machine is harmless.
        UIMachine machine = null;
        if (globe.isPlayerCamp(camp))
        {
            machine = playerMachineUI;
        }
        else
        {
            machine = enemyMachineUI;
        }
        if (!machine.IsEmpty)
        {
            if (isgong)
            {
                machine.RangerAttack(count);
            }
            else
            {
                machine.RangerDeform(count);
            }
        }
    }

    /// <summary>
    /// 玩家的机甲因为战斗演出和实际上的不同步需要重置的
    /// </summary>
    public void PlayerMachineReSet()
    {
        // Resets the player's machine display when it holds a machine, so the display matches the
        // actual machine state after a battle performance.
        if (!playerMachineUI.IsEmpty)
        {
            UIMachine _machine = playerMachineUI.GetComponent<UIMachine>();
            _machine.Reset();
        }
    }

    /// <summary>
    /// 英雄跑公共CD
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="startPublicCDtime"></param>
    public void RunPublicCD(int camp, float startPublicCDtime)
    {
        // Starts the shared cooldown on every non-empty skill and fit skill of the camp's runtime
        // heroes, all from the same start time.
        var battleDatas = globe.GetRunTimeCampHeroBattleDatas(camp);
        foreach (var battleData in battleDatas)
        {
            if (!battleData.IsEmpty)
            {
                if (!battleData.skill.IsEmpty)
                {
                    battleData.skill.RunningPublicCD(startPublicCDtime);
                }
                if (!battleData.fitSkill.IsEmpty)
                {
                    battleData.fitSkill.RunningPublicCD(startPublicCDtime);
                }
            }
        }

    }

    /// <summary>
    /// 释放技能CD
    /// </summary>
    /// <param name="act"></param>
    public void RunSkillCD(int actorCamp, int actorIndex, SkillIconType tyep)
    {
        // Starts the cooldown only for the chosen skill type of one hero; empty heroes and empty
        // skills are skipped.
        var battleData = globe.GetRunTimeCampHeroBattleData(actorCamp, actorIndex);
        if (!battleData.IsEmpty)
        {
            if (tyep == SkillIconType.FIT_SKILL && !battleData.fitSkill.IsEmpty)
            {
                battleData.fitSkill.RuningSkillCD();
            }
            else if (tyep == SkillIconType.SKILL && !battleData.skill.IsEmpty)
            {
                battleData.skill.RuningSkillCD();
            }


        }
    }

    /// <summary>
    /// 清理某阵营所有的角色UI和技能图标
    /// </summary>
    /// <param name="camp"></param>
    public void ReleaseSubUI(int camp)
    {
        // Marks every slot of the camp as empty and hides its bars and icons. Camp values other
        // than CAMP_ENEMY and CAMP_PLAYER skip the loops and machine cleanup, but still reach
        // RemoveSkillReady.
        for (int i = 0; i < BattleGlobe.ACTOR_COUNT; i++)
        {
            //角色UI清理
            if (camp == BattleGlobe.CAMP_ENEMY)//同时清理造成伤害ui和技能效果ui
            {
                enemyUIs[i].IsEmpty = true;
                enemyUIs[i].SetEnableBlood(false);
                enemySkillIconObject[i].gameObject.SetActive(false);
                enemyFitSkillIconObject[i].gameObject.SetActive(false);
            }
            else if (camp == BattleGlobe.CAMP_PLAYER)
            {
                playerUIs[i].IsEmpty = true;
                playerUIs[i].SetEnableBlood(false);
                downBloods[i].gameObject.SetActive(false);
                playerSkillIconObject[i].gameObject.SetActive(false);
                playerFitSkillIconObject[i].gameObject.SetActive(false);
            }
        }

        //机甲ui清理
        if (camp == BattleGlobe.CAMP_ENEMY)
        {
            // When the enemy side is cleared, the player's machine stays, and the visible lower
            // rows of occupied player slots are refreshed.
            enemyMachineUI.IsEmpty = true;
            enemyMachineUI.SetEnableBlood(false);
            //如果是敌方阵营死亡再刷新玩家相关UI
            for (int i = 0; i < BattleGlobe.ACTOR_COUNT; i++)
            {
                BattleData tempBattleData = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(BattleGlobe.CAMP_PLAYER, i);
                if (downBloods[i].activeSelf && !tempBattleData.IsEmpty)
                {
                    UpdateBloodHp(BattleGlobe.CAMP_PLAYER, i);
                }
            }

        }
        else if (camp == BattleGlobe.CAMP_PLAYER)
        {
            playerMachineUI.IsEmpty = true;
            playerMachineUI.SetEnableBlood(false);
            for (int i = 0; i < BattleGlobe.ACTOR_COUNT; i++)
            {
                BattleData tempBattleData = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(BattleGlobe.CAMP_ENEMY, i);

                if (downBloods[i].activeSelf && !tempBattleData.IsEmpty)
                {
                    UpdateBloodHp(BattleGlobe.CAMP_ENEMY, i);
                }
            }
        }
        // Clears the camp's ready slot and queued action; only the player camp also slides away
        // the skill tip.
        RemoveSkillReady(camp);
        if (camp == BattleGlobe.CAMP_PLAYER)
        {
            HideSkillTip();
        }
    }

    /// <summary>
    /// Resets buff icons on every slot of the camp; the per-slot overload skips out-of-range
    /// indices and empty slots.
    /// </summary>
    public void ResetBuffIcon(int actorCamp)
    {
        for (int i = 0; i < BattleGlobe.ACTOR_COUNT; i++)
        {
            ResetBuffIcon(actorCamp, i);
        }
    }

    public void ResetBuffIcon(int actorCamp, int index)
    {
        if (index < BattleGlobe.ACTOR_COUNT)
        {
            UIActor actorUI = GetActorUI(actorCamp, index);
            if (!actorUI.IsEmpty)
            {
                actorUI.ResetBuffIcon(actorCamp, index);
            }
        }
    }

    /// <summary>
    /// 头顶上说一句话
    /// </summary>
    /// <param name="text"></param>
    public void ActorSpeakText(int camp, int index, string text)
    {
        // Speech is shown only on occupied slots; the sound overload plays its sound even when the
        // slot is empty.
        var actorUI = GetActorUI(camp, index);
        if (!actorUI.IsEmpty)
        {
            actorUI.StartSpeak(text);
        }
    }

    public void ActorSpeakText(int camp, int index, string text, string soundName)
    {
        ActorSpeakText(camp, index, text);
        AudioManager.PlaySound(soundName, false, true);
    }

    public UISkillIcon GetCampSkillIcon(int camp, int id, SkillIconType type)
    {
        if (globe.isPlayerCamp(camp))
        {
            if (type == SkillIconType.SKILL)
            {
                return playerSkillIconObject[id];
            }
            else
            {
                return playerFitSkillIconObject[id];
            }
        }
        else
        {
            if (type == SkillIconType.SKILL)
            {
                return enemySkillIconObject[id];
            }
            else
            {
                return enemyFitSkillIconObject[id];
            }
        }
    }

    /// <summary>
    /// Returns the internal arrays themselves, so changes a caller makes to an element affect this
    /// class.
    /// </summary>
    public UISkillIcon[] GetCampSkillIcons(int camp, SkillIconType type)
    {
        if (globe.isPlayerCamp(camp))
        {
            if (type == SkillIconType.SKILL)
            {
                return playerSkillIconObject;
            }
            else
            {
                return playerFitSkillIconObject;
            }
        }
        else
        {
            if (type == SkillIconType.SKILL)
            {
                return enemySkillIconObject;
            }
            else
            {
                return enemyFitSkillIconObject;
            }
        }
    }

    /// <summary>
    /// Refreshes the player's lower row from reality (not runtime) data. The fill is hp over hpMax,
    /// e.g. 300 / 1200 = 0.25, and the portrait is grayed while the hero is dead. Enemy calls
    /// return at once because only the player has these rows.
    /// </summary>
    void UpdateBloodHp(int camp, int index)
    {
        if (camp == BattleGlobe.CAMP_ENEMY)
        {
            return;
        }
        GameObject progress_bar = Function.GetChindrenTransform("blood", downBloods[index].transform).gameObject;
        UISprite green = progress_bar.transform.Find("green").GetComponent<UISprite>();
        BattleData battleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(camp, index);
        green.fillAmount = (float)battleData.hp / battleData.hpMax;
        UIIconBox temp_icon = Function.GetChindrenTransform("TempIconBox", downBloods[index].transform).GetComponent<UIIconBox>();
        if (battleData.isActorDeath)
        {
            Function.SetGray(temp_icon.gameObject, true);
        }
        else
        {
            Function.SetGray(temp_icon.gameObject, false);
        }
    }

    /// <summary>
    /// 显示角色的血量和伤害信息
    /// </summary>
    /// <param name="actorCamp"></param>
    /// <param name="actorIndex"></param>
    /// <param name="hurtValue"></param>
    public void ShowBloodChange(int camp, int index, EnumBattleNumberPrefixType prefixType, EnumBattleNumberColorType colorType, bool isCrit, int number, EnumBattleHurtType battleHurtType = EnumBattleHurtType.NONE)
    {
        // Shows the floating number, then syncs the lower row; empty slots are skipped entirely.
        UIActor actorUI = GetActorUI(camp, index);
        if (!actorUI.IsEmpty)
        {

            actorUI.ShowNumber(prefixType, colorType, isCrit, number, battleHurtType);
            UpdateBloodHp(camp, index);
        }
    }

    /// <summary>
    /// 只是刷新血量 不影响别的
    /// </summary>
    /// <param name="actorId"></param>
    public void ShowBloodChange(int camp, int index, EnumBattleNumberPrefixType prefixType)
    {
        // Shows only the prefix effect, with no number, plus the lower-row sync.
        var actorUI = GetActorUI(camp, index);
        if (!actorUI.IsEmpty)
        {
            actorUI.ShowNumber(prefixType);
            UpdateBloodHp(camp, index);
        }
    }

    /// <summary>
    /// 刷新技能图标的释放按钮
    /// </summary>
    /// <param name="actRealityData"></param>
    public void UpdateSkillReadyArea(int actorCamp, int actorIndex, SkillIconType type, bool isPlayerCLicked = false)
    {
        // Flow: stop if the battle ended, the hero slot is empty or the chosen skill is empty.
        // Otherwise clear the camp's previous ready state, load the ready icon, then store a new
        // AttackAction for the camp. isPlayerCLicked records whether a tap rather than automatic
        // selection produced it.
        if (isBattleEnd)
            return;
        BattleData battleData = globe.GetRealityCampHeroBattleData(actorCamp, actorIndex);
        //首先已经确定当前点击的技能图标 是可以放的技能，在globe里面的function函数里面做过判断了
        if (battleData.IsEmpty)
        {
            return;
        }
        //1取出技能
        Skill skill = null;
        if (type == SkillIconType.FIT_SKILL)
        {
            skill = battleData.fitSkill;
        }
        else
        {
            skill = battleData.skill;
        }
        if (skill.IsEmpty)
        {
            return;
        }
        //2排除点击自己
        RemoveSkillReady(actorCamp);

        //4加载技能准备图标
        var readyIconUI = GetUIReadySkillIcon(actorCamp);
        readyIconUI.LoadSkill(actorCamp, actorIndex, type);
        //5保存攻击行动
        AttackAction attackAction = new AttackAction();
        attackAction.isPlayerClicked = isPlayerCLicked;
        attackAction.camp = actorCamp;
        attackAction.index = actorIndex;
        attackAction.skillId = skill.skillid;
        attackAction.type = type;
        // The queue is keyed by camp, and RemoveSkillReady clears the same entry by saving null.
        AttackActionQueue.GetInstance().SaveAttackAction(actorCamp, attackAction);
    }

    /// <summary>
    /// 显示技能攻击提示
    /// </summary>
    /// <param name="text"></param>
    public void ShowSkillTip(string text, int autoDestroyTime = 0)
    {

        // Snaps the tip to the origin and slides it to x=-270 over 0.2 s; HideSkillTip slides it
        // back. autoDestroyTime is in milliseconds, and 0 leaves the tip until something hides it.
        mTxtSkillTip.text = text;
        mSkillTip.gameObject.SetActive(true);
        mSkillTip.gameObject.transform.localPosition = Vector3.zero;
        TweenPosition.Begin(mSkillTip.gameObject, 0.2f, new Vector3(-270, 0, 0));
        if (autoDestroyTime != 0)
        {
            TaskManager.Remove(ref skillTipTaskId);
            skillTipTaskId = TaskManager.Timeout(() =>
            {
                HideSkillTip();
                TaskManager.Remove(ref skillTipTaskId);

            }, autoDestroyTime);
        }

    }

    /// <summary>
    /// 隐藏技能攻击提示
    /// </summary>
    public void HideSkillTip()
    {
        if (mSkillTip != null && mSkillTip.gameObject != null)
        {
            TweenPosition.Begin(mSkillTip.gameObject, 0.2f, new Vector3(0, 0, 0));
        }
    }

    /// <summary>
    /// 获取准备好的技能图标
    /// </summary>
    /// <returns></returns>
    public UISkillReady GetUIReadySkillIcon(int actorCamp)
    {
        // Returns null for any camp that is neither CAMP_PLAYER nor CAMP_ENEMY, and
        // RemoveSkillReady and UpdateSkillIcons dereference the result directly.
        if (actorCamp == BattleGlobe.CAMP_PLAYER)
        {
            return mPlayerIconReady.GetComponent<UISkillReady>();
        }
        else if (actorCamp == BattleGlobe.CAMP_ENEMY)
        {
            return mEnemyIconReady.GetComponent<UISkillReady>();
        }
        else
        {
            return null;
        }

    }

    void PlayerSkillIconPressed(GameObject go, bool state)
    {
        // Press feedback: scales the icon to 1.1 while held and back to 1 on release.
        UISkillIcon actorUI = go.GetComponent<UISkillIcon>();
        if (state)
        {
            actorUI.gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        else
        {
            actorUI.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }

    }

    /// <summary>
    /// 点击按钮动画，释放该技能
    /// </summary>
    /// <param name="go"></param>
    void PlayerSkillIconClicked(GameObject go)
    {
        // Limited skills only fire SkillIconClick and re-arm the tip flag. Clicking the skill that
        // is already ready just shows the release tip and returns, so the action is not queued
        // again.
        Skill clickSkill = go.GetComponent<UISkillIcon>().skill;
        if (SkillIconClick != null)
        {
            SkillIconClick(go);
        }
        IsNeedTipClickIcon = true;
        if (!clickSkill.isLimit)
        {
            AudioManager.PlaySound("UI_SoundNormal1001");
            UISkillReady readyicon = GetUIReadySkillIcon(BattleGlobe.CAMP_PLAYER);
            if (readyicon.HasReady && readyicon.ReadySkill.skillid == clickSkill.skillid)
            {
                //如果已经有准备的技能 并且就是点击的这个 那么直接返回
                if (UIManager.Get<UIBattle>() != null)
                {
                    ShowSkillTip("释放", 3 * 1000);
                }
                return;
            }

            //开始动画 时间1秒 按钮发光
            var particle = Assets.Load("Effect/UI_texiao_01", typeof(GameObject), Global.AssetBundleEffect) as GameObject;
            var skillEffect = Function.InstantiateChindren(particle, go.transform);
            NGUITools.SetLayer(skillEffect, LayerMask.NameToLayer("UIForward"));
            Function.SetParticlePlay(skillEffect.transform);
            GameObject.Destroy(skillEffect, 1f);
            // The second effect appears 400 ms later; go is checked again because the icon may
            // have been destroyed in the meantime.
            TaskManager.Timeout(() =>
            {
                if (go != null)
                {
                    var skillbuttonparticle = Assets.Load("Effect/UI_SkillButton_01", typeof(GameObject), Global.AssetBundleEffect) as GameObject;
                    var skillbuttonEffect = Function.InstantiateChindren(skillbuttonparticle, go.transform);
                    NGUITools.SetLayer(skillbuttonEffect, LayerMask.NameToLayer("UIForward"));
                    Function.SetParticlePlay(skillbuttonEffect.transform);
                    GameObject.Destroy(skillbuttonEffect, 1.5f);
                }
            }, 400);

            //开始动画 图标飘起来再压下去消失
            if (mIconSkillMovie.gameObject.GetComponent<TweenScale>() == null &&
                mIconSkillMovie.gameObject.GetComponent<TweenPosition>() == null)
            {
                mIconSkillMovie.transform.position = go.transform.position;
                mIconSkillMovie.transform.localScale = new Vector3(1, 1, 1);
                mIconSkillMovie.gameObject.SetActive(true);
                string icon = DataBase.SelectWhere("Skill", 8, clickSkill.skillid);
                // The atlas name is built from the part of the skill's icon name (Skill column 8)
                // before the first '_'.
                UIAtlas spriteAtlas = Assets.Load(("UI/Common/IconSkillAtlas" + icon.Split('_')[0]), typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
                mIconSkillMovie.atlas = spriteAtlas;
                mIconSkillMovie.spriteName = icon;
                var tScale = TweenScale.Begin(mIconSkillMovie.gameObject, 0.3f, new Vector3(0.9f, 0.9f, 0f));
                EventDelegate.Add(tScale.onFinished, () =>
                {
                    GameObject.Destroy(tScale);
                });
                var tPos = TweenPosition.Begin(mIconSkillMovie.gameObject, 0.3f, mPlayerIconReady.transform.localPosition);
                EventDelegate.Add(tPos.onFinished, () =>
                {
                    GameObject.Destroy(tPos);
                    mIconSkillMovie.gameObject.SetActive(false);
                });
            }
            //之前技能准备图标显示技能
            UpdateSkillReadyArea(BattleGlobe.CAMP_PLAYER, clickSkill.id, clickSkill.type, true);
            globe.UpdateSkillReadyEffectState(false);
        }
    }

    public void CancelSkillReady(int camp)
    {       
        // Works on CAMP_PLAYER whatever camp is passed in, then shows the release tip for 3
        // seconds.
        RemoveSkillReady(BattleGlobe.CAMP_PLAYER);
        if (UIManager.Get<UIBattle>() != null)
        {
            ShowSkillTip("释放", 3 * 1000);
        }
    }

    public void RemoveSkillReady(int camp)
    {      
        // Hides the ready icon and stores null as the camp's queued attack, so nothing fires for
        // that camp until a new action is saved.
        UISkillReady selfIconUI = GetUIReadySkillIcon(camp);
        selfIconUI.HideSkill(false);
        //移除攻击行动
        AttackActionQueue.GetInstance().SaveAttackAction(camp, null);
    }

    /// <summary>
    /// 重设时间倍速
    /// </summary>
    public void ResetTimeScale()
    {
        SetTimeScal();
    }

    /// <summary>
    /// 暂停时以不管播放速度，全部是1速度
    /// </summary>
    private void SetTimeScal()
    {
        // Reads the saved speed, defaulting to 1, and applies it. AUTO runs at 3x when
        // McExpireIsOutData is false and 2x otherwise. A saved value outside the four cases leaves
        // Time.timeScale and the label unchanged. AudioManager is notified after every call.
        globe.timeScalValue = (EnumBattleTimeType)PlayerPrefsX.GetInt("battleScaleTime", 1);
        switch (globe.timeScalValue)
        {
            case EnumBattleTimeType.ONE:
                Time.timeScale = 1f;
                mTimeScaleText.text = "x1";
                break;
            case EnumBattleTimeType.TWO:
                Time.timeScale = 2f;
                mTimeScaleText.text = "x2";
                break;
            case EnumBattleTimeType.THREE:
                mTimeScaleText.text = "x3";
                Time.timeScale = 3f;
                break;
            case EnumBattleTimeType.AUTO:
                mTimeScaleText.text = "auto";
                if (!Global.Player.McExpireIsOutData)
                {
                    Time.timeScale = 3f;
                }
                else
                {
                    Time.timeScale = 2f;
                }
                break;
        }
        AudioManager.TimeScaleChanged();
    }


    public void ResetSkillIcon(int camp, int index)
    {
        // Refreshes the icon state of both skills of one runtime hero; empty heroes and empty
        // skills are skipped.
        var battleData = globe.GetRunTimeCampHeroBattleData(camp, index);
        if (!battleData.IsEmpty)
        {
            if (!battleData.skill.IsEmpty)
            {
                battleData.skill.ResetIcon();
            }
            if (!battleData.fitSkill.IsEmpty)
            {
                battleData.fitSkill.ResetIcon();
            }
        }
    }

    /// <summary>
    /// 设置玩家技能图标是否可点击
    /// </summary>
    /// <param name="isClick">可点击设置为ture</param>
    public void SetPlayerSkillIconClick(bool isClick)
    {
        // Only icons active at the moment of the call get or lose their handlers; an icon
        // activated later has none until this is called again.
        UISkillIcon[] iconObjects = playerSkillIconObject;
        UISkillIcon[] fitIconObjects = playerFitSkillIconObject;

        for (int i = 0; i < BattleGlobe.ACTOR_COUNT; i++)
        {
            if (iconObjects[i].gameObject.activeSelf)
            {
                if (isClick)
                {
                    UIEventListener.Get(iconObjects[i].gameObject).onClick = PlayerSkillIconClicked;
                    UIEventListener.Get(iconObjects[i].gameObject).onPress = PlayerSkillIconPressed;
                }
                else
                {
                    UIEventListener.Get(iconObjects[i].gameObject).onClick = null;
                    UIEventListener.Get(iconObjects[i].gameObject).onPress = null;
                }
            }

            if (fitIconObjects[i].gameObject.activeSelf)
            {
                if (isClick)
                {
                    UIEventListener.Get(fitIconObjects[i].gameObject).onClick = PlayerSkillIconClicked;
                    UIEventListener.Get(fitIconObjects[i].gameObject).onPress = PlayerSkillIconPressed;
                }
                else
                {
                    UIEventListener.Get(fitIconObjects[i].gameObject).onClick = null;
                    UIEventListener.Get(fitIconObjects[i].gameObject).onPress = null;
                }
            }
        }
    }

    /// <summary>
    /// Records whether the lower region was slid down, so FilmStart does not lower it a second
    /// time.
    /// </summary>
    bool isDownRegionHidding = false;//正在隐藏down区
    /// <summary>
    /// 隐藏UI下区
    /// </summary>
    public void HideDownRegion(Action callBack = null)
    {
        // Moves relative to the current position, so two calls lower the region by 760. The flag
        // is set immediately rather than when the slide ends, and the callback runs after the
        // tween.
        var v = mDownRegion.transform.localPosition;
        var tp = TweenPosition.Begin(mDownRegion.gameObject, 0.3f, new Vector3(v.x, v.y - 380, v.z));
        EventDelegate.Add(tp.onFinished, () =>
        {
            GameObject.Destroy(mDownRegion.transform.GetComponent<TweenPosition>());
            if (callBack != null)
            {
                callBack();
            }
        });
        isDownRegionHidding = true;
    }

    /// <summary>
    /// 显示UI下区
    /// </summary>
    public void ShowDownRegion(Action callBack = null)
    {
        // Mirrors HideDownRegion with +380; the tween is destroyed on finish so later slides start
        // clean.
        var v = mDownRegion.transform.localPosition;
        var tp = TweenPosition.Begin(mDownRegion.gameObject, 0.3f, new Vector3(v.x, v.y + 380, v.z));
        EventDelegate.Add(tp.onFinished, () =>
        {
            GameObject.Destroy(mDownRegion.transform.GetComponent<TweenPosition>());
            if (callBack != null)
            {
                callBack();
            }
        });
        isDownRegionHidding = false;
    }

    /// <summary>
    /// 显示/隐藏角色UI
    /// </summary>
    public void ToggleHeroUIShow(bool isShow)
    {
        mPlayerUI.gameObject.SetActive(isShow);
        mEnemyUI.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 开始电影模式
    /// </summary>
    /// <param name="callBack"></param>
    public void FilmStart(Action callBack, bool hidePlayerUI = true)
    {
        // Slides the upper region up and, unless already hidden, the lower region down, both by
        // 380 over 0.3 s; callBack runs when the upper slide ends.
        if (hidePlayerUI)
        {
            mPlayerUI.gameObject.SetActive(false);
        }
        var v = mUpRegion.transform.localPosition;
        var tp = TweenPosition.Begin(mUpRegion.gameObject, 0.3f, new Vector3(v.x, v.y + 380, v.z));
        EventDelegate.Add(tp.onFinished, () =>
        {
            GameObject.Destroy(mUpRegion.transform.GetComponent<TweenPosition>());
            if (callBack != null)
            {
                callBack();
            }
        });
        if (!isDownRegionHidding)
        {
            var v2 = mDownRegion.transform.localPosition;
            var tp2 = TweenPosition.Begin(mDownRegion.gameObject, 0.3f, new Vector3(v2.x, v2.y - 380, v2.z));
            EventDelegate.Add(tp2.onFinished, () =>
            {
                GameObject.Destroy(mDownRegion.transform.GetComponent<TweenPosition>());

            });
        }
    }

    /// <summary>
    /// 电影模式结束
    /// </summary>
    /// <param name="callBack"></param>
    public void FilmEnd(System.Action callBack)
    {
        // Restores the player panel and reverses both slides unconditionally; callBack waits for
        // the lower region. isDownRegionHidding is left as FilmStart found it.
        mPlayerUI.gameObject.SetActive(true);
        var v = mUpRegion.transform.localPosition;
        var tp = TweenPosition.Begin(mUpRegion.gameObject, 0.3f, new Vector3(v.x, v.y - 380, v.z));
        EventDelegate.Add(tp.onFinished, () =>
        {
            GameObject.Destroy(mUpRegion.transform.GetComponent<TweenPosition>());
        });
        var v2 = mDownRegion.transform.localPosition;
        var tp2 = TweenPosition.Begin(mDownRegion.gameObject, 0.3f, new Vector3(v2.x, v2.y + 380, v2.z));
        EventDelegate.Add(tp2.onFinished, () =>
        {
            GameObject.Destroy(mDownRegion.transform.GetComponent<TweenPosition>());
            if (callBack != null)
            {
                callBack();
            }
        });
    }

    /// <summary>
    /// 展示资源添加
    /// </summary>
    /// <param name="type">0=>cd 1=>mny 2=>box</param>
    /// <param name="count"></param>
    public void ShowResourceAdd(int type, int count)
    {
        // Animates the label from the old total to the new one over 0.5 s, then shakes its
        // background for 0.3 s. Type 0 is cards, 1 money and 2 boxes; any other value does
        // nothing.
        if (type == 0)
        {

            UIManager.StartTextCounter(mCardCount, cardCount, cardCount + count, null, null, "{0}", 0.5f);
            cardCount += count;
            iTween.ShakePosition(mCard_bg.gameObject, new Vector3(0.01f, 0.01f, 0), 0.5f * 0.6f);
        }
        else if (type == 1)
        {
            UIManager.StartTextCounter(mMoneyCount, moneyCount, moneyCount + count, null, null, "{0}", 0.5f);
            moneyCount += count;
            iTween.ShakePosition(mMoney_bg.gameObject, new Vector3(0.01f, 0.01f, 0), 0.5f * 0.6f);

        }
        else if (type == 2)
        {
            UIManager.StartTextCounter(mBoxCount, boxCount, boxCount + count, null, null, "{0}", 0.5f);
            boxCount += count;
            iTween.ShakePosition(mBox_bg.gameObject, new Vector3(0.01f, 0.01f, 0), 0.5f * 0.6f);
        }

    }

    public void ShowResourceMovie(ItemType type, int number, Transform trans)
    {
        // Spawns a pickup effect under the matching counter background, places it at the world
        // object's screen-mapped UI point and eases it to that background's center over 0.5 s. On
        // arrival it is destroyed and the counter is bumped: Gold goes to money, Hero to cards,
        // everything else to boxes.
        var particle = Assets.Load("Effect/ShiQu_01", typeof(GameObject), Global.AssetBundleEffect) as GameObject;
        GameObject skillEffect = null;
        if (type == ItemType.Gold)
        {
            skillEffect = Function.InstantiateChindren(particle, mMoney_bg.transform);
        }
        else if (type == ItemType.Hero)
        {
            skillEffect = Function.InstantiateChindren(particle, mCard_bg.transform);
        }
        else
        {
            skillEffect = Function.InstantiateChindren(particle, mBox_bg.transform);
        }
        var skillEffect2 = Function.InstantiateChindren(particle, mMoney_bg.transform);
        skillEffect.transform.position = Function.WorldPointToUIPoint(trans.position);
        NGUITools.SetLayer(skillEffect, LayerMask.NameToLayer("UIForward"));
        Function.SetParticlePlay(skillEffect.transform);
        TweenPosition tp = TweenPosition.Begin(skillEffect, 0.5f, Vector3.zero);
        tp.method = UITweener.Method.EaseInOut;
        EventDelegate.Add(tp.onFinished, () =>
        {
            GameObject.Destroy(skillEffect);
            if (type == ItemType.Hero)
            {
                ShowResourceAdd(0, number);
            }
            else if (type == ItemType.Gold)
            {
                ShowResourceAdd(1, number);
            }
            else
            {
                ShowResourceAdd(2, number);
            }
        }, true);
    }

    //------------------------------------战斗开始时的开场动画------------------------------------
    #region

    void Update()
    {
        // Skill polling is skipped while battles are skipped or while the UI is inactive, and
        // otherwise runs only on frames whose count is divisible by 3.
        if (BattleGlobe.BattleSkipType == EnumBattleSkipType.SKIP)
        {
            return;
        }
        if (!gameObject.activeSelf)
            return;
        if (Time.frameCount%3 == 0)
        {
            UpdateSkillIcons(1);
            UpdateSkillIcons(0);
        }
    }

    void UpdateSkillIcons(int camp)
    {
        // Refreshes every non-empty skill icon of the camp and counts total and ready skills. When
        // at least one is ready and the ready slot is empty, the enemy camp, or the player camp in
        // AUTO, has the globe choose a skill. In manual play the player gets a 2-second tip only
        // when every skill is ready, e.g. 2 ready of 3 gives no tip.
        BattleData[] battleDatas = globe.GetRunTimeCampHeroBattleDatas(camp);
        var flag = false;
        var totalCount = 0;
        var readyCount = 0;
        foreach (var battleData in battleDatas)
        {
            if (battleData != null && !battleData.IsEmpty)
            {
                if (!battleData.fitSkill.IsEmpty)
                {
                    totalCount++;
                    var icon = GetCampSkillIcon(battleData.camp, battleData.id, SkillIconType.FIT_SKILL);
                    icon.UpdateIcon();
                    if (battleData.fitSkill.isCDComplete)
                    {
                        readyCount++;
                        flag = true;
                    }
                }
                if (!battleData.skill.IsEmpty)
                {
                    totalCount++;
                    var icon = GetCampSkillIcon(battleData.camp, battleData.id, SkillIconType.SKILL);
                    icon.UpdateIcon();
                    if (battleData.skill.isCDComplete)
                    {
                        flag = true;
                        readyCount++;
                    }
                }
            }
        }

        if (flag)
        {
            var readySkillIcon = GetUIReadySkillIcon(camp);
            if (!readySkillIcon.HasReady)//检测是否有技能处于准备阶段 
            {
                //CD完成就会触发这个
                if ((camp == BattleGlobe.CAMP_PLAYER && BattleGlobe.GetInstance().timeScalValue == EnumBattleTimeType.AUTO) || camp == BattleGlobe.CAMP_ENEMY)
                {
                    globe.ResetSkillReadyArea(camp);
                }

                if (camp == BattleGlobe.CAMP_PLAYER
                    && BattleGlobe.GetInstance().timeScalValue != EnumBattleTimeType.AUTO && IsNeedTipClickIcon && readyCount== totalCount)
                {
                    ShowSkillTip("", 2 * 1000);
                    IsNeedTipClickIcon = false;

                }
            }
        }
    }

    /// <summary>
    /// Each value selects the tip sprite in ShowFightTip: "battleFight", "battleClear" or
    /// "battleBoss".
    /// </summary>
    public enum EnumFightTipType : uint
    {
        FIGHT,
        CLEAR,
        BOSS,
    }
    public void ShowFightTip(UIBattle.EnumFightTipType tipType, Action endCallBack = null)
    {
        // Timeline: the particle plays at once; after 250 ms the sprite appears at scale 3 and
        // alpha 0.2 and grows to scale 2 at full alpha over 0.2 s. 400 ms after that it fades to
        // 0.2 while scaling to 6, and on finish everything is hidden and endCallBack runs. BOSS
        // adds a ping-pong pulse on mSpBossEffect that is destroyed during that cleanup.
        if (!gameObject.activeSelf)
        {
            return;
        }
        mSpBossEffect.gameObject.SetActive(false);
        mTipEffect.gameObject.SetActive(true);
        mSpFightTip.gameObject.SetActive(false);
        mParticleFightTipEffect.gameObject.SetActive(true);
        Function.SetParticlePlay(mParticleFightTipEffect);
        string str = string.Empty;
        switch (tipType)
        {
            case UIBattle.EnumFightTipType.FIGHT:
                str = "battleFight";
                break;
            case UIBattle.EnumFightTipType.CLEAR:
                str = "battleClear";
                break;
            case UIBattle.EnumFightTipType.BOSS:
                str = "battleBoss";
                mSpBossEffect.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                mSpBossEffect.gameObject.SetActive(true);
                var aniWhiteMask = TweenAlpha.Begin(mSpBossEffect.gameObject, 0.2f, 0.5f);
                aniWhiteMask.style = UITweener.Style.PingPong;
                var aniWhiteMask1 = TweenScale.Begin(mSpBossEffect.gameObject, 0.2f, new Vector3(1.4f, 1.4f, 1.4f));
                aniWhiteMask1.style = UITweener.Style.PingPong;
                break;
        }
        mSpFightTip.spriteName = str;
        mSpFightTip.MakePixelPerfect();
        TaskManager.Timeout(() =>
        {
            mSpFightTip.alpha = 0.2f;
            mSpFightTip.gameObject.transform.localScale = Vector3.one * 3;
            mSpFightTip.gameObject.SetActive(true);
            TweenAlpha.Begin(mSpFightTip.gameObject, 0.2f, 1);

            TweenScale ts = TweenScale.Begin(mSpFightTip.gameObject, 0.2f, Vector3.one * 2);
            EventDelegate.Add(ts.onFinished, () =>
            {
                TaskManager.Timeout(() =>
                {
                    // If the UI was deactivated during the delay, the second stage is skipped
                    // entirely, so the sprite stays as it was and endCallBack is not called.
                    if (!gameObject.activeSelf)
                    {
                        return;
                    }
                    TweenAlpha.Begin(mSpFightTip.gameObject, 0.25f, 0.2f);
                    TweenScale ts2 = TweenScale.Begin(mSpFightTip.gameObject, 0.3f, Vector3.one * 6);

                    EventDelegate.Add(ts.onFinished, () =>
                    {
                        mSpFightTip.gameObject.SetActive(false);
                        mTipEffect.gameObject.SetActive(false);
                        Function.SetParticleStop(mParticleFightTipEffect);
                        if (tipType == UIBattle.EnumFightTipType.BOSS)
                        {
                            TweenAlpha ta = mSpBossEffect.GetComponent<TweenAlpha>();
                            TweenScale ts3 = mSpBossEffect.GetComponent<TweenScale>();
                            Destroy(ta);
                            Destroy(ts3);
                            mSpBossEffect.gameObject.SetActive(false);
                        }
                        if (endCallBack != null)
                        {
                            endCallBack();
                        }
                    }, true);
                },400);
            }, true);            
        }, 250);
    }
    #endregion
}
