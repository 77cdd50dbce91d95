/*
 * Builds a shop item from one Shop table row, read by fixed column indexes, and works out its
 * purchase limit, discounted price and display state. The purchase limit comes from the row's
 * limit field and, for daily limits, can be replaced from the player's VIP row. The discount is
 * fixed at construction: outside its active window, coupon is forced to 100, so newPrice is the
 * full price. status combines the show flag, the sale window and the lifetime purchase count.
 */
using System;
using UnityEngine;

public class Shop
{
		private int begTime;
		private int endTime;
		public ItemType category;
		public PriceType priceType;
		public int price;
		public int itemid;
		public string itemName;
		public int itemCount;
		public int coupon;
		private int cBegTime;
		private int cEndTime;
		public BuyLimit limit;
		public int limitCount;
        
		public int id;
		public ItemLogo logo;
		public string decription;
		public BelongType belong;
		public int vipLimit;
		public int levelLimit;
		public string itemicon;
		public int itemQuality;
		private int show;

		public int  isBatch;

		/// <summary>
		/// Looks up the row by id and parses it with the array constructor.
		/// </summary>
		public Shop (int shopid) : this(DataBase.SelectWhere ("Shop", shopid))
		{
		}

		public Shop (string[] data)
		{
				this.id = int.Parse (data [0]);
				this.begTime = int.Parse (data [12]);
				this.endTime = int.Parse (data [13]);
				this.category = (ItemType)(int.Parse (data [8]));
				this.priceType = (PriceType)(uint)(int.Parse (data [6]));
				this.price = int.Parse (data [7]);
				this.itemid = int.Parse (data [9]);
				this.itemName = data [2];
				this.itemCount = int.Parse (data [10]);
				this.cBegTime = int.Parse (data [15]);
				this.cEndTime = int.Parse (data [16]);
				string limitDetail = data [17];
				this.itemicon = data [3];
				this.decription = data [20];
				this.belong = (BelongType)(uint)(int.Parse (data [5]));
				this.coupon = int.Parse (data [14]);
				this.itemQuality = int.Parse (data [4]);
				this.logo = (ItemLogo)(uint)(int.Parse (data [19]));
				this.vipLimit = int.Parse(data[22]);
				this.levelLimit = int.Parse (data [23]);

				this.show = int.Parse (data [21]);
				this.isBatch = int.Parse(data[24]);
		
				if (limitDetail == "0") {
						this.limit = BuyLimit.NONE;
				} else {
						// limitDetail has the form type_x_count; only the first and third parts
						// are read.
						this.limit = (BuyLimit)(int.Parse (limitDetail.Split ('_') [0]));
						this.limitCount = int.Parse (limitDetail.Split ('_') [2]);
						if (this.limit == BuyLimit.DAY) {
								string[] vipInfo = DataBase.SelectWhere ("VIP", 4, Global.Player.VipLevel).Split ('|');
								// Each VIP entry has the form type_id_times. An entry of type 2
								// for this shop id replaces limitCount, and the last match wins.
								foreach (string info in vipInfo) {
										int type = int.Parse (info.Split ('_') [0]);
										int id = int.Parse (info.Split ('_') [1]);
										int times = int.Parse (info.Split ('_') [2]);
										if (type == 2 && id == this.id) {//vip购买类型 1.每日 2.终生
												this.limitCount = times;
										}
								}
						}
				}
				// isCoupon is checked only here, so a Shop built outside its discount window keeps
				// the full price until it is rebuilt.
				if (!this.isCoupon) {
						this.coupon = 100;
				}
		}
		
		public int newPrice {
				get {
						// Rounds up: price 99 with coupon 85 gives 84.15, which becomes 85.
						return (int)Mathf.Ceil (this.price * this.coupon / 100f);
				}
		}

		public bool isCoupon {
				get {
						// && binds tighter than ||, so cBegTime == 1 turns the discount on
						// regardless of the window; otherwise the time must lie strictly inside
						// it.
						if (this.cBegTime > 0 && this.cEndTime > 0 && Now.Seconds > this.cBegTime && Now.Seconds < this.cEndTime || this.cBegTime == 1) {
								return true;
						}
						return false;
				}
		}
        
		public string coinName {
				get {
						if (this.priceType == PriceType.GOLD) {
								return "zd_tubiao_huodejinbi";
						} else if (this.priceType == PriceType.INGOT) {
								return "zjm_tubiao_zuanshi";
						} else {
								return "zjm_tubiao_zuanshi";
						}
				}
		}

		public string logoSpriteName {
				get {
						if (this.logo == ItemLogo.Hot) {
                                return "sc_tubiao_hot";
						} else if (this.logo == ItemLogo.NEW) {
                                return "sc_tubiao_new";
						}
						return String.Empty;
				}
		}

		public Status status {
				get {
						if (this.show == 0) {
								return Status.OFF;
						}
						//限时商品
						if (this.begTime > 0 && this.endTime > 0) {
								// The item stays on sale at the exact begin and end times.
								if (Now.Seconds < this.begTime || Now.Seconds > this.endTime) {
										return Status.OFF;
								}
						}
						if (this.limit == BuyLimit.LIFEON) {
								Limit limit = Global.Player.GetLimit(LimitType.GOODS_BUY, this.limit, this.id);
								if (limit != null && limit.limitNum == this.limitCount) {
										return Status.OFF;
								}
						}
						// When none of the off cases apply, the status comes from column 11 of the
						// row.
						return (Status)(DataBase.SelectWhereInt ("Shop", 11, id));
				}
		}
}
