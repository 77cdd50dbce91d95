using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one VIP level's details and its chest for sale, with paging across levels by buttons or
/// swipes. Initialite fills the player's current level and progress toward the next, then registers
/// the buy response and swipe handlers that Terminate removes. Start restores the last viewed level
/// from RuntimeConfig, and Refresh redraws everything for a level and stores it back. Buying sends
/// a goods request and marks the chest purchased right away, and the response triggers a redraw and
/// a reward popup.
/// </summary>
public class UIVip : BaseUIVip,IModal
{
	
	private string[] curVipInfo;
	private string[] nextVipInfo;
	private string[] selectedVipInfo;
	private VipChest selectedVipChest;
	private int mSelectedVipLv;
	
	#region 初始化(插入式)

	protected override void Initialite()
	{
		base.Initialite(HomeButtonType.HOME);
		curVipInfo = DataBase.SelectWhere("VIP",Global.Player.VipLevel);

		// When the next level has no row, the player is at the top level, so the bar is shown full
		// and the requirement text is cleared.
		if(DataBase.ContainsKey("VIP",Global.Player.VipLevel+1))
		{
			nextVipInfo = DataBase.SelectWhere("VIP",Global.Player.VipLevel+1);
			// Column 3 of the next level's row is used as the experience target for the bar, for
			// the remaining amount and for the progress text.
			int VipExpTmp = int.Parse(nextVipInfo[3]);
			mExpBar.SetValue(Global.Player.VipExp,VipExpTmp);
			mTxtVipUpgrade.text = string.Format("再充值<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/>{0}即可升级为<font color='#FF6934'>{1}</font>",VipExpTmp-Global.Player.VipExp,nextVipInfo[1]);
			mTxtProgressNum.text = string.Format("{0}/{1}",Global.Player.VipExp,VipExpTmp);
		}
		else
		{
			mTxtVipUpgrade.text = "<font color='#FF6934'>VIP已升至最高等级</font>";
			mExpBar.SetValue(100 , 100);
			mTxtRequire.text = "0";
			mTxtProgressNum.text = string.Empty;
		}
		mTxtVipIntroTitle28.text = curVipInfo[1];
		mHttp.AddEventListener(Protocol.GOODS_BUY, HttpRequestEventHandler);
		
		// This subscription must be removed in Terminate, or the static event keeps calling this
		// instance.
		EasyTouch.On_SwipeEnd += OnSwipeEnd;
	}


	void Start()
	{
		// The stored index defaults to the player's own level when nothing was stored.
		SelectedVipLv = RuntimeConfig.GetInt<UIVip>("index",Global.Player.VipLevel);
		Refresh(SelectedVipLv);
	}
	
	void OnSwipeEnd(Gesture gesture)
	{
		switch(gesture.swipe)
		{
			// A left swipe pages forward and a right swipe pages back. SelectedVipLv wraps the
			// result.
			case EasyTouch.SwipeType.Left:
			{
				int SelectedVipLvTmp;
				SelectedVipLvTmp = SelectedVipLv+1;
				Refresh(SelectedVipLvTmp);
			}
				break;
			case EasyTouch.SwipeType.Right:
			{
				int SelectedVipLvTmp;
				SelectedVipLvTmp = SelectedVipLv-1;
				Refresh(SelectedVipLvTmp);
			}
				break;
		}
	}

	public void InitBaseInfo()
	{
		// The index is stored for Start to read back, with a floor of 1.
		InitBaseInfo(Mathf.Max(1,Global.Player.VipLevel));
	}

	public void InitBaseInfo(int vipLv)
	{
		RuntimeConfig.Set<UIVip>("index",vipLv);
	}
	
	public int SelectedVipLv
	{
		get{ return mSelectedVipLv; }
		set{ 
			// Keeps the value from 1 to 7. Below 0 becomes 7, while 0 and anything above 7 become
			// 1. Paging forward from 7 gives 1, but paging back from 1 gives 0, which also becomes
			// 1.
			if (value<0)
			{
				mSelectedVipLv = 7;
			}
			else if (value == 0)
			{
				mSelectedVipLv = 1;
			}
			else if (value>7)
			{
				mSelectedVipLv = 1;
			}
			else
			{
				mSelectedVipLv = value;
			}
		}
	}
	
	void Refresh(int vipLv)
	{
		// The raw, unwrapped value is stored, and the setter wraps it again when Start reads it
		// back.
		RuntimeConfig.Set<UIVip>("index",vipLv);
		SelectedVipLv = vipLv;
		selectedVipInfo = DataBase.SelectWhere("VIP",SelectedVipLv);
		selectedVipChest = new VipChest();
		selectedVipChest.Init(selectedVipInfo);
		mTxtVipIntroTitle23.text = selectedVipInfo[1];
		mTxtRequire.text = selectedVipInfo[3];
		mTxtVipIntro.text = selectedVipInfo[2];
		
		mTxtVipChest.text = selectedVipChest.Name;
		mIconBox.SetIcon(UIIconBox.IconType.ITEM,selectedVipChest.Icon,selectedVipChest.Quality,string.Empty,false,null,string.Empty);
		mTxtDesc.text = selectedVipChest.Desc;
		
		NGUITools.SetActiveSelf(mOld.gameObject,selectedVipChest.IsCoupon);
		mTxtOldPrice.text = selectedVipChest.OldPrice.ToString();
		
		// Buying is disabled for levels above the player's own and for chests already bought.
		mBtnBuy.disabled = (Global.Player.VipLevel < SelectedVipLv) || (Global.Player.PurchasedVIPChest[SelectedVipLv]);
			
		NGUITools.SetActiveSelf(ObjectUtil.Find("Sprite (zjm_tubiao_zuanshi)",mBtnBuy.gameObject),!Global.Player.PurchasedVIPChest[SelectedVipLv]);
		
		// A bought chest shows a centred label. Otherwise the price is left-aligned next to the
		// diamond icon.
		if(Global.Player.PurchasedVIPChest[SelectedVipLv])
		{
			mBtnBuy.label.text = "已购买";
			mBtnBuy.label.pivot = UIRichText.Direction.Center;
		}
		else
		{
			mBtnBuy.label.text = selectedVipChest.NewPrice.ToString();
			mBtnBuy.label.pivot = UIRichText.Direction.Left;
		}
	}
	
	protected override void Terminate()
	{
		EasyTouch.On_SwipeEnd -= OnSwipeEnd;
		mHttp.RemoveEventListener(Protocol.GOODS_BUY, HttpRequestEventHandler);
		base.Terminate();
	}
	
	
	/// <summary>
	/// Gathers one level's chest from several tables. It gets the box id and goods id from the VIP
	/// row, the item from the Box row, the display data from the Props row, the price and discount
	/// from the Shop row, and the contents from the BoxDrop rows for that box.
	/// </summary>
	private class VipChest
	{
		public List<Reward> Contents = new List<Reward>();
		private string[] boxInfo;
		private string[] ItemInfo;
		public int Quality;
		public string Icon;
		public string Name;
		public string Desc;
		public int OldPrice;
		public int NewPrice;
		public bool IsCoupon;
		public int GoodsId;
		public int ItemId;
		

		
		public void Init(int vipLevel)
		{
			Init(DataBase.SelectWhere("VIP",vipLevel));
		}
		
		public void Init(string[] vipData)
		{
			int boxId = int.Parse(vipData[8]);
			boxInfo =  DataBase.SelectWhere("Box", boxId);
			ItemId = int.Parse(boxInfo[4]);
			ItemInfo = DataBase.SelectWhere("Props",int.Parse(boxInfo[4]));
			Name = ItemInfo[2];
			Quality = int.Parse(ItemInfo[6]);
			Icon = ItemInfo[11];
			Desc = ItemInfo[13];
			GoodsId = int.Parse(vipData[7]);
			string[] goodsInfo = DataBase.SelectWhere("Shop",GoodsId);
			int discount = int.Parse(goodsInfo[14]);
			OldPrice = int.Parse(goodsInfo[7]);
			// The discount is a percentage rounded up. A discount of 80 on a price of 99 gives
			// ceil(79.2) = 80. Any value other than 100 counts as a coupon.
			if(discount!=100)
			{
				IsCoupon = true;
				NewPrice = Mathf.CeilToInt(discount*0.01f*OldPrice);
			}
			else
			{
				IsCoupon = false;
				NewPrice = OldPrice;
			}

			// Contents only grows, so each Refresh creates a new chest instead of calling Init
			// again.
			List<string[]> cList = DataBase.GetTabList("BoxDrop", 1, boxId.ToString());
			foreach(string[] data in cList)
			{
				Reward reward = new Reward((ItemType)(int.Parse(data[2])),int.Parse(data[3]),int.Parse(data[4]));
				Contents.Add(reward);
			}
		}
	}
	
	#endregion
	
	#region 处理基类
	
	protected override void ButtonClickHandler(GameObject go)
	{
		if(mBtnBuy.gameObject == go)
		{
			// Without enough money, the charge screen opens instead of a purchase.
			if(Global.Player.Money<selectedVipChest.NewPrice)
			{
				UIManager.Charge<UIVip>();
			}
			else
			{
				if(!UIFullAlert.IsSlotFull(this))
				{
					mHttp.Request(Protocol.PackGoodsBuy(selectedVipChest.GoodsId, 1, selectedVipChest.NewPrice));
					// The purchase is marked locally as soon as the request is sent. The redraw
					// happens only when the response arrives.
					Global.Player.PurchasedVIPChest[SelectedVipLv] = true;
				}
			}
		}
		else if(mBtnDetail.gameObject == go)
		{
			UIManager.Open<UIChest>().InitBaseInfo(selectedVipChest.Contents,selectedVipChest.ItemId);
		}
		else if(mBtnLeft.gameObject == go)
		{
			int SelectedVipLvTmp;
			SelectedVipLvTmp = SelectedVipLv-1;
			Refresh(SelectedVipLvTmp);
		}
		else if(mBtnRight.gameObject == go)
		{
			int SelectedVipLvTmp; 
			SelectedVipLvTmp = SelectedVipLv+1;
			Refresh(SelectedVipLvTmp);
		}
		else if(mBtnPay.gameObject == go)
		{
			UIManager.Replace<UIVip,UIShop>().InitShopPage(ShopPage.SHOP_RECH);
		}
	}
	
	
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		HttpRequestEvent re = e as HttpRequestEvent;
		if(re.Type == Protocol.GOODS_BUY)
		{
			Refresh(SelectedVipLv);
			
			AudioManager.PlaySound("UI_SoundNormal22");
			// The popup shows Reward.rewards, which is not this chest's Contents list.
			UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards,"领取成功","恭喜你获得了新的奖励！",null);
		}
	}
	
	#endregion
}
