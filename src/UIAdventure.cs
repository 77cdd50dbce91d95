/*
 * Builds and runs the adventure list screen from the state in Global.Player. UpdateList rebuilds
 * `items` and `taskMap` and then sorts the entries. It runs once on open and again whenever a task
 * update, prize response or assist-list response reaches HttpRequestEventHandler. The list control
 * calls OnContentUpdate to draw each row from its AdventureItem and OnContentSelected when a row
 * is tapped. A tapped row either sends a mission prize request or replaces this screen with the
 * matching sub-screen. Initialite subscribes the handler to the player event and the prize
 * protocol, and Terminate removes both subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the adventure list; items.Sort uses its CompareTo, which puts claimable rows at the
/// top.
/// </summary>
public class AdventureItem : System.IComparable
{
    public AdventureType type;
    /// <summary>
    /// True when the row's reward can be claimed now; it drives the sort order, the border sprite
    /// and the CanGet marker.
    /// </summary>
    public bool get = false;
    /// <summary>
    /// For MISSION rows this is the task id and the key into taskMap; for SELLER rows it is the
    /// index into Global.Player.Sellers; other rows leave it 0.
    /// </summary>
    public int id = 0;
    public string name = "";
    /// <summary>
    /// Set only for MISSION rows; OnContentSelected and OnContentUpdate split on whether this is
    /// null.
    /// </summary>
    public Task task = null;

    public AdventureItem(AdventureType type, bool get = false, int id = 0, string name = "", Task task = null)
    {
        this.type = type;
        this.get = get;
        this.id = id;
        this.name = name;
        this.task = task;
    }

    /// <summary>
    /// Orders by four keys in turn: claimable before not, then lower AdventureType value, then
    /// lower task Sequence (only when both rows have a task), then lower id. Example: a claimable
    /// SELLER sorts above an unclaimable LOGIN whatever their enum values; two claimable MISSION
    /// rows with Sequence 5 and 3 put the 3 first.
    /// </summary>
    public int CompareTo(object target)
    {
        // Comparing with anything other than an AdventureItem throws here, and a null target
        // throws on the next line.
        var targetItem = (AdventureItem)target;
        if (get && !targetItem.get)
        {
            return -1;
        }
        else if (!get && targetItem.get)
        {
            return 1;
        }

        if ((int)type < (int)targetItem.type)
        {
            return -1;
        }
        else if ((int)type > (int)targetItem.type)
        {
            return 1;
        }

        // If either row has no task, the Sequence step is skipped and the tie falls through to id.
        if (task != null && targetItem.task != null)
        {
            if (task.Sequence < targetItem.task.Sequence)
            {
                return -1;
            }
            else if (task.Sequence > targetItem.task.Sequence)
            {
                return 1;
            }
        }

        if (id < targetItem.id)
        {
            return -1;
        }
        else if (id > targetItem.id)
        {
            return 1;
        }

        return 0;
    }
}

public class UIAdventure : BaseUIAdventure, IModal
{
    /// <summary>
    /// Rebuilt from scratch on every UpdateList; its entries are the data objects handed to mList.
    /// </summary>
    protected List<AdventureItem> items = new List<AdventureItem>();
    /// <summary>
    /// Maps mission id to Task for the current rebuild; UpdateList also uses it to skip a mission
    /// id it has already added, and OnContentSelected looks tasks up in it.
    /// </summary>
    protected Dictionary<int, Task> taskMap = new Dictionary<int, Task>();

    protected override void Initialite()
    {
        // Screen setup from the base class runs before any subscription or request here.
        base.Initialite(HomeButtonType.BACK, "qiyu");

        // The same handler serves the player event and the HTTP events, so Terminate must remove
        // this exact delegate from both.
        Global.Player.onTaskUpdate += this.HttpRequestEventHandler;
        mHttp.AddEventListener(global::Protocol.MISSION_GETPRIZE, HttpRequestEventHandler);
        // Asks the server for the assist list; its MISSION_GETUSERASS response triggers another
        // UpdateList through the handler.
        mHttp.Request(Protocol.PackMissionGetUserAss());

        // Builds the list right away from current player data, so rows show before the server
        // answers.
        this.UpdateList();
    }

    protected override void Terminate()
    {
        // Without these removals the player event would keep calling UpdateList on this screen
        // after it closes.
        mHttp.RemoveEventListener(global::Protocol.MISSION_GETPRIZE, HttpRequestEventHandler);
        Global.Player.onTaskUpdate -= this.HttpRequestEventHandler;

        base.Terminate();
    }

    protected void UpdateList()
    {
        // Both collections are cleared together so taskMap never holds ids from an earlier
        // rebuild.
        items.Clear();
        taskMap.Clear();

        if (Global.Player.AchivementsReward.Count > 0)
        {
            mAchievementCount.gameObject.SetActive(true);
            mAchievementLabel.text = Global.Player.AchivementsReward.Count.ToString();
        }
        else
        {
            mAchievementCount.gameObject.SetActive(false);
        }
        //7日登录
        if (!Global.Player.IsLoginCompleted())
        {
            // Claimable when fewer rewards have been taken than days logged in, e.g. loginDay 3
            // with loginReward 2 gives true.
            items.Add(new AdventureItem(AdventureType.LOGIN, Global.Player.loginReward < Global.Player.loginDay));
        }

        if (Global.Player.IsGradOpen(GradOpenType.HEROFORMULA) && !Global.Player.IsCompoundCompleted())
        {
            items.Add(new AdventureItem(AdventureType.COMPOUND, Global.Player.CompoundsReward.Count > 0));
        }

        foreach (var mission in Global.Player.Missions.Values)
        {
            // A mission is listed only if it may be shown alone and its id is not already in
            // taskMap.
            if (!taskMap.ContainsKey(mission.Id) && mission.CanSingleShow)
            {
                // Only OPENED and ACCOMPLISHED missions appear; ACCOMPLISHED ones are marked
                // claimable.
                if (mission.Status == TaskStatus.OPENED || mission.Status == TaskStatus.ACCOMPLISHED)
                {
                    taskMap.Add(mission.Id, mission);
                    items.Add(new AdventureItem(AdventureType.MISSION, mission.Status == TaskStatus.ACCOMPLISHED, mission.Id, mission.Name, mission));
                }
            }
        }
        // 卓越伙伴
        if (Global.Player.IsGradOpen(GradOpenType.REMARKABLEHERO))
        {
            // mapBox 1 lists the row only when the S-reward limit is absent and exactly 9 boxes
            // exist. The row is claimable only when every box has a nonzero acceptId. mapBox 0
            // lists an unclaimable row while the A-reward limit is absent. Any other mapBox value
            // adds no row.
            if (Global.Player.mapBox == 1)
            {
                if (!Global.Player.ContainsLiftLimit(LimitType.BOX_S_REWARD))
                {
                    if (Global.Player.MapBoxes.Count == 9)
                    {
                        bool finish = true;
                        foreach (var box in Global.Player.MapBoxes.Values)
                        {
                            if (box.acceptId == 0)
                            {
                                finish = false;
                                break;
                            }
                        }
                        items.Add(new AdventureItem(AdventureType.HERO, finish));
                    }
                }
            }
            else if (Global.Player.mapBox == 0)
            {
                if (!Global.Player.ContainsLiftLimit(LimitType.BOX_A_REWARD))
                {
                    items.Add(new AdventureItem(AdventureType.HERO, false));
                }
            }
        }

        if (Global.Player.IsGradOpen(GradOpenType.MYBUSINESSMAN))
        {
            // 神秘商人
            for (int i = 0; i < Global.Player.Sellers.Count; ++i)
            {
                var seller = Global.Player.Sellers[i];
                // The id stored is the list index i; OnContentUpdate reads Sellers[id] again and
                // UIAdventureSeller.Init receives it.
                items.Add(new AdventureItem(AdventureType.SELLER, seller.CanGet(), i));
            }
        }
        if (Global.Player.IsGradOpen(GradOpenType.INVITATIONOFGIFT))
            items.Add(new AdventureItem(AdventureType.INVITE));
        if (Global.Player.IsGradOpen(GradOpenType.FIVESTAREVALUATE) && Global.Player.grade == 0)
            items.Add(new AdventureItem(AdventureType.GRADE));
        // The grow-fund row stays while at least one fund task has not reached EARNED.
        if (Global.Player.MissionGrowFund.Count > 0 && !AdventureGrowFundIsAllOver)
            items.Add(new AdventureItem(AdventureType.GROWFUND, Global.Player.MissionGrowFundReward.Count > 0));
        if (Global.Player.MissionAddCharge.Count > 0)
            items.Add(new AdventureItem(AdventureType.ADDCHARGE, Global.Player.MissionAddChargeReward.Count > 0));
        if (Global.Player.MissionAddConsume.Count > 0)
            items.Add(new AdventureItem(AdventureType.ADDCONSUME, Global.Player.MissionAddConsumeReward.Count > 0));
        if (Global.Player.MissionMaxCharge.Count > 0)
            items.Add(new AdventureItem(AdventureType.SINGLEMAXCHARGE, Global.Player.MissionMaxChargeReward.Count > 0));
        // 爱心便当
        items.Add(new AdventureItem(AdventureType.ENERGY, this.CanGetEnergy()));

        // populate + sort
        mList.clearDatas(true);
        if (items.Count > 0)
        {
            mEmpyList.gameObject.SetActive(false);
            // Uses AdventureItem.CompareTo, so claimable rows come first before being added to
            // mList in that order.
            items.Sort();

            foreach (var item in items)
            {
                mList.addData(item);
            }
        }
        else
        {
            mEmpyList.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The base handler runs first. A prize response plays a sound, shows Reward.rewards in a
    /// UIReward dialog and rebuilds the list. An assist-list response only rebuilds. Any other
    /// event type gets only the base handling.
    /// </summary>
    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        base.HttpRequestEventHandler(e);
        if (e.Type == Protocol.MISSION_GETPRIZE)
        {
            AudioManager.PlaySound("UI_SoundNormal1004");
            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！", null);
            this.UpdateList();
        }
        else if (e.Type == Protocol.MISSION_GETUSERASS)
        {
            this.UpdateList();
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mAchievementButton.gameObject)
        {
            // Replaces this screen with the task screen rather than stacking it.
            UIManager.Replace<UIAdventure, UITask>();
        }
    }

    /// <summary>
    /// Rows with a task act on the mission: they claim it when ACCOMPLISHED or pop up progress
    /// otherwise. Rows without a task open the sub-screen for their type. Types with no case do
    /// nothing.
    /// </summary>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        var data = (AdventureItem)mList.getData(go);
        if (data.task != null)
        {
            if (data.task.Status == TaskStatus.ACCOMPLISHED)
            {
                if (data.type == AdventureType.MISSION)
                {
                    // data.id is the key UpdateList stored in taskMap alongside this row's task.
                    var task = taskMap[data.id];
                    if (task != null)
                    {
                        // The prize request is sent only if UIFullAlert.CanGetReward allows this
                        // reward.
                        if (UIFullAlert.CanGetReward(task.reward, this))
                        {
                            // The request goes out first; the assistant and diamond markers are
                            // then removed locally without waiting for the server's prize
                            // response, which later rebuilds the list.
                            mHttp.Request(Protocol.PackMissionGetPrize(task.Id));
                            Global.Player.RemoveAssistant(AssistantType.MISSION, task);
                            Global.Player.RemoveAssistant(AssistantType.DAILYMISSION, task);
                            if (task.OpCode == "achieve")
                            {
                                Global.Player.RemoveDiamond(DiamondType.ACHIEVEMENT, task);
                            }
                        }
                    }
                }
            }
            else
            {
                // Progress is capped at CountMax, e.g. Count 4 of 10 shows 4/10 and Count 12 of 10
                // shows 10/10.
                var count = data.task.Count > data.task.CountMax ? data.task.CountMax : data.task.Count;
                UIManager.Popup(string.Format("任务未完成\n当前进度：{0}/{1}", count, data.task.CountMax), 3000);
            }
        }
        else
        {
            switch (data.type)
            {
                case AdventureType.INVITE:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureInvite>();
                        break;
                    }
                case AdventureType.ENERGY:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureEnergy>();
                        break;
                    }
                case AdventureType.GRADE:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureGrade>();
                        break;
                    }
                case AdventureType.HERO:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureHero>();
                        break;
                    }
                case AdventureType.SELLER:
                    {
                        // Passes the seller's index in Global.Player.Sellers so the seller screen
                        // shows the same seller.
                        UIManager.Replace<UIAdventure, UIAdventureSeller>().Init(data.id);
                        break;
                    }
                case AdventureType.LOGIN:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureLogin>();
                        break;
                    }
                case AdventureType.COMPOUND:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureCompound>();
                        break;
                    }
                case AdventureType.GROWFUND:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureFund>();
                        break;
                    }
                case AdventureType.ADDCHARGE:
                    {
                        // The three charge row types share UIAdventureCharge; Init picks the
                        // variant.
                        UIManager.Replace<UIAdventure, UIAdventureCharge>().Init(AdventureType.ADDCHARGE);
                        break;
                    }
                case AdventureType.ADDCONSUME:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureCharge>().Init(AdventureType.ADDCONSUME);
                        break;
                    }
                case AdventureType.SINGLEMAXCHARGE:
                    {
                        UIManager.Replace<UIAdventure, UIAdventureCharge>().Init(AdventureType.SINGLEMAXCHARGE);
                        break;
                    }
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Sets the row's name and sprite by type, then the border and claim marker from `get`. It then
    /// lays out the extra widgets: MISSION rows show reward icon, progress and description at
    /// height 124. ADDCHARGE, ADDCONSUME and SINGLEMAXCHARGE show time left and a count at 124.
    /// Other rows collapse to height 44.
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        var data = (AdventureItem)mList.getData(go);
        var item = BaseUIAdventure.PanelList.Get(go);

        if (data.type == AdventureType.MISSION)
        {
            item.NameLabel.text = data.name;
            // Cycles through three mission sprites by id, e.g. id 7 gives "item_mission1".
            item.Image.spriteName = "item_mission" + data.id % 3;
        }
        else if (data.type == AdventureType.INVITE)
        {
            item.NameLabel.text = "邀请有礼";
            item.Image.spriteName = "item_invite";
        }
        else if (data.type == AdventureType.GRADE)
        {
            item.NameLabel.text = "好评嘉奖";
            item.Image.spriteName = "item_grade";
        }
        else if (data.type == AdventureType.HERO)
        {
            item.NameLabel.text = "卓越伙伴";
            item.Image.spriteName = "item_hero";
        }
        else if (data.type == AdventureType.SELLER)
        {
            item.NameLabel.text = "神秘商人";
            // Maps sellerId 1, 2, 3 to suffixes 0, 1, 2 and repeats, e.g. sellerId 4 gives 0
            // again.
            item.Image.spriteName = "item_seller" + ((Global.Player.Sellers[data.id].sellerId - 1) % 3);
        }
        else if (data.type == AdventureType.LOGIN)
        {
            item.NameLabel.text = "7日登录奖励";
            item.Image.spriteName = "item_grade";
        }
        else if (data.type == AdventureType.COMPOUND)
        {
            item.NameLabel.text = "合成有礼";
            item.Image.spriteName = "item_invite";
        }
        else if (data.type == AdventureType.GROWFUND)
        {
            item.NameLabel.text = "VIP成长基金";
            item.Image.spriteName = "item_charge";
        }
        else if (data.type == AdventureType.ADDCHARGE)
        {
            item.NameLabel.text = "累计充值有礼";
            item.Image.spriteName = "item_charge";
        }
        else if (data.type == AdventureType.ADDCONSUME)
        {
            item.NameLabel.text = "充值消费有礼";
            item.Image.spriteName = "item_charge";
        }
        else if (data.type == AdventureType.SINGLEMAXCHARGE)
        {
            item.NameLabel.text = "单笔充值有礼";
            item.Image.spriteName = "item_charge";
        }
        else if (data.type == AdventureType.ENERGY)
        {
            item.NameLabel.text = "爱心便当";
            item.Image.spriteName = "item_grade";
        }

        // Suffix 1 for claimable rows, 0 otherwise.
        item.Border.spriteName = "item_border" + (data.get ? 1 : 0);
        item.CanGet.gameObject.SetActive(data.get);


        if (data.task == null)
        {
            item.IconBox.gameObject.SetActive(false);
            item.CountLabel.gameObject.SetActive(false);
            item.DescLabel.gameObject.SetActive(false);
            // Task-less rows start collapsed; the charge branches below reopen the count and
            // description labels.
            item.NameBackground.height = 44;

            if (data.type == AdventureType.ADDCHARGE)
            {
                item.CountLabel.gameObject.SetActive(true);
                item.DescLabel.gameObject.SetActive(true);
                item.NameBackground.height = 124;
                List<Task> missions = Global.Player.GetMissionsByType(TaskType.ADDCHARGE);

                // Time left uses the first mission's EndTime and needs the list to be non-empty.
                // The count reads claimable rewards over total missions, e.g. 2 claimable of 5
                // shows "2/5".
                item.DescLabel.text = string.Format("剩余{0}", TimeConverter.EncountLastAboutTime(Now.Seconds, missions[0].EndTime));
                item.CountLabel.text = Global.Player.MissionAddChargeReward.Count + "/" + missions.Count;
            }
            else if (data.type == AdventureType.ADDCONSUME)
            {
                item.CountLabel.gameObject.SetActive(true);
                item.DescLabel.gameObject.SetActive(true);
                item.NameBackground.height = 124;
                List<Task> missions = Global.Player.GetMissionsByType(TaskType.ADDCONSUME);

                item.DescLabel.text = string.Format("剩余{0}", TimeConverter.EncountLastAboutTime(Now.Seconds, missions[0].EndTime));
                item.CountLabel.text = Global.Player.MissionAddConsumeReward.Count + "/" + missions.Count;
            }
            else if (data.type == AdventureType.SINGLEMAXCHARGE)
            {
                item.CountLabel.gameObject.SetActive(true);
                item.DescLabel.gameObject.SetActive(true);
                item.NameBackground.height = 124;
                List<Task> missions = Global.Player.GetMissionsByType(TaskType.SINGLEMAXCHARGE);

                item.DescLabel.text = string.Format("剩余{0}", TimeConverter.EncountLastAboutTime(Now.Seconds, missions[0].EndTime));
                item.CountLabel.text = Global.Player.MissionMaxChargeReward.Count + "/" + missions.Count;
            }
        }
        else
        {
            item.IconBox.gameObject.SetActive(true);
            item.IconBox.SetIcon(data.task.reward);
            // A claimable row drops the reward tooltip; otherwise the tooltip shows the reward.
            if (data.get)
            {
                item.IconBox.RemoveTips();
            }
            else
            {
                item.IconBox.SetTips(data.task.reward);
            }

            if (data.type == AdventureType.MISSION)
            {
                item.CountLabel.gameObject.SetActive(true);
                var count = data.task.Count > data.task.CountMax ? data.task.CountMax : data.task.Count;
                if (data.get)
                {
                    item.CountLabel.text = count + "/" + data.task.CountMax;
                }
                else
                {
                    // Unfinished progress wraps the current count in font colour markup, e.g. 3 of
                    // 10 shows the 3 coloured.
                    item.CountLabel.text = "<font color='#ff592D'>" + count + "</font>/" + data.task.CountMax;
                }

                item.DescLabel.gameObject.SetActive(true);
                item.DescLabel.text = data.task.Desc;
                item.NameBackground.height = 124;
            }
            else
            {
                item.CountLabel.gameObject.SetActive(false);
                item.DescLabel.gameObject.SetActive(false);
                item.NameBackground.height = 44;
            }
        }
    }

    /// <summary>
    /// True when every grow-fund task is EARNED, and also true for an empty collection; UpdateList
    /// checks Count &gt; 0 before using it.
    /// </summary>
    private bool AdventureGrowFundIsAllOver
    {
        get
        {
            foreach (var v in Global.Player.MissionGrowFund.Values)
            {
                if (v.Status != TaskStatus.EARNED)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Uses the server hour, not the device clock. Hours 12–14 check the lunch limit and hours
    /// 21–23 check the dinner limit. The result is true while that day's limit is not yet recorded.
    /// Example: hour 13 with no lunch limit gives true; hour 15 always gives false.
    /// </summary>
    private bool CanGetEnergy()
    {
        var cur = Now.ServerDate.Hour;
        if (cur >= 12 && cur < 15)
        {
            return !Global.Player.ContainsDaliyLimit(DailyLimitType.ENERGY_LUNCH);
        }
        else if (cur >= 21 && cur < 24)
        {
            return !Global.Player.ContainsDaliyLimit(DailyLimitType.ENERGY_DINNER);
        }
        return false;
    }
}
