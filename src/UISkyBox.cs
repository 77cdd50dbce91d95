/*
 * Shows the tower reward chest as a modal. Tapping it sends a TOWER_REWARD request, and the reply
 * closes this window and opens UIReward. The listener added in Initialite is removed in Terminate.
 */
using UnityEngine;
using System.Collections;

public class UISkyBox : BaseUISkyBox,IModal
{

	// Use this for initialization
	protected override void Initialite ()
    {
        base.Initialite();
        mHttp.AddEventListener(Protocol.TOWER_REWARD, HttpRequestHandler);
        UIEventListener.Get(mBox.gameObject).onClick = (GameObject go) =>
        {
            mHttp.Request(Protocol.PackTowerReward(),true);
        };
        
	}

    protected override void Terminate()
    {
        base.Terminate();
        mHttp.RemoveEventListener(Protocol.TOWER_REWARD, HttpRequestHandler);
    }

    #region

    /// <summary>
    /// The reward list comes from Reward.rewards rather than from hashdata.
    /// </summary>
    private void AwardUI(Hashtable hashdata)
	{
        UIManager.Close(this);
        
	    UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！", null);
        AudioManager.PlaySound("UI_SoundNormal1");

    }

    private void HttpRequestHandler(BaseEvent e)
    {

        HttpRequestEvent evt = (HttpRequestEvent)e;
        Hashtable hashdata = (Hashtable)evt.data;

        if (evt.Type == Protocol.TOWER_REWARD)
        {
            AwardUI(hashdata);
        }
    }
    #endregion


}
