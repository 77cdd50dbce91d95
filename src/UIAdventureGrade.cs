/*
 * Shows the grade reward screen with two state panels and always opens on the second. The grade
 * button sends a grade request only when UIFullAlert.IsSlotFull returns false, and the response
 * notifies onAdventureChange, shows the rewards and returns home.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAdventureGrade : BaseUIAdventureGrade, IModal
{
    /// <summary>
    /// Panels in index order; ChangeState activates only the one at its index and hides the rest.
    /// </summary>
    protected List<GameObject> states = new List<GameObject>();

    public UIAdventureGrade() : base()
    {

    }

    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BACK);

        states.Add(mState0.gameObject);
        states.Add(mState1.gameObject);

        mHttp.AddEventListener(Protocol.USER_GRADE, HttpRequestEventHandler);

        ChangeState(1);
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.USER_GRADE, HttpRequestEventHandler);

        base.Terminate();
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        // Base handling runs before the grade-specific response.
        base.HttpRequestEventHandler(e);

        HttpRequestEvent http = e as HttpRequestEvent;

        if (http.Type == Protocol.USER_GRADE)
        {
            if (Global.Player.onAdventureChange != null)
                Global.Player.onAdventureChange();

            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！", null);

            ReturnToHome();
        }
    }

    protected void ChangeState(int index)
    {
        for (int i = 0; i < states.Count; i++)
        {
            states[i].SetActive(i == index);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        // Clicks on mGoGradeButton are caught here and do nothing.
        if (go == mGoGradeButton.gameObject)
        {
        }
        else if (go == mGradeButton.gameObject)
        {
            if (!UIFullAlert.IsSlotFull(this))
            {
                mHttp.Request(Protocol.PackUserGrade());
            }
        }
        else if (go == mBackButton.gameObject)
        {
            ReturnToHome();
        }
    }
}
