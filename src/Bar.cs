/*
 * Loads one HeroLottery row by id into a lottery entry and derives its shop price and free-use
 * state. The constructor maps the reward item to a shop id and takes needMoney from that Shop's
 * discounted price. The properties read the player's cooldown records, the daily limit and the
 * current time on every access. As a result, isFree, isTop and descText change as time passes, and
 * they feed the name and description text.
 */
using System;
public class Bar
{
		public int id;
		public int itemid;
		public int shopid;
		public int dropid;
		public string icon;
		public int quality;
		public int needMoney;
		public string desc;
		public int freeCount;
		public Bar (int ID)
		{
				this.id = ID;
				// Columns are read by fixed index. Column 5 is a '|'-separated pair: the first
				// part is the item id and, for item 8, the second part is a count.
				string[] datas = DataBase.SelectWhere ("HeroLottery", ID);
				this.quality = int.Parse (datas [4]);
				this.icon = datas [3];
				this.desc = datas [19];
				this.itemid = int.Parse (datas [5].Split ('|') [0]);
				this.dropid = int.Parse (datas [6]);
				this.freeCount = int.Parse(datas[10]);
				if (this.itemid == 6) {
						this.shopid = 49;
				} else if (this.itemid == 7) {
						this.shopid = 50;
				}
				if (this.itemid == 8) {
						int count = int.Parse (datas [5].Split ('|') [1]);
						if (count == 1) {
								this.shopid = 51;
						} else if (count == 10) {
								this.shopid = 52;
						}
				}
				// An item without a mapped shop id keeps shopid 0 and needMoney 0.
				if (this.shopid > 0) {
						this.needMoney = new Shop (this.shopid).newPrice;
				}
		}
		public string name {
				get {
						// The free label wins only for cooldown entries (id below 4) whose
						// cooldown has run out.
						if (this.isFree && this.isUseCD) {
								return "免费请酒";	
						}
						if (id <= 3) {
								return string.Format ("{0}", DataBase.SelectWhere ("HeroLottery", 1, id));
						} else {
								return string.Format ("10杯{0}", DataBase.SelectWhere ("HeroLottery", 1, id));			
						}
				}
		}
		public string freeHero {
				get {
						int[] datass = Function.ParseHeroStr (int.Parse (DataBase.SelectWhere ("HeroLottery", 13, id)));
						string heroName = DataBase.SelectWhere ("Hero", 2, datass [0]);
						return string.Format ("Lv{0}{1}", datass [1], heroName);
				}
		}
		public int logincd {
				get {
						if (!Global.Player.ShopBarCD.ContainsKey (id)) {
								return 0;
						}
						string[] datas = DataBase.SelectWhere ("HeroLottery", id);
						// Cooldown end in seconds is the stored time plus the row's column 11
						// delay; with no record, 0 makes the entry free at once.
						return Global.Player.ShopBarCD [id].time + int.Parse (datas [11]);
				}
		}
		public bool isUseCD {
				get {
						if (this.id < 4) {
								return true;
						} else {
								return false;
						}
				}
		}
		public bool isFirst {
				get {
						if (Global.Player.ShopBarCD.ContainsKey (id)) {
								int black = Global.Player.ShopBarCD [id].sTime;//首次请酒 使用时间为0
								if (black != 0) {
										return false;
								}
						}
						return true;
				}
		}
		public bool isTop {
				get {
						if (this.shopid == 49) {
								Limit limit = Global.Player.GetLimit (LimitType.TASK_FINISH, BuyLimit.DAY, 0);
								// True only when today's count equals freeCount exactly.
								if (limit != null && limit.limitNum == this.freeCount) {
										return true;
								}
						}
						return false;
				}
		}
		public bool isFree {
				get {
						if (this.isTop) {
								return false;
						}
						int time = this.logincd - Now.Seconds; 
						int hour = time / 3600;
						int minute = time % 3600 / 60;
						int seconds = time % 60;
						// Equivalent to time <= 0: any positive remainder leaves at least one part
						// positive, and a negative time yields only non-positive parts under
						// integer division.
						if (hour <= 0 && minute <= 0 && seconds <= 0) {
								return true;
						}
						return false;
				}
		}

		public string descText {
				get {
						if (this.isTop) {
								return "今日免费次数已用完";	        
						}
						string stringTimes = string.Empty;
						int times = this.logincd - Now.Seconds;
						int hour = times / 3600;
						int minute = times % 3600 / 60;
						int seconds = times % 60;
						// Negative parts print as 00; for example, 3725 seconds builds 01:02:05.
						if (hour > 0) {
								stringTimes += hour.ToString ("00") + ":";
						} else {
								stringTimes += "00:";
						}
						if (minute > 0) {
								stringTimes += minute.ToString ("00") + ":";
						} else {
								stringTimes += "00:";
						}
						if (seconds > 0) {
								stringTimes += seconds.ToString ("00");
						} else {
								stringTimes += "00";
						}
						if (this.isUseCD) {
								if (this.isFree) {
										if (this.shopid == 49) {
												int count = 0;
												Limit limit = Global.Player.GetLimit (LimitType.TASK_FINISH, BuyLimit.DAY, 0);
												if (limit != null) {
														count = limit.limitNum;
												}
												// Shows the remaining free uses, freeCount minus
												// today's count, over freeCount.
												return string.Format ("今日免费请酒:{0}/{1}", this.freeCount - count, this.freeCount);
										} else {
												return "本次请酒免费";
										}
								} else {
										return string.Format ("{0}后免费", stringTimes);
								}
						} else {
								return string.Empty;
						}
				}
		}
}
