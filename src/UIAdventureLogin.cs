/*
 * Shows the login-day reward list and lets the player claim the next unclaimed day. Refresh
 * rebuilds the list from Global.Player.SevenDayRewards and scrolls to loginReward. OnContentUpdate
 * styles each cell from loginDay (days reached) and loginReward (days already claimed). A cell
 * click sends USER_GETDLOGINREWARD. Its reply opens the reward popup, raises onAdventureChange and
 * calls Refresh again, so the cells show the new counts.
 */
using UnityEngine;
using System;

public class UIAdventureLogin : BaseUIAdventureLogin, IModal {

	protected override void Initialite() {
		base.Initialite(UIBase.HomeButtonType.BACK);
        mHttp.AddEventListener(Protocol.USER_GETDLOGINREWARD, this.HttpRequestEventHandler);
        this.Refresh();
	}

	protected override void Terminate() {
        mHttp.RemoveEventListener(Protocol.USER_GETDLOGINREWARD, this.HttpRequestEventHandler);
		base.Terminate();
	}

    protected void HttpRequestEventHandler(BaseEvent e) {
        HttpRequestEvent evt = (HttpRequestEvent)e;
        if (e.Type == Protocol.USER_GETDLOGINREWARD) {
            // The popup shows whatever Reward.rewards holds at the moment the reply is handled.
            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！");
            if (Global.Player.onAdventureChange != null) {
                Global.Player.onAdventureChange();
            }
            this.Refresh();
        }
    }

    public void Refresh() {
        mList.clearDatas(true);
        mDayLabel.text = Global.Player.loginDay.ToString();
        // Requires loginDay to be between 1 and the list size, because the description is taken
        // from index loginDay - 1.
        mDescLabel.text = Global.Player.SevenDayRewards[Global.Player.loginDay - 1].desc;
        foreach (SevenDayReward reward in Global.Player.SevenDayRewards) {
            mList.addData(reward);
        }
        mList.gotoData(Global.Player.loginReward);
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go) {
        SevenDayReward data = (SevenDayReward)mList.getData(go);
        PanelList.Cell cell = PanelList.Get(go);
        cell.DayLabel.text = data.id.ToString();
        if (data.rewards.Count > 0) {
            cell.Reward0.gameObject.SetActive(true);
            cell.Reward0.SetIcon(data.rewards[0]);
            cell.Reward0.SetTips(data.rewards[0]);
            if (data.rewards.Count > 1) {
                cell.Reward1.gameObject.SetActive(true);
                cell.Reward1.SetIcon(data.rewards[1]);
                cell.Reward1.SetTips(data.rewards[1]);
            } else {
                cell.Reward1.gameObject.SetActive(false);
            }
        } else {
            cell.Reward0.gameObject.SetActive(false);
            cell.Reward1.gameObject.SetActive(false);
        }
        // Worked case with loginDay 3 and loginReward 1: day 1 is normal with the got label, and
        // day 2 is normal with the get button. Day 3 is grayed with neither, since 3 is greater
        // than loginReward + 1.
        if (data.id <= Global.Player.loginDay && data.id <= Global.Player.loginReward + 1) {
            Function.SetGray(go, false);
        } else {
            Function.SetGray(go, true);
        }
        if (data.id <= Global.Player.loginReward) {
            cell.GotLabel.gameObject.SetActive(true);
            cell.GetButton.gameObject.SetActive(false);
        } else if (Global.Player.loginReward < Global.Player.loginDay && data.id == Global.Player.loginReward + 1) {
            cell.GotLabel.gameObject.SetActive(false);
            cell.GetButton.gameObject.SetActive(true);
        } else {
            cell.GotLabel.gameObject.SetActive(false);
            cell.GetButton.gameObject.SetActive(false);
        }
    }

    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target) {
        SevenDayReward data = (SevenDayReward)mList.getData(go);
        // The click target is not checked, so a click anywhere on a cell proceeds. The request
        // itself names no day.
        if (UIFullAlert.CanGetReward(data.rewards, this)) {
            Global.Player.RemoveDiamond(DiamondType.LOGIN, data);
            mHttp.Request(Protocol.PackUserGetDLoginReward());
        }
    }

	protected override void ButtonClickHandler(GameObject go) {
        if (go == mBackButton.gameObject) {
            base.ReturnToHome(true);

        }
	}
}
