// Stand-in game server, friend bosses and the world boss: ops 718, 1101-1113 and the pushes
// 1103-1105. Each account keeps the friend bosses it met in its "friendBosses" (HP, helpers asked,
// attacks); each player sees the bosses it created, was asked to help with or hit.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrBossNotFound = "boss.notFound";
		public const string ErrBossNotAttackable = "boss.notAttackable";
		public const string ErrBossPrize = "boss.prizeErr";
		public const string ErrBossEnergy = "boss.energyNotEnough";
		public const string ErrBossCoolDown = "boss.coolDown";

		/// <summary>Every account's bosses; a boss of the starting state gets its id, creator, HP and lifetime (FriendBoss columns 7 and 4) when first seen.</summary>
		private List<JsonObject> FriendBosses
		{
			get
			{
				var list = new List<JsonObject>();
				foreach (JsonObject a in Accounts())
				{
					foreach (JsonNode node in a["friendBosses"] as JsonArray ?? new JsonArray())
					{
						var boss = (JsonObject)node;
						if (boss["bossId"] == null)
						{
							string[] row = Tables.Row("FriendBoss", J.Int(boss, "dId"));
							boss["bossId"] = NextEntityId();
							boss["createId"] = J.Int(a, "userId");
							boss["created"] = J.Now();
							boss["expire"] = J.Now() + CsvTables.Int(row, 4);
							if (boss["HP"] == null) boss["HP"] = CsvTables.Int(row, 7);
							if (boss["update"] == null) boss["update"] = 0;
							var helpers = new JsonArray();
							foreach (JsonNode person in J.ArrOf(boss, "helpers"))
							{
								helpers.Add(J.Int(AccountByPerson(person.GetValue<string>()), "userId"));
							}
							boss["helpers"] = helpers;
						}
						list.Add(boss);
					}
				}
				return list;
			}
		}

		private JsonObject FindFriendBoss(int bossId)
		{
			return FriendBosses.Find(b => J.Int(b, "bossId") == bossId);
		}

		private static bool HasId(JsonNode list, int id)
		{
			foreach (JsonNode node in list as JsonArray ?? new JsonArray())
			{
				if ((node is JsonObject o ? J.Int(o, "userId") : node.GetValue<int>()) == id)
				{
					return true;
				}
			}
			return false;
		}

		private static bool SeesBoss(JsonObject boss, int userId) =>
			J.Int(boss, "createId") == userId || HasId(boss["helpers"], userId) || HasId(boss["attackers"], userId);

		/// <summary>Status as FriendBoss.StatusType: 1 attackable, 2 dead, 3 prize taken by this player, 4 fled.</summary>
		private static int BossStatus(JsonObject boss, int userId)
		{
			if (J.Int(boss, "HP") <= 0)
			{
				return HasId(boss["prized"], userId) ? 3 : 2;
			}
			return J.Int(boss, "expire") <= J.Now() ? 4 : 1;
		}

		private JsonObject AccountById(int userId) => FindAccount(a => J.Int(a, "userId") == userId);

		private JsonObject UserOf(int userId) => J.Obj(J.Obj(AccountById(userId), "userData"), "user");

		/// <summary>The boss's attack list as 1108 and the login's detail send it: [0] the boss's HP and birth, then each hit.</summary>
		private JsonArray BossDetail(JsonObject boss)
		{
			var list = new JsonArray { new JsonObject { ["bossId"] = J.Int(boss, "bossId"), ["HP"] = J.Int(boss, "HP"), ["time"] = J.Int(boss, "created") } };
			foreach (JsonNode hit in J.ArrOf(boss, "attackers"))
			{
				JsonObject user = UserOf(J.Int(hit, "userId"));
				list.Add(new JsonObject
				{
					["HP"] = J.Int(hit, "HP"),
					["userId"] = J.Int(hit, "userId"),
					["time"] = J.Int(hit, "time"),
					["icon"] = J.Int(user, "icon"),
					["name"] = J.Str(user, "name") ?? "",
				});
			}
			return list;
		}

		private JsonObject BossOut(JsonObject boss, int userId)
		{
			int num = 0;
			foreach (JsonNode hit in J.ArrOf(boss, "attackers"))
			{
				if (J.Int(hit, "userId") == userId) num++;
			}
			return new JsonObject
			{
				["status"] = BossStatus(boss, userId),
				["bossId"] = J.Int(boss, "bossId"),
				["dId"] = J.Int(boss, "dId"),
				["createId"] = J.Int(boss, "createId"),
				["expire"] = J.Int(boss, "expire"),
				["num"] = num,
				["update"] = J.Int(boss, "update"),
				["HP"] = J.Int(boss, "HP"),
				["detail"] = BossDetail(boss),
			};
		}

		/// <summary>The login's and 1101's userBoss: {userBoss, help, creates}.</summary>
		private JsonObject UserBossOut(int userId)
		{
			var bosses = new JsonArray();
			var creates = new JsonArray();
			var creators = new HashSet<int>();
			JsonObject help = null;
			foreach (JsonObject boss in FriendBosses)
			{
				if (!SeesBoss(boss, userId))
				{
					continue;
				}
				bosses.Add(BossOut(boss, userId));
				int creator = J.Int(boss, "createId");
				if (creator == userId && BossStatus(boss, userId) == 1)
				{
					var helpers = new JsonArray();
					foreach (JsonNode id in J.ArrOf(boss, "helpers"))
					{
						helpers.Add(new JsonObject { ["userId"] = id.GetValue<int>() });
					}
					help = new JsonObject { ["bossId"] = J.Int(boss, "bossId"), ["helpFriendIds"] = helpers };
				}
				if (creators.Add(creator) && UserOf(creator) is JsonObject user)
				{
					creates.Add(new JsonObject { ["id"] = creator, ["icon"] = J.Int(user, "icon"), ["level"] = J.Int(user, "level", 1), ["name"] = J.Str(user, "name") ?? "" });
				}
			}
			return new JsonObject { ["userBoss"] = bosses, ["help"] = help, ["creates"] = creates };
		}

		/// <summary>What a boss push carries: the boss and its creator's name, level and icon (UIPushAlert).</summary>
		private JsonObject BossPush(JsonObject boss)
		{
			JsonObject user = UserOf(J.Int(boss, "createId"));
			return new JsonObject
			{
				["bossId"] = J.Int(boss, "bossId"),
				["dId"] = J.Int(boss, "dId"),
				["createId"] = J.Int(boss, "createId"),
				["update"] = J.Int(boss, "update"),
				["icon"] = J.Int(user, "icon"),
				["level"] = J.Int(user, "level", 1),
				["name"] = J.Str(user, "name") ?? "",
				["serverTime"] = J.Now(),
			};
		}

		/// <summary>Pushes to everyone concerned with a boss (creator, helpers, attackers) but the one who caused it.</summary>
		private void PushBoss(JsonObject boss, int op, int except)
		{
			var sent = new HashSet<int> { except };
			var ids = new List<int> { J.Int(boss, "createId") };
			foreach (JsonNode id in J.ArrOf(boss, "helpers")) ids.Add(id.GetValue<int>());
			foreach (JsonNode hit in J.ArrOf(boss, "attackers")) ids.Add(J.Int(hit, "userId"));
			foreach (int id in ids)
			{
				if (sent.Add(id))
				{
					StandInServers.Push?.PushToUser(id, op, BossPush(boss));
				}
			}
		}

		private List<int> FriendIds(JsonObject data)
		{
			var ids = new List<int>();
			foreach (JsonNode entry in J.ArrOf(J.ObjOf(data, "userFriends"), "friendDetail"))
			{
				JsonObject other = AccountByPerson(J.Str(entry, "person"));
				if (other != null && J.Int(entry, "status", 2) == 2) ids.Add(J.Int(other, "userId"));
			}
			return ids;
		}

		/// <summary>1101 BOSS_GETUSERBOSS: the player's and friends' bosses.</summary>
		private void GetUserBoss(JsonObject account, Reply reply)
		{
			JsonObject boss = UserBossOut(J.Int(account, "userId"));
			foreach (var pair in boss)
			{
				reply.Data[pair.Key] = pair.Value?.DeepClone();
			}
		}

		/// <summary>1102 BOSS_HELP: bossId, friendIds "a,b": asks friends to help with an attackable boss of the player's; each friend asked gets push 1103.</summary>
		private void AskBossHelp(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			int userId = J.Int(account, "userId");
			JsonObject boss = FindFriendBoss(IntField(fields, "bossId"));
			if (boss == null || J.Int(boss, "createId") != userId)
			{
				throw new Failure(ErrBossNotFound);
			}
			if (BossStatus(boss, userId) != 1)
			{
				throw new Failure(ErrBossNotAttackable);
			}
			List<int> friends = FriendIds(J.Obj(account, "userData"));
			var asked = new List<int>();
			string text;
			fields.TryGetValue("friendIds", out text);
			foreach (string s in (text ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				if (!int.TryParse(s.Trim(), out int id) || !friends.Contains(id))
				{
					throw new Failure(ErrNotFriend);
				}
				if (!asked.Contains(id)) asked.Add(id);
			}
			var ids = new JsonArray();
			foreach (int id in asked)
			{
				if (!HasId(boss["helpers"], id))
				{
					J.ArrOf(boss, "helpers").Add(id);
				}
				ids.Add(id);
				StandInServers.Push?.PushToUser(id, 1103, BossPush(boss));
			}
			reply.Data["friendIds"] = ids;
		}

		/// <summary>718 FRIEND_GETBOSSRESPONSE: for each friend, how often the player asked it for help and how often it hit the player's bosses.</summary>
		private void BossResponse(JsonObject account, Reply reply)
		{
			int userId = J.Int(account, "userId");
			var res = new JsonArray();
			foreach (int friend in FriendIds(J.Obj(account, "userData")))
			{
				int help = 0, response = 0;
				foreach (JsonObject node in FriendBosses)
				{
					if (J.Int(node, "createId") != userId) continue;
					if (HasId(node["helpers"], friend)) help++;
					if (HasId(node["attackers"], friend)) response++;
				}
				res.Add(new JsonObject { ["friendId"] = friend, ["help"] = help, ["response"] = response });
			}
			reply.Data["res"] = res;
		}

		/// <summary>1108 BOSS_GETBOSS: bossId: the boss's HP and its attacks.</summary>
		private void GetBoss(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject boss = FindFriendBoss(IntField(fields, "bossId"));
			if (boss == null || !SeesBoss(boss, J.Int(account, "userId")))
			{
				throw new Failure(ErrBossNotFound);
			}
			reply.Data["boss"] = BossDetail(boss);
		}

		/// <summary>Boss energy of a friend-boss hit (UIFriendBoss.MAGIC_COST) and the diamonds of a paid one, once the player's hits are used up (UIFriendBoss.BUY_ATK_COST).</summary>
		private const int BossHitEnergy = 6, BossPaidHitPrice = 50;

		/// <summary>
		/// 1106 BOSS_FIGHT: bossId, HP (the damage done), isPay, report. A hit costs BossHitEnergy
		/// boss energy, and isPay BossPaidHitPrice diamonds (TakeMoney), as the client charges
		/// them; the damage the client counted is taken off the current stage. A first stage
		/// drained wakes the boss to its second stage (column 10, push 1104); a second stage drained
		/// kills it (push 1105).
		/// </summary>
		private void FightFriendBoss(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			int userId = J.Int(account, "userId");
			JsonObject data = J.Obj(account, "userData");
			JsonObject boss = FindFriendBoss(IntField(fields, "bossId"));
			if (boss == null || !SeesBoss(boss, userId))
			{
				throw new Failure(ErrBossNotFound);
			}
			if (BossStatus(boss, userId) != 1)
			{
				throw new Failure(ErrBossNotAttackable);
			}
			string[] row = Tables.Row("FriendBoss", J.Int(boss, "dId"));
			int cost = BossHitEnergy;
			JsonObject user = J.ObjOf(data, "user");
			int energy = J.Int(user, "lastBEnergy");
			if (energy < cost)
			{
				throw new Failure(ErrBossEnergy);
			}
			if (IntField(fields, "isPay") > 0)
			{
				TakeMoney(data, BossPaidHitPrice, reply);
			}
			user["lastBEnergy"] = energy - cost;
			user["lastBModify"] = J.Now();
			J.ObjOf(reply.ChangesOf(), "user")["lastBEnergy"] = energy - cost;
			J.ObjOf(reply.ChangesOf(), "user")["lastBModify"] = J.Now();

			int damage = Math.Max(0, IntField(fields, "HP"));
			int now = J.Now();
			int hp = J.Int(boss, "HP") - damage;
			int update = 0;
			J.ArrOf(boss, "attackers").Add(new JsonObject { ["userId"] = userId, ["HP"] = damage, ["time"] = now });
			if (hp <= 0 && J.Int(boss, "update") == 0 && CsvTables.Int(row, 10) > 0)
			{
				boss["update"] = 1;
				boss["expire"] = now + CsvTables.Int(row, 4);
				hp = CsvTables.Int(row, 10);
				update = 1;
				boss["HP"] = hp;
				PushBoss(boss, 1104, userId);
			}
			else
			{
				boss["HP"] = Math.Max(0, hp);
				if (hp <= 0)
				{
					PushBoss(boss, 1105, userId);
				}
			}
			reply.Data["header"] = new JsonObject { ["bossId"] = J.Int(boss, "bossId"), ["HP"] = J.Int(boss, "HP") };
			reply.Data["addEntity"] = new JsonObject { ["HP"] = damage, ["userId"] = userId, ["time"] = now, ["iconId"] = J.Int(user, "icon") };
			reply.Data["update"] = update;
		}

		/// <summary>
		/// 1107 BOSS_GETPRIZE: bossId: the prize of a dead boss, once, for its creator or a player who
		/// hit it, as FriendBoss.GetBossAward shows it. The FriendBossRewards rows of the boss (column 3)
		/// set the grade bounds (column 1; {1, 60, 80, 100, 120} when fewer than five): fewer hits
		/// (halved once woken) earn a higher grade, whose bound picks the row. Gold is column 2
		/// (+20000 woken) / 10000 * column 4 * shares, the item column 5 (6 woken) times the player's
		/// hits plus 5/3/2/1 by damage rank; the creator has one share more.
		/// </summary>
		private void FriendBossPrize(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			int userId = J.Int(account, "userId");
			JsonObject boss = FindFriendBoss(IntField(fields, "bossId"));
			if (boss == null || BossStatus(boss, userId) != 2 || (J.Int(boss, "createId") != userId && !HasId(boss["attackers"], userId)))
			{
				throw new Failure(ErrBossPrize);
			}
			var bounds = new List<int>();
			foreach (string[] row in Tables.Rows("FriendBossRewards"))
			{
				if (CsvTables.Int(row, 3) == J.Int(boss, "dId")) bounds.Add(CsvTables.Int(row, 1));
			}
			if (bounds.Count < 5) bounds = new List<int> { 1, 60, 80, 100, 120 };
			bool woken = J.Int(boss, "update") == 1;
			var damage = new Dictionary<int, int>();
			int hits = 0, own = 0;
			foreach (JsonNode hit in J.ArrOf(boss, "attackers"))
			{
				int id = J.Int(hit, "userId");
				damage[id] = (damage.TryGetValue(id, out int d) ? d : 0) + J.Int(hit, "HP");
				hits++;
				if (id == userId) own++;
			}
			int count = woken ? hits / 2 : hits;
			int bound = count < bounds[3] ? bounds[4] : count < bounds[2] ? bounds[3] : count < bounds[1] ? bounds[2] : count < bounds[0] ? bounds[1] : bounds[0];
			int rank = -1;
			if (damage.TryGetValue(userId, out int mine) && mine != 0)
			{
				rank = 1;
				foreach (var pair in damage) if (pair.Key != userId && pair.Value > mine) rank++;
			}
			int shares = own + (rank == 1 ? 5 : rank == 2 ? 3 : rank == 3 ? 2 : rank > 3 ? 1 : 0);
			string[] prize = Tables.Rows("FriendBossRewards").Find(r => CsvTables.Int(r, 1) == bound && CsvTables.Int(r, 3) == J.Int(boss, "dId"));
			if (prize == null)
			{
				throw new Failure(ErrBossPrize);
			}
			J.ArrOf(boss, "prized").Add(userId);
			JsonObject data = J.Obj(account, "userData");
			int gold = CsvTables.Int(prize, 2) + (woken ? 20000 : 0);
			Give(data, "5_0_" + (int)Math.Floor(gold / 10000f * CsvTables.Int(prize, 4) * (shares + (J.Int(boss, "createId") == userId ? 1 : 0))), reply);
			string[] item = prize[woken ? 6 : 5].Split('_');
			if (item.Length == 3 && CsvTables.Int(item, 2) * shares > 0)
			{
				Give(data, item[0] + "_" + item[1] + "_" + CsvTables.Int(item, 2) * shares, reply);
			}
		}

		/// <summary>
		/// The world boss's round: level, HP and start of the round (state "worldBoss"). A round
		/// lasts WorldBoss column 5 seconds from its start; when none is running a new one starts,
		/// one level up (while WorldBoss has the row) after a kill. HP from column 4, the boss's
		/// monster in column 2.
		/// </summary>
		private JsonObject WorldBossRound()
		{
			JsonObject boss = J.Obj(store, "worldBoss");
			int now = J.Now();
			if (boss != null && J.Int(boss, "HP") > 0 && now < J.Int(boss, "startTime") + CsvTables.Int(Tables.Row("WorldBoss", J.Int(boss, "level")), 5))
			{
				return boss;
			}
			if (boss != null && J.Int(boss, "HP") > 0)
			{
				EndWorldBossRound(boss);
			}
			int level = boss == null ? 1 : J.Int(boss, "level");
			if (boss != null && J.Obj(boss, "lastUser") != null && Tables.Row("WorldBoss", level + 1) != null)
			{
				level++;
			}
			int hp = CsvTables.Int(Tables.Row("WorldBoss", level), 4, 1);
			boss = new JsonObject
			{
				// The client counts a round as running only after its start second, on a clock that
				// can run a second behind this one (Now.CorrectTime rounds the login's time).
				["bossId"] = NextEntityId(), ["level"] = level, ["HP"] = hp, ["MHP"] = hp, ["startTime"] = now - 2,
				["attackers"] = new JsonArray(), ["lastUser"] = null, ["previous"] = boss?["lastUser"]?.DeepClone(),
			};
			store["worldBoss"] = boss;
			return boss;
		}

		/// <summary>Each attacker of a round that ended gets its prize by its damage rank, kept until 1111 takes it.</summary>
		private void EndWorldBossRound(JsonObject boss)
		{
			List<JsonObject> ranking = WorldBossRanking(boss);
			for (int i = 0; i < ranking.Count; i++)
			{
				JsonObject account = AccountById(J.Int(ranking[i], "userId"));
				if (account != null) account["worldBossPrize"] = new JsonObject { ["bossId"] = J.Int(boss, "bossId"), ["rank"] = i + 1 };
			}
			boss["ended"] = true;
		}

		private static List<JsonObject> WorldBossRanking(JsonObject boss)
		{
			var list = new List<JsonObject>();
			foreach (JsonNode node in J.ArrOf(boss, "attackers")) list.Add((JsonObject)node);
			list.Sort((x, y) => J.Int(y, "HP").CompareTo(J.Int(x, "HP")));
			return list;
		}

		private JsonObject WorldBossAttacker(JsonObject boss, int userId)
		{
			foreach (JsonNode node in J.ArrOf(boss, "attackers"))
			{
				if (J.Int(node, "userId") == userId) return (JsonObject)node;
			}
			return null;
		}

		/// <summary>One attacker as WorldBoss.UserWBossDetail reads it.</summary>
		private JsonObject WorldBossDetail(JsonObject attacker, int rank)
		{
			JsonObject user = UserOf(J.Int(attacker, "userId"));
			return new JsonObject
			{
				["icon"] = J.Int(user, "icon"), ["userName"] = J.Str(user, "name") ?? "", ["HP"] = J.Int(attacker, "HP"), ["num"] = J.Int(attacker, "num"),
				["isLastFight"] = J.Int(attacker, "isLastFight") == 1, ["status"] = 1, ["lastTime"] = J.Int(attacker, "lastTime"), ["rank"] = rank,
			};
		}

		private JsonObject SwBoss(JsonObject boss)
		{
			var rank = new JsonArray();
			List<JsonObject> ranking = WorldBossRanking(boss);
			for (int i = 0; i < ranking.Count && i < 10; i++) rank.Add(WorldBossDetail(ranking[i], i + 1));
			JsonNode last = boss["lastUser"] ?? boss["previous"];
			return new JsonObject
			{
				["bossId"] = J.Int(boss, "bossId"), ["level"] = J.Int(boss, "level"), ["HP"] = J.Int(boss, "HP"), ["MHP"] = J.Int(boss, "MHP"),
				["startTime"] = J.Int(boss, "startTime"), ["rank"] = rank, ["lastUser"] = last?.DeepClone(),
			};
		}

		private int WorldBossRank(JsonObject boss, int userId) => WorldBossRanking(boss).FindIndex(a => J.Int(a, "userId") == userId) + 1;

		/// <summary>1109 BOSS_GETWBOSS: bossId: the running round (a new one if none runs), its top ten, how many joined and the player's rank.</summary>
		private void GetWorldBoss(JsonObject account, Reply reply)
		{
			JsonObject boss = WorldBossRound();
			reply.Data["res"] = new JsonObject
			{
				["swboss"] = SwBoss(boss), ["userNum"] = J.ArrOf(boss, "attackers").Count, ["selfRank"] = WorldBossRank(boss, J.Int(account, "userId")),
			};
		}

		/// <summary>1112 BOSS_SETUSERWBOSSCD: bossId, isPay: starts an attack; within the cool-down (WorldBoss column 6) only paying (column 7 diamonds) skips it. Replies the time of the next free attack.</summary>
		private void WorldBossCoolDown(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject boss = WorldBossRound();
			int userId = J.Int(account, "userId");
			if (IntField(fields, "bossId") != J.Int(boss, "bossId"))
			{
				throw new Failure(ErrBossNotAttackable);
			}
			string[] row = Tables.Row("WorldBoss", J.Int(boss, "level"));
			JsonObject attacker = WorldBossAttacker(boss, userId);
			int now = J.Now();
			if (attacker != null && now < J.Int(attacker, "lastTime") + CsvTables.Int(row, 6))
			{
				if (IntField(fields, "isPay") != 1)
				{
					throw new Failure(ErrBossCoolDown);
				}
				TakeMoney(J.Obj(account, "userData"), CsvTables.Int(row, 7), reply);
			}
			if (attacker == null)
			{
				attacker = new JsonObject { ["userId"] = userId, ["HP"] = 0, ["num"] = 0 };
				J.ArrOf(boss, "attackers").Add(attacker);
			}
			attacker["lastTime"] = now;
			attacker["fighting"] = 1;
			reply.Data["res"] = now + CsvTables.Int(row, 6);
		}

		/// <summary>1110 BOSS_FIGHTWBOSS: bossId, hp (the damage), report: after 1112, the damage is taken off the boss and the fight's gold given (FightGold, the kill a win); the hit that kills it ends the round (lastUser) and gets the final blow's prize (WorldBoss column 8, type_id_count). A hit that comes after the round ended is refused (the client's "Boss已被消灭" alert).</summary>
		private void FightWorldBoss(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject boss = J.Obj(store, "worldBoss");
			int userId = J.Int(account, "userId");
			JsonObject attacker = boss == null || IntField(fields, "bossId") != J.Int(boss, "bossId") ? null : WorldBossAttacker(boss, userId);
			if (attacker == null || J.Int(attacker, "fighting") != 1)
			{
				throw new Failure(ErrBossNotAttackable);
			}
			attacker["fighting"] = 0;
			if (J.Int(boss, "HP") <= 0 || boss["ended"] != null)
			{
				throw new Failure(ErrBossNotAttackable);
			}
			int damage = Math.Min(J.Int(boss, "HP"), Math.Max(0, IntField(fields, "hp")));
			attacker["HP"] = J.Int(attacker, "HP") + damage;
			attacker["num"] = J.Int(attacker, "num") + 1;
			boss["HP"] = J.Int(boss, "HP") - damage;
			bool killed = J.Int(boss, "HP") <= 0;
			FightGold(J.Obj(account, "userData"), killed, reply);
			if (killed)
			{
				JsonObject user = J.Obj(J.Obj(account, "userData"), "user");
				attacker["isLastFight"] = 1;
				boss["lastUser"] = new JsonObject { ["userId"] = userId, ["userName"] = J.Str(user, "name") ?? "", ["userIcon"] = J.Int(user, "icon") };
				Give(J.Obj(account, "userData"), Tables.Row("WorldBoss", J.Int(boss, "level"))?[8] ?? "", reply);
				EndWorldBossRound(boss);
			}
			int rank = WorldBossRank(boss, userId);
			reply.Data["res"] = new JsonObject { ["selfRank"] = rank, ["swboss"] = SwBoss(boss), ["userWBoss"] = WorldBossDetail(attacker, rank) };
		}

		/// <summary>1113 BOSS_GETUSERWBOSS: the player's prize due from an ended round and its part in the running one.</summary>
		private void GetUserWorldBoss(JsonObject account, Reply reply)
		{
			var res = new JsonObject();
			if (J.Obj(account, "worldBossPrize") is JsonObject prize) res["userWBossPrize"] = prize.DeepClone();
			JsonObject boss = J.Obj(store, "worldBoss");
			JsonObject attacker = boss == null ? null : WorldBossAttacker(boss, J.Int(account, "userId"));
			if (attacker != null) res["userWBoss"] = WorldBossDetail(attacker, WorldBossRank(boss, J.Int(account, "userId")));
			reply.Data["res"] = res;
		}

		/// <summary>1111 BOSS_GETWBOSSPRIZE: the prize of the rank reached in an ended round: gold as WorldBoss.RewardGold, and the WorldBossReward row of the rank (column 1, type_id_count).</summary>
		private void WorldBossPrize(JsonObject account, Reply reply)
		{
			JsonObject prize = J.Obj(account, "worldBossPrize");
			if (prize == null)
			{
				throw new Failure(ErrBossPrize);
			}
			int rank = J.Int(prize, "rank");
			JsonObject data = J.Obj(account, "userData");
			Give(data, "5_0_" + (50000000 / (rank + 50) + 100000), reply);
			string[] row = Tables.Row("WorldBossReward", rank);
			if (row != null && row.Length > 1) Give(data, row[1], reply);
			account.Remove("worldBossPrize");
		}

		public const string ErrTowerFloor = "tower.floorErr";
		public const string ErrTowerReward = "tower.rewardErr";

		/// <summary>1501 TOWER_GETENEMY: id, the next floor (towerId + 1, no floor or chest reward waiting): its one wave as 201 sends it, the monsters of SkyTower columns 11-15 (0 an empty place).</summary>
		private void TowerGetEnemy(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject extend = J.ObjOf(J.Obj(account, "userData"), "extend");
			int id = IntField(fields, "id");
			string[] floor = Tables.Row("SkyTower", id);
			if (floor == null || id != J.Int(extend, "towerId") + 1 || J.Int(extend, "towerAward") == 1 || J.Int(extend, "towerReward") == 1)
			{
				throw new Failure(ErrTowerFloor);
			}
			var heros = new JsonArray();
			for (int place = 11; place <= 15; place++)
			{
				int monster = CsvTables.Int(floor, place);
				heros.Add(monster == 0 ? null : new JsonObject { ["id"] = monster, ["drop"] = new JsonArray() });
			}
			reply.Data["info"] = new JsonArray(new JsonArray(new JsonObject { ["type"] = 1, ["heros"] = heros, ["mb"] = null }));
		}

		/// <summary>1502 TOWER_FINISH: id, report: a won floor becomes towerId (towerLevel its place in the layer) with its award due (towerAward); the layer's last floor also makes its chest due (towerReward).</summary>
		private void TowerFinish(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject extend = J.ObjOf(J.Obj(account, "userData"), "extend");
			int id = IntField(fields, "id");
			string[] floor = Tables.Row("SkyTower", id);
			if (floor == null || id != J.Int(extend, "towerId") + 1)
			{
				throw new Failure(ErrTowerFloor);
			}
			fields.TryGetValue("report", out string report);
			int result = ReportResult(report);
			if (result < 0)
			{
				reply.Data["verifyErr"] = 1;
				return;
			}
			if (result == 1)
			{
				string[] next = Tables.Row("SkyTower", id + 1);
				extend["towerId"] = id;
				extend["towerLevel"] = CsvTables.Int(floor, 3);
				extend["towerAward"] = 1;
				extend["towerReward"] = next == null || CsvTables.Int(next, 1) != CsvTables.Int(floor, 1) ? 1 : 0;
				var changed = new JsonObject();
				foreach (string key in new[] { "towerId", "towerLevel", "towerAward", "towerReward" }) changed[key] = J.Int(extend, key);
				reply.Data["extend"] = changed.DeepClone();
				reply.ChangesOf()["extend"] = changed;
			}
		}

		/// <summary>1504 TOWER_AWARD: the award of the floor won (SkyTower column 10, "type|id|count" by ';').</summary>
		private void TowerAward(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject extend = J.ObjOf(data, "extend");
			if (J.Int(extend, "towerAward") != 1)
			{
				throw new Failure(ErrTowerReward);
			}
			string[] floor = Tables.Row("SkyTower", J.Int(extend, "towerId"));
			foreach (string item in (floor?[10] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				Give(data, item.Replace('|', '_'), reply);
			}
			extend["towerAward"] = 0;
			J.ObjOf(reply.ChangesOf(), "extend")["towerAward"] = 0;
		}

		/// <summary>1503 TOWER_REWARD: the chest of a layer finished: the BoxDrop rows of the drop its box (SkyTower column 9, Props column 18) names, each at its odds (column 5 in 100).</summary>
		private void TowerReward(JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject extend = J.ObjOf(data, "extend");
			if (J.Int(extend, "towerReward") != 1 || J.Int(extend, "towerAward") == 1)
			{
				throw new Failure(ErrTowerReward);
			}
			string[] floor = Tables.Row("SkyTower", J.Int(extend, "towerId"));
			int drop = CsvTables.Int(Tables.Row("Props", CsvTables.Int(floor, 9)), 18);
			foreach (string[] row in Tables.Rows("BoxDrop"))
			{
				if (CsvTables.Int(row, 1) == drop && dice.Next(100) < CsvTables.Int(row, 5, 100))
				{
					Give(data, row[2] + "_" + row[3] + "_" + row[4], reply);
				}
			}
			extend["towerReward"] = 0;
			J.ObjOf(reply.ChangesOf(), "extend")["towerReward"] = 0;
		}
	}
}
