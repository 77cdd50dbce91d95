// Stand-in game server, adventure area: missions and achievements (Mission/Mission2 tables and the
// player's own events), the 7-day login reward, meal energy, the five-star reward, invite codes,
// the growth fund, map boxes and the mystery seller.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrMissionNotFound = "mission.notFound";
		public const string ErrMissionNotDone = "mission.notFinished";
		public const string ErrMissionEarned = "mission.earned";
		public const string ErrFundNotBought = "mission.fundNotBought";
		public const string ErrFundVipLack = "user.vipNotEnough";
		public const string ErrFundBought = "user.fundBought";
		public const string ErrGradeGot = "user.gradeGot";
		public const string ErrNotMealTime = "energy.notMealTime";
		public const string ErrMealGot = "energy.mealGot";
		public const string ErrInviteCode = "invite.codeInvalid";
		public const string ErrInviteDone = "invite.accepted";
		public const string ErrBoxCode = "box.codeInvalid";
		public const string ErrBoxAccepted = "box.accepted";
		public const string ErrBoxGot = "box.rewardGot";
		public const string ErrBoxNotAll = "box.notAll";
		public const string ErrSellerGone = "seller.notFound";
		public const string ErrSellerSoldOut = "seller.soldOut";
		public const string ErrSellerNotReady = "seller.notReady";

		// LimitType / DailyLimitType numbers as the client reads them.
		private const int LimitBoxA = 11, LimitBoxS = 12, LimitLunch = 13, LimitDinner = 14;
		/// <summary>The growth fund's price in diamonds and the least VIP level, as UIAdventureFund checks them.</summary>
		private const int FundPrice = 100, FundVip = 2;
		/// <summary>Energy of one meal (UIAdventureEnergy warns when Energy + 40 passes the maximum).</summary>
		private const int MealEnergyGain = 40;
		/// <summary>BoxDrop groups of the map-box rewards: activating another player's coordinate, and all nine of one's own activated.</summary>
		private const int BoxDropA = 901, BoxDropS = 902;
		/// <summary>Seconds a premade seller stays (the tables give none).</summary>
		private const int SellerStay = 3600;


		/// <summary>StandInSettings.ClockHour as a shift of the clock in whole hours (0 for the real clock).</summary>
		private int ClockShift()
		{
			if (settings.ClockHour < 0 || settings.ClockHour > 23)
			{
				return 0;
			}
			int real = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return (settings.ClockHour - (real + settings.ZoneOffset) / 3600 % 24) * 3600;
		}

		/// <summary>Completes a stored userData's adventure parts: tasks, the sellers' goods and the map boxes.</summary>
		private void FillAdventure(JsonObject data, int userId)
		{
			FillMissions(data);
			foreach (JsonNode node in J.ArrOf(data, "sseller"))
			{
				FillSeller((JsonObject)node);
			}
			foreach (JsonNode box in J.ArrOf(data, "userBox"))
			{
				if (box["id"] == null) box["id"] = NextEntityId();
				box["sendId"] = userId;
				if (box["acceptId"] == null) box["acceptId"] = 0;
				if (box["acceptTime"] == null) box["acceptTime"] = 0;
			}
		}

		// TaskType and TaskStatus numbers as the client reads them.
		private const int TaskDaily = 1, TaskGrowFund = 5, TaskDailyActivity = 10, TaskNormalActivity = 11;
		private const int TaskAddCharge = 12, TaskSingleMaxCharge = 14;
		private const int StatusAccepted = 0, StatusOpened = 1, StatusAccomplished = 2, StatusEarned = 3;

		private static bool IsEventTask(int type) => type >= TaskAddCharge && type <= TaskSingleMaxCharge;
		private static bool IsActivityTask(int type) => type == TaskDailyActivity || type == TaskNormalActivity;

		/// <summary>A task's design row: Mission2 for activities, Mission otherwise (null for event tasks).</summary>
		private string[] TaskRow(int type, int taskId) => IsEventTask(type) ? null : Tables.Row(IsActivityTask(type) ? "Mission2" : "Mission", taskId);

		/// <summary>What a task is: its type, op code, target count, level and VIP limits, follow-up task and prize "type_id_count", from its table row or the player's event.</summary>
		private (int type, string optCode, int count, int level, int vip, int next, string prize) TaskInfo(JsonObject data, int taskId, int typeHint)
		{
			JsonObject ev = J.Obj(J.Obj(data, "events"), taskId.ToString(CultureInfo.InvariantCulture));
			if (IsEventTask(typeHint) && ev != null)
			{
				return (J.Int(ev, "type"), J.Str(ev, "optCode"), J.Int(ev, "count"), J.Int(ev, "levelLimit"), J.Int(ev, "vipLevelLimit"), J.Int(ev, "aftTaskId"),
					J.Int(ev, "prizeType") + "_" + J.Int(ev, "prizeItemId") + "_" + J.Int(ev, "prizeNum"));
			}
			string[] row = Tables.Row("Mission", taskId);
			if (row != null && !IsActivityTask(typeHint))
			{
				return (CsvTables.Int(row, 9), row[5].Trim(), CsvTables.Int(row, 7), CsvTables.Int(row, 11), CsvTables.Int(row, 12), CsvTables.Int(row, 14),
					CsvTables.Int(row, 16) + "_" + CsvTables.Int(row, 17) + "_" + CsvTables.Int(row, 18));
			}
			row = Tables.Row("Mission2", taskId);
			if (row != null)
			{
				return (CsvTables.Int(row, 4), row[3].Trim(), CsvTables.Int(row, 11), CsvTables.Int(row, 7), CsvTables.Int(row, 8), CsvTables.Int(row, 6),
					CsvTables.Int(row, 12) + "_" + CsvTables.Int(row, 13) + "_" + CsvTables.Int(row, 14));
			}
			return (0, null, 0, 0, 0, 0, null);
		}

		/// <summary>The player's count for an op code: level, achievement points and recharge from the player, the rest from the counts the server keeps.</summary>
		private int Counter(JsonObject data, string optCode)
		{
			JsonObject user = J.Obj(data, "user");
			switch (optCode)
			{
				case "ulevel": return J.Int(user, "level", 1);
				case "achieve": return J.Int(user, "achieve");
				case "recharge": return J.Int(J.Obj(data, "account"), "sumRecharge");
				case "uvip": return J.Int(J.Obj(data, "account"), "vip");
				case "friends": return J.ArrOf(J.ObjOf(data, "userFriends"), "friendDetail").Count;
				default: return J.Int(J.Obj(data, "counts"), optCode ?? "");
			}
		}

		/// <summary>Adds to the player's count of an op code (a task's Mission column 5), for the ops that do what tasks count ("dbattle" a stage won, "dcompose" and "uhcc" + color a composed hero, "consume" diamonds spent; with no count to add, "ulevel" a new level, "friends" a friend made and "achieve" points won, which Counter reads from the player); the player's tasks of that code, as the client last had them, are pushed: 605 those it finished (the client pops "完成"), 604 the others.</summary>
		private void AddCount(JsonObject data, string optCode, int add)
		{
			var before = new Dictionary<JsonNode, int>();
			foreach (JsonNode task in J.ArrOf(data, "missions"))
			{
				if (J.Str(task, "optCode") == optCode && J.Int(task, "status") != StatusEarned) before[task] = J.Int(task, "status");
			}
			FillMissions(data);
			if (add != 0)
			{
				JsonObject counts = J.ObjOf(data, "counts");
				counts[optCode] = J.Int(counts, optCode) + add;
				FillMissions(data);
			}
			JsonArray moved = new JsonArray(), done = new JsonArray();
			foreach (var pair in before)
			{
				(J.Int(pair.Key, "status") == StatusAccomplished && pair.Value != StatusAccomplished ? done : moved).Add(pair.Key.DeepClone());
			}
			int userId = J.Int(J.Obj(data, "user"), "id");
			if (moved.Count > 0) StandInServers.Push?.PushToUser(userId, 604, new JsonObject { ["res"] = moved });
			if (done.Count > 0) StandInServers.Push?.PushToUser(userId, 605, new JsonObject { ["res"] = done });
		}

		/// <summary>Completes and updates the player's tasks: ids, type and op code from the tables, cnum from the counts, the status from the count and the level and VIP limits (a claimed task stays claimed until a new day starts its daily tasks again).</summary>
		private void FillMissions(JsonObject data)
		{
			if (data == null)
			{
				return;
			}
			int level = J.Int(J.Obj(data, "user"), "level", 1);
			int vip = J.Int(J.Obj(data, "account"), "vip");
			int day = J.Int(data, "countsDay", -1);
			if (day != Today)
			{
				if (day != -1)
				{
					// A new day: daily tasks start again from no count, and yesterday's daily limits go.
					foreach (JsonNode node in J.ArrOf(data, "missions"))
					{
						if (J.Int(node, "type") == TaskDaily)
						{
							node["status"] = StatusOpened;
							J.ObjOf(data, "counts")[J.Str(node, "optCode") ?? ""] = 0;
						}
					}
					JsonArray daily = J.ArrOf(J.ObjOf(data, "userLimit"), "daily");
					for (int i = daily.Count - 1; i >= 0; i--)
					{
						if (J.Int(daily[i], "day") != Today) daily.RemoveAt(i);
					}
				}
				data["countsDay"] = Today;
			}
			foreach (JsonNode node in J.ArrOf(data, "missions"))
			{
				var task = (JsonObject)node;
				if (task["id"] == null) task["id"] = NextEntityId();
				var info = TaskInfo(data, J.Int(task, "taskId"), J.Int(task, "type"));
				task["type"] = info.type;
				task["optCode"] = info.optCode ?? "";
				int count = Counter(data, info.optCode);
				task["cnum"] = count;
				if (J.Int(task, "status") != StatusEarned)
				{
					task["status"] = level < info.level || vip < info.vip ? StatusAccepted : count >= info.count ? StatusAccomplished : StatusOpened;
				}
			}
		}

		/// <summary>602 MISSION_GETPRIZE: id, a task's id: gives the prize of a finished task, marks it claimed and opens its follow-up task; data.userMissions holds the tasks that changed.</summary>
		private void MissionPrize(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			FillMissions(data);
			int id = IntField(fields, "id");
			JsonObject task = null;
			foreach (JsonNode node in J.ArrOf(data, "missions"))
			{
				if (J.Int(node, "id") == id) task = (JsonObject)node;
			}
			if (task == null)
			{
				throw new Failure(ErrMissionNotFound);
			}
			int status = J.Int(task, "status");
			if (status == StatusEarned)
			{
				throw new Failure(ErrMissionEarned);
			}
			if (status != StatusAccomplished)
			{
				throw new Failure(ErrMissionNotDone);
			}
			var info = TaskInfo(data, J.Int(task, "taskId"), J.Int(task, "type"));
			if (info.type == TaskGrowFund && J.Int(J.Obj(data, "extend"), "fund") == 0)
			{
				throw new Failure(ErrFundNotBought);
			}
			Give(data, info.prize, reply);
			task["status"] = StatusEarned;
			AddCount(data, "achieve", 0);
			var changed = new JsonArray { task.DeepClone() };
			if (info.next > 0)
			{
				bool held = false;
				foreach (JsonNode node in J.ArrOf(data, "missions"))
				{
					held |= J.Int(node, "taskId") == info.next;
				}
				if (!held && TaskRow(info.type, info.next) != null)
				{
					var next = new JsonObject { ["taskId"] = info.next, ["type"] = info.type, ["status"] = StatusOpened };
					J.ArrOf(data, "missions").Add(next);
					FillMissions(data);
					changed.Add(next.DeepClone());
				}
			}
			reply.Data["userMissions"] = changed;
		}

		/// <summary>606 MISSION_GETUSERASS: the player's count for each op code of its tasks (data.res: op code → count).</summary>
		private void MissionCounts(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			FillMissions(data);
			var res = new JsonObject();
			foreach (JsonNode node in J.ArrOf(data, "missions"))
			{
				string optCode = J.Str(node, "optCode");
				if (!string.IsNullOrEmpty(optCode) && !res.ContainsKey(optCode))
				{
					res[optCode] = Counter(data, optCode);
				}
			}
			reply.Data["res"] = res;
		}

		/// <summary>104 USER_GRADE: the five-star rating reward (FiveStarEvaluate row 1: three type/id/count triples), once; extend.grade marks it taken.</summary>
		private void FiveStarReward(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject extend = J.ObjOf(data, "extend");
			if (J.Int(extend, "grade") != 0)
			{
				throw new Failure(ErrGradeGot);
			}
			string[] row = Tables.Row("FiveStarEvaluate", 1);
			for (int col = 1; col + 2 < (row?.Length ?? 0); col += 3)
			{
				if (CsvTables.Int(row, col) > 0)
				{
					Give(data, CsvTables.Int(row, col) + "_" + CsvTables.Int(row, col + 1) + "_" + CsvTables.Int(row, col + 2), reply);
				}
			}
			extend["grade"] = 1;
			J.ObjOf(reply.ChangesOf(), "extend")["grade"] = 1;
		}

		/// <summary>105 USER_ACCEPTINVITE: inviteCode, another player's own code; kept as the player's invitedCode, once, and in the code's owner's userInvitedReward (the client's InviteReward: no table names its coin, and nothing claims it).</summary>
		private void AcceptInvite(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject user = J.ObjOf(J.Obj(account, "userData"), "user");
			if (!string.IsNullOrEmpty(J.Str(user, "invitedCode")))
			{
				throw new Failure(ErrInviteDone);
			}
			string code;
			fields.TryGetValue("inviteCode", out code);
			code = (code ?? "").Trim();
			JsonObject inviter = FindAccount(a => a != account && a["created"]?.GetValue<bool>() == true &&
				J.Str(J.Obj(J.Obj(a, "userData"), "user"), "inviteCode") == code);
			if (code.Length == 0 || inviter == null)
			{
				throw new Failure(ErrInviteCode);
			}
			user["invitedCode"] = code;
			J.ObjOf(reply.ChangesOf(), "user")["invitedCode"] = code;
			J.ArrOf(J.Obj(inviter, "userData"), "userInvitedReward").Add(new JsonObject
			{
				["id"] = NextEntityId(), ["userId"] = J.Int(inviter, "userId"), ["sendServerId"] = 0,
				["sendUserId"] = J.Int(account, "userId"), ["sendName"] = J.Str(user, "name") ?? "",
				["status"] = 1, ["sendTime"] = J.Now(), ["getTime"] = 0, ["coin"] = 0,
			});
		}

		/// <summary>113 USER_GETDLOGINREWARD: the next day's 7-day login reward (Sevendays column 3, ";"-separated) while fewer are taken than days logged in.</summary>
		private void SevenDayReward(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject extend = J.ObjOf(data, "extend");
			int loginDay = Math.Min(J.Int(account, "loginDays", 1), MaxLoginDay);
			int taken = J.Int(extend, "loginReward");
			if (taken >= loginDay)
			{
				throw new Failure(ErrRewardGot);
			}
			string[] row = Tables.Row("Sevendays", taken + 1);
			GiveAll(data, (row != null && row.Length > 3 ? row[3] : "").Split(';', StringSplitOptions.RemoveEmptyEntries), reply);
			extend["loginReward"] = taken + 1;
			J.ObjOf(reply.ChangesOf(), "extend")["loginReward"] = taken + 1;
		}

		/// <summary>116 USER_BUYFUND: the growth fund, once, for VIP 2 and up, for 100 diamonds; extend.fund keeps the time it was bought.</summary>
		private void BuyFund(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject extend = J.ObjOf(data, "extend");
			if (J.Int(extend, "fund") != 0)
			{
				throw new Failure(ErrFundBought);
			}
			if (J.Int(J.Obj(data, "account"), "vip") < FundVip)
			{
				throw new Failure(ErrFundVipLack);
			}
			TakeMoney(data, FundPrice, reply);
			extend["fund"] = J.Now();
			J.ObjOf(reply.ChangesOf(), "extend")["fund"] = J.Int(extend, "fund");
		}

		/// <summary>117 USER_GETDENERGY: 40 energy at lunch (12:00-14:59) or dinner (21:00-23:59) by the server's local hour, each once a day (daily limits 13 and 14).</summary>
		private void MealEnergy(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int hour = (J.Now() + settings.ZoneOffset) / 3600 % 24;
			int meal = hour >= 12 && hour < 15 ? LimitLunch : hour >= 21 ? LimitDinner : 0;
			if (meal == 0)
			{
				throw new Failure(ErrNotMealTime);
			}
			JsonObject eaten = Limit(data, 2, meal, 0);
			if (J.Int(eaten, "limitNum") > 0)
			{
				throw new Failure(ErrMealGot);
			}
			Give(data, "7_0_" + MealEnergyGain, reply);
			CountLimit(data, eaten, 2, 1, reply);
		}

		/// <summary>1301 BOX_GETUSERMAPBOX: the player's nine coordinates once it has them (mapBox 1), else none.</summary>
		private void MapBoxes(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int mapBox = J.Int(J.Obj(data, "extend"), "mapBox");
			reply.Data["res"] = mapBox == 1 ? J.ArrOf(data, "userBox").DeepClone() : new JsonArray();
			reply.Data["mapBox"] = mapBox;
		}

		/// <summary>1302 BOX_GETAREWARD: code, another player's coordinate not yet activated: activates it, gives a hero drawn from BoxDrop 901 (once, lifetime limit 11) and the player's own nine coordinates (mapBox 1); the coordinate's owner gets push 1304 (code, userId).</summary>
		private void ActivateBox(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject got = Limit(data, 1, LimitBoxA, 0);
			if (J.Int(got, "limitNum") > 0)
			{
				throw new Failure(ErrBoxGot);
			}
			string code;
			fields.TryGetValue("code", out code);
			JsonObject box = null, owner = null;
			foreach (JsonObject other in Accounts())
			{
				if (other == account) continue;
				foreach (JsonNode node in J.ArrOf(J.Obj(other, "userData") ?? new JsonObject(), "userBox"))
				{
					if (J.Str(node, "code") == code) (box, owner) = ((JsonObject)node, other);
				}
			}
			if (box == null)
			{
				throw new Failure(ErrBoxCode);
			}
			if (J.Int(box, "acceptId") != 0)
			{
				throw new Failure(ErrBoxAccepted);
			}
			box["acceptId"] = J.Int(account, "userId");
			box["acceptTime"] = J.Now();
			GiveBoxDrop(data, BoxDropA, reply);
			CountLimit(data, got, 1, 1, reply);

			JsonObject extend = J.ObjOf(data, "extend");
			if (J.Int(extend, "mapBox") == 0)
			{
				JsonArray own = J.ArrOf(data, "userBox");
				own.Clear();
				while (own.Count < 9)
				{
					string newCode = NewBoxCode();
					own.Add(new JsonObject { ["id"] = NextEntityId(), ["sendId"] = J.Int(account, "userId"), ["acceptId"] = 0, ["acceptTime"] = 0, ["code"] = newCode });
				}
				extend["mapBox"] = 1;
				J.ObjOf(reply.ChangesOf(), "extend")["mapBox"] = 1;
			}
			StandInServers.Push?.PushToUser(J.Int(owner, "userId"), 1304, new JsonObject { ["code"] = code, ["userId"] = J.Int(account, "userId") });
		}

		/// <summary>1303 BOX_GETSREWARD: once all nine of the player's coordinates are activated, a hero drawn from BoxDrop 902 (once, lifetime limit 12).</summary>
		private void CollectBoxes(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject got = Limit(data, 1, LimitBoxS, 0);
			if (J.Int(got, "limitNum") > 0)
			{
				throw new Failure(ErrBoxGot);
			}
			JsonArray boxes = J.ArrOf(data, "userBox");
			bool all = J.Int(J.Obj(data, "extend"), "mapBox") == 1 && boxes.Count == 9;
			foreach (JsonNode box in boxes)
			{
				all &= J.Int(box, "acceptId") != 0;
			}
			if (!all)
			{
				throw new Failure(ErrBoxNotAll);
			}
			GiveBoxDrop(data, BoxDropS, reply);
			CountLimit(data, got, 1, 1, reply);
		}

		private void GiveBoxDrop(JsonObject data, int boxId, Reply reply)
		{
			var rows = Tables.Rows("BoxDrop").FindAll(r => CsvTables.Int(r, 1) == boxId);
			string[] drop = DrawByWeight(rows, 5);
			if (drop != null)
			{
				Give(data, CsvTables.Int(drop, 2) + "_" + CsvTables.Int(drop, 3) + "_" + CsvTables.Int(drop, 4), reply);
			}
		}

		/// <summary>A new coordinate: 12 digits no player's box has.</summary>
		private string NewBoxCode()
		{
			while (true)
			{
				var chars = new char[12];
				for (int i = 0; i < chars.Length; i++)
				{
					chars[i] = (char)('0' + dice.Next(10));
				}
				string code = new string(chars);
				bool used = false;
				foreach (JsonObject a in Accounts())
				{
					foreach (JsonNode node in J.ArrOf(J.Obj(a, "userData") ?? new JsonObject(), "userBox"))
					{
						used |= J.Str(node, "code") == code;
					}
				}
				if (!used)
				{
					return code;
				}
			}
		}

		/// <summary>Completes a seller: its goods drawn from the MyBusiness rows of its group (= sellerId) by weight, with their number, and its leaving time (SellerStay from now).</summary>
		private void FillSeller(JsonObject seller)
		{
			int sellerId = J.Int(seller, "sellerId", 1);
			seller["sellerId"] = sellerId;
			if (seller["goodsId"] == null)
			{
				string[] goods = DrawByWeight(Tables.Rows("MyBusiness").FindAll(r => CsvTables.Int(r, 1) == sellerId), 3);
				seller["goodsId"] = CsvTables.Int(goods, 2);
				seller["goodsMaxNum"] = CsvTables.Int(goods, 4, 1);
			}
			if (seller["goodsNum"] == null) seller["goodsNum"] = 0;
			if (seller["expire"] == null) seller["expire"] = J.Now() + SellerStay;
		}

		private JsonObject SellerAt(JsonObject data, int index)
		{
			JsonArray sellers = J.ArrOf(data, "sseller");
			if (index < 0 || index >= sellers.Count)
			{
				throw new Failure(ErrSellerGone);
			}
			return (JsonObject)sellers[index];
		}

		/// <summary>As Seller.CanGet: the seller has left (expire + 10 s) or sold all its goods.</summary>
		private static bool SellerDone(JsonObject seller) =>
			J.Int(seller, "expire") + 10 <= J.Now() || J.Int(seller, "goodsNum") >= J.Int(seller, "goodsMaxNum");

		/// <summary>1702 SSELLER_BUY: index in the player's sellers: one of its goods (a Shop row: price column 7 at the discount of column 14, in diamonds or gold by column 6).</summary>
		private void SellerBuy(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject seller = SellerAt(data, IntField(fields, "index"));
			if (SellerDone(seller))
			{
				throw new Failure(ErrSellerSoldOut);
			}
			string[] shop = Tables.Row("Shop", J.Int(seller, "goodsId"));
			int price = (int)Math.Ceiling(CsvTables.Int(shop, 7) * CsvTables.Int(shop, 14, 100) / 100f);
			if (CsvTables.Int(shop, 6) == 1)
			{
				TakeGold(data, price, reply);
			}
			else
			{
				TakeMoney(data, price, reply);
			}
			Give(data, CsvTables.Int(shop, 8) + "_" + CsvTables.Int(shop, 9) + "_" + CsvTables.Int(shop, 10), reply);
			seller["goodsNum"] = J.Int(seller, "goodsNum") + 1;
		}

		/// <summary>1703 SSELLER_GETUSSREWARD: index, x2 (0/1): once the seller is done, its reward (MyBusinessman column 4); x2 doubles it for the MyBusinessman column 6 item, column 7 of them. The seller leaves.</summary>
		private void SellerReward(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int index = IntField(fields, "index");
			JsonObject seller = SellerAt(data, index);
			if (!SellerDone(seller))
			{
				throw new Failure(ErrSellerNotReady);
			}
			string[] man = Tables.Row("MyBusinessman", J.Int(seller, "sellerId"));
			string[] reward = (man != null && man.Length > 4 ? man[4].Trim() : "").Split('_');
			int times = 1;
			if (IntField(fields, "x2") == 1)
			{
				TakeItem(data, CsvTables.Int(man, 6), CsvTables.Int(man, 7), reply);
				times = 2;
			}
			if (reward.Length == 3)
			{
				Give(data, reward[0] + "_" + reward[1] + "_" + int.Parse(reward[2], CultureInfo.InvariantCulture) * times, reply);
			}
			J.ArrOf(data, "sseller").RemoveAt(index);
		}
	}
}
