// The battle area of the stand-in game server: the stages of the world map (ops 201-204), from the
// Dungeon, DungeonGroup, Monster, Drop and DropGroup tables and the stages each player has fought.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrStageLocked = "battle.locked";
		public const string ErrStageTimes = "battle.timesOut";
		public const string ErrStageNotFought = "battle.notFought";
		public const string ErrStageNoEntry = "battle.noEntry";
		public const string ErrStarLack = "battle.starNotEnough";
		public const string ErrStarRewardGot = "battle.rewardGot";
		public const string ErrEnergyLack = "user.energyNotEnough";

		/// <summary>LimitType.MAX_CAMP_STAR: a group's star reward, kept as a life limit.</summary>
		private const int LimitCampStar = 15;

		/// <summary>201 BATTLE_GETINFO: id (stage), friendIds (an activity stage's teams, ActivityFight). The stage's waves (Dungeon column 13: waves split by ';', the five places of a wave by '|', 0 an empty place), each monster with the drops drawn from its drop group (Monster column 31, Drop rows of that group: column 3 type, 4 id, 5 odds in 100, 6-7 least and most); the drops are kept for 202.</summary>
		private void BattleGetInfo(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int id = IntField(fields, "id");
			string[] stage = Tables.Row("Dungeon", id);
			if (stage == null || !StageOpen(data, id))
			{
				throw new Failure(ErrStageLocked);
			}
			if (J.Int(J.ObjOf(data, "user"), "lastEnergy") < CsvTables.Int(stage, 5))
			{
				throw new Failure(ErrEnergyLack);
			}
			JsonObject fought = FoughtStage(data, id);
			if (fought != null && J.Int(fought, "times") >= CsvTables.Int(stage, 10))
			{
				throw new Failure(ErrStageTimes);
			}
			int action = ActivityFight(account, id, fields, reply);
			var info = new JsonArray();
			var drops = new JsonArray();
			foreach (string wave in stage[13].Split(';'))
			{
				var heros = new JsonArray();
				foreach (string place in wave.Split('|'))
				{
					int monster = int.Parse(place, CultureInfo.InvariantCulture);
					string[] row = Tables.Row("Monster", monster);
					if (monster == 0 || row == null)
					{
						heros.Add(null);
						continue;
					}
					JsonArray drop = DrawDrops(CsvTables.Int(row, 31));
					foreach (JsonNode d in drop)
					{
						drops.Add(d.DeepClone());
					}
					heros.Add(new JsonObject { ["id"] = monster, ["drop"] = drop });
				}
				while (heros.Count < 5)
				{
					heros.Add(null);
				}
				info.Add(new JsonArray(new JsonObject { ["type"] = 1, ["heros"] = heros, ["mb"] = null }));
			}
			data["battleNow"] = new JsonObject { ["id"] = id, ["drops"] = drops, ["action"] = action };
			reply.Data["info"] = info;
			reply.Data["firstIn"] = fought == null;
		}

		/// <summary>Drops of one monster: each row of the group taken at its odds, [type, id, number].</summary>
		private JsonArray DrawDrops(int group)
		{
			var drops = new JsonArray();
			foreach (string[] row in Tables.Rows("Drop"))
			{
				if (group == 0 || CsvTables.Int(row, 1) != group || dice.Next(100) >= CsvTables.Int(row, 5))
				{
					continue;
				}
				int least = CsvTables.Int(row, 6, 1);
				int number = dice.Next(least, Math.Max(least, CsvTables.Int(row, 7, 1)) + 1);
				drops.Add(new JsonArray(CsvTables.Int(row, 3), CsvTables.Int(row, 4), number));
			}
			return drops;
		}

		/// <summary>The battle randoms (0-9999) the client's hit, critical and block rolls take in turn.</summary>
		private JsonArray BattleRandoms()
		{
			var randoms = new JsonArray();
			for (int i = 0; i < 100; i++)
			{
				randoms.Add(dice.Next(10000));
			}
			return randoms;
		}

		private bool StageOpen(JsonObject data, int id)
		{
			if (FoughtStage(data, id) != null)
			{
				return true;
			}
			foreach (JsonNode next in NextBattles(data))
			{
				if ((int)next == id)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>202 BATTLE_FINISH: id, report (the battle record: a JSON list of records; the end record is [1, result, organize type, own heroes alive, random start]), auto. A win costs the stage's energy (Dungeon column 5) and one of its daily times, gives its exp (column 11) and gold (column 12) to the player, the drops drawn at 201, the rewards of its events (column 8 the first time, else 9: events by ';' and '|', each Event row's column 3 entries "1|type|id|count" as the film's reward cards show them) and, the first time, its first-win rewards (column 7, "type|id" split by ';'); stars: 3 with the whole team alive, 2 with one fallen, else 1. Replies battle {star, times}, nextBattles and, for an activity stage, inviteIds (its helpers today); at the odds of the settings, a friend boss met (boss) or else an ally to befriend (friends).</summary>
		private void BattleFinish(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int id = IntField(fields, "id");
			string[] stage = Tables.Row("Dungeon", id);
			JsonObject now = J.Obj(data, "battleNow");
			if (stage == null || now == null || J.Int(now, "id") != id)
			{
				throw new Failure(ErrStageNoEntry);
			}
			data.Remove("battleNow");
			JsonArray end = null;
			fields.TryGetValue("report", out string report);
			try
			{
				foreach (JsonNode record in JsonNode.Parse(report ?? "[]").AsArray())
				{
					if (record is JsonArray r && r.Count >= 4 && (int)r[0] == 1)
					{
						end = r;
					}
				}
			}
			catch (Exception e) when (e is System.Text.Json.JsonException || e is InvalidOperationException || e is FormatException)
			{
				end = null;
			}
			if (end == null || (int)end[1] != 1)
			{
				reply.Data["verifyErr"] = 1;
				return;
			}
			int team = 0;
			foreach (JsonNode hero in J.ArrOf(data, "heros"))
			{
				if (J.Int(hero, "position") > 0) team++;
			}
			int alive = (int)end[3];
			int star = alive >= team ? 3 : alive == team - 1 ? 2 : 1;

			JsonObject user = J.ObjOf(data, "user");
			user["lastEnergy"] = Math.Max(0, J.Int(user, "lastEnergy") - CsvTables.Int(stage, 5));
			J.ObjOf(reply.ChangesOf(), "user")["lastEnergy"] = J.Int(user, "lastEnergy");
			JsonObject fought = FoughtStage(data, id);
			foreach (string events in stage[fought == null ? 8 : 9].Split(';'))
			{
				foreach (string ev in events.Split('|'))
				{
					foreach (string reward in (Tables.Row("Event", ev.Trim())?[3] ?? "").Split(';'))
					{
						string[] parts = reward.Split('|');
						if (parts.Length == 4 && parts[0] == "1")
						{
							Give(data, parts[1] + "_" + parts[2] + "_" + parts[3], reply);
						}
					}
				}
			}
			if (fought == null)
			{
				fought = new JsonObject { ["id"] = id, ["star"] = 0, ["times"] = 0 };
				J.ArrOf(data, "battles").Add(fought);
				foreach (string first in stage[7].Split(';'))
				{
					string[] parts = first.Split('|');
					if (parts.Length == 2)
					{
						Give(data, parts[0] + "_" + parts[1] + "_1", reply);
					}
				}
			}
			fought["star"] = Math.Max(star, J.Int(fought, "star"));
			fought["times"] = J.Int(fought, "times") + 1;
			GiveUserExp(data, CsvTables.Int(stage, 11), reply);
			if (CsvTables.Int(stage, 12) > 0)
			{
				Give(data, "5_0_" + CsvTables.Int(stage, 12), reply);
			}
			foreach (JsonNode drop in J.ArrOf(now, "drops"))
			{
				Give(data, (int)drop[0] + "_" + (int)drop[1] + "_" + (int)drop[2], reply);
			}
			reply.Data["battle"] = new JsonObject { ["star"] = star, ["times"] = J.Int(fought, "times") };
			reply.Data["nextBattles"] = NextBattles(data);
			if (J.Int(now, "action") > 0)
			{
				reply.Data["inviteIds"] = ActivityInvites(account, J.Int(now, "action")).DeepClone();
			}
			AddCount(data, "dbattle", 1);
			List<string[]> bosses = Tables.Rows("FriendBoss");
			JsonObject ally = null;
			if (dice.Next(100) < settings.BossOdds && bosses.Count > 0)
			{
				// A boss met here belongs to the player; the friend-boss list gives it its id, HP and lifetime.
				var boss = new JsonObject { ["dId"] = CsvTables.Int(bosses[dice.Next(bosses.Count)], 0) };
				J.ArrOf(account, "friendBosses").Add(boss);
				_ = FriendBosses;
				reply.Data["boss"] = BossOut(boss, J.Int(account, "userId"));
			}
			else if (dice.Next(100) < settings.AllyOdds)
			{
				ally = MeetAlly(account);
			}
			if (ally != null)
			{
				JsonObject allyUser = J.ObjOf(J.Obj(ally, "userData"), "user");
				reply.Data["friends"] = new JsonArray(new JsonObject { ["name"] = J.Str(ally, "name"), ["icon"] = J.Int(allyUser, "icon"), ["level"] = J.Int(allyUser, "level", 1) });
			}
		}

		/// <summary>An ally met in battle: another created player, not yet a friend, drawn at random.</summary>
		private JsonObject MeetAlly(JsonObject account)
		{
			var others = new List<JsonObject>();
			foreach (JsonObject other in Accounts())
			{
				if (other != account && other["created"]?.GetValue<bool>() == true && J.Str(other, "name") != null && !AreFriends(account, other))
				{
					others.Add(other);
				}
			}
			return others.Count == 0 ? null : others[dice.Next(others.Count)];
		}

		/// <summary>Player exp and the level it reaches (UserLevel column 1: the exp that finishes a level).</summary>
		private void GiveUserExp(JsonObject data, int exp, Reply reply)
		{
			Give(data, "1000_0_" + exp, reply);
			JsonObject user = J.ObjOf(data, "user");
			int level = J.Int(user, "level", 1);
			string[] row;
			while ((row = Tables.Row("UserLevel", level)) != null && J.Int(user, "exp") >= CsvTables.Int(row, 1, int.MaxValue) && Tables.Row("UserLevel", level + 1) != null)
			{
				level++;
			}
			if (level != J.Int(user, "level", 1))
			{
				user["level"] = level;
				J.ObjOf(reply.ChangesOf(), "user")["level"] = level;
				AddCount(data, "ulevel", 0);
			}
		}

		/// <summary>203 BATTLE_RESETTIMES: id. A fought stage whose daily times are used up gets them back for its diamond price (Dungeon column 18).</summary>
		private void BattleResetTimes(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int id = IntField(fields, "id");
			string[] stage = Tables.Row("Dungeon", id);
			JsonObject fought = stage == null ? null : FoughtStage(data, id);
			if (fought == null || J.Int(fought, "times") < CsvTables.Int(stage, 10))
			{
				throw new Failure(ErrStageNotFought);
			}
			TakeMoney(data, CsvTables.Int(stage, 18), reply);
			fought["times"] = 0;
			reply.Data["battle"] = new JsonObject { ["star"] = J.Int(fought, "star"), ["times"] = 0 };
			reply.Data["nextBattles"] = NextBattles(data);
		}

		/// <summary>204 BATTLE_GETREWARD: id (stage group), star. Once a group's stages hold the stars its reward asks (DungeonGroup column 7, "stars|energy"), the energy is given and the claim kept as a MAX_CAMP_STAR life limit.</summary>
		private void BattleGetReward(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int group = IntField(fields, "id");
			string[] row = Tables.Row("DungeonGroup", group);
			if (row == null)
			{
				throw new Failure(ErrStarLack);
			}
			string[] reward = row[7].Split('|');
			int need = int.Parse(reward[0], CultureInfo.InvariantCulture);
			int energy = reward.Length > 1 ? int.Parse(reward[1], CultureInfo.InvariantCulture) : need;
			int stars = 0;
			foreach (string[] stage in Tables.Rows("Dungeon"))
			{
				if (CsvTables.Int(stage, 3) == group && FoughtStage(data, CsvTables.Int(stage, 0)) is JsonObject fought)
				{
					stars += J.Int(fought, "star");
				}
			}
			if (need <= 0 || stars < need)
			{
				throw new Failure(ErrStarLack);
			}
			JsonArray life = J.ArrOf(J.ObjOf(data, "userLimit"), "life");
			foreach (JsonNode limit in life)
			{
				if (J.Int(limit, "typeId") == LimitCampStar && J.Int(limit, "limitId") == group)
				{
					throw new Failure(ErrStarRewardGot);
				}
			}
			var claim = new JsonObject { ["id"] = NextEntityId(), ["limitId"] = group, ["typeId"] = LimitCampStar, ["limitNum"] = 1, ["userId"] = J.Int(account, "userId") };
			life.Add(claim);
			J.ArrOf(reply.ChangesOf(), "lifeLimit").Add(claim.DeepClone());
			Give(data, "7_0_" + energy, reply);
		}
		/// <summary>The fought stages kept for a player: {id, star, times}.</summary>
		private static JsonObject FoughtStage(JsonObject data, int id)
		{
			foreach (JsonNode node in J.ArrOf(data, "battles"))
			{
				if (J.Int(node, "id") == id)
				{
					return (JsonObject)node;
				}
			}
			return null;
		}

		/// <summary>The stages open to fight and not yet fought: those whose earlier stage (Dungeon column 4) is fought or none.</summary>
		private JsonArray NextBattles(JsonObject data)
		{
			var next = new JsonArray();
			foreach (string[] row in Tables.Rows("Dungeon"))
			{
				int id = CsvTables.Int(row, 0);
				int before = CsvTables.Int(row, 4);
				if (FoughtStage(data, id) == null && (before == 0 || FoughtStage(data, before) != null))
				{
					next.Add(id);
				}
			}
			return next;
		}
	}
}
