/*
 * Shows one entry of Global.Player.Sellers: a reward that can be claimed plainly or, on the
 * double-get path, with a needed item, plus one discounted goods item that can be bought. Init
 * reads the seller's MyBusinessman and Shop rows and fills the icons and prices. It then picks
 * state 0 when seller.CanGet() is true, or state 1 with a once-a-second Countdown that moves to
 * state 0 when it becomes true. Buy, claim and item-purchase replies all arrive in
 * HttpRequestEventHandler, and a claim reply removes the seller and returns home. Terminate stops
 * the countdown task.
 */
using UnityEngine;

public class UIAdventureSeller : BaseUIAdventureSeller, IModal {

    protected Seller seller;
    protected int index;
	protected int price;
	protected int buyCount;
	protected int buyPrice;
	protected int buyMoney;
	protected int needItemId;
	protected int needItemNum;

	/// <summary>
	/// This is the Shop row used to buy missing items for the double-get claim. Its price is read
	/// from the row again on each click.
	/// </summary>
	protected static int shopId = 28;

	protected ItemType itemType;
	protected int itemId;
	protected int itemCount;
	protected Reward reward;
	protected Reward buyReward;

	protected System.Collections.Generic.List<GameObject> states = new System.Collections.Generic.List<GameObject>();

	protected override void Initialite() {
		base.Initialite(UIBase.HomeButtonType.BACK);
		states.Add(mState0.gameObject);
		states.Add(mState1.gameObject);
		mHttp.AddEventListener(Protocol.SSELLER_BUY, this.HttpRequestEventHandler);
		mHttp.AddEventListener(Protocol.SSELLER_GETUSSREWARD, this.HttpRequestEventHandler);
	}

	protected override void Terminate() {
		TaskManager.Remove(this.Countdown);
		mHttp.RemoveEventListener(Protocol.SSELLER_BUY, this.HttpRequestEventHandler);
		mHttp.RemoveEventListener(Protocol.SSELLER_GETUSSREWARD, this.HttpRequestEventHandler);
		base.Terminate();
	}

    public UIAdventureSeller Init(int index) {
        this.index = index;
        // An out-of-range index leaves seller unchanged, so on a fresh screen the rest of Init is
        // skipped and the default content stays.
        if (index < Global.Player.Sellers.Count) {
            seller = Global.Player.Sellers[index];
        }
        if (seller != null) {
            // Cycles three sprites by seller id: ids 1, 4 and 7 use item_seller0, and ids 2 and 5
            // use item_seller1.
            mImage.spriteName = "item_seller" + (seller.sellerId - 1) % 3;
            string[] ssellerInfo = DataBase.SelectWhere("MyBusinessman", seller.sellerId);
            reward = new Reward(ssellerInfo[4]); // 领取的奖励 
            mGetIconBox.SetIcon(reward);
            mGetIconBox.SetTips(reward);
            needItemId = int.Parse(ssellerInfo[6]); // 领取需要的物品id 
            needItemNum = int.Parse(ssellerInfo[7]); // 领取需要的物品数量 
            mCountLabel.text = needItemNum.ToString();
            
            string[] shopInfo = DataBase.SelectWhere("Shop", seller.goodsId); // 按id取商品信息

            itemType = (ItemType)int.Parse(shopInfo[8]);
            itemId = int.Parse(shopInfo[9]);
            itemCount = int.Parse(shopInfo[10]);
            buyReward = new Reward(itemType, itemId, itemCount);
            int discount = int.Parse(shopInfo[14]); // 折扣
            int material = int.Parse(shopInfo[7]); // 原始金钱
            this.mPriceLabel.text = material.ToString();
            // Rounds the discounted price up. For example, material 150 at discount 85 gives
            // 127.5, which is shown as 128.
            price = (int) Mathf.Ceil(material * discount / 100f);; // 计算折扣后的数值
            mBuyButton.text = price.ToString();

            mBuyIconBox.SetIcon(buyReward);
            mBuyIconBox.SetTips(buyReward);

            if (seller.CanGet()) {
                this.ChangeState(0);
            } else {
                this.ChangeState(1);
                this.Countdown();
                // Countdown is called once right away so the label is filled before the first
                // interval tick.
                TaskManager.Interval(this.Countdown, 1000);
            }
        }
        return this;
    }

	protected override void HttpRequestEventHandler(BaseEvent e) {
		HttpRequestEvent evt = (HttpRequestEvent)e;
		if (evt.Type == Protocol.SSELLER_BUY) {
            UIManager.Popup("购买成功，" + Global.GetItemName(itemType, itemId) + "+" + itemCount, 3000);
			// The purchase is counted locally. Once goodsNum reaches goodsMaxNum the countdown
			// stops and state 0 is shown.
			seller.goodsNum++;
			if (seller.goodsNum >= seller.goodsMaxNum) {
				TaskManager.Remove(this.Countdown);
				this.ChangeState(0);
			}
        } else if (evt.Type == Protocol.SSELLER_GETUSSREWARD) {
            // A claim consumes the seller: it leaves both the seller list and its assistant entry,
            // and onAdventureChange listeners are notified. The screen then closes behind the
            // reward popup.
            Global.Player.Sellers.Remove(seller);
            Global.Player.RemoveAssistant(AssistantType.ADVENTURE_SELLER, seller);
            if (Global.Player.onAdventureChange != null) {
                Global.Player.onAdventureChange();
            }
            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！");
            ReturnToHome(true);
		} else if (evt.Type == Protocol.GOODS_BUY) {
			// This listener is added only in BuyNeedItem and removed on the first reply. The claim
			// is then sent with argument 1, the same request the double-get button sends when
			// enough items are already held.
			mHttp.RemoveEventListener(Protocol.GOODS_BUY, this.HttpRequestEventHandler);
			mHttp.Request(Protocol.PackSSellerGetUSSReward(index, 1));
		}
    }

    protected override void ButtonClickHandler(GameObject go) {
		if (go == mGetButton.gameObject) {
			if (UIFullAlert.CanGetReward(reward, this)) {
					mHttp.Request(Protocol.PackSSellerGetUSSReward(index, 0));
				}
		} else if (go == mDoubleGetButton.gameObject) {
			if (UIFullAlert.CanGetReward(reward, this)) {
				if (Global.Player.GetItemCount(needItemId) < needItemNum) {
					// Worked case: needItemNum 5 with 2 held buys 3 items. buyMoney is buyPrice
					// times 3 and is checked against Money only after the dialog is accepted.
					this.buyCount = needItemNum - Global.Player.GetItemCount(needItemId);
					string[] shopInfo = DataBase.SelectWhere("Shop", UIAdventureSeller.shopId); // 按id取商品信息
					int discount = int.Parse(shopInfo[14]); // 折扣
					int material = int.Parse(shopInfo[7]); // 原始金钱
					this.buyPrice = (int) Mathf.Ceil(material * discount / 100f);; // 计算折扣后的数值
                    buyMoney = buyPrice * buyCount;
                    UIManager.Confirm("爽口的西瓜不足，是否需要购买？（将花费<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/>" + buyMoney + "）", "确认提示", this.BuyNeedItem, "购买", "取消");
				} else {
					mHttp.Request(Protocol.PackSSellerGetUSSReward(index, 1));
				}
			}
		} else if (go == mBuyButton.gameObject) {
            if (Global.Player.Money < price) {
                // When there is not enough money, the charge prompt opens. If it is accepted,
                // GoCharge closes this screen and opens the recharge shop page.
                UIManager.Charge(this.GoCharge);
            } else if (UIFullAlert.CanGetReward(buyReward, this)) {
                mHttp.Request(Protocol.PackSSellerBuy(index));
            }
        } else if (go == mBackButton.gameObject) {
            base.ReturnToHome(true);
        }
    }

	protected void BuyNeedItem(bool result) {
		if (result) {
			if (Global.Player.Money >= buyMoney) {
				mHttp.AddEventListener(Protocol.GOODS_BUY, this.HttpRequestEventHandler);
				mHttp.Request(Protocol.PackGoodsBuy(UIAdventureSeller.shopId, buyCount, buyPrice));
			} else {
				UIManager.Charge(this.GoCharge);
			}
        }
	}

	protected void GoCharge(bool result) {
		if (result) {
			UIManager.Close(this);
			UIManager.Open<UIShop>().InitShopPage(ShopPage.SHOP_RECH);
		}
	}

    protected void Countdown() {
        if (seller != null) {
            if (seller.CanGet()) {
                TaskManager.Remove(this.Countdown);
                this.ChangeState(0);
            } else {
                // Shows the seconds left from Now.Seconds until seller.expire + 10, formatted by
                // Function.FormatTime.
                this.mCountdownLabel.text = Function.FormatTime(seller.expire + 10 - Now.Seconds);
            }
        }
    }

	protected void ChangeState(int index) {
		for (int i = 0; i < states.Count; i++) {
			states[i].SetActive(i == index);
		}
	}
}
