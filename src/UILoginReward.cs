/*
 * Shows the consecutive-login card-flip reward. Nine face-down cards are laid out, and the player
 * may flip as many as Global.Player.LoginRewards has entries (combo), each flip revealing the next
 * reward in order. Stars and linking lines show the streak for up to three days. When the last
 * flip is used, Complete reveals the remaining cards with random rows from the Drop table and
 * covers them, sends the claim request, clears the player's rewards and shows the enter button.
 * That button closes the panel and runs callback. RewardCard holds one slot's objects and plays
 * its flip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardCard
{
	public int index;
	public GameObject item;
	public GameObject cover;
	public UIZoomButton card;
    public UIIconBox icon;
	/// <summary>
	/// Set as soon as Show runs, so a card cannot be flipped twice.
	/// </summary>
	public bool started;
	public RewardCard(int index, GameObject item, UIZoomButton card, UIIconBox icon)
	{
		this.index = index;
		this.item = item;
		this.card = card;
        this.icon = icon;
	}
    public void Show(Reward reward)
    {
        started = true;
        icon.SetIcon(reward);
        // The flip takes two tweens: the card back shrinks to zero width over 0.1 s, and after 100
        // ms Flipped hides it and grows the item face from zero width back to full.
        TweenScale.Begin(card.gameObject, 0.1f, new Vector3(0.001f, 1, 1));
        TaskManager.Timeout(Flipped, 100);
    }
	protected void Flipped()
	{
        item.SetActive(true);
        card.gameObject.SetActive(false);
        item.transform.localScale = new Vector3(0.001f, 1, 1);
        TweenScale.Begin(item.gameObject, 0.1f, new Vector3(1, 1, 1));
	}
}
public class UILoginReward : BaseUILoginReward, IModal
{
    protected int combo;
    protected int count;
	protected int state;
	public Action callback;
	protected List<GameObject> stars = new List<GameObject>();
	protected List<GameObject> lines = new List<GameObject>();
	protected List<GameObject> items = new List<GameObject>();
	protected List<UIZoomButton> cards = new List<UIZoomButton>();
	protected List<UIIconBox> icons = new List<UIIconBox>();
	protected List<GameObject> covers = new List<GameObject>();
	protected List<RewardCard> rewardCards = new List<RewardCard>();
	protected override void Initialite()
	{
		base.Initialite ();

		covers.Add (mCover0.gameObject);
		covers.Add (mCover1.gameObject);
		covers.Add (mCover2.gameObject);
		covers.Add (mCover3.gameObject);
		covers.Add (mCover4.gameObject);
		covers.Add (mCover5.gameObject);
		covers.Add (mCover6.gameObject);
		covers.Add (mCover7.gameObject);
		covers.Add (mCover8.gameObject);

		stars.Add (mStar0.gameObject);
		stars.Add (mStar1.gameObject);
		stars.Add (mStar2.gameObject);

		lines.Add (mLine0.gameObject);
		lines.Add (mLine1.gameObject);

		items.Add (mItem0.gameObject);
		items.Add (mItem1.gameObject);
		items.Add (mItem2.gameObject);
		items.Add (mItem3.gameObject);
		items.Add (mItem4.gameObject);
		items.Add (mItem5.gameObject);
		items.Add (mItem6.gameObject);
		items.Add (mItem7.gameObject);
		items.Add (mItem8.gameObject);
		
		cards.Add (mCard0);
		cards.Add (mCard1);
		cards.Add (mCard2);
		cards.Add (mCard3);
		cards.Add (mCard4);
		cards.Add (mCard5);
		cards.Add (mCard6);
		cards.Add (mCard7);
		cards.Add (mCard8);

		icons.Add (mIcon0);
		icons.Add (mIcon1);
		icons.Add (mIcon2);
		icons.Add (mIcon3);
		icons.Add (mIcon4);
		icons.Add (mIcon5);
		icons.Add (mIcon6);
		icons.Add (mIcon7);
		icons.Add (mIcon8);
        
        mEnterButton.gameObject.SetActive(false);
		// Nine slots are used, and the lists above are filled in matching order, so index i names
		// the same slot in every list.
		for (int i = 0; i < 9; i++)
		{
			items[i].SetActive (false);
			covers[i].SetActive (false);
		}
        for (int i = 0; i < 9; i++)
        {
            rewardCards.Add(new RewardCard(i, items[i], cards[i], icons[i]));
        }
		count = 0;
        combo = Global.Player.LoginRewards.Length;
		for (int i = 0; i < 3; i++)
		{
			stars[i].SetActive(i < combo);
		}
		for (int i = 0; i < 2; i++)
		{
			lines[i].SetActive(i < combo - 1);
		}
        mMessageLabel.text = "连续登陆<font color=\"#FF6934\" size=\"25\">"+combo+"天</font>，奖励您<font color=\"#FF6934\" size=\"25\">"+combo+"次</font>翻牌机会";
	}
	protected override void Terminate()
	{
		base.Terminate ();
	}
    /// <summary>
    /// 由BaseUI的EnableHandler触发
    /// </summary>
    /// <param name="go">Go.</param>
	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == mEnterButton.gameObject)
        {
			UIManager.Close (this);
			if (callback != null)
			{
				callback ();
			}
            return;
		}
		// count tracks flips used; taps after combo flips are ignored, and a tap on a card already
		// flipped uses no flip.
		if (count < combo)
		{
			for (int i = 0; i < 9; i++)
			{
				if (go == cards[i].gameObject)
				{
                    // The reward shown depends on how many flips came before, not on which card
                    // was tapped.
                    Reward reward = Global.Player.LoginRewards[count];
                    if (!rewardCards[i].started)
                    {
                        rewardCards[i].Show(reward);
                        count++;
                    }
					break;
				}
			} 
			if (count == combo)
			{
				// Scheduled once, on the flip that makes count reach combo.
				TaskManager.Timeout (Complete, 500);
			}
		}
	}
	protected void Complete()
	{
        List<string[]> drops = DataBase.GetTabList("Drop");
        List<string[]> list = new List<string[]>();
        for (int i = 0; i < drops.Count; i++)
        {
            // Only Drop rows whose second column is 10 are candidates; column 3 gives the item
            // kind and column 4 the number.
            if (int.Parse(drops[i][1]) == 10)
            {
                list.Add(drops[i]);
            }
        }
		for (int i = 0; i < 9; i++)
		{
			// Cards still active are the unflipped ones, since Flipped deactivates each card once
			// it has turned.
			if (cards[i].gameObject.activeSelf)
			{
                string[] drop = list[UnityEngine.Random.Range(0, list.Count)];
                int whichKind = int.Parse(drop[3]);
                int whichNumber = int.Parse(drop[4]);
                // Kind 99 is resolved through the DropGroup row picked by the number, whose
                // columns 3 and 4 give the actual kind and number.
                if (whichKind == 99)
                {
                    string[] group = DataBase.SelectWhere("DropGroup", whichNumber);
                    whichKind = int.Parse(group[3]);
                    whichNumber = int.Parse(group[4]);
                }
                Reward reward = new Reward((ItemType)whichKind, whichNumber, 1, null);
                rewardCards[i].Show(reward);
				covers[i].SetActive(true);
				count ++;
			}
		}
        mMessageLabel.text = "<font color=\"#FF6934\" size=\"25\">" + combo + "次</font>翻牌机会用完咯~\n亲，明天再来吧~~";
        mEnterButton.gameObject.SetActive(true);
        mHttp.Request (Protocol.PackUserGetLoginReward ());
        // The player's pending login rewards are cleared once the claim request has been sent.
        Global.Player.LoginRewards = null;
	}
}
