/*
 * Runs the battle-defeat screen: a background scale-in, then two sword slides with timed particles
 * and shakes, then an icon scale. Only when the icon tween finishes does End pick a result page,
 * by replay state first and then by dungeon type. Each page turns on its own panel, may count up
 * exp and gold from Reward.rewards, may show loss-guide buttons, and initialises mBattleEndBtn. A
 * button click opens the homeworld props UI, swaps the dungeon's own screen for the target, then
 * releases the battle and closes this panel. Dungeon data is reread from the BattleGlobe singleton
 * through the properties below on every access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBattleLose : BaseUIBattleLose
{
	const float BG_SCALE_TIME = 0.4f;
	const float SWORD_MOVE_TIME = 0.3f;
	const int SWORD_DURATION_TIME = 350;
	const int SWORD_EFFECT_TIME = 250;
	const float ICON_SCALE_TIME = 0.5f;
	const float START_SCALE_SIZE = 2.0f;

	/// <summary>
	/// Next level at which the level-up effect fires while exp counts up; ShowRewardExp sets it and
	/// raises it by one each time the effect plays.
	/// </summary>
	int playerLevelChange = 0;//玩家升级次数

	private EnumDungeonType dungeonType // 地下城类型
	{
		get { return BattleGlobe.GetInstance().dungeon.dungeonType; }
	}

	private Dungeon dungeon
	{
		get { return BattleGlobe.GetInstance().dungeon; }
	}

	private UIBattle uiBattle
	{
		get { return UIManager.Get<UIBattle>(); }
	}

    private BattleGlobe globe
    {
        get { return BattleGlobe.GetInstance(); }
    }

	#region life cycle

	protected override void Initialite()
	{
		base.Initialite();

		BattleInfoManager.Release();

		// Every result panel starts hidden so that only the one End picks later is visible.
		mBoss.gameObject.SetActive(false);//boss结束界面
        mSky.gameObject.SetActive(false);
		mOre.gameObject.SetActive(false);//锻造结束
		mArena.gameObject.SetActive(false);
		mEnemy.gameObject.SetActive(false);//关卡结束界面
        mActivity.gameObject.SetActive(false);//活动
		mRewardExp.gameObject.SetActive(false);
		mRewardGold.gameObject.SetActive(false);
		mLossGuide.gameObject.SetActive(false);
        mPvpReply.gameObject.SetActive(false);

		NGUITools.SetLayer(mParticleLevelUp.gameObject, LayerMask.NameToLayer("UIForward"));

		ShowBgMovie();
	}

	protected override void Terminate()
	{
		base.Terminate();
	}

	#endregion

	#region content

	// 背景特效
	private void ShowBgMovie()
	{
        AudioManager.PlaySound("UI_SoundNormal5");
		// Swords and icon are hidden here so each appears only when its own animation step starts.
		mMovie.gameObject.SetActive(true);
		mBg.gameObject.SetActive(false);
		mDaoleft.gameObject.SetActive(false);
		mDaoright.gameObject.SetActive(false);
		mIconWin.gameObject.SetActive(false);

		mBg.gameObject.SetActive(true);
		// Shrinks the background from 2x to normal size over BG_SCALE_TIME; the tween component is
		// added here and left on mBg.
		TweenScale scaleAnimation = mBg.gameObject.AddComponent<TweenScale>();
		scaleAnimation.method = UITweener.Method.BounceIn;
		scaleAnimation.duration = BG_SCALE_TIME;
		scaleAnimation.from = Vector3.one * 2;
		scaleAnimation.to = Vector3.one;

		EventDelegate.Add(scaleAnimation.onFinished, BgScaleEnd);
	}

	private void BgScaleEnd()
	{
		mDaoleft.gameObject.SetActive(true);
		mDaoright.gameObject.SetActive(true);

		// Timeline from this call: left sword slides in at 0 ms, left effect and shake at 250 ms,
		// right sword starts at 350 ms, left sword tilts at 550 ms, right effect, shake and
		// background tilt at 600 ms, SwordEnd at 650 ms, right sword tilts at 1050 ms and drops
		// off screen at 1850 ms.
		TweenPosition leftAnimation = TweenPosition.Begin(mDaoleft.gameObject, SWORD_MOVE_TIME, new Vector3(-140, 192, 0));
		leftAnimation.method = UITweener.Method.EaseIn;

		TaskManager.Timeout(() =>
		{
			TaskManager.Timeout(() =>
			{
                iTween.RotateTo(mDaoleft.gameObject, new Vector3(0, 0, 352), 0.1f);
			}, 200, false);

			TweenPosition rightAnimation = TweenPosition.Begin(mDaoright.gameObject, SWORD_MOVE_TIME, new Vector3(136, 188, 0));
			rightAnimation.method = UITweener.Method.EaseIn;

			TaskManager.Timeout(() =>
			{
				Function.SetParticlePlay(mEffectRight);
				iTween.ShakePosition(gameObject, new Vector3(0.1f, 0.1f, 0), 0.1f);

				iTween.RotateTo(mBg.gameObject, new Vector3(0, 0, -2), 0.2f);
			}, SWORD_EFFECT_TIME, false);

			TaskManager.Timeout(() =>
			{
				SwordEnd();
			}, 300, false);

            // 刀偏转回去 走人
            TaskManager.Timeout(() =>
            {
                // These last steps run after SwordEnd has started the result page, so they check
                // the right sword still exists before tweening it.
                if (mDaoright != null && mDaoright.gameObject != null)
                {
                    iTween.RotateTo(mDaoright.gameObject, new Vector3(0, 0, 355), 0.2f);
                }
                TaskManager.Timeout(() =>
                {
                    if (mDaoright != null && mDaoright.gameObject != null)
                    {
                        TweenPosition.Begin(mDaoright.gameObject, SWORD_MOVE_TIME, new Vector3(136, -500, 0));
                    }
                }, Convert.ToInt32(1000 - 200), false);
            }, 700, false);

		}, SWORD_DURATION_TIME, false);

		TaskManager.Timeout(() =>
		{
			Function.SetParticlePlay(mEffectLeft);
			iTween.ShakePosition(gameObject, new Vector3(0.1f, 0.1f, 0), 0.1f);
		}, SWORD_EFFECT_TIME, false);
	}

	private void SwordEnd()
	{
		mIconWin.gameObject.SetActive(true);

		// Icon shrinks from START_SCALE_SIZE to normal over ICON_SCALE_TIME; End runs only once
		// this tween finishes.
		TweenScale scaleAnimation = mIconWin.gameObject.AddComponent<TweenScale>();
		scaleAnimation.method = UITweener.Method.EaseInOut;
		scaleAnimation.duration = ICON_SCALE_TIME;
		scaleAnimation.from = Vector3.one * START_SCALE_SIZE;
		scaleAnimation.to = Vector3.one;

		EventDelegate.Add(scaleAnimation.onFinished, () =>
		{
			// The tween component is removed before the result page is built.
			Destroy(mIconWin.gameObject.GetComponent<TweenScale>());

			End();
		});
	}

	/// <summary>
	/// 战斗失败面板
	/// </summary>
	void End()
	{
        if (AttackActionQueue.GetInstance().IsBeyondRoundMax())
        {
            // Copying the last action index makes LoserSay put the speech bubble over the actor
            // that acted last.
            globe.lasetPlayerDeathIndex = globe.lasetPlayerActionIndex;
            LoserSay(string.Format("已经超过<font color='#ff0000'>{0}</font>回合了！继续努力", 20));
        }

        // A replay shows only the names page and returns before the dungeon switch, so no reward
        // or guide page is built.
        if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REPLY) //战报回放时
        {
            PvpReplyPage();
            return;
        }
		// A dungeon type with no case here shows no page and leaves mBattleEndBtn uninitialised.
		switch (dungeonType)
		{
			case EnumDungeonType.MONSTER:
				MonsterPage(); // 怪物打法
				break;

			case EnumDungeonType.ARENA:
				ArenaPage(); // 竞技场
				break;

			case EnumDungeonType.ORE:
				OrePage(); // 炼金术
				break;

			case EnumDungeonType.FIRENDBOSS:
				FriendBossPage(); // 伙伴BOSS
				break;

			case EnumDungeonType.WORLDBOSS:
				WorldBossPage(); //世界boss
				break;

            case EnumDungeonType.ACTIVITY:
                ActivityPage(); // 活动副本
				break;
            case EnumDungeonType.SKY:
                SkyPage();//天空之城
                break;
		}
	}

	/// <summary>
	/// 展示经验
	/// </summary>
	private void ShowRewardExp()
	{
		int rewardExp = 0;
		// If several UserExp rewards exist, the last one's amount is used.
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.UserExp)
			{
				rewardExp = reward.amount;
			}
		}

		if (rewardExp != 0)
		{
			mRewardExp.gameObject.SetActive(true);
            // Player exp already includes the reward, so subtracting it gives the value the bar
            // starts from.
            int oldExp = Global.Player.Exp - rewardExp;
            // Draws the bar at the start value; the returned level plus one is the first level-up
            // to celebrate. Example: start level 5 sets the target to 6, and once the count
            // reaches level 6 the effect plays and the target becomes 7.
            playerLevelChange = RefreshExpInfo(oldExp) + 1;

			UIManager.StartTextCounter(mPlayerExp, 0, rewardExp, (exp) => 
			{
				// The counter passes the counted amount from 0 up to rewardExp, so each tick
				// redraws the bar at oldExp plus that amount.
				int newExp = oldExp + exp;
                int curLevel = RefreshExpInfo(newExp);
                if (curLevel >= playerLevelChange)
                {
                    Function.SetParticlePlay(mParticleLevelUp);
                    AudioManager.PlaySound("UI_SoundNormal14");
                    ++playerLevelChange;
                }
            }, null, "exp+{0}");
		}
	}

    /// <summary>
    /// 刷新人物  等级 和 经验
    /// </summary>
	private int RefreshExpInfo(int exp)
	{
        int curExp = exp;
        int level = 1;
        //此种方式返回的是exp所"大于"的等级
		for (int i = 1; i <= 120; ++i)
		{
			if (curExp < int.Parse(DataBase.SelectWhere("UserLevel", 1, i)))
			{
                level = i;
				break;
			}
		}

		int curLevelExp = curExp;
        
        //userLevel表中中经验的数据应该为经验的区间，而非当前等级总经验
		if (DataBase.ContainsKey("UserLevel", level - 1))
		{
            curLevelExp = curExp - int.Parse(DataBase.SelectWhere("UserLevel", 1, level - 1));
		}

		int diffLevelExp = int.Parse(DataBase.SelectWhere("UserLevel", 1, level));
		if (DataBase.ContainsKey("UserLevel", level - 1))
		{
            diffLevelExp = int.Parse(DataBase.SelectWhere("UserLevel", 1, level)) - int.Parse(DataBase.SelectWhere("UserLevel", 1, level - 1));
		}

		mEnemyExpBar.MaxValue = diffLevelExp;
		mEnemyExpBar.Value = curLevelExp;
		mPlayerLevel.text = string.Format("lv.{0}", level);

        return level;
	}

	/// <summary>
	/// 展示银币
	/// </summary>
	private void ShowRewardGold()
	{
		int rewardGold = 0;
		// As with exp, the last Gold reward's amount is used; the counter runs from 0 to it.
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.Gold)
			{
				rewardGold = reward.amount;
			}
		}

		if (rewardGold != 0)
		{
			mRewardGold.gameObject.SetActive(true);
			UIManager.StartTextCounter(mPlayerGold, 0, rewardGold, null, null, "+{0}");
		}
	}
  
    private void PvpReplyPage()
    {
        mPvpReply.gameObject.SetActive(true);
        mTxtPlayerName.text = dungeon.battleSelfName;
        mTxtEnemyName.text = dungeon.battleVsName;
        mBattleEndBtn.InitReplay();
    }

	/// <summary>
	/// 竞技场
	/// </summary>
	private void ArenaPage()
	{
		mArena.gameObject.SetActive(true);

		// 竞技场只处理银币
		ShowRewardGold();

		// The absolute value is shown because the text already says the score went down.
		mTxtVsInfo.text = string.Format("你挑战{0}失败了,积分-{1}", dungeon.battleVsName, Mathf.Abs(Global.Player.AreanInfo.lastScoreDiff));

		// 竞技场不给装备
		Reward arenaIcon = null;
		// Only the first Hero reward is shown as the icon.
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.Hero)
			{
				arenaIcon = reward;
				break;
			}
		}

		if (arenaIcon != null)
		{
			mArenaIconBox.SetIcon(arenaIcon);
		}

		mBattleEndBtn.InitLose();
	}


	/// <summary>
	/// 炼金术
	/// </summary>
	private void OrePage()
	{
		mOre.gameObject.SetActive(true);
		ShowRewardExp(); // 展示经验
        ShowLossGuide(); // 失败引导
		mBattleEndBtn.InitLose();
		Global.Player.CheckGradOpenPopup(null); // 炼金术开启
	}

	/// <summary>
	/// 伙伴BOSS
	/// </summary>
	private void FriendBossPage()
	{
		ShowRewardExp(); // 展示经验
		ShowRewardGold(); // 展示银币

		Reward bossIcon = null;
		foreach (Reward reward in Reward.rewards)
		{
			if (reward.type == ItemType.Hero)
			{
				bossIcon = reward;
				break;
			}
		}

		if (bossIcon != null)
		{
			mFriendBossIconBox.SetIcon(bossIcon);
		}

		mBoss.gameObject.SetActive(true);

		// Column 1 of the FriendBoss row fills the name slot; damage is the boss's start HP minus
		// the end HP held by BattleGlobe.
		string[] itemdata = DataBase.SelectWhere("FriendBoss", dungeon.friendBossdID);
		
        mTxtBossDamage.text = string.Format("对{0}造成{1}点伤害", itemdata[1], dungeon.friendBossStartHp - BattleGlobe.GetInstance().FriendBossEndHp);
		mBattleEndBtn.InitLose();
		Global.Player.CheckGradOpenPopup(null); // 伙伴BOSS开启
	}
	
    /// <summary>
	/// 世界BOSS
	/// </summary>
	private void WorldBossPage()
	{
		ShowRewardExp(); // 展示经验
		ShowRewardGold(); // 展示银币

		// The same mBoss panel and damage label serve both boss types; this page reads column 3 of
		// the WorldBoss row.
		mBoss.gameObject.SetActive(true);
		string[] itemdata = DataBase.SelectWhere("WorldBoss", dungeon.worldBossDid);
		mTxtBossDamage.text = string.Format("对{0}造成{1}点伤害", itemdata[3], dungeon.worldStartHp - BattleGlobe.GetInstance().WorldBossEndHp);
		mBattleEndBtn.InitLose();
		Global.Player.CheckGradOpenPopup(null); // 世界BOSS开启

	}

    /// <summary>
    /// 活动副本
    /// </summary>
    private void ActivityPage()
    {
        mActivity.gameObject.SetActive(true);
        ShowRewardExp(); // 展示经验
		ShowRewardGold(); // 展示银币
        ShowLossGuide(); // 失败引导
        mBattleEndBtn.InitLose();
    }

    private void SkyPage()
    {
        mSky.gameObject.SetActive(true);
        ShowLossGuide(); // 失败引导
        string[] itemdata = DataBase.SelectWhere("SkyTower", dungeon.skyLevelId);
        // Column 4 of the SkyTower row fills the highlighted slot in the message.
        mTxtSkyTip.text = string.Format("挑战<font color='#00c0ff'>{0}</font>失败！", itemdata[4]);
        mBattleEndBtn.InitLose();
    }

	/// <summary>
	/// 失败引导
	/// </summary>
	private void ShowLossGuide()
	{
		mLossGuide.gameObject.SetActive(true);
		// Collects GameButtonType values to show; the order of checks below sets the priority,
		// hero upgrade first, then equipment, then transformer.
		List<int> btn = new List<int>();

        // Each unlock type is read from WarLost row 1, columns 2 to 4, and parsed into
        // GradOpenType from its number.
        bool transUnlock = Global.Player.IsGradOpen((GradOpenType)(int)Enum.Parse(typeof(GradOpenType), int.Parse(DataBase.SelectWhere("WarLost", 1, 2)).ToString())); // 英雄升级开放
        bool groundUnlock = Global.Player.IsGradOpen((GradOpenType)(int)Enum.Parse(typeof(GradOpenType), int.Parse(DataBase.SelectWhere("WarLost", 1, 3)).ToString())); // 变身器开放
        bool formulaUnlock = Global.Player.IsGradOpen((GradOpenType)(int)Enum.Parse(typeof(GradOpenType), int.Parse(DataBase.SelectWhere("WarLost", 1, 4)).ToString())); // 锻造术开放

        for (int i = 0; i < Global.Player.Team.Length; ++i)
        {
            if (Global.Player.Team[i] != null && Global.Player.Team[i].Level < Global.Player.MAX_HERO_UPGRADE_LEVEL && transUnlock)
            {
                btn.Add((int)GameButtonType.TEAM_HEROUPGRADE);
                break;
            }
        }
		
        // Equipment is checked only when no hero can upgrade. With the formula unlocked, each hero
        // with an equip below max adds TEAM_FORMULA, and repeats have no effect because only
        // IndexOf is used later. With it locked, the search stops at the first such equip.
        if (btn.Count == 0)
        {
            bool flag = false;
            // 英雄武器与坐骑 判断
            for (int i = 0; i < Global.Player.Team.Length; ++i)
            {
                if (Global.Player.Team[i] == null)
                {
                    continue;
                }

                Equip[] equipArray = Global.Player.Team[i].GetEquipArray();
                for (int j = 0; j < equipArray.Length; ++j)
                {
                    if (equipArray[j] != null && equipArray[j].Level < Global.Player.MAX_OTHER_UPGRADE_LEVEL)
                    {
                        if (formulaUnlock)
                        {
                            btn.Add((int)GameButtonType.TEAM_FORMULA);
                        }
                        else
                        {
                            flag = true;
                        }

                        break;
                    }
                }

                if (flag)
                {
                    break;
                }
            }
        }

        // 变形器升级与进化
        if (btn.Count == 0 && groundUnlock && Global.Player.GetItemCount(2) > 0 && Global.Player.BattleTrans.Level < 100 && Global.Player.BattleTrans.Level < Global.Player.MAX_OTHER_UPGRADE_LEVEL)
		{
			btn.Add((int)GameButtonType.TEAM_TRANS);
		}

        // Switch is the fallback when nothing else qualifies, and is added alongside the others
        // when team positions are not right.
        if (btn.Count == 0)
        {
            btn.Add((int)GameButtonType.TEAM_SWITCH);
        }
        else if (!Global.Player.IsTeamPositionRight)
        {
            btn.Add((int)GameButtonType.TEAM_SWITCH);
        }

        // Only ids 1 to 4 are matched, each to a child named btn plus the id; ids outside that
        // range show nothing.
        for (int i = 1; i <= 4; ++i)
		{
			if (btn.IndexOf(i) != -1)
			{
				mLossContainer.transform.Find("btn" + i).gameObject.SetActive(true);
			}
			else
			{
				mLossContainer.transform.Find("btn" + i).gameObject.SetActive(false);
			}
		}

		// Re-runs the layout so the visible buttons close up after the toggling.
		mLossContainer.gameObject.GetComponent<UILayout>().Layout();
	}

	/// <summary>
	/// 怪物打法
	/// </summary>
	private void MonsterPage()
	{
		mEnemy.gameObject.SetActive(true);

        // Column 5 of this dungeon's row is shown as the stamina returned.
        mTxtReturnValue.text = string.Format("返还{0}点体力值", DataBase.SelectWhere("Dungeon", 5, dungeon.id));
		// 失败引导
		ShowLossGuide();
		mBattleEndBtn.InitLose();
	}

	#endregion

	#region dispatcher

	protected override void ButtonClickHandler(GameObject go)
	{
        // Starts Music_2 only if it is not already playing, so repeated clicks do not restart it.
        if (!AudioManager.IsMusicPlaying("Music_2"))
        {
            AudioManager.PlayMusic("Music_2");
        }

            if (go == mBtn1.gameObject)
            {
                ReplaceHome<UIHeroTeam>();
            }
            else if (go == mBtn2.gameObject)
            {
                ReplaceHome<UIHeroList>();
            }
            else if (go == mBtn3.gameObject)
            {
                ReplaceHome<UITransformerList>();
            }
            else if (go == mBtn4.gameObject)
            {
                ReplaceHome<UIHeroEquipUpgrade>();
            }
	}

	#endregion

	#region private method
	/// <summary>
	/// Returns to the screen for the current dungeon type with T opened over it; any type not
	/// listed falls back to UIDungeon.
	/// </summary>
	private void ReplaceHome<T>() where T : UIBase
	{
		UIManager.Open<UIHomeworldProps>();

		if (dungeon.dungeonType == EnumDungeonType.ACTIVITY)
		{
            UIManager.Replace<UIActivitySelect, T>();
		}
        else if (dungeon.dungeonType == EnumDungeonType.MONSTER)
		{
            UIManager.Replace<UIDungeonSelect, T>();
        }
		else if (dungeon.dungeonType == EnumDungeonType.ARENA)
		{
			UIManager.Replace<UIArena, T>();
		}
		else if (dungeon.dungeonType == EnumDungeonType.ORE)
		{
			UIManager.Replace<UIFormula, T>();
		}
		else if (dungeon.dungeonType == EnumDungeonType.FIRENDBOSS)
		{
			UIManager.Replace<UIFriendBoss, T>();
		}
		else if (dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
		{
            UIManager.Replace<UIActivity, T>();
		}
        else if (dungeon.dungeonType == EnumDungeonType.SKY)
        {
            UIManager.Replace<UISkyTower, T>();
        }
		else
		{
			UIManager.Replace<UIDungeon, T>();
		}

		// Clear comes last because the dungeon checks above read BattleGlobe before the battle is
		// released.
		Clear();
	}

    /// <summary>
    /// Shows a 3-second speech bubble over the defeated side's actor and returns that actor, or the
    /// failed lookup result if none qualifies. Index 5 selects camp 1's machine, other values
    /// select a camp 1 hero slot.
    /// </summary>
    public ActorBattle LoserSay(string text)
    {
        ActorBattle actor = null;
        int index = globe.lasetPlayerDeathIndex;

        if (index == 5)
        {
            actor = BattleGlobe.GetInstance().GetCampMachineActorBattle(1);
        }
        else
        {
            actor = BattleGlobe.GetInstance().GetCampHeroActorBattle(1, index);
        }

        // Falls back to the first hero in slots 0..4 with a model; if none qualifies, no bubble
        // is shown.
        if (actor == null || actor.Model == null || actor.IsEmpty)
        {
            // Setting -1 makes the head lookup below use the hero bone "head" rather than the
            // machine's.
            index = -1;
            for (int i = 0; i < 5; ++i)
            {
                actor = BattleGlobe.GetInstance().GetCampHeroActorBattle(1, i);
                if (actor != null && actor.Model != null && !actor.IsEmpty)
                {
                    break;
                }
            }
        }

        if (actor == null || actor.Model == null || actor.IsEmpty)
        {
            return actor;
        }

        GameObject prefab = Assets.Load("UI/UIBattle/FilmSpeak", typeof(GameObject), Global.AssetBundleUI) as GameObject;
        GameObject go = Function.InstantiateChindren(prefab, transform);

        Vector3 worldPos = Vector3.zero;
        if (index == 5)
        {
            worldPos = actor.Model.transform.Find("Machine0head").position;
        }
        else
        {
            worldPos = actor.Model.transform.Find("head").position;
        }

        // The head's world position is converted to a UI point, and a small fixed offset is added.
        go.transform.position = Function.WorldPointToUIPoint(worldPos) + new Vector3(0.13f, -0.1f, 0f);

        UIRichText richText = go.transform.Find("txtSpeak").GetComponentInChildren<UIRichText>();
        richText.htmlMode = true;
        richText.text = text;

        // The bubble destroys itself after 3 seconds whether or not the panel is still open.
        Destroy(go, 3f);

        return actor;
    }

	private void Clear()
	{
        BattleGlobe.ReleaseBattle();
		UIManager.Close(this);
	}
	#endregion
}
