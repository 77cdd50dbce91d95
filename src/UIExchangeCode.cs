/*
 * Dialog that sends the text in mInput as a redeem request under Protocol.USER_GETCDKEYPRIZE. When
 * the response arrives, it opens UIReward with Reward.rewards and closes itself. The listener is
 * added in Initialite and removed in Terminate, so only responses arriving while the dialog is
 * open are handled.
 */
using UnityEngine;

public class UIExchangeCode : BaseUIExchangeCode, IForward, IModal {
	protected override void Initialite () {
		base.Initialite ();
        mHttp.AddEventListener(Protocol.USER_GETCDKEYPRIZE, HttpRequestEventHandler);
	}
    protected override void Terminate() {
        mHttp.RemoveEventListener(Protocol.USER_GETCDKEYPRIZE, HttpRequestEventHandler);
        base.Terminate();
    }
    protected override void HttpRequestEventHandler(BaseEvent e) {
        HttpRequestEvent he = (HttpRequestEvent)e;
        // Only the redeem response type is acted on here; any other event type passes through
        // without effect.
        if (he.Type == Protocol.USER_GETCDKEYPRIZE) {
            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards,"领取成功", "恭喜你获得了新的奖励！", null);
            UIManager.Close<UIExchangeCode>();
        }
    }
	protected override void ButtonClickHandler (GameObject go) {
		base.ButtonClickHandler (go);
        if (go == mBtnOk.gameObject) {
            mHttp.Request(Protocol.PackUserGetCDkeyPrize(mInput.value));
        }
        else if (go == mBtnCancel.gameObject) {
            UIManager.Close<UIExchangeCode>();
        }
	}
}
