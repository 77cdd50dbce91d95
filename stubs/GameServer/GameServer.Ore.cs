// Stand-in game server, pieces of war (formulas and ore, ops 1201-1206, 1209, push 1210) and the
// daily activities (1401).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrFormulaNotFound = "ore.formulaNotFound";
		public const string ErrChipLack = "ore.chipNotEnough";
		public const string ErrOreEnemy = "ore.enemyErr";
		public const string ErrPKLack = "user.pkNotEnough";

		/// <summary>The account's pieces: userData.chips, piece id to number held.</summary>
		private JsonObject Chips(JsonObject account) => J.ObjOf(J.Obj(account, "userData"), "chips");

		private static List<int> FormulaChips(string[] formula)
		{
			var ids = new List<int>();
			foreach (string s in (formula?[1] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				ids.Add(int.Parse(s));
			}
			return ids;
		}

		private string[] Formula(Dictionary<string, string> fields)
		{
			return Tables.Row("Formula", IntField(fields, "formulaId")) ?? throw new Failure(ErrFormulaNotFound);
		}

		/// <summary>Who robbed a piece of the player last (userData.robbedBy: piece id to user id).</summary>
		private JsonObject RobbedBy(JsonObject account) => J.ObjOf(J.Obj(account, "userData"), "robbedBy");

		/// <summary>1201 ORE_GETFORMULAS: the formulas of which the player holds a piece (or lost one), the pieces held and who robbed them.</summary>
		private void OreFormulas(JsonObject account, Reply reply)
		{
			JsonObject chips = Chips(account), robbed = RobbedBy(account);
			var ids = new JsonArray();
			var list = new JsonArray();
			var listed = new HashSet<int>();
			foreach (string[] formula in Tables.Rows("Formula"))
			{
				List<int> pieces = FormulaChips(formula);
				if (!pieces.Exists(c => J.Int(chips, c.ToString()) > 0 || robbed[c.ToString()] != null))
				{
					continue;
				}
				ids.Add(CsvTables.Int(formula, 0));
				foreach (int chip in pieces)
				{
					if (!listed.Add(chip)) continue;
					var entry = new JsonObject { ["id"] = chip, ["num"] = J.Int(chips, chip.ToString()) };
					JsonObject robber = AccountById(J.Int(robbed, chip.ToString()));
					if (robber != null)
					{
						JsonObject user = J.Obj(J.Obj(robber, "userData"), "user");
						entry["enemy"] = new JsonObject { ["id"] = J.Int(robber, "userId"), ["icon"] = J.Int(user, "icon"), ["level"] = J.Int(user, "level", 1), ["name"] = J.Str(user, "name") ?? "" };
					}
					list.Add(entry);
				}
			}
			reply.Data["formulaIds"] = ids.Count > 0 ? ids : null;
			reply.Data["chips"] = list;
			reply.Data["reportNum"] = ReportCount(account, "ore");
		}

		/// <summary>1202 ORE_COMPOSE: formulaId: one of each piece makes the formula's target (Formula column 2 the kind: 3 a totem; column 3 its id); removed when no piece of it is left.</summary>
		private void OreCompose(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			string[] formula = Formula(fields);
			JsonObject chips = Chips(account);
			List<int> pieces = FormulaChips(formula);
			if (pieces.Count == 0 || pieces.Exists(c => J.Int(chips, c.ToString()) <= 0))
			{
				throw new Failure(ErrChipLack);
			}
			bool left = false;
			foreach (int chip in pieces)
			{
				chips[chip.ToString()] = J.Int(chips, chip.ToString()) - 1;
				left |= J.Int(chips, chip.ToString()) > 0;
				RobbedBy(account).Remove(chip.ToString());
			}
			JsonObject data = J.Obj(account, "userData");
			int kind = CsvTables.Int(formula, 2), entry = CsvTables.Int(formula, 3);
			if (kind == 3)
			{
				string[] row = Tables.Row("Totems", entry);
				var totem = new JsonObject { ["id"] = NextEntityId(), ["totemId"] = entry, ["level"] = 1, ["status"] = 0, ["sailPrice"] = CsvTables.Int(row, 4), ["effects"] = TotemEffects(entry, 1) };
				J.ArrOf(J.ObjOf(data, "bag"), "totems").Add(totem);
				J.ArrOf(reply.ChangesOf(), "totems").Add(totem.DeepClone());
			}
			reply.Data["removed"] = !left;
		}

		/// <summary>
		/// Opponents for the pieces of a formula the player lacks: other players holding one (odds
		/// 50%) and the robots of MProbot (0 id, 1 level, 2 difficulty: the chance in 1/100 % that
		/// a won robbery takes nothing, 3-5 its transformer's MachinePet id (0 none), level and
		/// stars; past the columns DB.cs names, 6 name, 7 icon hero, 8 monsters "a|b|.."), at most
		/// five, drawn at random.
		/// </summary>
		private JsonArray OreEnemies(JsonObject account, string[] formula)
		{
			JsonObject chips = Chips(account);
			var pool = new List<JsonObject>();
			foreach (int chip in FormulaChips(formula))
			{
				if (J.Int(chips, chip.ToString()) > 0) continue;
				foreach (JsonObject other in ArenaRanking())
				{
					if (other == account || J.Int(Chips(other), chip.ToString()) <= 0) continue;
					JsonObject user = J.Obj(J.Obj(other, "userData"), "user");
					pool.Add(new JsonObject { ["chipId"] = chip, ["icon"] = J.Int(user, "icon"), ["id"] = J.Int(other, "userId"), ["level"] = J.Int(user, "level", 1), ["type"] = 1, ["name"] = J.Str(user, "name") ?? "", ["odds"] = 5000 });
				}
				foreach (string[] robot in Tables.Rows("MProbot"))
				{
					pool.Add(new JsonObject { ["chipId"] = chip, ["icon"] = CsvTables.Int(robot, 7), ["id"] = CsvTables.Int(robot, 0), ["level"] = CsvTables.Int(robot, 1, 1), ["type"] = 2, ["name"] = robot[6], ["odds"] = 10000 - CsvTables.Int(robot, 2) });
				}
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

		/// <summary>1203 ORE_GETENEMYS: formulaId: the opponents to rob a missing piece from (kept for 1204/1205).</summary>
		private void OreGetEnemies(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			string[] formula = Formula(fields);
			JsonArray enemies = OreEnemies(account, formula);
			J.Obj(account, "userData")["oreEnemies"] = enemies.DeepClone();
			reply.Data["enemys"] = enemies;
			reply.Data["reportNum"] = ReportCount(account, "ore");
		}

		/// <summary>1206 ORE_REFRESHENEMY: formulaId: other opponents for one PK energy.</summary>
		private void OreRefresh(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			string[] formula = Formula(fields);
			TakePK(account, 1, reply);
			reply.Data["user"] = J.Obj(reply.ChangesOf(), "user").DeepClone();
			OreGetEnemies(fields, account, reply);
		}

		/// <summary>A robbery costs 6 PK energy (BattleEntrance.EntraceOre).</summary>
		private const int OreFightCost = 6;

		/// <summary>The opponent a robbery names: one of the last 1203/1206 list, or the robber of that piece (a revenge).</summary>
		private JsonObject OreEnemy(Dictionary<string, string> fields, JsonObject account)
		{
			int type = IntField(fields, "type"), id = IntField(fields, "enemyId"), chip = IntField(fields, "chipId");
			foreach (JsonNode enemy in J.ArrOf(J.Obj(account, "userData"), "oreEnemies"))
			{
				if (J.Int(enemy, "type") == type && J.Int(enemy, "id") == id && J.Int(enemy, "chipId") == chip) return (JsonObject)enemy;
			}
			JsonObject robber = AccountById(J.Int(RobbedBy(account), chip.ToString()));
			if (type == 1 && robber != null && J.Int(robber, "userId") == id)
			{
				JsonObject user = J.Obj(J.Obj(robber, "userData"), "user");
				return new JsonObject { ["chipId"] = chip, ["id"] = id, ["type"] = 1, ["name"] = J.Str(user, "name") ?? "", ["odds"] = 5000 };
			}
			throw new Failure(ErrOreEnemy);
		}

		/// <summary>1204 ORE_GETENEMY: formulaId, chipId, type, enemyId: the opponent's team (a player's heroes, or the robot's MProbot monsters and transformer).</summary>
		private void OreGetEnemy(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			Formula(fields);
			JsonObject enemy = OreEnemy(fields, account);
			if (J.Int(J.Obj(J.Obj(account, "userData"), "user"), "lastPKEnergy") < OreFightCost)
			{
				throw new Failure(ErrPKLack);
			}
			if (J.Int(enemy, "type") == 1)
			{
				reply.Data["defendTeams"] = DefendTeams(J.Obj(AccountById(J.Int(enemy, "id")), "userData"));
				return;
			}
			string[] robot = Tables.Row("MProbot", J.Int(enemy, "id"));
			var heros = new JsonArray();
			foreach (string m in (robot?[8] ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries))
			{
				heros.Add(int.Parse(m));
			}
			JsonObject mb = CsvTables.Int(robot, 3) == 0 ? null : MbOut(new JsonObject { ["id"] = 0, ["mbId"] = CsvTables.Int(robot, 3), ["level"] = CsvTables.Int(robot, 4, 1), ["star"] = CsvTables.Int(robot, 5), ["status"] = 1 });
			reply.Data["defendTeams"] = new JsonArray(new JsonObject { ["heros"] = heros, ["mb"] = mb });
		}

		/// <summary>
		/// 1205 ORE_FINISH: 1204's fields and report: the fight costs its PK energy; a win takes the
		/// piece at the opponent's odds. A player robbed loses the piece, learns who took it and gets
		/// push 1210 (and the report in oreReports at its next logins, until it wins the piece back).
		/// </summary>
		private void OreFinish(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			Formula(fields);
			JsonObject enemy = OreEnemy(fields, account);
			fields.TryGetValue("report", out string report);
			int result = ReportResult(report);
			if (result < 0)
			{
				reply.Data["verifyErr"] = 1;
				return;
			}
			TakePK(account, OreFightCost, reply);
			reply.Data["user"] = J.Obj(reply.ChangesOf(), "user").DeepClone();
			string chip = IntField(fields, "chipId").ToString();
			JsonObject robbed = J.Int(enemy, "type") == 1 ? AccountById(J.Int(enemy, "id")) : null;
			bool success = result == 1 && dice.Next(10000) < J.Int(enemy, "odds") && (robbed == null || J.Int(Chips(robbed), chip) > 0);
			string id = KeepReport("ore", account, robbed == null ? 0 : J.Int(robbed, "userId"), J.Str(enemy, "name"), success ? 1 : 0, report, int.Parse(chip));
			if (success)
			{
				Chips(account)[chip] = J.Int(Chips(account), chip) + 1;
				RobbedBy(account).Remove(chip);
				J.ArrOf(reply.ChangesOf(), "chips").Add(new JsonObject { ["chipId"] = int.Parse(chip), ["num"] = 1 });
				if (robbed != null)
				{
					Chips(robbed)[chip] = J.Int(Chips(robbed), chip) - 1;
					RobbedBy(robbed)[chip] = J.Int(account, "userId");
					JsonObject user = J.Obj(J.Obj(account, "userData"), "user");
					StandInServers.Push?.PushToUser(J.Int(robbed, "userId"), 1210, new JsonObject
					{
						["report"] = ChipReportOut(id, int.Parse(chip), J.Str(user, "name") ?? ""),
					});
				}
			}
			reply.Data["success"] = success;
		}

		/// <summary>A robbery as ChipReport reads it (push 1210, the login's oreReports): id, the number of the kept report "ore&lt;N&gt;" (an int), chipId, attackerName.</summary>
		private static JsonObject ChipReportOut(string id, int chipId, string attackerName) =>
			new JsonObject { ["id"] = int.Parse(id.Substring("ore".Length)), ["chipId"] = chipId, ["attackerName"] = attackerName };

		/// <summary>The login's oreReports: the kept robberies of the player's pieces that it has not won back (robbedBy still names the robber).</summary>
		private JsonArray OreReportsOut(JsonObject account)
		{
			int userId = J.Int(account, "userId");
			JsonObject robbedBy = J.Obj(J.Obj(account, "userData"), "robbedBy");
			var list = new JsonArray();
			foreach (JsonNode r in J.ArrOf(store, "reports"))
			{
				if (J.Str(r, "kind") == "ore" && J.Int(r, "defender") == userId && J.Int(r, "result") == 1 && J.Int(robbedBy, J.Int(r, "chipId").ToString()) == J.Int(r, "attacker"))
				{
					list.Add(ChipReportOut(J.Str(r, "id"), J.Int(r, "chipId"), J.Str(r, "attackerName")));
				}
			}
			return list;
		}

		private void TakePK(JsonObject account, int cost, Reply reply)
		{
			JsonObject user = J.ObjOf(J.Obj(account, "userData"), "user");
			int energy = J.Int(user, "lastPKEnergy");
			if (energy < cost)
			{
				throw new Failure(ErrPKLack);
			}
			user["lastPKEnergy"] = energy - cost;
			user["lastPKModify"] = J.Now();
			J.ObjOf(reply.ChangesOf(), "user")["lastPKEnergy"] = energy - cost;
			J.ObjOf(reply.ChangesOf(), "user")["lastPKModify"] = J.Now();
		}

		/// <summary>
		/// Each activity's next opening and closing by the actiontime table (column 1 the action id,
		/// 3 the weekday 1-7 or 0 for every day, 4 the opening hour, 5 how long it lasts in minutes,
		/// 0 and 1440 the whole day): today's if it opens today, else the next day it opens; [0, 0]
		/// open all day.
		/// </summary>
		private Dictionary<int, int[]> ActivityTimes()
		{
			int dayStart = Today * 86400 - settings.ZoneOffset;
			int weekday = (Today + 3) % 7 + 1;
			var times = new Dictionary<int, int[]>();
			foreach (string[] row in Tables.Rows("actiontime"))
			{
				int id = CsvTables.Int(row, 1), day = CsvTables.Int(row, 3), open = CsvTables.Int(row, 4), minutes = CsvTables.Int(row, 5);
				int ahead = day == 0 ? 0 : (day - weekday + 7) % 7;
				int[] at = open == 0 && minutes >= 1440 && ahead == 0 ? new[] { 0, 0 } :
					new[] { dayStart + ahead * 86400 + open * 3600, dayStart + ahead * 86400 + open * 3600 + minutes * 60 };
				if (!times.TryGetValue(id, out int[] known) || (known[0] != 0 && (at[0] == 0 || at[0] < known[0])))
				{
					times[id] = at;
				}
			}
			return times;
		}

		/// <summary>The friends who helped the player in an activity today (userData.activityInvites: day, action id to ids).</summary>
		private JsonArray ActivityInvites(JsonObject account, int action)
		{
			JsonObject invites = J.ObjOf(J.Obj(account, "userData"), "activityInvites");
			if (J.Int(invites, "day") != Today)
			{
				invites.Clear();
				invites["day"] = Today;
			}
			return J.ArrOf(invites, action.ToString());
		}

		/// <summary>
		/// 201 of an activity stage (one of action columns 10, 12, 14): refused unless an activity
		/// naming it is open now. friendIds (0 the player, else friends, in the order their teams
		/// fight) gives attackTeams: null for the player's own team, else the friend's team and
		/// level; the friends are kept as the activity's helpers today. Returns the action id, 0
		/// for a world-map stage.
		/// </summary>
		private int ActivityFight(JsonObject account, int stage, Dictionary<string, string> fields, Reply reply)
		{
			Dictionary<int, int[]> times = ActivityTimes();
			int now = J.Now(), action = 0;
			bool named = false;
			foreach (string[] row in Tables.Rows("action"))
			{
				if (CsvTables.Int(row, 10) != stage && CsvTables.Int(row, 12) != stage && CsvTables.Int(row, 14) != stage) continue;
				named = true;
				if (action == 0 && times.TryGetValue(CsvTables.Int(row, 0), out int[] at) && (at[1] == 0 || (at[0] <= now && now < at[1])))
				{
					action = CsvTables.Int(row, 0);
				}
			}
			if (!named) return 0;
			if (action == 0) throw new Failure(ErrStageLocked);
			List<int> ids = IdList(fields, "friendIds");
			if (ids.Count == 0) ids.Add(0);
			var teams = new JsonArray();
			foreach (int id in ids)
			{
				JsonObject friend = id == 0 ? null : AccountById(id);
				if (id != 0 && (friend == null || !AreFriends(account, friend))) throw new Failure(ErrNotFriend);
				JsonNode team = friend == null ? null : DefendTeams(J.Obj(friend, "userData"))[0].DeepClone();
				if (team != null) team["level"] = J.Int(J.Obj(J.Obj(friend, "userData"), "user"), "level", 1);
				teams.Add(team);
			}
			JsonArray helpers = ActivityInvites(account, action);
			foreach (int id in ids)
			{
				if (id != 0 && !helpers.Any(h => (int)h == id)) helpers.Add(id);
			}
			reply.Data["attackTeams"] = teams;
			return action;
		}

		/// <summary>1401 ACTIVITY_GETLIST: each activity with its next opening (ActivityTimes); inviteIds the friends who helped in it today.</summary>
		private void ActivityList(JsonObject account, Reply reply)
		{
			Dictionary<int, int[]> times = ActivityTimes();
			JsonObject invites = J.Obj(J.Obj(account, "userData"), "activityInvites");
			var info = new JsonArray();
			var ids = new List<int>(times.Keys);
			ids.Sort((x, y) => y.CompareTo(x));
			foreach (int id in ids)
			{
				var invited = J.Int(invites, "day") == Today ? invites[id.ToString()]?.DeepClone() as JsonArray : null;
				info.Add(new JsonObject { ["id"] = id, ["openTime"] = times[id][0], ["closeTime"] = times[id][1], ["inviteIds"] = invited ?? new JsonArray() });
			}
			reply.Data["info"] = info;
		}
	}
}
