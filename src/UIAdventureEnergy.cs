/*
 * Shows the timed energy handout screen: a repeating TaskManager callback reads the server hour
 * and, only when the hour changes, relabels the period. It enables the eat button for the lunch
 * window (hours 12 to 14) or the late-night window (21 to 23) unless today's matching daily limit
 * is set. Clicking eat compares current energy with the maximum before requesting energy, and a
 * successful response disables the button.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAdventureEnergy : BaseUIAdventureEnergy, IModal
{
    // 当前小时数
    private int hour = -1;

    public UIAdventureEnergy() : base()
    {

    }

    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BACK);

        mHttp.AddEventListener(Protocol.USER_GETDENERGY, HttpRequestEventHandler);

        TaskManager.Interval(OnInterval, 1000);

        mHeroModel.model = 167;

        // Called once directly so the labels are set before the first interval tick.
        OnInterval();
    }

    protected override void Terminate()
    {
        // Unregisters the same delegate that was passed to TaskManager.Interval.
        TaskManager.Remove(OnInterval);

        mHttp.RemoveEventListener(Protocol.USER_GETDENERGY, HttpRequestEventHandler);

        base.Terminate();
    }

    // 定时回调
    protected void OnInterval()
    {
        var serverNow = Now.ServerDate;
        // 小时不同，UI状态改变，刷新领取按钮状态
        var newHour = serverNow.Hour;
        // hour starts at -1, which no real hour equals, so the first call always draws the labels.
        if (hour != newHour)
        {
            hour = newHour;
            if (hour >= 12 && hour < 15)
            {
                mNameLabel.text = "午餐时段";
                mNameLabel.fontColor = Color.green;
                mLunchLabel.fontColor = Color.green;
                mDinnerLabel.fontColor = Color.white;

                // Disabled when the lunch daily limit is already recorded, so an already claimed
                // window stays locked.
                mEatButton.disabled = Global.Player.ContainsDaliyLimit(DailyLimitType.ENERGY_LUNCH);
            }
            else if (hour >= 21 && hour < 24)
            {
                mNameLabel.text = "夜宵时段";
                mNameLabel.fontColor = Color.green;
                mLunchLabel.fontColor = Color.white;
                mDinnerLabel.fontColor = Color.green;

                mEatButton.disabled = Global.Player.ContainsDaliyLimit(DailyLimitType.ENERGY_DINNER);
            }
            else
            {
                mNameLabel.text = "没到饭点";
                mNameLabel.fontColor = Color.white;
                mLunchLabel.fontColor = Color.white;
                mDinnerLabel.fontColor = Color.white;
                mEatButton.disabled = true;
            }
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        if (e.Type == Protocol.USER_GETDENERGY)
        {
            UIManager.Popup("");
            // This stays in place until the hour changes, when OnInterval recomputes the button
            // from the daily limits.
            mEatButton.disabled = true;
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mEatButton.gameObject)
        {
            if (Global.Player.Energy >= Global.Player.EnergyMax)
            {         
                UIManager.Alert("亲，体力是满的哟，暂时不需要恢复呢~");
            }
            else if (Global.Player.Energy + 40 > Global.Player.EnergyMax)
            {
                // Reached when adding 40 would pass the cap; for example, energy 90 of 100 gives
                // 130, so the player must confirm before the request goes out.
                UIManager.Confirm("此时领取体力将造成浪费，您是否继续领取？", "确认提示", result => {
                    if (result) mHttp.Request(Protocol.PackUserGetDEnergy());
                });
            }
            else
            {
                mHttp.Request(Protocol.PackUserGetDEnergy());
            }
        }
        else if (go == mBackButton.gameObject)
        {
            ReturnToHome();
        }
    }
}
