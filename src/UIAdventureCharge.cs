/*
 * Shows one tiered reward list chosen by Init's AdventureType: cumulative charge,
 * charge-and-consume, or single largest charge. Init fills the headings, sorts the player's tasks
 * of that type by target amount and loads them into mList. It then scrolls to the lowest claimable
 * tier, or to the lowest tier if none is claimable, and starts a one-second countdown timer.
 * OnContentUpdate draws each tier's buttons, and OnContentClick claims a prize or leads to the
 * shop. A prize response shows the rewards, raises onAdventureChange and re-runs Init with the
 * stored type. Terminate stops the timer and removes the listener.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAdventureCharge : BaseUIAdventureCharge, IModal
{
    /// <summary>
    /// Kept so that the prize handler's re-run of Init and every OnContentUpdate use the type Init
    /// was first given.
    /// </summary>
    private AdventureType adventureType;
    /// <summary>
    /// Handle of the countdown started in Init; both Init and Terminate pass it to
    /// TaskManager.Remove.
    /// </summary>
    private int taskId;


    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BACK, null);
        mHttp.AddEventListener(global::Protocol.MISSION_GETPRIZE, HttpRequestEventHandler);
    }

    protected override void Terminate()
    {
        TaskManager.Remove(ref taskId);
        mHttp.RemoveEventListener(global::Protocol.MISSION_GETPRIZE, HttpRequestEventHandler);
        base.Terminate();
    }


    protected void HttpRequestEventHandler(BaseEvent e)
    {
        var evt = (HttpRequestEvent)e;
        if (e.Type == Protocol.MISSION_GETPRIZE)
        {
            // Shows the rewards held in Reward.rewards once the server confirms the claim.
            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！", null);

            // Notifies any subscriber, such as the adventure list, that claim state changed; the
            // null check skips this when nobody subscribed.
            if (Global.Player.onAdventureChange != null)
            {
                Global.Player.onAdventureChange();
            }
            // Rebuilds the list and restarts the countdown so the claimed tier is redrawn as
            // earned.
            Init(adventureType);
        }
    }



    public UIAdventureCharge Init(AdventureType adventureType)
    {
        this.adventureType = adventureType;
        List<Task> missions = null;
        if(adventureType == AdventureType.ADDCHARGE)
        {
            mNameLabel.text = "累计充值有礼";
            mSpTarget.spriteName = "qiyu-XFN";
            // The current figure is the largest Count among tasks of this type, from GetMaxNum,
            // e.g. Counts 300, 300 and 120 show 300.
            mTxtCurrent.text = string.Format("当前累计充值   {0}", GetMaxNum(TaskType.ADDCHARGE));
            missions = Global.Player.GetMissionsByType(TaskType.ADDCHARGE);
        }
        else if(adventureType == AdventureType.ADDCONSUME)
        {
            mNameLabel.text = "充值消费有礼";
            mSpTarget.spriteName = "qiyu-XF";
            mTxtCurrent.text = string.Format("当前累计消费   {0}", GetMaxNum(TaskType.ADDCONSUME));
            missions = Global.Player.GetMissionsByType(TaskType.ADDCONSUME);
        }
        else if (adventureType == AdventureType.SINGLEMAXCHARGE)
        {
            mNameLabel.text = "单笔充值有礼";
            mSpTarget.spriteName = "qiyu-XFF";
            mTxtCurrent.text = string.Format("当前单笔充值   {0}", GetMaxNum(TaskType.SINGLEMAXCHARGE));
            missions = Global.Player.GetMissionsByType(TaskType.SINGLEMAXCHARGE);
        }
        // Resizes the target sprite to its image after the sprite name changes.
        mSpTarget.MakePixelPerfect();

        // Sorts tiers by target amount, lowest first, e.g. targets 1000, 100 and 500 become 100,
        // 500, 1000.
        missions.Sort(delegate(Task a, Task b) { if (a.Mission.count > b.Mission.count) return 1; if (a.Mission.count < b.Mission.count) return -1; return 0; });

        mList.clearDatas(true);
        Task taskLock = null;
        foreach (var item in missions)
        {
            mList.addData(item);
            // Because the list is sorted, the first ACCOMPLISHED task found is the lowest
            // claimable tier.
            if (taskLock == null && item.Status == TaskStatus.ACCOMPLISHED)
            {
                taskLock = item;
            }
        }

        if (taskLock == null)
        {
            // With no claimable tier the view goes to the lowest tier; this needs at least one
            // mission of the type.
            taskLock = missions[0];
        }
        mList.gotoData(taskLock);

        // Sets the time-left text now as well as in the timer below.
        mTxtDataTip.text = string.Format("剩余{0}", TimeConverter.EncountLastAboutTime(Now.Seconds, taskLock.EndTime));
        // Updates the countdown every second from taskLock's EndTime. A second call to Init stops
        // the earlier timer before starting another.
        TaskManager.Remove(ref taskId);
        taskId = TaskManager.Interval(delegate() { mTxtDataTip.text = string.Format("剩余{0}", TimeConverter.EncountLastAboutTime(Now.Seconds, taskLock.EndTime)); }, 1000);
        return this;
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        var data = (Task)mList.getData(go);
        var item = BaseUIAdventureCharge.PanelList.Get(go);

        if (adventureType == AdventureType.ADDCHARGE)
        {
            item.txtNeedMoney.text = string.Format("累计充值   {0}", data.Mission.count);
        }
        else if (adventureType == AdventureType.ADDCONSUME)
        {
            item.txtNeedMoney.text = string.Format("累计消费   {0}", data.Mission.count);
        }
        else if (adventureType == AdventureType.SINGLEMAXCHARGE)
        {
            item.txtNeedMoney.text = string.Format("单笔充值   {0}", data.Mission.count);
        }

        // 累充/累消/充消
        if (adventureType == AdventureType.ADDCHARGE || adventureType == AdventureType.SINGLEMAXCHARGE)
        {
            if (data.Status == TaskStatus.ACCOMPLISHED)
            {
                item.btnGet.gameObject.SetActive(true);
                item.btnCharge.gameObject.SetActive(false);
                item.txtGot.gameObject.SetActive(false);
            }
            else if (data.Status == TaskStatus.EARNED)
            {
                item.btnGet.gameObject.SetActive(false);
                item.btnCharge.gameObject.SetActive(false);
                item.txtGot.gameObject.SetActive(true);
            }
            else
            {
                item.btnGet.gameObject.SetActive(false);
                item.btnCharge.gameObject.SetActive(true);
                item.txtGot.gameObject.SetActive(false);
            }
        }
        else if (adventureType == AdventureType.ADDCONSUME)
        {
            // Consumption rows never show the charge button; unreached tiers show the claim button
            // disabled instead. disabled is reset to false first because only the unreached branch
            // sets it, so a redraw would otherwise keep an earlier true.
            item.btnCharge.gameObject.SetActive(false);
            item.btnGet.disabled = false;
            if (data.Status == TaskStatus.ACCOMPLISHED)
            {
                item.btnGet.gameObject.SetActive(true);
                item.txtGot.gameObject.SetActive(false);
            }
            else if (data.Status == TaskStatus.EARNED)
            {
                item.btnGet.gameObject.SetActive(false);
                item.txtGot.gameObject.SetActive(true);
            }
            else
            {
                item.btnGet.gameObject.SetActive(true);
                item.btnGet.disabled = true;
                item.txtGot.gameObject.SetActive(false);
            }
        }
        item.iconBox.SetIcon(data.reward);
        item.iconBox.SetTips(data.reward);
        item.txtDesc.text = data.Mission.desc;
    }

    /// <summary>
    /// Claims ACCOMPLISHED tiers if CanGetReward allows it. Unreached charge tiers close this
    /// screen and open the shop's recharge page, and unreached consumption tiers show a message.
    /// Other statuses, such as EARNED, do nothing.
    /// </summary>
    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
    {
        var data = (Task)mList.getData(go);
        if (data.Status == TaskStatus.ACCOMPLISHED)
        {
            if (UIFullAlert.CanGetReward(data.reward, this))
            {
                mHttp.Request(Protocol.PackMissionGetPrize(data.Id));
            }
        }
        else
        {
            if (adventureType == AdventureType.ADDCHARGE || adventureType == AdventureType.SINGLEMAXCHARGE)
            {
                if (data.Status == TaskStatus.ACCEPTED || data.Status == TaskStatus.OPENED)
                {
                    UIManager.Close(this);
                    UIManager.Open<UIShop>().InitShopPage(ShopPage.SHOP_RECH);
                }
            }
            else if (adventureType == AdventureType.ADDCONSUME)
            {
                if (data.Status == TaskStatus.ACCEPTED || data.Status == TaskStatus.OPENED)
                {
                    UIManager.Message("条件未达成！", 3000);
                }
            }
        }
    }

    private int GetTotalNum(TaskType taskType)
    {
        int allCharge = 0;
        List<Task> missions = Global.Player.GetMissionsByType(taskType);
        foreach(var item in missions)
        {
            allCharge += item.Count;
        }
        return allCharge;
    }
    /// <summary>
    /// Returns the largest Count among the player's tasks of this type, or 0 when there are none.
    /// </summary>
    private int GetMaxNum(TaskType taskType)
    {
        int maxCharge = 0;
        List<Task> missions = Global.Player.GetMissionsByType(taskType);
        foreach (var item in missions)
        {
            if (item.Count > maxCharge)
            {
                maxCharge = item.Count;
            }
        }
        return maxCharge;
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBackButton.gameObject)
        {
            // The back button returns home through the base class.
            ReturnToHome(true);
        }
    }

}
