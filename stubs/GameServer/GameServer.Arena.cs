// Stand-in game server, the arena: ops 1001-1009 and the battle reports (2001). Opponents are the
// other accounts and the robots of SportsJS (0 id, 1 grade, 2 level, 3 name, 4-8 monsters,
// 9 machine, 10 power, 11 icon hero); grades by SportsLV (4 the score that leaves the grade; 2-3
// its rank range, not read here); a win adds ArenaWinScore, the lottery gives ArenaLotteryGold a
// grade; the daily rank reward by SportsJL (1-2 ranks, 3 gold, 4 gold / rank).
// Each account keeps its arena in userData.arena; reports are kept in the state's "reports".
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrArenaTimes = "arena.timesOut";
		public const string ErrArenaBuy = "arena.buyOut";
		public const string ErrArenaEnemy = "arena.enemyErr";
		public const string ErrArenaReward = "arena.rewardNotDue";
		public const string ErrArenaLottery = "arena.lotteryErr";
		public const string ErrReportNotFound = "war.reportNotFound";

		/// <summary>Free attempts a day, free refreshes a day (UIArena.FREE_REFRESH_COUNT), diamonds of a paid refresh (the price UIArena shows), of the first bought attempt (each next one 10 more), attempts one may buy a day (plus the VIP level).</summary>
		private const int ArenaDailyTimes = 5, ArenaFreeRefresh = 3, ArenaRefreshPrice = 20, ArenaBuyPrice = 10, ArenaBuyTimes = 2;

		/// <summary>The score a win adds, and the lottery's gold for each grade (no SportsLV column names either).</summary>
		private const int ArenaWinScore = 30, ArenaLotteryGold = 400;

		/// <summary>The account's arena, with its daily counts renewed on a new day.</summary>
		private JsonObject Arena(JsonObject account)
		{
			JsonObject arena = J.ObjOf(J.Obj(account, "userData"), "arena");
			if (arena["day"] == null) arena["day"] = Today;
			if (arena["attackTimes"] == null) arena["attackTimes"] = ArenaDailyTimes;
			if (J.Int(arena, "day") != Today)
			{
				arena["day"] = Today;
				arena["attackTimes"] = ArenaDailyTimes;
				arena["buyTimes"] = 0;
				arena["refreshTimes"] = 0;
			}
			if (arena["rewardTime"] == null) arena["rewardTime"] = J.Now() + SecondsToNextDay;
			if (arena["grade"] == null) arena["grade"] = 1;
			// Opponents of the starting state may name a player by person.
			foreach (JsonNode enemy in J.ArrOf(arena, "enemies"))
			{
				if (enemy["person"] != null && enemy["id"] == null) enemy["id"] = J.Int(AccountByPerson(J.Str(enemy, "person")), "userId");
			}
			return arena;
		}

		/// <summary>The grade of a score: one more than the SportsLV rows whose leaving score it reached.</summary>
		private int ArenaGrade(int score)
		{
			int grade = 1;
			while (Tables.Row("SportsLV", grade + 1) != null && score >= CsvTables.Int(Tables.Row("SportsLV", grade), 4, int.MaxValue))
			{
				grade++;
			}
			return grade;
		}

		private List<JsonObject> ArenaRanking()
		{
			var list = new List<JsonObject>();
			foreach (JsonObject a in Accounts())
			{
				if (a["created"]?.GetValue<bool>() == true && J.Obj(a, "userData") != null) list.Add(a);
			}
			list.Sort((x, y) =>
			{
				int c = J.Int(J.Obj(J.Obj(y, "userData"), "arena"), "score").CompareTo(J.Int(J.Obj(J.Obj(x, "userData"), "arena"), "score"));
				return c != 0 ? c : J.Int(x, "userId").CompareTo(J.Int(y, "userId"));
			});
			return list;
		}

		private int ArenaRank(JsonObject account) => ArenaRanking().IndexOf(account) + 1;

		private int BuyLimit(JsonObject account) => ArenaBuyTimes + J.Int(J.Obj(J.Obj(account, "userData"), "account"), "vip");

		private int BuyPrice(JsonObject arena) => ArenaBuyPrice * (J.Int(arena, "buyTimes") + 1);

		/// <summary>Five opponents drawn from the other players and the robots.</summary>
		private JsonArray DrawEnemies(JsonObject account)
		{
			var pool = new List<JsonObject>();
			foreach (JsonObject a in ArenaRanking())
			{
				if (a != account) pool.Add(new JsonObject { ["type"] = 1, ["id"] = J.Int(a, "userId"), ["win"] = false });
			}
			foreach (string[] row in Tables.Rows("SportsJS"))
			{
				pool.Add(new JsonObject { ["type"] = 2, ["id"] = CsvTables.Int(row, 0), ["win"] = false });
			}
			var enemies = new JsonArray();
			while (enemies.Count < 5 && pool.Count > 0)
			{
				int i = dice.Next(pool.Count);
				enemies.Add(pool[i]);
				pool.RemoveAt(i);
			}
			return enemies;
		}

		private JsonObject EnemyInfo(JsonObject enemy)
		{
			if (J.Int(enemy, "type") == 2)
			{
				string[] row = Tables.Row("SportsJS", J.Int(enemy, "id"));
				return new JsonObject { ["grade"] = CsvTables.Int(row, 1, 1), ["icon"] = CsvTables.Int(row, 11), ["id"] = J.Int(enemy, "id"), ["level"] = CsvTables.Int(row, 2, 1), ["name"] = row?[3] ?? "", ["type"] = 2, ["rank"] = 0 };
			}
			JsonObject other = AccountById(J.Int(enemy, "id"));
			JsonObject user = J.Obj(J.Obj(other, "userData"), "user");
			return new JsonObject
			{
				["grade"] = J.Int(Arena(other), "grade", 1),
				["icon"] = J.Int(user, "icon"),
				["id"] = J.Int(enemy, "id"),
				["level"] = J.Int(user, "level", 1),
				["name"] = J.Str(user, "name") ?? "",
				["type"] = 1,
				["rank"] = ArenaRank(other),
			};
		}

		private JsonArray EnemyList(JsonObject arena)
		{
			var list = new JsonArray();
			foreach (JsonNode enemy in J.ArrOf(arena, "enemies"))
			{
				list.Add(new JsonObject { ["info"] = EnemyInfo((JsonObject)enemy), ["win"] = J.Int(enemy, "win") == 1 });
			}
			return list;
		}

		/// <summary>The rank reward due now (SportsJL row of the rank: gold = column 3 + column 4 / rank), or null.</summary>
		private JsonObject ArenaReward(JsonObject account, JsonObject arena)
		{
			int rank = ArenaRank(account);
			if (J.Int(arena, "rewardTime") > J.Now() || rank <= 0)
			{
				return null;
			}
			foreach (string[] row in Tables.Rows("SportsJL"))
			{
				if (rank >= CsvTables.Int(row, 1) && rank <= CsvTables.Int(row, 2))
				{
					return new JsonObject { ["gold"] = CsvTables.Int(row, 3) + CsvTables.Int(row, 4) / rank, ["coupon"] = CsvTables.Int(row, 5) };
				}
			}
			return null;
		}

		private int ReportCount(JsonObject account, string kind)
		{
			int userId = J.Int(account, "userId"), n = 0;
			foreach (JsonNode r in J.ArrOf(store, "reports"))
			{
				if (J.Str(r, "kind") == kind && (J.Int(r, "attacker") == userId || J.Int(r, "defender") == userId)) n++;
			}
			return n;
		}

		private void ArenaInfoOut(JsonObject account, Reply reply)
		{
			JsonObject arena = Arena(account);
			if (J.ArrOf(arena, "enemies").Count == 0) arena["enemies"] = DrawEnemies(account);
			reply.Data["attackTimes"] = J.Int(arena, "attackTimes");
			reply.Data["buyPrice"] = BuyPrice(arena);
			reply.Data["canBuy"] = J.Int(arena, "buyTimes") < BuyLimit(account);
			reply.Data["refreshPrice"] = ArenaRefreshPrice;
			reply.Data["refreshTimes"] = J.Int(arena, "refreshTimes");
			reply.Data["reportNum"] = ReportCount(account, "arena");
			reply.Data["grade"] = J.Int(arena, "grade", 1);
			reply.Data["score"] = J.Int(arena, "score");
			reply.Data["rewardTime"] = J.Int(arena, "rewardTime");
			reply.Data["rank"] = ArenaRank(account);
			reply.Data["reward"] = ArenaReward(account, arena);
			reply.Data["enemyList"] = EnemyList(arena);
		}

		/// <summary>1001 ARENA_GETINFO: the player's grade, score, rank, attempts, reward and opponents.</summary>
		private void ArenaGetInfo(JsonObject account, Reply reply) => ArenaInfoOut(account, reply);

		/// <summary>1004 ARENA_REFRESHENEMY: useGold 0 (free, while refreshTimes is below the free count) or 1 (paid in diamonds): new opponents.</summary>
		private void ArenaRefresh(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject arena = Arena(account);
			int times = J.Int(arena, "refreshTimes");
			if (times >= ArenaFreeRefresh)
			{
				if (IntField(fields, "useGold") != 1)
				{
					throw new Failure(ErrCoinLack);
				}
				TakeMoney(J.Obj(account, "userData"), ArenaRefreshPrice, reply);
			}
			arena["refreshTimes"] = times + 1;
			arena["enemies"] = DrawEnemies(account);
			ArenaInfoOut(account, reply);
		}

		/// <summary>1007 ARENA_BUYTIMES: one more attempt for buyPrice diamonds, while the day's buys last.</summary>
		private void ArenaBuy(JsonObject account, Reply reply)
		{
			JsonObject arena = Arena(account);
			if (J.Int(arena, "buyTimes") >= BuyLimit(account))
			{
				throw new Failure(ErrArenaBuy);
			}
			TakeMoney(J.Obj(account, "userData"), BuyPrice(arena), reply);
			arena["buyTimes"] = J.Int(arena, "buyTimes") + 1;
			arena["attackTimes"] = J.Int(arena, "attackTimes") + 1;
			reply.Data["attackTimes"] = J.Int(arena, "attackTimes");
			reply.Data["canBuy"] = J.Int(arena, "buyTimes") < BuyLimit(account);
			reply.Data["buyPrice"] = BuyPrice(arena);
		}

		/// <summary>1009 ARENA_GETREWARD: the rank reward once it is due; the next one a day later.</summary>
		private void ArenaGetReward(JsonObject account, Reply reply)
		{
			JsonObject arena = Arena(account);
			JsonObject reward = ArenaReward(account, arena);
			if (reward == null)
			{
				throw new Failure(ErrArenaReward);
			}
			JsonObject data = J.Obj(account, "userData");
			if (J.Int(reward, "gold") > 0) Give(data, "5_0_" + J.Int(reward, "gold"), reply);
			if (J.Int(reward, "coupon") > 0) Give(data, "6_0_" + J.Int(reward, "coupon"), reply);
			arena["rewardTime"] = J.Now() + SecondsToNextDay;
			reply.Data["rewardTime"] = J.Int(arena, "rewardTime");
		}

		/// <summary>1005 ARENA_GETAWARD: with every opponent beaten, the lottery's gold (ArenaLotteryGold times the grade) and new opponents.</summary>
		private void ArenaGetAward(JsonObject account, Reply reply)
		{
			JsonObject arena = Arena(account);
			foreach (JsonNode enemy in J.ArrOf(arena, "enemies"))
			{
				if (J.Int(enemy, "win") != 1)
				{
					throw new Failure(ErrArenaLottery);
				}
			}
			int gold = ArenaLotteryGold * J.Int(arena, "grade", 1);
			if (gold > 0) Give(J.Obj(account, "userData"), "5_0_" + gold, reply);
			arena["enemies"] = DrawEnemies(account);
			reply.Data["enemyList"] = EnemyList(arena);
		}

		/// <summary>A player's team as a battle's defendTeams: the heroes by their places 1-5 and the battle transformer.</summary>
		private JsonArray DefendTeams(JsonObject data)
		{
			var heros = new JsonArray(null, null, null, null, null);
			foreach (JsonNode node in J.ArrOf(data, "heros"))
			{
				int place = J.Int(node, "position");
				if (place >= 1 && place <= 5) heros[place - 1] = HeroOut((JsonObject)node);
			}
			JsonNode mb = null;
			foreach (JsonNode node in J.ArrOf(data, "mb"))
			{
				if (J.Int(node, "status") != 0 && mb == null) mb = node.DeepClone();
			}
			return new JsonArray(new JsonObject { ["heros"] = heros, ["mb"] = mb });
		}

		private JsonObject ArenaEnemy(JsonObject arena, int type, int id)
		{
			foreach (JsonNode enemy in J.ArrOf(arena, "enemies"))
			{
				if (J.Int(enemy, "type") == type && J.Int(enemy, "id") == id && J.Int(enemy, "win") != 1) return (JsonObject)enemy;
			}
			throw new Failure(ErrArenaEnemy);
		}

		/// <summary>1002 ARENA_GETENEMY: id, a player among the opponents: that player's team.</summary>
		private void ArenaGetEnemy(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject arena = Arena(account);
			if (J.Int(arena, "attackTimes") <= 0)
			{
				throw new Failure(ErrArenaTimes);
			}
			int id = IntField(fields, "id");
			ArenaEnemy(arena, 1, id);
			reply.Data["defendTeams"] = DefendTeams(J.Obj(AccountById(id), "userData"));
		}

		/// <summary>The result of a battle record (a JSON list of records; the end record is [1, result, ...], 1 a win): 1 a win, 0 a loss, -1 no end.</summary>
		private static int ReportResult(string report)
		{
			int result = -1;
			try
			{
				foreach (JsonNode record in JsonNode.Parse(report ?? "[]").AsArray())
				{
					if (record is JsonArray r && r.Count >= 2 && (int)r[0] == 1) result = (int)r[1] == 1 ? 1 : 0;
				}
			}
			catch (Exception e) when (e is System.Text.Json.JsonException || e is InvalidOperationException || e is FormatException)
			{
				return -1;
			}
			return result;
		}

		/// <summary>Keeps a fight's record for the replays (1008, 1209, 2001) and returns its id.</summary>
		private string KeepReport(string kind, JsonObject account, int defender, string defenderName, int result, string report, int chipId = 0)
		{
			string id = kind + NextEntityId();
			J.ArrOf(store, "reports").Add(new JsonObject
			{
				["id"] = id, ["kind"] = kind, ["time"] = J.Now(), ["attacker"] = J.Int(account, "userId"),
				["attackerName"] = J.Str(J.Obj(J.Obj(account, "userData"), "user"), "name") ?? "",
				["defender"] = defender, ["defenderName"] = defenderName, ["result"] = result, ["chipId"] = chipId, ["report"] = report,
			});
			return id;
		}

		/// <summary>Per player level, the gold a fight of the arena or the world boss gives (no table names it): a win, a loss.</summary>
		private const int FightGoldWin = 100, FightGoldLoss = 50;

		/// <summary>Gives a fight's gold by the player's level, in the changes a result screen shows (UIBattleWin/UIBattleLose ShowRewardGold).</summary>
		private void FightGold(JsonObject data, bool won, Reply reply) =>
			Give(data, "5_0_" + J.Int(J.Obj(data, "user"), "level", 1) * (won ? FightGoldWin : FightGoldLoss), reply);

		/// <summary>1003 ARENA_FINISH: type, id, report: an attempt is spent and the fight's gold given (FightGold); a win marks the opponent beaten and adds ArenaWinScore; a record without an end is refused (verifyErr).</summary>
		private void ArenaFinish(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject arena = Arena(account);
			if (J.Int(arena, "attackTimes") <= 0)
			{
				throw new Failure(ErrArenaTimes);
			}
			int type = IntField(fields, "type"), id = IntField(fields, "id");
			JsonObject enemy = ArenaEnemy(arena, type, id);
			fields.TryGetValue("report", out string report);
			int result = ReportResult(report);
			if (result < 0)
			{
				reply.Data["verifyErr"] = 1;
				return;
			}
			arena["attackTimes"] = J.Int(arena, "attackTimes") - 1;
			if (result == 1)
			{
				enemy["win"] = 1;
				int score = J.Int(arena, "score") + ArenaWinScore;
				arena["score"] = score;
				arena["grade"] = ArenaGrade(score);
			}
			KeepReport("arena", account, type == 1 ? id : 0, J.Str(EnemyInfo(enemy), "name"), result, report);
			FightGold(J.Obj(account, "userData"), result == 1, reply);
			reply.Data["arena"] = new JsonObject
			{
				["attackTimes"] = J.Int(arena, "attackTimes"), ["score"] = J.Int(arena, "score"), ["reportNum"] = ReportCount(account, "arena"),
				["canBuy"] = J.Int(arena, "buyTimes") < BuyLimit(account), ["rank"] = ArenaRank(account),
			};
		}

		/// <summary>The player's reports of a kind, the latest first, as UIRecordDialog lists them (result 1 won, 2 lost).</summary>
		private JsonArray Reports(JsonObject account, string kind)
		{
			int userId = J.Int(account, "userId");
			var list = new JsonArray();
			foreach (JsonNode r in J.ArrOf(store, "reports"))
			{
				if (J.Str(r, "kind") != kind || (J.Int(r, "attacker") != userId && J.Int(r, "defender") != userId)) continue;
				list.Insert(0, new JsonObject
				{
					["time"] = J.Int(r, "time"), ["attackerName"] = J.Str(r, "attackerName"), ["defenderName"] = J.Str(r, "defenderName"),
					["reportId"] = J.Str(r, "id"), ["result"] = J.Int(r, "result") == 1 ? 1 : 2, ["chipId"] = J.Int(r, "chipId"),
				});
			}
			return list;
		}

		/// <summary>1008 ARENA_GETREPORTS: the player's arena fights, as attacker or defender.</summary>
		private void ArenaReports(JsonObject account, Reply reply) => reply.Data["reports"] = Reports(account, "arena");

		/// <summary>1209 ORE_GETREPORTS: the player's fights for pieces, as robber or robbed.</summary>
		private void OreReports(JsonObject account, Reply reply) => reply.Data["reports"] = Reports(account, "ore");

		/// <summary>2001 WAR_GETREPORT: id: the record of a fight the player was in, to replay it.</summary>
		private void WarReport(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			fields.TryGetValue("id", out string id);
			int userId = J.Int(account, "userId");
			foreach (JsonNode r in J.ArrOf(store, "reports"))
			{
				if (J.Str(r, "id") == id && (J.Int(r, "attacker") == userId || J.Int(r, "defender") == userId))
				{
					reply.Data["report"] = J.Str(r, "report");
					return;
				}
			}
			throw new Failure(ErrReportNotFound);
		}
	}
}
