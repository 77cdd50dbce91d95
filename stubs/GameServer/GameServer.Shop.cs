// The shop area of the stand-in game server: buying goods (Shop), selling bag entries, the tavern
// recruits (HeroLottery, HeroDrop) and using items (Props, BoxDrop, MoonCard).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrCoinLack = "user.coinNotEnough";
		public const string ErrGoodsNotFound = "shop.goodsNotFound";
		public const string ErrGoodsOff = "shop.goodsOff";
		public const string ErrBuyLimit = "shop.buyLimit";
		public const string ErrVipLack = "shop.vipNotEnough";
		public const string ErrUserLevelLack = "user.levelNotEnough";
		public const string ErrItemUse = "item.cannotUse";
		public const string ErrSell = "item.cannotSell";
		public const string ErrBarCooling = "shop.barCooling";
		public const string ErrHeroFull = "hero.full";

		// LimitType numbers the client reads (LimitType.cs).
		private const int LimitGoodsBuy = 2;
		private const int LimitTaskFinish = 7;

		/// <summary>The shop state the client reads at login: a bar entry (its cooldown) for each tavern row with a cooldown (HeroLottery ids 1..3) and the list of mystery sellers.</summary>
		private void FillShop(JsonObject data)
		{
			J.ArrOf(data, "sseller");
			JsonArray bars = J.ArrOf(data, "bar");
			for (int id = 1; id < 4; id++)
			{
				bool found = false;
				foreach (JsonNode b in bars)
				{
					found |= J.Int(b, "type") == id;
				}
				if (!found && Tables.Row("HeroLottery", id) != null)
				{
					bars.Add(new JsonObject { ["type"] = id, ["time"] = 0, ["sTime"] = 0 });
				}
			}
		}

		/// <summary>Takes diamonds: the gift diamonds (coupon) first, then the bought ones (coin); Player.Money is their sum.</summary>
		private void TakeMoney(JsonObject data, int cost, Reply reply)
		{
			JsonObject account = J.ObjOf(data, "account");
			int coupon = J.Int(account, "coupon");
			int coin = J.Int(account, "coin");
			if (coupon + coin < cost)
			{
				throw new Failure(ErrCoinLack);
			}
			int fromCoupon = Math.Min(coupon, cost);
			account["coupon"] = coupon - fromCoupon;
			account["coin"] = coin - (cost - fromCoupon);
			JsonObject changed = J.ObjOf(reply.ChangesOf(), "account");
			changed["coupon"] = J.Int(account, "coupon");
			changed["coin"] = J.Int(account, "coin");
			AddCount(data, "consume", cost);
		}

		/// <summary>Gives count of a reward of ItemType type: currencies, energy and heroes through Give, anything of the Props table as a bag item.</summary>
		private void GiveGoods(JsonObject data, int type, int entry, int count, Reply reply)
		{
			if (count <= 0)
			{
				return;
			}
			if (type == 4 || type == 13)
			{
				// Bag or hero slots (Shop rows 9 and 10 sell them directly).
				JsonObject extend = J.ObjOf(data, "extend");
				string key = type == 4 ? "bagSize" : "heroSize";
				extend[key] = J.Int(extend, key) + count;
				J.ObjOf(reply.ChangesOf(), "extend")[key] = J.Int(extend, key);
				return;
			}
			if (type != 3 && type != 5 && type != 6 && type != 7 && type != 8 && type != 1000 && Tables.Row("Props", entry) != null)
			{
				type = 2;
			}
			Give(data, type + "_" + entry + "_" + count, reply);
		}

		/// <summary>401 GOODS_BUY: goodsId (a Shop row), num, cprice (the unit price the client shows): Shop column 7 at the column 14 rate, in gold (column 6 = 1) or diamonds, within the column 17 limit; gives num times column 10 of column 8/9.</summary>
		private void Buy(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int goodsId = IntField(fields, "goodsId");
			int num = IntField(fields, "num");
			string[] row = Tables.Row("Shop", goodsId);
			if (row == null)
			{
				throw new Failure(ErrGoodsNotFound);
			}
			if (num <= 0)
			{
				throw new Failure(ErrParam);
			}
			int now = J.Now();
			int beg = CsvTables.Int(row, 12), end = CsvTables.Int(row, 13);
			if (CsvTables.Int(row, 11) != 1 || CsvTables.Int(row, 21) == 0 || beg > 0 && end > 0 && (now < beg || now > end))
			{
				throw new Failure(ErrGoodsOff);
			}
			int vip = J.Int(J.Obj(data, "account"), "vip");
			if (vip < CsvTables.Int(row, 22))
			{
				throw new Failure(ErrVipLack);
			}
			if (J.Int(J.Obj(data, "user"), "level", 1) < CsvTables.Int(row, 23))
			{
				throw new Failure(ErrUserLevelLack);
			}
			// The discount (column 14) counts only inside its window (columns 15-16) or with a start of 1, as Shop.isCoupon.
			int cBeg = CsvTables.Int(row, 15), cEnd = CsvTables.Int(row, 16);
			bool coupon = cBeg > 0 && cEnd > 0 && now > cBeg && now < cEnd || cBeg == 1;
			int price = (int)Math.Ceiling(CsvTables.Int(row, 7) * (coupon ? CsvTables.Int(row, 14, 100) : 100) / 100f);
			// The buy prompts (FastConsume.ShopPrice, UIVip) show column 7 at the column 14 rate without the window.
			int shown = (int)Math.Ceiling(CsvTables.Int(row, 7) * CsvTables.Int(row, 14, 100) * 0.01f);
			int cprice = IntField(fields, "cprice");
			if (cprice != price && cprice != shown)
			{
				throw new Failure(ErrParam);
			}

			string[] limitDetail = row[17].Trim().Split('_');
			int kind = limitDetail.Length == 3 ? CsvTables.Int(limitDetail, 0) : 0;
			JsonObject limit = null;
			if (kind >= 1 && kind <= 3)
			{
				int cap = CsvTables.Int(limitDetail, 2);
				if (kind == 2)
				{
					// A VIP row's column 4 entries "2_goodsId_n" set the daily cap of that goods, as Shop does.
					foreach (string entry in (Tables.Row("VIP", vip)?[4] ?? "").Split('|'))
					{
						string[] p = entry.Split('_');
						if (p.Length == 3 && CsvTables.Int(p, 0) == 2 && CsvTables.Int(p, 1) == goodsId) cap = CsvTables.Int(p, 2);
					}
				}
				limit = Limit(data, kind, LimitGoodsBuy, goodsId);
				if (J.Int(limit, "limitNum") + num > cap)
				{
					throw new Failure(ErrBuyLimit);
				}
			}
			if (CsvTables.Int(row, 6) == 1)
			{
				TakeGold(data, price * num, reply);
			}
			else
			{
				TakeMoney(data, price * num, reply);
			}
			if (limit != null)
			{
				CountLimit(data, limit, kind, num, reply);
			}
			GiveGoods(data, CsvTables.Int(row, 8), CsvTables.Int(row, 9), CsvTables.Int(row, 10) * num, reply);
		}

		/// <summary>402 GOODS_SELL: items "type,id;..." (1 equip, 2 item, 20 totem, 23 rune): each sells for its sailPrice (a stack for each piece), gear on a hero and the totem in use not at all.</summary>
		private void Sell(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject bag = J.ObjOf(data, "bag");
			string items;
			fields.TryGetValue("items", out items);
			var sold = new List<(JsonArray list, JsonObject entity, string kind)>();
			int gold = 0;
			foreach (string pair in (items ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] p = pair.Split(',');
				int type = p.Length == 2 ? CsvTables.Int(p, 0) : 0;
				int id = p.Length == 2 ? CsvTables.Int(p, 1) : 0;
				string kind = type == 1 ? "equips" : type == 2 ? "items" : type == 20 ? "totems" : type == 23 ? "runes" : null;
				JsonObject entity = null;
				if (kind != null)
				{
					foreach (JsonNode node in J.ArrOf(bag, kind))
					{
						if (J.Int(node, "id") == id) entity = (JsonObject)node;
					}
				}
				if (entity == null || sold.Exists(s => s.entity == entity) || J.Int(entity, "heroId") != 0 || kind == "totems" && J.Int(entity, "status") == 1)
				{
					throw new Failure(ErrSell);
				}
				sold.Add((J.ArrOf(bag, kind), entity, kind));
				gold += J.Int(entity, "sailPrice") * (kind == "items" ? J.Int(entity, "itemNum") : 1);
			}
			if (sold.Count == 0)
			{
				throw new Failure(ErrSell);
			}
			foreach (var s in sold)
			{
				s.list.Remove(s.entity);
				J.ArrOf(reply.RemovesOf(), s.kind).Add(J.Int(s.entity, "id"));
			}
			Give(data, "5_0_" + gold, reply);
			reply.Data["gold"] = gold;
		}

		/// <summary>One recruit draw from the HeroDrop rows of a drop (column 1): hero column 2 at level 1, drawn by the weight of column 3.</summary>
		private void DrawHero(JsonObject data, int dropId, Reply reply)
		{
			string[] row = DrawByWeight(Tables.Rows("HeroDrop").FindAll(r => CsvTables.Int(r, 1) == dropId), 3);
			if (row != null)
			{
				AddHero(data, CsvTables.Int(row, 2), 1, reply);
			}
		}

		private void AddHero(JsonObject data, int heroId, int level, Reply reply)
		{
			var hero = new JsonObject { ["heroId"] = heroId, ["level"] = Math.Max(level, 1) };
			NormalizeHero(hero);
			J.ArrOf(data, "heros").Add(hero);
			J.ArrOf(reply.ChangesOf(), "heros").Add(HeroOut(hero));
		}

		/// <summary>The HeroLottery column 13 gift hero (heroId * 100000 + level * 100, as Function.ParseHeroStr reads it).</summary>
		private void GiveBarGift(JsonObject data, string[] bar, Reply reply)
		{
			int code = CsvTables.Int(bar, 13);
			AddHero(data, code / 100000, code % 100000 / 100, reply);
		}

		private void CheckHeroRoom(JsonObject data, int add)
		{
			if (J.ArrOf(data, "heros").Count + add > J.Int(J.Obj(data, "extend"), "heroSize", int.MaxValue))
			{
				throw new Failure(ErrHeroFull);
			}
		}

		/// <summary>A mystery seller may follow a recruit: one of the MyBusinessman rows open at the player's level (column 2), drawn by weight (column 3), once the column 5 time (seconds) since the last seller has passed.</summary>
		private void MaybeSeller(JsonObject data, Reply reply)
		{
			int level = J.Int(J.Obj(data, "user"), "level", 1);
			int now = J.Now();
			List<string[]> open = Tables.Rows("MyBusinessman").FindAll(r => CsvTables.Int(r, 2) <= level && now >= J.Int(data, "sellerTime") + CsvTables.Int(r, 5));
			if (open.Count == 0)
			{
				return;
			}
			var seller = new JsonObject { ["sellerId"] = CsvTables.Int(DrawByWeight(open, 3), 0) };
			FillSeller(seller);
			data["sellerTime"] = now;
			J.ArrOf(data, "sseller").Add(seller);
			reply.Data["userSSeller"] = seller.DeepClone();
		}

		/// <summary>403 GOODS_BAR: dropId (HeroLottery column 6 of a bar 1..3), isPay: free once the column 11 cooldown has passed (the bar of item 6 also column 10 times a day), else one column 5 item; gives the column 13 gift hero and one hero drawn from the drop (the column 7 drop at the first recruit).</summary>
		private void Bar(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int dropId = IntField(fields, "dropId");
			string[] bar = null;
			for (int id = 1; id < 4; id++)
			{
				string[] row = Tables.Row("HeroLottery", id);
				if (row != null && CsvTables.Int(row, 6) == dropId) bar = row;
			}
			if (bar == null)
			{
				throw new Failure(ErrParam);
			}
			int barId = CsvTables.Int(bar, 0);
			CheckHeroRoom(data, 2);
			FillShop(data);
			JsonObject state = null;
			foreach (JsonNode b in J.ArrOf(data, "bar"))
			{
				if (J.Int(b, "type") == barId) state = (JsonObject)b;
			}
			int now = J.Now();
			bool first = J.Int(state, "sTime") == 0;
			if (IntField(fields, "isPay") == 0)
			{
				if (now < J.Int(state, "time") + CsvTables.Int(bar, 11))
				{
					throw new Failure(ErrBarCooling);
				}
				if (CsvTables.Int(bar[5].Split('|'), 0) == 6)
				{
					// The malt bar's free recruits a day (Bar.isTop reads this TASK_FINISH limit).
					JsonObject limit = Limit(data, 2, LimitTaskFinish, 0);
					if (J.Int(limit, "limitNum") >= CsvTables.Int(bar, 10))
					{
						throw new Failure(ErrBuyLimit);
					}
					CountLimit(data, limit, 2, 1, reply);
				}
				state["time"] = now;
			}
			else
			{
				TakeItem(data, CsvTables.Int(bar[5].Split('|'), 0), 1, reply);
			}
			state["sTime"] = now;
			GiveBarGift(data, bar, reply);
			DrawHero(data, first ? CsvTables.Int(bar, 7) : dropId, reply);
			reply.Data["userSelectHero"] = state.DeepClone();
			MaybeSeller(data, reply);
		}

		/// <summary>408 GOODS_BARTEN: the ten-times recruit of HeroLottery row 4: its column 5 "item|count" items, the column 13 gift hero and count heroes drawn from its drop.</summary>
		private void BarTen(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			string[] bar = Tables.Row("HeroLottery", 4);
			if (bar == null)
			{
				throw new Failure(ErrParam);
			}
			string[] cost = bar[5].Split('|');
			int count = CsvTables.Int(cost, 1, 1);
			CheckHeroRoom(data, count + 1);
			TakeItem(data, CsvTables.Int(cost, 0), count, reply);
			GiveBarGift(data, bar, reply);
			for (int i = 0; i < count; i++)
			{
				DrawHero(data, CsvTables.Int(bar, 6), reply);
			}
			MaybeSeller(data, reply);
		}

		/// <summary>How much higher the energy, boss energy and PK energy caps are while the month card lasts (UIShop's confirm after buying it).</summary>
		private const int MonthCardCap = 12;

		private int CapBonus(JsonObject data) => J.Int(J.Obj(data, "extend"), "mcExpire") > J.Now() ? MonthCardCap : 0;

		/// <summary>Writes the caps the client reads (maxEnergy, maxBEnergy, maxPKEnergy) into a user object sent, raised while the month card lasts.</summary>
		private void CapsOut(JsonObject data, JsonObject sent)
		{
			foreach (string key in new[] { "maxEnergy", "maxBEnergy", "maxPKEnergy" })
			{
				sent[key] = J.Int(J.Obj(data, "user"), key) + CapBonus(data);
			}
		}

		/// <summary>Raises a user value by add, up to its maximum (raised while the month card lasts).</summary>
		private void Restore(JsonObject data, string key, string maxKey, int add, Reply reply)
		{
			JsonObject user = J.ObjOf(data, "user");
			int have = J.Int(user, key);
			user[key] = Math.Max(have, Math.Min(have + add, J.Int(user, maxKey) + CapBonus(data)));
			J.ObjOf(reply.ChangesOf(), "user")[key] = J.Int(user, key);
		}

		/// <summary>404 GOODS_USEITEM: itemId (a Props entry), num: by Props column 3 the column 17 amount (energy kinds up to their maximum, bag and hero slots, gold, diamonds), a month card (MoonCard column 2 days, the caps MonthCardCap higher while it lasts), or a chest: its column 16 keys, then each BoxDrop row of its column 18 box with the column 5 chance in 100.</summary>
		private void UseItem(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int itemId = IntField(fields, "itemId");
			int num = IntField(fields, "num");
			string[] props = Tables.Row("Props", itemId);
			if (props == null || num <= 0)
			{
				throw new Failure(ErrParam);
			}
			if (ItemCount(data, itemId) < num)
			{
				throw new Failure(ErrItemLack);
			}
			int amount = CsvTables.Int(props, 17) * num;
			JsonObject extend = J.ObjOf(data, "extend");
			switch (CsvTables.Int(props, 3))
			{
				case 4: // BagSlot
				case 13: // HeroSlot
					GiveGoods(data, CsvTables.Int(props, 3), 0, amount, reply);
					break;
				case 5: // Gold
					Give(data, "5_0_" + amount, reply);
					break;
				case 6: // Coin
					Give(data, "6_0_" + amount, reply);
					break;
				case 7: // Energy
					Restore(data, "lastEnergy", "maxEnergy", amount, reply);
					break;
				case 10: // Magicka
					Restore(data, "lastBEnergy", "maxBEnergy", amount, reply);
					break;
				case 14: // PK
					Restore(data, "lastPKEnergy", "maxPKEnergy", amount, reply);
					break;
				case 12: // MonthCard
					int days = CsvTables.Int(Tables.Row("MoonCard", 1), 2, 30) * num;
					extend["mcExpire"] = Math.Max(J.Int(extend, "mcExpire"), J.Now()) + days * 86400;
					J.ObjOf(reply.ChangesOf(), "extend")["mcExpire"] = J.Int(extend, "mcExpire");
					CapsOut(data, J.ObjOf(reply.ChangesOf(), "user"));
					break;
				case 11: // Chest
					string[] key16 = props[16].Trim().Split('_');
					if (key16.Length == 2)
					{
						TakeItem(data, CsvTables.Int(key16, 0), CsvTables.Int(key16, 1) * num, reply);
					}
					for (int i = 0; i < num; i++)
					{
						foreach (string[] drop in Tables.Rows("BoxDrop"))
						{
							if (CsvTables.Int(drop, 1) == CsvTables.Int(props, 18) && dice.Next(100) < CsvTables.Int(drop, 5))
							{
								GiveGoods(data, CsvTables.Int(drop, 2), CsvTables.Int(drop, 3), CsvTables.Int(drop, 4), reply);
							}
						}
					}
					break;
				default:
					throw new Failure(ErrItemUse);
			}
			TakeItem(data, itemId, num, reply);
		}
	}
}
