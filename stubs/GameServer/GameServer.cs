// Stand-in for the game server (JSON over HTTP): one POST endpoint taking the form fields Http.cs
// sends (op, token, v, r and the op's own fields; form-urlencoded or a JSON object, gzip allowed) and
// answering {"op","data","error"?,"changes"?,"removes"?} as Http.Callback reads it. Replies are
// computed from the request and the player state kept in memory (from start-state.json, optionally
// saved in a data folder), using the design tables in <AssetsPath>/Csv.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>One request as the game server received it (for tests).</summary>
	public class ReceivedRequest
	{
		public int Op;
		public Dictionary<string, string> Fields;
		public string Error;

		public override string ToString()
		{
			var sb = new StringBuilder("op " + Op);
			foreach (var pair in Fields)
			{
				sb.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
			}
			if (Error != null)
			{
				sb.Append(" -> error ").Append(Error);
			}
			return sb.ToString();
		}
	}

	public partial class GameServer
	{
		// Error codes this server answers with; each needs a row in the Error table (column 1).
		public const string ErrToken = "core.errToken";
		public const string ErrVersion = "core.versionUpdate";
		public const string ErrUnknownOp = "core.notSupported";
		public const string ErrNameEmpty = "user.nameEmpty";
		public const string ErrNameExist = "user.nameExists";
		public const string ErrCreated = "user.created";
		public const string ErrUserNotFound = "user.notFound";
		public const string ErrGoldLack = "user.goldNotEnough";
		public const string ErrItemLack = "item.notEnough";
		public const string ErrRewardGot = "user.loginRewardGot";
		public const string ErrHeroNotFound = "hero.notFound";
		public const string ErrPosition = "hero.positionErr";
		public const string ErrTeamEmpty = "hero.lastInTeam";
		public const string ErrDevour = "hero.devourErr";
		public const string ErrLevelMax = "hero.maxLevel";
		public const string ErrStarMax = "hero.maxStar";
		public const string ErrLevelLack = "hero.levelNotEnough";

		private class Reply
		{
			public JsonObject Data = new JsonObject();
			public JsonObject Changes;
			public JsonObject Removes;
			public string Error;

			public JsonObject ChangesOf() => Changes ?? (Changes = new JsonObject());
			public JsonObject RemovesOf() => Removes ?? (Removes = new JsonObject());
		}

		private class Failure : Exception
		{
			public readonly string Code;
			public Failure(string code) : base(code) { Code = code; }
		}

		private readonly StandInSettings settings;
		private readonly MiniHttpServer http;
		private readonly Func<int> pushPort;
		private readonly Func<int> pushVersion;
		private readonly object gate = new object();
		private JsonObject start;
		private JsonObject store;
		private readonly HashSet<string> refusedTokens = new HashSet<string>();

		public CsvTables Tables { get; }
		public int Port => http.Port;

		private readonly List<ReceivedRequest> received = new List<ReceivedRequest>();

		/// <summary>Every request received so far, in order (a copy, for tests).</summary>
		public ReceivedRequest[] Received
		{
			get { lock (received) return received.ToArray(); }
		}

		/// <summary>The last request of that op received, or null.</summary>
		public ReceivedRequest LastReceived(int op)
		{
			lock (received) return received.FindLast(r => r.Op == op);
		}

		public GameServer(StandInSettings settings, Func<int> pushPort, Func<int> pushVersion)
		{
			this.settings = settings;
			this.pushPort = pushPort;
			this.pushVersion = pushVersion;
			Tables = new CsvTables(settings.AssetsPath);
			J.Shift = ClockShift();
			http = new MiniHttpServer("game server", Handle);
			LoadState();
		}

		/// <summary>
		/// Listens on settings.GamePort. With port 0 and a data folder it first tries the port of the
		/// last run (kept in the state), so the serverUrl a returning client saved still answers, as a
		/// real server's address stays the same.
		/// </summary>
		public void Start()
		{
			int last = settings.GamePort == 0 && StateFile != null ? J.Int(store, "gamePort") : 0;
			try
			{
				http.Start(last != 0 ? last : settings.GamePort);
			}
			catch (System.Net.Sockets.SocketException) when (last != 0)
			{
				http.Start(settings.GamePort);
			}
			if (StateFile != null)
			{
				lock (gate)
				{
					store["gamePort"] = http.Port;
					SaveState();
				}
			}
		}

		public void Stop() => http.Stop();

		#region State

		private string StateFile =>
			string.IsNullOrEmpty(settings.DataFolder) ? null : Path.Combine(settings.DataFolder, "server-state.json");

		private static JsonObject ReadStartState(string path)
		{
			string text;
			if (!string.IsNullOrEmpty(path))
			{
				text = File.ReadAllText(path);
			}
			else
			{
				using (Stream s = typeof(GameServer).Assembly.GetManifestResourceStream("GameServer.start-state.json"))
				using (var reader = new StreamReader(s, Encoding.UTF8))
				{
					text = reader.ReadToEnd();
				}
			}
			return (JsonObject)JsonNode.Parse(text);
		}

		private void LoadState()
		{
			start = ReadStartState(settings.StartStatePath);
			string file = StateFile;
			if (file != null && File.Exists(file))
			{
				store = (JsonObject)JsonNode.Parse(File.ReadAllText(file));
				return;
			}
			store = new JsonObject
			{
				["nextUserId"] = J.Int(start, "firstUserId", 10001),
				["nextEntityId"] = J.Int(start, "firstEntityId", 1000),
				["accounts"] = new JsonArray(),
			};
			if (start["accounts"] is JsonArray premade)
			{
				foreach (JsonNode node in premade)
				{
					var a = (JsonObject)node.DeepClone();
					int userId = NextUserId();
					a["userId"] = userId;
					a["created"] = true;
					a["token"] = null;
					JsonObject data = J.ObjOf(a, "userData");
					FillUserData(data, userId, J.Str(a, "name"));
					J.ArrOf(store, "accounts").Add(a);
				}
			}
		}

		private void SaveState()
		{
			string file = StateFile;
			if (file == null)
			{
				return;
			}
			Directory.CreateDirectory(settings.DataFolder);
			string temp = file + ".tmp";
			File.WriteAllText(temp, J.Text(store, true));
			File.Move(temp, file, true);
		}

		private int NextUserId()
		{
			int id = J.Int(store, "nextUserId");
			store["nextUserId"] = id + 1;
			return id;
		}

		private int NextEntityId()
		{
			int id = J.Int(store, "nextEntityId");
			store["nextEntityId"] = id + 1;
			return id;
		}

		private IEnumerable<JsonObject> Accounts()
		{
			foreach (JsonNode node in J.ArrOf(store, "accounts"))
			{
				yield return (JsonObject)node;
			}
		}

		private JsonObject FindAccount(Func<JsonObject, bool> match)
		{
			foreach (JsonObject a in Accounts())
			{
				if (match(a))
				{
					return a;
				}
			}
			return null;
		}

		private JsonObject AccountByPerson(string person) => FindAccount(a => J.Str(a, "person") == person);

		/// <summary>Completes a stored userData: user ids and name, an invite code ("I" and the id in eight digits: the nine characters UIAdventureInvite takes), entity ids, each hero's color.</summary>
		private void FillUserData(JsonObject data, int userId, string name)
		{
			int now = J.Now();
			JsonObject user = J.ObjOf(data, "user");
			user["id"] = userId;
			user["accountId"] = userId;
			user["name"] = name ?? "";
			if (user["inviteCode"] == null) user["inviteCode"] = "I" + userId.ToString("D8");
			if (user["invitedCode"] == null) user["invitedCode"] = "";
			foreach (string key in new[] { "lastModify", "lastBModify", "lastPKModify" })
			{
				if (user[key] == null) user[key] = now;
			}
			JsonObject account = J.ObjOf(data, "account");
			if (account["loginTime"] == null) account["loginTime"] = now;
			J.ObjOf(data, "extend");
			JsonObject bag = J.ObjOf(data, "bag");
			foreach (string key in new[] { "items", "equips", "runes", "totems" })
			{
				foreach (JsonNode e in J.ArrOf(bag, key))
				{
					if (e["id"] == null) e["id"] = NextEntityId();
				}
			}
			foreach (JsonNode mb in J.ArrOf(data, "mb"))
			{
				if (mb["id"] == null) mb["id"] = NextEntityId();
			}
			if (data["arena"] == null) data["arena"] = new JsonObject { ["score"] = 0, ["grade"] = 1 };
			FillNotices(data, now);
			FillMails(data);
			FillShop(data);
			foreach (JsonNode node in J.ArrOf(data, "heros"))
			{
				NormalizeHero((JsonObject)node);
			}
			FillAdventure(data, userId);
		}

		private void NormalizeHero(JsonObject hero)
		{
			if (hero["id"] == null) hero["id"] = NextEntityId();
			int heroId = J.Int(hero, "heroId");
			if (hero["color"] == null) hero["color"] = CsvTables.Int(Tables.Row("Hero", heroId), 6, 1);
			foreach (string key in new[] { "star", "level" })
			{
				if (hero[key] == null) hero[key] = 1;
			}
			foreach (string key in new[] { "exp", "position" })
			{
				if (hero[key] == null) hero[key] = 0;
			}
			// exp is the total earned, so a hero of level n holds at least what finishes level n-1.
			int level = J.Int(hero, "level", 1);
			if (level > 1)
			{
				hero["exp"] = Math.Max(J.Int(hero, "exp"), CsvTables.Int(Tables.Row("HeroLevel", level - 1), 1));
			}
		}

		#endregion

		#region Game rules from the tables

		private int Today => (J.Now() + settings.ZoneOffset) / 86400;

		private int SecondsToNextDay
		{
			get
			{
				int local = J.Now() + settings.ZoneOffset;
				return 86400 - local % 86400;
			}
		}

		/// <summary>Days 1..n with a Sevendays row (at most 7): the client builds one reward a day up to maxLoginDay.</summary>
		private int MaxLoginDay
		{
			get
			{
				int n = 0;
				while (n < 7 && Tables.Row("Sevendays", n + 1) != null)
				{
					n++;
				}
				return n;
			}
		}

		/// <summary>Cumulative exp that finishes a hero level (HeroLevel column 1).</summary>
		private int LevelExp(int level) => CsvTables.Int(Tables.Row("HeroLevel", level), 1, int.MaxValue);

		/// <summary>Exp a hero gives when devoured, as Hero.ExpEating computes it.</summary>
		private int ExpEating(JsonObject hero)
		{
			int level = J.Int(hero, "level", 1);
			int before = level == 1 ? 0 : CsvTables.Int(Tables.Row("HeroLevel", level - 1), 1);
			return (int)Math.Floor(CsvTables.Int(Tables.Row("Hero", J.Int(hero, "heroId")), 9) + before / 5f);
		}

		/// <summary>The highest level a hero may reach: twice the player's level, the HERO_MAX_LEVEL constant and the last HeroLevel row.</summary>
		private int HeroLevelCap(JsonObject data)
		{
			int cap = J.Int(J.Obj(data, "user"), "level", 1) * 2;
			foreach (string[] row in Tables.Rows("MaxConstCtrl"))
			{
				if (row.Length > 2 && row[1].Trim() == "HERO_MAX_LEVEL")
				{
					cap = Math.Min(cap, CsvTables.Int(row, 2, cap));
				}
			}
			int last = 0;
			while (Tables.Row("HeroLevel", last + 1) != null)
			{
				last++;
			}
			return Math.Min(cap, last);
		}

		/// <summary>Stat = base + floor(grow * level * (HeroColor col 2 + HeroColor col 1 * (star - 1))), as Hero.CalcPropertyValue.</summary>
		private int Stat(string[] hero, string[] color, int baseCol, int growCol, int level, int star)
		{
			float bRatio = CsvTables.Float(color, 1);
			float gRatio = CsvTables.Float(color, 2, 1f);
			return (int)Math.Floor(CsvTables.Float(hero, baseCol) + CsvTables.Float(hero, growCol) * level * (gRatio + bRatio * (star - 1)));
		}

		private float Fighting(int key, float fallback)
		{
			string[] row = Tables.Row("Fighting", key);
			return row == null ? fallback : CsvTables.Float(row, 3, fallback);
		}

		/// <summary>The hero object the client reads: the stored fields plus stats and power from the tables.</summary>
		private JsonObject HeroOut(JsonObject stored)
		{
			var hero = (JsonObject)stored.DeepClone();
			string[] row = Tables.Row("Hero", J.Int(stored, "heroId"));
			string[] color = Tables.Row("HeroColor", J.Int(stored, "color"));
			int level = J.Int(stored, "level", 1);
			int star = J.Int(stored, "star", 1);
			int att = Stat(row, color, 17, 13, level, star);
			int def = Stat(row, color, 18, 14, level, star);
			int hp = Stat(row, color, 19, 15, level, star);
			int broken = Stat(row, color, 20, 16, level, star);
			hero["hp"] = hp;
			hero["att"] = att;
			hero["def"] = def;
			hero["broken"] = broken;
			hero["speed"] = CsvTables.Int(row, 21);
			hero["hit"] = CsvTables.Int(row, 22);
			hero["dodge"] = CsvTables.Int(row, 23);
			hero["crit"] = CsvTables.Int(row, 24);
			hero["critDef"] = CsvTables.Int(row, 25);
			hero["withstand"] = CsvTables.Int(row, 26);
			hero["accurate"] = CsvTables.Int(row, 27);
			AddGear(stored, hero);
			att = J.Int(hero, "att");
			def = J.Int(hero, "def");
			hp = J.Int(hero, "hp");
			broken = J.Int(hero, "broken");
			// Power as the client's preview hero computes it from the Fighting weights.
			float power = 0;
			power += (float)Math.Round(Fighting(101, 1) * (1 + 0.16f * Fighting(11, 0)) * att);
			power += (float)Math.Round(Fighting(100, 1) * hp);
			power += (float)Math.Round(Fighting(102, 1) * (1 + 0.5f * Fighting(12, 0)) * def);
			power += (float)Math.Round(Fighting(104, 1) * (1 + 0.16f * Fighting(11, 0)) * broken);
			hero["power"] = (int)power;
			if (hero["fates"] == null) hero["fates"] = new JsonArray();
			return hero;
		}

		private int TeamPower(JsonObject data)
		{
			int power = 0;
			foreach (JsonNode node in J.ArrOf(data, "heros"))
			{
				if (J.Int(node, "position") > 0)
				{
					power += J.Int(HeroOut((JsonObject)node), "power");
				}
			}
			return power;
		}

		/// <summary>The userData the client's Player.InitUserData reads.</summary>
		private JsonObject UserDataOut(JsonObject account)
		{
			JsonObject stored = J.Obj(account, "userData");
			var data = (JsonObject)stored.DeepClone();
			var heros = new JsonArray();
			foreach (JsonNode node in J.ArrOf(stored, "heros"))
			{
				heros.Add(HeroOut((JsonObject)node));
			}
			data["heros"] = heros;
			var mbs = new JsonArray();
			foreach (JsonNode node in J.ArrOf(stored, "mb"))
			{
				mbs.Add(MbOut((JsonObject)node));
			}
			data["mb"] = mbs;
			J.ObjOf(data, "user")["power"] = TeamPower(stored);
			CapsOut(stored, J.ObjOf(data, "user"));
			data["nextBattles"] = NextBattles(stored);
			data["uos"] = OpenFeatures(stored);
			data["randoms"] = BattleRandoms();
			JsonObject extend = J.ObjOf(data, "extend");
			int maxLoginDay = MaxLoginDay;
			extend["maxLoginDay"] = maxLoginDay;
			extend["loginDay"] = Math.Min(J.Int(account, "loginDays", 1), maxLoginDay);
			extend["loginReward"] = Math.Min(J.Int(extend, "loginReward"), J.Int(extend, "loginDay"));
			if (extend["newGuide"] == null) extend["newGuide"] = "";
			data["userBoss"] = UserBossOut(J.Int(account, "userId"));
			data["oreReports"] = OreReportsOut(account);
			if (J.Obj(data, "userFriends") is JsonObject friends)
			{
				foreach (JsonNode entry in J.ArrOf(friends, "friendDetail"))
				{
					FillFriend((JsonObject)entry);
				}
			}
			SocialOut(account, data);
			return data;
		}

		/// <summary>The GradeOpen ids the player already meets, as the client's CheckGradOpen tests them: level (column 3), VIP level (column 4) and stage fought (column 5, 0 none).</summary>
		private JsonArray OpenFeatures(JsonObject data)
		{
			var open = new JsonArray();
			int level = J.Int(J.Obj(data, "user"), "level", 1), vip = J.Int(J.Obj(data, "account"), "vip");
			foreach (string[] row in Tables.Rows("GradeOpen"))
			{
				int stage = CsvTables.Int(row, 5);
				if (level >= CsvTables.Int(row, 3) && vip >= CsvTables.Int(row, 4) && (stage <= 0 || FoughtStage(data, stage) != null))
				{
					open.Add(CsvTables.Int(row, 0));
				}
			}
			return open;
		}

		/// <summary>A stored friend entry names the other account by "person"; the client's Friend reads that account's id, name, icon, level, exp, achieve, power and vip.</summary>
		private void FillFriend(JsonObject entry)
		{
			JsonObject other = AccountByPerson(J.Str(entry, "person"));
			JsonObject user = J.Obj(J.Obj(other, "userData"), "user");
			if (user == null)
			{
				return;
			}
			entry["friendId"] = J.Int(other, "userId");
			entry["name"] = J.Str(user, "name") ?? "";
			entry["icon"] = J.Int(user, "icon");
			entry["level"] = J.Int(user, "level", 1);
			entry["exp"] = J.Int(user, "exp");
			entry["achieve"] = J.Int(user, "achieve");
			entry["loginTime"] = J.Int(J.Obj(J.Obj(other, "userData"), "account"), "loginTime");
			entry["power"] = TeamPower(J.Obj(other, "userData"));
			entry["vip"] = J.Int(J.Obj(J.Obj(other, "userData"), "account"), "vip");
			if (entry["status"] == null) entry["status"] = 2;
		}

		private JsonObject FindHero(JsonObject data, int id)
		{
			foreach (JsonNode node in J.ArrOf(data, "heros"))
			{
				if (J.Int(node, "id") == id)
				{
					return (JsonObject)node;
				}
			}
			return null;
		}

		private void TakeGold(JsonObject data, int cost, Reply reply)
		{
			JsonObject user = J.ObjOf(data, "user");
			int gold = J.Int(user, "gold");
			if (gold < cost)
			{
				throw new Failure(ErrGoldLack);
			}
			user["gold"] = gold - cost;
			J.ObjOf(reply.ChangesOf(), "user")["gold"] = gold - cost;
		}

		private readonly Random dice = new Random();

		/// <summary>A random row of a table's rows that match, by the weight in column weightCol; null when none weighs.</summary>
		private string[] DrawByWeight(List<string[]> rows, int weightCol)
		{
			int total = 0;
			foreach (string[] row in rows)
			{
				total += Math.Max(0, CsvTables.Int(row, weightCol));
			}
			if (total <= 0)
			{
				return null;
			}
			int pick = dice.Next(total);
			foreach (string[] row in rows)
			{
				pick -= Math.Max(0, CsvTables.Int(row, weightCol));
				if (pick < 0)
				{
					return row;
				}
			}
			return null;
		}

		/// <summary>The ids of a comma-separated field; one that is no number reads as -1.</summary>
		private static List<int> IdList(Dictionary<string, string> fields, string key)
		{
			string text;
			fields.TryGetValue(key, out text);
			var ids = new List<int>();
			foreach (string s in (text ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				ids.Add(int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int id) ? id : -1);
			}
			return ids;
		}

		/// <summary>An entry of a bag list ("equips", "runes", "totems") by id, or null.</summary>
		private static JsonObject FindIn(JsonObject data, string kind, int id)
		{
			foreach (JsonNode node in J.ArrOf(J.ObjOf(data, "bag"), kind))
			{
				if (J.Int(node, "id") == id)
				{
					return (JsonObject)node;
				}
			}
			return null;
		}

		private JsonObject BagItem(JsonObject data, int itemId)
		{
			foreach (JsonNode node in J.ArrOf(J.ObjOf(data, "bag"), "items"))
			{
				if (J.Int(node, "itemId") == itemId)
				{
					return (JsonObject)node;
				}
			}
			return null;
		}

		private int ItemCount(JsonObject data, int itemId) => J.Int(BagItem(data, itemId), "itemNum");

		/// <summary>Takes num of a bag item, removing the entry when none is left.</summary>
		private void TakeItem(JsonObject data, int itemId, int num, Reply reply)
		{
			JsonObject item = BagItem(data, itemId);
			int have = J.Int(item, "itemNum");
			if (num <= 0 || have < num)
			{
				throw new Failure(ErrItemLack);
			}
			if (have == num)
			{
				J.ArrOf(J.ObjOf(data, "bag"), "items").Remove(item);
				J.ArrOf(reply.RemovesOf(), "items").Add(J.Int(item, "id"));
			}
			else
			{
				item["itemNum"] = have - num;
				J.ArrOf(reply.ChangesOf(), "items").Add(new JsonObject { ["id"] = J.Int(item, "id"), ["itemNum"] = have - num });
			}
		}

		// The lists of userData.userLimit by the Shop column 17 kinds (BuyLimit.cs), and their keys in the changes.
		private static readonly string[] LimitLists = { null, "life", "daily", "week" };
		private static readonly string[] LimitChanges = { null, "lifeLimit", "dailyLimit", "weekLimit" };

		/// <summary>A limit entry of the player (list 1 life, 2 daily, 3 week); a new one is made at 0 and kept once counted (the client takes a kept entry of some types as used); a daily one from another day starts again at 0.</summary>
		private JsonObject Limit(JsonObject data, int kind, int typeId, int limitId)
		{
			JsonArray list = J.ArrOf(J.ObjOf(data, "userLimit"), LimitLists[kind]);
			foreach (JsonNode node in list)
			{
				if (J.Int(node, "typeId") == typeId && J.Int(node, "limitId") == limitId)
				{
					if (kind == 2 && J.Int(node, "day") != Today)
					{
						node["limitNum"] = 0;
						node["day"] = Today;
					}
					return (JsonObject)node;
				}
			}
			var limit = new JsonObject
			{
				["id"] = NextEntityId(), ["typeId"] = typeId, ["limitId"] = limitId, ["limitNum"] = 0,
				["userId"] = J.Int(J.Obj(data, "user"), "id"), ["day"] = Today,
			};
			return limit;
		}

		private void CountLimit(JsonObject data, JsonObject limit, int kind, int add, Reply reply)
		{
			JsonArray list = J.ArrOf(J.ObjOf(data, "userLimit"), LimitLists[kind]);
			if (!list.Contains(limit))
			{
				list.Add(limit);
			}
			limit["limitNum"] = J.Int(limit, "limitNum") + add;
			J.ArrOf(reply.ChangesOf(), LimitChanges[kind]).Add(limit.DeepClone());
		}

		/// <summary>Gives each "type_id_count" of a list.</summary>
		private void GiveAll(JsonObject data, IEnumerable<string> rewards, Reply reply)
		{
			foreach (string reward in rewards)
			{
				Give(data, reward.Trim(), reply);
			}
		}

		/// <summary>Gives one reward "type_id_count" (ItemType numbers) and records it in the reply's changes.</summary>
		private void Give(JsonObject data, string reward, Reply reply)
		{
			string[] parts = reward.Split('_');
			if (parts.Length != 3)
			{
				return;
			}
			int type = int.Parse(parts[0], CultureInfo.InvariantCulture);
			int entry = int.Parse(parts[1], CultureInfo.InvariantCulture);
			int count = int.Parse(parts[2], CultureInfo.InvariantCulture);
			JsonObject changes = reply.ChangesOf();
			JsonObject user = J.ObjOf(data, "user");
			switch (type)
			{
				case 5: // Gold
					user["gold"] = J.Int(user, "gold") + count;
					J.ObjOf(changes, "user")["gold"] = J.Int(user, "gold");
					break;
				case 6: // Coin (the client counts coupon increases as coin gains)
					JsonObject account = J.ObjOf(data, "account");
					account["coupon"] = J.Int(account, "coupon") + count;
					J.ObjOf(changes, "account")["coupon"] = J.Int(account, "coupon");
					break;
				case 7: // Energy
					user["lastEnergy"] = J.Int(user, "lastEnergy") + count;
					J.ObjOf(changes, "user")["lastEnergy"] = J.Int(user, "lastEnergy");
					break;
				case 8: // Achievement points
					user["achieve"] = J.Int(user, "achieve") + count;
					J.ObjOf(changes, "user")["achieve"] = J.Int(user, "achieve");
					break;
				case 1000: // User exp
					user["exp"] = J.Int(user, "exp") + count;
					J.ObjOf(changes, "user")["exp"] = J.Int(user, "exp");
					break;
				case 2: // Item
					JsonObject item = BagItem(data, entry);
					if (item == null)
					{
						item = new JsonObject { ["id"] = NextEntityId(), ["itemId"] = entry, ["itemNum"] = 0, ["expire"] = 0, ["sailPrice"] = CsvTables.Int(Tables.Row("Props", entry), 7) };
						J.ArrOf(J.ObjOf(data, "bag"), "items").Add(item);
					}
					item["itemNum"] = J.Int(item, "itemNum") + count;
					J.ArrOf(changes, "items").Add(item.DeepClone());
					break;
				case 3: // Hero
					for (int i = 0; i < count; i++)
					{
						var hero = new JsonObject { ["heroId"] = entry };
						NormalizeHero(hero);
						J.ArrOf(data, "heros").Add(hero);
						J.ArrOf(changes, "heros").Add(HeroOut(hero));
					}
					break;
			}
		}

		#endregion

		#region Requests

		private static Dictionary<string, string> ParseFields(HttpRequestData request)
		{
			var fields = new Dictionary<string, string>();
			string text = Encoding.UTF8.GetString(request.Body).Trim();
			if (text.StartsWith("{"))
			{
				if (JsonNode.Parse(text) is JsonObject o)
				{
					foreach (var pair in o)
					{
						fields[pair.Key] = pair.Value is JsonValue v && v.TryGetValue(out string s) ? s : pair.Value?.ToJsonString();
					}
				}
			}
			else
			{
				foreach (string source in new[] { request.Query, text })
				{
					if (string.IsNullOrEmpty(source))
					{
						continue;
					}
					foreach (string pair in source.Split('&', StringSplitOptions.RemoveEmptyEntries))
					{
						int eq = pair.IndexOf('=');
						string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
						string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
						fields[key] = value;
					}
				}
			}
			return fields;
		}

		private static int IntField(Dictionary<string, string> fields, string key)
		{
			string value;
			int result;
			if (fields.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			if (value != null && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
			{
				return (int)d;
			}
			return 0;
		}

		private HttpResponseData Handle(HttpRequestData request)
		{
			if (request.Method != "POST" && request.Method != "GET")
			{
				return HttpResponseData.Text(405, "POST only");
			}
			Dictionary<string, string> fields = ParseFields(request);
			JsonObject reply = Process(fields);
			return HttpResponseData.Text(200, J.Text(reply), "application/json; charset=utf-8");
		}

		/// <summary>Runs one request (the fields as posted) and returns the reply object; usable without HTTP.</summary>
		public JsonObject Process(Dictionary<string, string> fields)
		{
			int op = IntField(fields, "op");
			var request = new ReceivedRequest { Op = op, Fields = new Dictionary<string, string>(fields) };
			var reply = new Reply();
			lock (gate)
			{
				try
				{
					if (settings.VersionCheck != null && fields.ContainsKey("v") && fields["v"] != settings.VersionCheck)
					{
						throw new Failure(ErrVersion);
					}
					if (op == 101)
					{
						Login(fields, reply);
					}
					else
					{
						string token;
						fields.TryGetValue("token", out token);
						JsonObject account = string.IsNullOrEmpty(token) ? null : FindAccount(a => J.Str(a, "token") == token);
						if (account == null)
						{
							throw new Failure(ErrToken);
						}
						Dispatch(op, fields, account, reply);
					}
					SaveState();
				}
				catch (Failure f)
				{
					reply = new Reply { Error = f.Code };
					reply.Data["error"] = f.Code;
				}
			}
			request.Error = reply.Error;
			lock (received) received.Add(request);

			var json = new JsonObject { ["op"] = op, ["data"] = reply.Data };
			if (reply.Error != null)
			{
				json["error"] = reply.Error;
			}
			else
			{
				if (reply.Changes != null) json["changes"] = reply.Changes;
				if (reply.Removes != null) json["removes"] = reply.Removes;
			}
			return json;
		}

		private void Dispatch(int op, Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			switch (op)
			{
				case 1: ChatSay(fields, account, reply); break;
				case 102: SetName(fields, account, reply); break;
				case 103: InitUser(fields, account, reply); break;
				case 104: FiveStarReward(account, reply); break;
				case 105: AcceptInvite(fields, account, reply); break;
				case 106: LoginReward(account, reply); break;
				case 109: ChangeIcon(fields, account, reply); break;
				case 112: AddNewGuide(fields, account, reply); break;
				case 113: SevenDayReward(account, reply); break;
				case 115: CdkeyPrize(fields, account, reply); break;
				case 116: BuyFund(account, reply); break;
				case 117: MealEnergy(account, reply); break;
				case 201: BattleGetInfo(fields, account, reply); break;
				case 202: BattleFinish(fields, account, reply); break;
				case 203: BattleResetTimes(fields, account, reply); break;
				case 204: BattleGetReward(fields, account, reply); break;
				case 301: Devour(fields, account, reply); break;
				case 302: UpgradeStar(fields, account, reply); break;
				case 303: ComposeHero(fields, account, reply); break;
				case 304: SellHeroes(fields, account, reply); break;
				case 305: SetPosition(fields, account, reply); break;
				case 401: Buy(fields, account, reply); break;
				case 402: Sell(fields, account, reply); break;
				case 403: Bar(fields, account, reply); break;
				case 404: UseItem(fields, account, reply); break;
				case 408: BarTen(account, reply); break;
				case 501: SwitchEquips(fields, account, reply); break;
				case 502: RefineEquip(fields, account, reply); break;
				case 602: MissionPrize(fields, account, reply); break;
				case 606: MissionCounts(account, reply); break;
				case 702: InviteFriend(fields, account, reply); break;
				case 703: ConfirmFriend(fields, account, reply); break;
				case 704: RefuseFriend(fields, account, reply); break;
				case 705: DeleteFriend(fields, account, reply); break;
				case 706: SendGift(fields, account, reply); break;
				case 707: AcceptGift(fields, account, reply); break;
				case 711: Visit(fields, reply); break;
				case 718: BossResponse(account, reply); break;
				case 802: ReadMail(fields, account, reply); break;
				case 803: DeleteMail(fields, account, reply); break;
				case 804: TakeAttachment(fields, account, reply); break;
				case 902: ChoiceMb(fields, account, reply); break;
				case 903: MbLevelUp(fields, account, reply); break;
				case 904: MbEvolve(fields, account, reply); break;
				case 905: MbRemodel(fields, account, reply); break;
				case 907: MbSell(fields, account, reply); break;
				case 908: MbChipCompose(fields, account, reply); break;
				case 910: MbWash(fields, account, reply); break;
				case 911: MbSaveProps(fields, account, reply); break;
				case 1001: ArenaGetInfo(account, reply); break;
				case 1002: ArenaGetEnemy(fields, account, reply); break;
				case 1003: ArenaFinish(fields, account, reply); break;
				case 1004: ArenaRefresh(fields, account, reply); break;
				case 1005: ArenaGetAward(account, reply); break;
				case 1007: ArenaBuy(account, reply); break;
				case 1008: ArenaReports(account, reply); break;
				case 1009: ArenaGetReward(account, reply); break;
				case 1101: GetUserBoss(account, reply); break;
				case 1102: AskBossHelp(fields, account, reply); break;
				case 1106: FightFriendBoss(fields, account, reply); break;
				case 1107: FriendBossPrize(fields, account, reply); break;
				case 1108: GetBoss(fields, account, reply); break;
				case 1109: GetWorldBoss(account, reply); break;
				case 1110: FightWorldBoss(fields, account, reply); break;
				case 1111: WorldBossPrize(account, reply); break;
				case 1112: WorldBossCoolDown(fields, account, reply); break;
				case 1113: GetUserWorldBoss(account, reply); break;
				case 1201: OreFormulas(account, reply); break;
				case 1202: OreCompose(fields, account, reply); break;
				case 1203: OreGetEnemies(fields, account, reply); break;
				case 1204: OreGetEnemy(fields, account, reply); break;
				case 1205: OreFinish(fields, account, reply); break;
				case 1206: OreRefresh(fields, account, reply); break;
				case 1209: OreReports(account, reply); break;
				case 1301: MapBoxes(account, reply); break;
				case 1302: ActivateBox(fields, account, reply); break;
				case 1303: CollectBoxes(account, reply); break;
				case 1401: ActivityList(account, reply); break;
				case 1501: TowerGetEnemy(fields, account, reply); break;
				case 1502: TowerFinish(fields, account, reply); break;
				case 1503: TowerReward(account, reply); break;
				case 1504: TowerAward(account, reply); break;
				case 1601: TotemDevour(fields, account, reply); break;
				case 1603: TotemUse(fields, account, reply); break;
				case 1702: SellerBuy(fields, account, reply); break;
				case 1703: SellerReward(fields, account, reply); break;
				case 1801: DevourRunes(fields, account, reply); break;
				case 1803: SwitchRunes(fields, account, reply); break;
				case 1901: GetRank(fields, account, reply); break;
				case 2001: WarReport(fields, account, reply); break;
				default: throw new Failure(ErrUnknownOp);
			}
		}

		private static string NewToken()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>101 USER_LOGIN: sso, person, deviceType, deviceId (+ token after an earlier login).</summary>
		private void Login(Dictionary<string, string> fields, Reply reply)
		{
			string person;
			fields.TryGetValue("person", out person);
			if (string.IsNullOrEmpty(person))
			{
				throw new Failure(ErrToken);
			}

			// A token the client kept from an earlier session that is no longer current (the
			// server forgot it, or the account has logged in again since) is refused once; the
			// next attempt is a fresh login.
			string old;
			if (fields.TryGetValue("token", out old) && !string.IsNullOrEmpty(old) &&
				FindAccount(a => J.Str(a, "token") == old) == null && refusedTokens.Add(old))
			{
				throw new Failure(ErrToken);
			}

			JsonObject account = AccountByPerson(person);
			if (account == null)
			{
				account = new JsonObject
				{
					["person"] = person,
					["userId"] = NextUserId(),
					["created"] = false,
					["name"] = null,
				};
				J.ArrOf(store, "accounts").Add(account);
			}
			string token = NewToken();
			account["token"] = token;

			int now = J.Now();
			reply.Data["token"] = token;
			reply.Data["chatServer"] = "127.0.0.1:" + pushPort();
			reply.Data["pushPos"] = pushVersion();
			reply.Data["serverTime"] = now;
			reply.Data["zoneOffset"] = settings.ZoneOffset;
			reply.Data["mSeconds"] = SecondsToNextDay;

			if (account["created"]?.GetValue<bool>() == true)
			{
				JsonObject data = J.Obj(account, "userData");
				int today = Today;
				int last = J.Int(account, "lastLoginDay");
				if (last != today)
				{
					int streak = last == today - 1 ? J.Int(account, "loginStreak") + 1 : 1;
					account["loginStreak"] = streak;
					account["loginDays"] = J.Int(account, "loginDays") + 1;
					account["lastLoginDay"] = today;
					// The first login of a day of a returning player has its flip-card reward.
					var rewards = new List<string>();
					if (start["loginRewards"] is JsonArray table)
					{
						for (int i = 0; i < Math.Min(streak, table.Count); i++)
						{
							rewards.Add(table[i].GetValue<string>());
						}
					}
					if (rewards.Count > 0)
					{
						data["userLoginReward"] = new JsonObject { ["status"] = 1, ["rewards"] = string.Join(",", rewards) };
					}
				}
				J.ObjOf(data, "account")["loginTime"] = now;
				FillMissions(data);
				reply.Data["userData"] = UserDataOut(account);
			}
			else
			{
				reply.Data["userData"] = null;
				reply.Data["userName"] = J.Str(account, "name");
			}
		}

		/// <summary>102 USER_SETNAME: name.</summary>
		private void SetName(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			if (account["created"]?.GetValue<bool>() == true)
			{
				throw new Failure(ErrCreated);
			}
			string name;
			fields.TryGetValue("name", out name);
			name = (name ?? "").Trim();
			if (name.Length == 0)
			{
				throw new Failure(ErrNameEmpty);
			}
			if (FindAccount(a => a != account && string.Equals(J.Str(a, "name"), name, StringComparison.OrdinalIgnoreCase)) != null)
			{
				throw new Failure(ErrNameExist);
			}
			account["name"] = name;
		}

		/// <summary>103 USER_INIT: heroId, one of the starting heroes; creates the player from the starting state.</summary>
		private void InitUser(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			if (account["created"]?.GetValue<bool>() == true)
			{
				throw new Failure(ErrCreated);
			}
			if (string.IsNullOrEmpty(J.Str(account, "name")))
			{
				throw new Failure(ErrNameEmpty);
			}
			int heroId = IntField(fields, "heroId");
			bool allowed = false;
			foreach (JsonNode node in J.ArrOf(start, "startingHeroes"))
			{
				allowed |= node.GetValue<int>() == heroId;
			}
			if (!allowed || Tables.Row("Hero", heroId) == null)
			{
				throw new Failure(ErrHeroNotFound);
			}

			var data = (JsonObject)J.ObjOf(start, "newAccount").DeepClone();
			J.ObjOf(data, "user")["icon"] = heroId;
			J.ArrOf(data, "heros").Add(new JsonObject { ["heroId"] = heroId, ["star"] = 1, ["level"] = 1, ["exp"] = 0, ["position"] = 1 });
			int userId = J.Int(account, "userId");
			FillUserData(data, userId, J.Str(account, "name"));
			account["userData"] = data;
			account["created"] = true;
			account["lastLoginDay"] = Today;
			account["loginStreak"] = 1;
			account["loginDays"] = 1;
			reply.Data["userData"] = UserDataOut(account);
		}

		/// <summary>106 USER_GETLOGINREWARD: gives the rewards of the due login reward.</summary>
		private void LoginReward(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject due = J.Obj(data, "userLoginReward");
			if (due == null || J.Int(due, "status") != 1)
			{
				throw new Failure(ErrRewardGot);
			}
			GiveAll(data, (J.Str(due, "rewards") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries), reply);
			due["status"] = 0;
		}

		/// <summary>112 USER_ADDNEWGUIDE: newGuide, a finished guide id kept in extend.newGuide.</summary>
		private void AddNewGuide(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			int guide = IntField(fields, "newGuide");
			JsonObject extend = J.ObjOf(J.Obj(account, "userData"), "extend");
			var guides = new List<string>((J.Str(extend, "newGuide") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries));
			if (!guides.Contains(guide.ToString(CultureInfo.InvariantCulture)))
			{
				guides.Add(guide.ToString(CultureInfo.InvariantCulture));
			}
			extend["newGuide"] = string.Join(",", guides);
		}

		/// <summary>305 HERO_SETPOSITION: position 1..5, heroId (0 empties the slot).</summary>
		private void SetPosition(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int position = IntField(fields, "position");
			int id = IntField(fields, "heroId");
			if (position < 1 || position > 5)
			{
				throw new Failure(ErrPosition);
			}
			JsonObject occupant = null;
			int inTeam = 0;
			foreach (JsonNode node in J.ArrOf(data, "heros"))
			{
				int p = J.Int(node, "position");
				if (p > 0) inTeam++;
				if (p == position) occupant = (JsonObject)node;
			}
			var changed = new List<JsonObject>();
			if (id == 0)
			{
				if (occupant != null)
				{
					if (inTeam <= 1)
					{
						throw new Failure(ErrTeamEmpty);
					}
					occupant["position"] = 0;
					changed.Add(occupant);
				}
			}
			else
			{
				JsonObject hero = FindHero(data, id);
				if (hero == null)
				{
					throw new Failure(ErrHeroNotFound);
				}
				int from = J.Int(hero, "position");
				if (from != position)
				{
					if (occupant != null)
					{
						// A team hero swaps slots with the one it replaces; a bench hero sends it
						// to the bench.
						occupant["position"] = from;
						changed.Add(occupant);
					}
					hero["position"] = position;
					changed.Add(hero);
				}
			}
			JsonArray heros = J.ArrOf(reply.ChangesOf(), "heros");
			foreach (JsonObject hero in changed)
			{
				heros.Add(HeroOut(hero));
			}
			J.ObjOf(reply.ChangesOf(), "user")["power"] = TeamPower(data);
		}

		/// <summary>Material heroes: owned, not the target, not in the team, each once.</summary>
		private List<JsonObject> Materials(JsonObject data, int targetId, IEnumerable<int> ids)
		{
			var list = new List<JsonObject>();
			foreach (int id in ids)
			{
				JsonObject m = FindHero(data, id);
				if (m == null || id == targetId || J.Int(m, "position") > 0 || list.Contains(m))
				{
					throw new Failure(ErrDevour);
				}
				list.Add(m);
			}
			if (list.Count == 0)
			{
				throw new Failure(ErrDevour);
			}
			return list;
		}

		private void RemoveHeroes(JsonObject data, List<JsonObject> heroes, Reply reply)
		{
			JsonArray all = J.ArrOf(data, "heros");
			JsonArray removed = J.ArrOf(reply.RemovesOf(), "heros");
			foreach (JsonObject m in heroes)
			{
				int id = J.Int(m, "id");
				all.Remove(m);
				removed.Add(id);
				// Gear worn by a consumed hero goes back to the bag.
				JsonObject bag = J.ObjOf(data, "bag");
				foreach (string kind in new[] { "equips", "runes" })
				{
					foreach (JsonNode e in J.ArrOf(bag, kind))
					{
						if (J.Int(e, "heroId") == id)
						{
							e["heroId"] = 0;
							J.ArrOf(reply.ChangesOf(), kind).Add(e.DeepClone());
						}
					}
				}
			}
		}

		/// <summary>301 HERO_DEVOUR: heroId, devourIds "a,b,..": exp of the devoured heroes (Hero.ExpEating), levels by HeroLevel, gold = exp * HeroLevel column 2 (a percentage) of the hero's level / 100.</summary>
		private void Devour(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int targetId = IntField(fields, "heroId");
			JsonObject hero = FindHero(data, targetId);
			if (hero == null)
			{
				throw new Failure(ErrHeroNotFound);
			}
			List<JsonObject> materials = Materials(data, targetId, IdList(fields, "devourIds"));

			int level = J.Int(hero, "level", 1);
			int cap = HeroLevelCap(data);
			if (level >= cap)
			{
				throw new Failure(ErrLevelMax);
			}
			int gained = 0;
			foreach (JsonObject m in materials)
			{
				gained += ExpEating(m);
			}
			int cost = (int)Math.Floor(gained * CsvTables.Float(Tables.Row("HeroLevel", level), 2) / 100f);
			TakeGold(data, cost, reply);

			int exp = J.Int(hero, "exp") + gained;
			while (level < cap && exp >= LevelExp(level))
			{
				level++;
			}
			if (level >= cap)
			{
				exp = Math.Min(exp, LevelExp(cap));
			}
			hero["exp"] = exp;
			hero["level"] = level;
			RemoveHeroes(data, materials, reply);

			J.ArrOf(reply.ChangesOf(), "heros").Add(HeroOut(hero));
			J.ObjOf(reply.ChangesOf(), "user")["power"] = TeamPower(data);
			reply.Data["exp"] = gained;
			reply.Data["level"] = level;
			reply.Data["gold"] = cost;
		}

		/// <summary>302 HERO_UPGRADESTAR: heroId, devourId: the star rises by one below Hero column 7, from the HeroColor column 3 level, for HeroColor column 4 gold.</summary>
		private void UpgradeStar(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int targetId = IntField(fields, "heroId");
			JsonObject hero = FindHero(data, targetId);
			if (hero == null)
			{
				throw new Failure(ErrHeroNotFound);
			}
			List<JsonObject> materials = Materials(data, targetId, new[] { IntField(fields, "devourId") });

			int star = J.Int(hero, "star", 1);
			int starMax = CsvTables.Int(Tables.Row("Hero", J.Int(hero, "heroId")), 7, 1);
			if (star >= starMax)
			{
				throw new Failure(ErrStarMax);
			}
			string[] color = Tables.Row("HeroColor", J.Int(hero, "color"));
			if (J.Int(hero, "level", 1) < CsvTables.Int(color, 3))
			{
				throw new Failure(ErrLevelLack);
			}
			int cost = CsvTables.Int(color, 4);
			TakeGold(data, cost, reply);

			hero["star"] = star + 1;
			RemoveHeroes(data, materials, reply);
			J.ArrOf(reply.ChangesOf(), "heros").Add(HeroOut(hero));
			J.ObjOf(reply.ChangesOf(), "user")["power"] = TeamPower(data);
			reply.Data["star"] = star + 1;
			reply.Data["gold"] = cost;
		}

		/// <summary>711 FRIEND_VISITFRIEND: friendId, a user id: that player's team, battle transformer and active totem.</summary>
		private void Visit(Dictionary<string, string> fields, Reply reply)
		{
			int userId = IntField(fields, "friendId");
			JsonObject other = FindAccount(a => J.Int(a, "userId") == userId && a["created"]?.GetValue<bool>() == true);
			if (other == null)
			{
				throw new Failure(ErrUserNotFound);
			}
			JsonObject stored = J.Obj(other, "userData");
			JsonObject user = J.Obj(stored, "user");
			var heros = new JsonArray();
			foreach (JsonNode node in J.ArrOf(stored, "heros"))
			{
				if (J.Int(node, "position") > 0)
				{
					heros.Add(HeroOut((JsonObject)node));
				}
			}
			JsonNode mb = null;
			foreach (JsonNode node in J.ArrOf(stored, "mb"))
			{
				if (J.Int(node, "status") != 0 && mb == null) mb = node.DeepClone();
			}
			JsonNode totem = null;
			foreach (JsonNode node in J.ArrOf(J.ObjOf(stored, "bag"), "totems"))
			{
				if (J.Int(node, "status") == 1 && totem == null) totem = node.DeepClone();
			}
			reply.Data["userData"] = new JsonObject
			{
				["account"] = new JsonObject { ["vip"] = J.Int(J.Obj(stored, "account"), "vip") },
				["user"] = new JsonObject
				{
					["id"] = userId,
					["accountId"] = J.Int(user, "accountId", userId),
					["name"] = J.Str(user, "name") ?? "",
					["level"] = J.Int(user, "level", 1),
					["icon"] = J.Int(user, "icon"),
					["power"] = TeamPower(stored),
				},
				["heros"] = heros,
				["mb"] = mb,
				["totem"] = totem,
			};
		}

		#endregion

		#region Test hooks

		/// <summary>The stored state of an account (a copy), or null.</summary>
		public JsonObject Account(string person)
		{
			lock (gate)
			{
				JsonObject a = AccountByPerson(person);
				return a == null ? null : (JsonObject)a.DeepClone();
			}
		}

		/// <summary>The user id of an account, or 0.</summary>
		public int UserId(string person)
		{
			lock (gate) return J.Int(AccountByPerson(person), "userId");
		}

		/// <summary>Gives a created account a new hero (on the bench) and returns its id; the client sees it at its next login.</summary>
		public int GiveHero(string person, int heroId, int level = 1, int star = 1)
		{
			lock (gate)
			{
				JsonObject data = J.Obj(AccountByPerson(person), "userData") ?? throw new ArgumentException("no created account " + person);
				var hero = new JsonObject { ["heroId"] = heroId, ["level"] = level, ["star"] = star };
				NormalizeHero(hero);
				J.ArrOf(data, "heros").Add(hero);
				SaveState();
				return J.Int(hero, "id");
			}
		}

		/// <summary>Moves an account's last login back by some days, as if that time had passed (a login reward is then due).</summary>
		public void PassDays(string person, int days)
		{
			lock (gate)
			{
				JsonObject a = AccountByPerson(person) ?? throw new ArgumentException("no account " + person);
				a["lastLoginDay"] = J.Int(a, "lastLoginDay") - days;
				SaveState();
			}
		}

		/// <summary>Forgets an account's session token, so the client's next use of it is refused with core.errToken.</summary>
		public void ExpireToken(string person)
		{
			lock (gate)
			{
				JsonObject a = AccountByPerson(person);
				if (a != null) a["token"] = null;
				SaveState();
			}
		}

		#endregion
	}
}
