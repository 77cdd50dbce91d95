/*
 * Drives the world boss screen and its ranking popup. UIWorldBoss subscribes WorldBossUpdate in
 * Initialite, requests boss data, and branches on each response type. Boss data redraws the screen
 * through RefreshUI, which starts or stops three interval timers depending on whether the fight is
 * live. An attack click re-fetches the boss, then sends a CD request, and that reply starts the
 * battle through Fight. Terminate must undo the subscription and all timers. UIWorldBossRank fills
 * a scrolling list with at most ten entries from the same boss data and formats each row on
 * demand.
 */
using System;
using UnityEngine;

public class UIWorldBoss : BaseUIWorldBoss, IModal
{
    #region Member 
    private const int REQUESTTIME = 1500;	// 请求间隔时间. 1.5 秒
    private const float SLIDER_MIN = 0f;	// 进度 条 最低值.

    /// <summary>
    /// False until RefreshUI's first pass; the ended branch resets it, so every refresh while the
    /// boss is down runs that first-pass block again.
    /// </summary>
    private bool mInit = false;

    /// <summary>
    /// Set only when the closed-state timer is created and cleared after it fires its one re-fetch,
    /// so that timer requests boss data at most once per creation.
    /// </summary>
    private bool mOpen = false;             // 是否开放

    private int mTaskId1 = -1; // 1秒 更新攻击 CD.
    private int mTaskId2 = -1; // 5秒请求活动 BOSS信息.
    private int mTaskId3 = -1; // 1秒 活动开放时间.

    /// <summary>
    /// Carries the attack choice across two round trips: 0 from the free attack button, 1 from the
    /// paid one, -1 when no attack is pending.
    /// </summary>
    private int mIsAtking = -1; // 是否有战斗CD，从服务器获取，再请求战斗，1为发送请求，-1 为不发送请求.
    #endregion


    #region Override Function

    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BACK, "worldBoss");

        mOpenText.text = string.Format("每天{0}准时开放",GetActivityOpenTime());

        // Every server response for this screen arrives through this handler, so Terminate must
        // remove it.
        Global.Player.onWorldBossUpdate += WorldBossUpdate;

        // The first boss-data reply triggers RefreshUI, which sets up the timers and the rest of
        // the screen.
        mHttp.Request(Protocol.PackBossGetWBoss((int)Global.Player.WorldBoss.BossId));
    }

    protected override void Terminate()
    {
        Global.Player.onWorldBossUpdate -= WorldBossUpdate;

        // Leaving any of the three interval timers alive would keep polling the server and
        // touching widgets after the screen closes.
        TaskManager.Remove(ref mTaskId1);
        TaskManager.Remove(ref mTaskId2);
        TaskManager.Remove(ref mTaskId3);

        base.Terminate();
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnAtk.gameObject)
        {
            // The attack does not start here: the boss is re-fetched first, and WorldBossUpdate
            // sends the CD request when the reply arrives.
            mIsAtking = 0;
            mHttp.Request(Protocol.PackBossGetWBoss((int)Global.Player.WorldBoss.BossId));
        }
        else if (go == mBtnAtkPay.gameObject)
        {
            // The paid attack goes ahead only if FastConsume approves spending the boss's BossPay;
            // otherwise nothing is sent.
            if (FastConsume.CanUseMoney<UIWorldBoss>(Global.Player.WorldBoss.BossPay))
            {
                mIsAtking = 1;
                mHttp.Request(Protocol.PackBossGetWBoss((int)Global.Player.WorldBoss.BossId));
            }
        }
        else if (go == mBtnFormation.gameObject)
        {
            // Replace rather than Open, so this screen is swapped out for the team screen.
            UIManager.Replace<UIWorldBoss, UIHeroTeam>();
        }
        else if (go == mBtnRank.gameObject)
        {
            UIManager.Open<UIWorldBossRank>();
        }
        else if (go == mBtnPrize.gameObject)
        {
            mHttp.Request(Protocol.PackBossGetWBossPrize());
        }
    }


    /// <summary>
    /// Dispatches on the response type; the attack chain runs GETWBOSS, then SETUSERWBOSSCD, then
    /// Fight.
    /// </summary>
    private void WorldBossUpdate(HttpRequestEvent evt)
    {
        if (evt.Type == Protocol.BOSS_GETWBOSS)
        {
            mModel.model = Global.Player.WorldBoss.BossModel;

            RefreshUI();

            //等级
            mTxtName.text = string.Format("<font size='32'>{0}</font> <effect style='outline' x='1' y='1' color='#693421'><font color='#ffffff' size='21' > LV.{1}</font></effect>",Global.Player.WorldBoss.BossName,Global.Player.WorldBoss.Level);



            // Resetting to -1 right after sending keeps the 5-second polling replies from sending
            // the CD request again.
            if (mIsAtking != -1)
            {
                mHttp.Request(Protocol.PackBossSetUserWBossCD((int)Global.Player.WorldBoss.BossId , mIsAtking));
                mIsAtking = -1;
            }
        }
        else if (evt.Type == Protocol.BOSS_FIGHTWBOSS)
        {
            RefreshUI();
        }
        else if (evt.Type == Protocol.BOSS_GETUSERWBOSS ||
                 evt.Type == Protocol.BOSS_GETWBOSSPRIZE)
        {
            if (evt.Type == Protocol.BOSS_GETWBOSSPRIZE)
            {
                UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！");
            }

            // Both user-info and prize replies may change WorldBossReward, so the prize button is
            // re-evaluated for either.
            NGUITools.SetActive(mBtnPrize.gameObject, Global.Player.WorldBossReward != null);
        }
        else if (evt.Type == Protocol.BOSS_SETUSERWBOSSCD)
        {
            // Fight re-checks boss Hp and expiry before loading the battle and closes this screen
            // through its type argument.
            Fight<UIWorldBoss>();
        }
    }
    #endregion


    #region Private Function
    // 刷新攻击CD
    private void RefreshAtk()
    {
        // Example: WorldBossAtkCD 1000 and Now.Seconds 970 shows the paid button and a remaining
        // CD of 30; at 1000 or later only the free button shows.
        if (Now.Seconds >= Global.Player.WorldBossAtkCD)
        {
            NGUITools.SetActive(mBtnAtk.gameObject, true);
            NGUITools.SetActive(mBtnAtkPay.gameObject, false);
            NGUITools.SetActive(mTxtCD.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(mBtnAtk.gameObject, false);
            NGUITools.SetActive(mBtnAtkPay.gameObject, true);
            NGUITools.SetActive(mTxtCD.gameObject, true);
            mTxtCD.text = string.Format("(剩余CD：{0}秒)", Global.Player.WorldBossAtkCD - Now.Seconds);
        }
    }

    /// <summary>
    /// UI 数据展示.
    /// </summary>
    private void RefreshUI()
    {
        NGUITools.SetActive(mBtnRank.gameObject, true);
        NGUITools.SetActive(mBtnFormation.gameObject, true);
        NGUITools.SetActive(mBtnPrize.gameObject, Global.Player.WorldBossReward != null);

        // Hp Max == 1的时候隐藏血条状态
        NGUITools.SetActive(mProgressLife.gameObject, Global.Player.WorldBoss.HpMax > 1);
        // HpMax of 0 or 1 hides the bar and text and also skips the division below, so a zero
        // HpMax is never divided by.
        NGUITools.SetActive(mTxtBossHp.gameObject, Global.Player.WorldBoss.HpMax > 1);

        if (Global.Player.WorldBoss.HpMax > 1)
        {
            // Example: Hp 2500, HpMax 10000 gives 0.25; Mathf.Max keeps a negative Hp from pushing
            // the slider below 0.
            mProgressLife.GetComponent<UISlider>().value = Mathf.Max(SLIDER_MIN, Global.Player.WorldBoss.Hp * 1f/Global.Player.WorldBoss.HpMax * 1f);
            mTxtBossHp.text = string.Format("{0}/{1} ({2})",Global.NumberFormat(Global.Player.WorldBoss.Hp),Global.NumberFormat(Global.Player.WorldBoss.HpMax),
                                            Global.Player.WorldBoss.percentStr2(Global.Player.WorldBoss.Hp));
        }

        // Live fight: the boss has Hp left and is not out of date; anything else shows the ended
        // panel.
        if (!Global.Player.WorldBoss.IsOutOfDate && Global.Player.WorldBoss.Hp > 0)
        {
            mOpen = false;
            TaskManager.Remove(ref mTaskId3);
            // The -1 is what lets the ended branch's -1 check create the timer again later.
            mTaskId3 = -1;
            
            NGUITools.SetActive(mConAtk.gameObject, true);
            NGUITools.SetActive(mConOver.gameObject, false);

            mTxtPlayers.text = string.Format("当前参与玩家人数:{0}", Global.Player.WorldBoss.UserNum);
            mTxtDamage.text = string.Format("我的伤害：{0}\n我的排行：{1}", Global.Player.WorldBoss.percentStr((int)Global.Player.WorldBoss.LocalDetial.Dmg),Global.Player.WorldBoss.LocalDetial.Rank);
            mBtnAtkPay.label.text = string.Format("<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/>{0} 挑战",Global.Player.WorldBoss.BossPay);


			mTxtStart.text = "进行中...";

            mModel.CanClick = true;



            // The -1 checks make repeated refreshes reuse the running timers instead of stacking
            // new ones every 5 seconds.
            if (mTaskId2 == -1)
            {
                mTaskId2 = TaskManager.Interval(() =>
                {
                    mHttp.Request(Protocol.PackBossGetWBoss((int)Global.Player.WorldBoss.BossId));
                },
                5000);
            }

            // A 1-second tick keeps the CD text and the attack buttons current between server
            // replies.
            if (mTaskId1 == -1)
            {
                mTaskId1 = TaskManager.Interval(() =>
                {
                    RefreshAtk();
                }
                , 1000);
            }
        }
        else
        {
            // Reset so the first-pass block below runs again and requests fresh user info.
            mInit = false;

            TaskManager.Remove(ref mTaskId1);
            TaskManager.Remove(ref mTaskId2);
            mTaskId1 = -1;
            mTaskId2 = -1;

            NGUITools.SetActive(mConAtk.gameObject, false);
            NGUITools.SetActive(mConOver.gameObject, true);

            // Created once per ended period; the live branch removes it when a new fight starts.
            if (mTaskId3 == -1)
            {
                mOpen = true;

                mTxtStart.text = GetActivityDesc();

                mTaskId3 = TaskManager.Interval(() =>
                {
                    mTxtStart.text = GetActivityDesc();
                    // Re-fetches boss data as soon as GetActivityState reports the window open;
                    // mOpen then stops further requests until the timer is recreated.
                    if (mOpen && GetActivityState())
                    {
                        mHttp.Request(Protocol.PackBossGetWBoss((int)Global.Player.WorldBoss.BossId));
                        mOpen = false;
                    }
                }
                , 1000);
            }


            mTxtDamage.text = string.Format("我的伤害：{0}\n我的排行：{1}", Global.Player.WorldBoss.percentStr((int)Global.Player.WorldBoss.LocalDetial.Dmg), Global.Player.WorldBoss.LocalDetial.Rank);

            // A boss with Hp left and no LastUserId counts as not killed in time; otherwise the
            // kill banner names LastUserName and the model stops taking clicks.
            if (Global.Player.WorldBoss.Hp > 0 && Global.Player.WorldBoss.LastUserId == 0)
            {
                mModel.CanClick = true;

                NGUITools.SetActive(mSprWin.gameObject, false);
                mTxtLastInfo.text = "<font color='#ff0000'>上轮BOSS在规定时间内没有被击杀</font>";
            }
            else
            {
                mModel.CanClick = false;
                mModel.PlayAnim(4, false);

                NGUITools.SetActive(mSprWin.gameObject, true);
                mTxtLastInfo.text = string.Format("<font color='#693421'>上轮活动BOSS被</font><effect style='outline' x='1' y='1' color='#693421'><font color='#ffffff' size='30'>{0}</font></effect><font color='#693421'>击杀!\n额外获得</font> {1}", Global.Player.WorldBoss.LastUserName,Global.Player.WorldBoss.KillRewardStr);
                
            }
        }

        // 第一次进来的时候初始状态.
        if (!mInit)
        {
            // Runs RefreshAtk at once so the buttons are right before the first 1-second tick.
            RefreshAtk();
            mInit = true;

            // Its reply, BOSS_GETUSERWBOSS, updates the prize button in WorldBossUpdate.
            mHttp.Request(Protocol.PackBossGetUserWBoss());

        }
    }

    /// <summary>
    /// 战阵.
    /// </summary>
    public static void Fight<T>() where T : UIBase
    {
        // 结束时 弹提示
        WorldBoss bossInfo = Global.Player.WorldBoss;

        // Checked again here because the boss may have died or expired since the screen last
        // refreshed; each failing case shows a popup instead of a battle.
        if (bossInfo != null && bossInfo.Hp > 0)
        {
            if (!bossInfo.IsOutOfDate)
            {
                // The callback closes the listed menus and the caller's window T once the battle
                // is loaded.
                BattleInfoManager.Creat<BattleWorldBoss>().loadWorldBossBattle((int)Global.Player.WorldBoss.BossId, (int)Global.Player.WorldBoss.Level, Global.Player.WorldBoss.Hp,
                () =>
                {
                    UIManager.Close<UIHomeworldMenu>();
                    UIManager.Close<UIHomeworldProps>();
                    UIManager.Close<UIDungeon>();
                    UIManager.Close<T>();
                }
                );
            }
            else
            {
                UIManager.Popup(@"<#B>活动结束了~</C>", 3000);
            }
        }
        else
        {
            UIManager.Popup(@"<#B>Boss已挂！活动结束了~</C>", 3000);
        }
    }

    private string GetActivityDesc()
    {
        // The activity stored under key 6 supplies the description; with no such entry the text is
        // empty.
        if (Global.Player.DungeonActivities.ContainsKey(6))
        {
            return Global.Player.DungeonActivities[6].desc;
        }
        return string.Empty;
    }

    /// <summary>
    /// True 为开放.
    /// </summary>
    /// <returns></returns>
    private bool GetActivityState()
    {
        // 是否开放.
        if (Global.Player.DungeonActivities.ContainsKey(6))
        {
            Activity a = Global.Player.DungeonActivities[6];

            // Example: openTime 100, closeTime 200, EndTime 150: Now 160 gives true, Now 140 gives
            // false because the last boss has not ended yet.
            if (Now.Seconds >= a.openTime && Now.Seconds < a.closeTime && Now.Seconds > (int)Global.Player.WorldBoss.EndTime)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    private string GetActivityOpenTime()
    {
        if (Global.Player.DungeonActivities.ContainsKey(6))
        {
            Activity a = Global.Player.DungeonActivities[6];

            // A closeTime of 0 is treated as no schedule and yields an empty time in the opening
            // text.
            if (a.closeTime != 0)
            {
                return TimeConverter.ConvertToLocalTimePoint(Global.Player.DungeonActivities[6].openTime);
            }
            return string.Empty;
        }
        return string.Empty;
    }
    #endregion
}

public class UIWorldBossRank : BaseUIWorldBossRank, IForward, IModal
{
    protected override void Initialite()
    {
        base.Initialite();

        mList.clearDatas();

        for (int i = 0; i < Global.Player.WorldBoss.DetailList.Count; ++i)
        {
            // Stops after index 9, so only the first ten entries of DetailList are shown.
            if (i > 9)
            {
                break;
            }
            mList.addData(Global.Player.WorldBoss.DetailList[i]);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnCancel.gameObject)
        {
            UIManager.Close(this);
        }
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        if (panel == mList)
        {
            PanelList.Cell cell = PanelList.Get(go);
            // Rows whose data is not a UserWBossDetail are left untouched.
            WorldBoss.UserWBossDetail data = mList.getData(go) as WorldBoss.UserWBossDetail;

            if (data != null)
            {
                cell.txtRank.text = data.Rank.ToString();

                // Ranks 1 to 3 get an orange-red number, all others green.
                if (data.Rank <= 3)
                {
                    cell.txtRank.color = new Color32(255,84,0,255);
                }
                else
                {
                    cell.txtRank.color = new Color32(0,255,0,255);
                }

                cell.IconBox.SetIcon(ItemType.Hero,data.UserIcon);
                cell.TxtPlayerName.text = data.UserName;
                cell.txtDmgP.text = string.Format("伤害：{0}",Global.Player.WorldBoss.percentStr((int)data.Dmg));

                // Both reward columns are looked up from the rank alone, not from the damage
                // dealt.
                cell.txtMoney.text = Global.NumberFormat(WorldBoss.RewardMoney(data.Rank));
                cell.txtGold.text = Global.NumberFormat(WorldBoss.RewardGold(data.Rank));
            }
        }
    }
}
