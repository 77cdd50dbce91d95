/*
 * Dialog for buying several units of one shop item. Buy sets up the unit price, the largest
 * allowed count and the currency icon; the buttons then change the count, and Refresh disables
 * plus and minus at maxCount and 1. Confirming sends a purchase request, and the GOODS_BUY reply
 * closes the dialog and refreshes the shop window.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIShopBatch : BaseUIShopBatchBuy, IModal
{
		private int buyCount;
		private int singlePrice;
		private int maxCount;
		private int shopID;

		public UIShopBatch ()
		{
		}

		// Use this for initialization
		protected override void Initialite ()
		{
				base.Initialite();
		}

		public void Buy (Shop shop)
		{
				// The handler removes this listener when the reply arrives, so each Buy registers
				// it for one response.
				mHttp.AddEventListener (Protocol.GOODS_BUY, HttpRequestHandler);
				buyCount = 1;
		
				//计算单价
				singlePrice = shop.newPrice;
				//计算最大可购买次数
				maxCount = shop.limitCount;
				// A limitCount of 0 means the shop sets no limit, so the count falls back to 99.
				if (maxCount == 0) {
						maxCount = 99;
				}
				if (shop.priceType == PriceType.GOLD) {
						if (Global.Player.Gold < singlePrice * maxCount) {
								// Caps the count by what the player can afford: 250 gold at 30
								// each allows 8.
								maxCount = Global.Player.Gold / singlePrice;
						}
						mSGem.spriteName = "zd_tubiao_huodejinbi";
				} else if (shop.priceType == PriceType.INGOT) {
						if (Global.Player.Money < singlePrice * maxCount) {
								maxCount = Global.Player.Money / singlePrice;
						}
						mSGem.spriteName = "zjm_tubiao_zuanshi";
				}
				mSGem.MakePixelPerfect ();

				shopID = shop.id;
				mIconBox.SetIcon(shop.category,shop.itemid,string.Empty,false);
				Refresh ();
		}

		private void HttpRequestHandler (BaseEvent e)
		{
				HttpRequestEvent evt = (HttpRequestEvent)e;
				Hashtable data = (Hashtable)evt.data;
				if (evt.Type == Protocol.GOODS_BUY) {
						mHttp.RemoveEventListener (Protocol.GOODS_BUY, HttpRequestHandler);
						UIManager.Alert ("购买成功");
						UIManager.Close (this);
						UIManager.Get<UIShop> ().Refresh();
				}
		}
		protected override void ButtonClickHandler (GameObject go)
		{
				base.ButtonClickHandler (go);
				if (go == mBtnCancel.gameObject) {
						UIManager.Close (this);
						return;
				} else if (go == mBtnPlus.gameObject) {
						buyCount++;
				} else if (go == mBtnMinus.gameObject) {
						buyCount--;
				} else if (go == mBtnOk.gameObject) {
						// The request carries the unit price together with the count.
						mHttp.Request (Protocol.PackGoodsBuy( shopID, buyCount, singlePrice));
				}else if (go == mBtnMax.gameObject) {
						buyCount = maxCount;
				}
				Refresh ();
		}
		private void Refresh ()
		{
				mBtnPlus.disabled = false;
				mBtnMinus.disabled = false;
				if (buyCount == 1) {
						mBtnMinus.disabled = true;
				}
				if (buyCount == maxCount) {
						mBtnPlus.disabled = true;
				}
				mTxtNum.text = buyCount + string.Empty;
				mTxtCount.text = (buyCount * singlePrice) + string.Empty;
		}
}
