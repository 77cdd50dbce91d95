/*
 * Shows the growth fund screen: Refresh lists every GROWFUND mission sorted by CountMax, totals
 * their reward amounts into the return-value text, toggles the buy button by GrowFundIsVaild and
 * scrolls to the first claimable mission. Buying needs at least 100 money and VIP level 2;
 * otherwise a confirm dialog offers the recharge shop. Claiming a row needs an accomplished task,
 * a bought fund and room for the reward. Both the buy response and the prize response call
 * Refresh, so rows and buttons match the new player state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAdventureFund : BaseUIAdventureFund, IModal
{
    public UIAdventureFund() : base()
    {

    }

    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BACK);

        mHttp.AddEventListener(Protocol.MISSION_GETPRIZE, HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.USER_BUYFUND, HttpRequestEventHandler);
        Refresh();
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.MISSION_GETPRIZE, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.USER_BUYFUND, HttpRequestEventHandler);

        base.Terminate();
    }

    protected void HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent http = e as HttpRequestEvent;

        if (e.Type == Protocol.MISSION_GETPRIZE)
        {
            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！", null);

            if (Global.Player.onAdventureChange != null)
                Global.Player.onAdventureChange();

            Refresh();
        }
        else if (e.Type == Protocol.USER_BUYFUND)
        {
            UIManager.Alert("恭喜你获得了成长基金，这是回本+赚翻的节奏啊~");

            Refresh();
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        // Base handling runs first, then this screen's own buttons.
        base.ButtonClickHandler(go);

        if (go == mBtnReturnPay.gameObject)
        {
            BuyFund();
        }
        else if (go == mBackButton.gameObject)
        {
            ReturnToHome();
        }
    }

    private void BuyFund()
    {
        // Money is checked before VIP level, so a player who fails both sees only the money
        // prompt.
        if (Global.Player.Money < 100)
        {
            UIManager.Confirm("亲:\n    您的钻石不足啦，无法购买呢.充值后可以获得大量钻石哦！", "钻石不足", (nobj) =>
            {
                if (nobj)
                {
                    // Only when the player picks the confirm button is the shop opened through
                    // Replace and set to its recharge page.
                    UIManager.Replace<UIAdventureFund, UIShop>().InitShopPage(ShopPage.SHOP_RECH);
                }
            }, "充值", "取消");
        }
        else if (Global.Player.VipLevel < 2)
        {
            UIManager.Confirm("亲:\n    成长基金是为VIP用户准备的，VIP2级以上才能购买！充值可以提升VIP等级！", "VIP等级不足", (nobj) =>
            {
                if (nobj)
                {
                    UIManager.Replace<UIAdventureFund, UIShop>().InitShopPage(ShopPage.SHOP_RECH);
                }
            }, "充值", "取消");
        }
        else
        {
            mHttp.Request(Protocol.PackUserBuyFund());
        }
    }

    public void Refresh()
    {
        // Clearing first keeps rows from piling up, since Refresh runs on open and after every buy
        // or prize response.
        mList.clearDatas();

        int totalEarned = 0;
        Task firstTask = null;
        List<Task> missions = Global.Player.GetMissionsByType(TaskType.GROWFUND);
        // Sorts ascending by CountMax; List.Sort is not stable, so missions with equal CountMax
        // may change order between refreshes.
        missions.Sort((a, b) =>
        {
            if (a.CountMax > b.CountMax)
                return 1;
            else if (a.CountMax < b.CountMax)
                return -1;

            return 0;
        });
        foreach (Task mission in missions)
        {
            // Sums every mission's reward whatever its status; for example, rewards of 100 and 200
            // show 300.
            totalEarned += mission.reward.amount;
            mList.addData(mission);
            // Keeps the first accomplished mission in sorted order as the scroll target.
            if (firstTask == null && mission.Status == TaskStatus.ACCOMPLISHED)
                firstTask = mission;
        }

        mTxtReturnValue.text = totalEarned + "";

        if (Global.Player.GrowFundIsVaild)
        {
            mTxtCondition.text = string.Format("达到相应等级即可领取奖励");
            mBtnReturnPay.gameObject.SetActive(false);
            mTxtGotLabel.gameObject.SetActive(true);
        }
        else
        {
            mBtnReturnPay.gameObject.SetActive(true);
            mTxtGotLabel.gameObject.SetActive(false);
            // The literals 2 and 100 here mirror the checks in BuyFund and must be changed
            // together with them.
            mTxtCondition.text = string.Format("(VIP{0}以上可以购买)", 2);
            mBtnReturnPay.text = string.Format(" {0}", 100);
        }

        if (firstTask == null)
            firstTask = missions[0];

        // With no accomplished mission, this scrolls to the first sorted mission, which requires
        // GetMissionsByType to return at least one.
        mList.gotoData(firstTask);
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        Task task = mList.getData(go) as Task;
        PanelList.Cell cell = PanelList.Get(go);

        cell.txtName.text = task.Name;
        cell.txtCondition.text = task.Desc;

        cell.Reward0.gameObject.SetActive(true);
        cell.Reward0.SetIcon(task.reward);
        cell.Reward0.SetTips(task.reward);

        // Accomplished rows show the claim button, earned rows show the got label, and any other
        // status shows the button but grays the row.
        if (task.Status == TaskStatus.ACCOMPLISHED)
        {
            Function.SetGray(go, false);
            cell.GetButton.gameObject.SetActive(true);
            cell.GotLabel.gameObject.SetActive(false);
        }
        else if (task.Status == TaskStatus.EARNED)
        {
            cell.GetButton.gameObject.SetActive(false);
            cell.GotLabel.gameObject.SetActive(true);
            Function.SetGray(go, false);
        }
        else
        {
            cell.GetButton.gameObject.SetActive(true);
            cell.GotLabel.gameObject.SetActive(false);
            Function.SetGray(go, true);
        }
    }

    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
    {
        Task task = mList.getData(go) as Task;

        // Clicks on rows that are not accomplished never send a request, and clicks on earned rows
        // do nothing at all.
        if (task.Status != TaskStatus.ACCOMPLISHED)
        {
            if (task.Status != TaskStatus.EARNED)
                UIManager.Message("", 3000);
            return;
        }

        if (!Global.Player.GrowFundIsVaild)
            UIManager.Confirm("亲:\n    购买VIP成长基金后才能领取奖励！您还没有购买VIP成长基金，是否现在购买？", "条件未达成", (nobj) =>
            {
                // BuyFund repeats the money and VIP checks before any purchase is sent.
                if (nobj) BuyFund();
            }, "购买", "取消");
        else if (UIFullAlert.CanGetReward(task.reward, this))
        {
            // Sent only when CanGetReward, given the row reward and this screen, returns true.
            mHttp.Request(Protocol.PackMissionGetPrize(task.Id));
        }
    }
}
