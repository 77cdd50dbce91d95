/*
 * Shows the card draw that follows beating every opponent. On open it requests the award, and the
 * response replaces the cached enemy list. The card list is then filled with five copies of the
 * first Reward.rewards entry, or the screen returns to the arena at once if that list is empty.
 * Picking a card flips it, opens UIRewardCard, and that card's callback closes this screen and has
 * UIArena redraw its opponent list.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIArenaLottery : BaseUIArenaLottery, IModal {

	/// <summary>
	/// Allows only the first pick per opening. Initialite resets it to false.
	/// </summary>
	private bool mCardPicked = false;

	protected override void Initialite ()
	{
		base.Initialite ();
		mCardPicked = false;
		mHttp.AddEventListener(Protocol.ARENA_GETAWARD, HttpRequestHandler);
		mHttp.Request(Protocol.PackArenaGetAward());
	}

	protected override void Terminate ()
	{
		mHttp.RemoveEventListener(Protocol.ARENA_GETAWARD, HttpRequestHandler);
		base.Terminate ();
	}

	protected override void OnContentUpdate (UILoopDraggablePanel panel,GameObject go)
	{
		if(panel == mCardList)
		{
			Reward reward = (Reward) panel.getData(go);
			PanelCardList.Cell cell = PanelCardList.Get(go);
			// Cards are set up face down: back sprite "pai1" with the icon already set but hidden.
			cell.bg.spriteName = "pai1";
			cell.icon.SetIcon(reward);
			cell.icon.gameObject.SetActive(false);

		}
	}

	protected override void OnContentSelected (UILoopDraggablePanel panel,GameObject go,bool isSelected)
	{
		if(panel == mCardList)
		{
			if(mCardPicked) return;
			mCardPicked = true;
			Reward areaData = (Reward) panel.getData(go);
			PanelCardList.Cell cell = PanelCardList.Get(go);
            // The flip shrinks the back to near-zero width over 0.1 s. After 100 ms the sprite
            // becomes "pai2", the icon appears, and both grow back to full width.
            TweenScale.Begin(cell.bg.gameObject, 0.1f, new Vector3(0.001f,1,1));
			
			TaskManager.Timeout(()=>{
				cell.bg.spriteName = "pai2";
				cell.icon.gameObject.SetActive(true);
				cell.bg.transform.localScale = new Vector3(0.001f,1,1);
				cell.icon.transform.localScale = new Vector3(0.001f,1,1);
				
				TweenScale.Begin(cell.icon.gameObject, 0.1f, new Vector3(1,1,1));
                TweenScale.Begin(cell.bg.gameObject, 0.1f, new Vector3(1, 1, 1));

				TaskManager.Timeout(()=>{
					
					// After another 100 ms the reward card opens for the picked reward.
					UIRewardCard ui = UIManager.Open<UIRewardCard>();
					
					ui.Show(areaData,()=>
					        {
								UIManager.Close(this);
								UIManager.Get<UIArena>().ReturnEnemyList();
					        });
				},100);
				
			}, 100);
		}
	}


	void HttpRequestHandler(BaseEvent e)
	{
		HttpRequestEvent res = e as HttpRequestEvent;
		Hashtable ht = (Hashtable)res.data;

        if (res.Type == Protocol.ARENA_GETAWARD)
        {

            // The new enemy list replaces the cached one before the cards are cleared and
            // refilled.
            Global.Player.AreanInfo.enemyList = (ArrayList)ht["enemyList"];
            mCardList.clearDatas(true);
            //刷新列表
            if (Reward.rewards.Count == 0)
            {
                UIManager.Close(this);
                UIManager.Get<UIArena>().ReturnEnemyList();
            }
            else
            {
                Reward reward = (Reward)Reward.rewards[0];
                this.mCardList.addData(reward);
                this.mCardList.addData(reward);
                this.mCardList.addData(reward);
                this.mCardList.addData(reward);
                this.mCardList.addData(reward);
            }
        }
    }
}
