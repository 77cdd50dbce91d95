// Stand-in game server, heroes area: selling and compounding heroes, putting on and refining
// equips, setting and upgrading runes. Costs, prices and odds come from the tables the client reads
// (Hero, HeroFormula, Props, Equip, EquipSpend, EquipSpend2, Rune, runeRate, MaxConstCtrl).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrInTeam = "hero.inTeam";
		public const string ErrFormula = "hero.formulaErr";
		public const string ErrEquipNotFound = "equip.notFound";
		public const string ErrEquipSlot = "equip.slotErr";
		public const string ErrEquipMax = "equip.maxLevel";
		public const string ErrRuneNotFound = "rune.notFound";
		public const string ErrRuneMax = "rune.maxLevel";
		public const string ErrRuneSame = "rune.sameKind";
		public const string ErrRuneDevour = "rune.devourErr";

		/// <summary>Luck (1/10000) a failed rune upgrade adds for each devoured rune; a success resets it.</summary>
		private const int RuneLuckPerStuff = 100;


		/// <summary>Hero property types (Property table) and the hero fields they add to.</summary>
		private static readonly Dictionary<int, string> GearFields = new Dictionary<int, string>
		{
			[100] = "hp", [101] = "att", [102] = "def", [103] = "speed", [104] = "broken",
			[200] = "hit", [201] = "dodge", [202] = "crit", [203] = "critDef", [204] = "withstand", [205] = "accurate",
		};

		private int ConstCtrl(string key, int fallback)
		{
			foreach (string[] row in Tables.Rows("MaxConstCtrl"))
			{
				if (row.Length > 2 && row[1].Trim() == key)
				{
					return CsvTables.Int(row, 2, fallback);
				}
			}
			return fallback;
		}

		/// <summary>Adds the effects of the equips and runes a stored hero wears (its owner's bag) to the hero object sent out.</summary>
		private void AddGear(JsonObject stored, JsonObject hero)
		{
			int id = J.Int(hero, "id");
			JsonObject bag = null;
			foreach (JsonObject a in Accounts())
			{
				JsonObject data = J.Obj(a, "userData");
				if (data != null && data["heros"] is JsonArray heros && heros.Contains(stored)) bag = J.Obj(data, "bag");
			}
			if (bag == null)
			{
				return;
			}
			foreach (string kind in new[] { "equips", "runes" })
			{
				foreach (JsonNode e in J.ArrOf(bag, kind))
				{
					if (J.Int(e, "heroId") != id || !(e["effects"] is JsonArray effects))
					{
						continue;
					}
					foreach (JsonNode effect in effects)
					{
						if (GearFields.TryGetValue(J.Int(effect, "type"), out string field))
						{
							hero[field] = J.Int(hero, field) + J.Int(effect, "value");
						}
					}
				}
			}
		}

		/// <summary>Equip effects at a level: the main one (Equip columns 4-6) grows with the level, the extra one (columns 7-8) stays.</summary>
		private JsonArray EquipEffects(int equipId, int level)
		{
			string[] row = Tables.Row("Equip", equipId);
			var effects = new JsonArray
			{
				new JsonObject { ["type"] = CsvTables.Int(row, 4), ["value"] = (int)Math.Floor(CsvTables.Int(row, 5) + CsvTables.Float(row, 6) * level) },
			};
			if (CsvTables.Int(row, 7) != 0)
			{
				effects.Add(new JsonObject { ["type"] = CsvTables.Int(row, 7), ["value"] = CsvTables.Int(row, 8) });
			}
			return effects;
		}

		/// <summary>Rune effects at a level: base + grow * level (Rune columns 5-7 and 8-10), as UIHeroRuneUpgrade previews them.</summary>
		private JsonArray RuneEffects(int runeId, int level)
		{
			string[] row = Tables.Row("Rune", runeId);
			var effects = new JsonArray
			{
				new JsonObject { ["type"] = CsvTables.Int(row, 5), ["value"] = (int)Math.Floor(CsvTables.Int(row, 6) + CsvTables.Float(row, 7) * level) },
			};
			if (CsvTables.Int(row, 8) != 0)
			{
				effects.Add(new JsonObject { ["type"] = CsvTables.Int(row, 8), ["value"] = (int)Math.Floor(CsvTables.Int(row, 9) + CsvTables.Float(row, 10) * level) });
			}
			return effects;
		}

		/// <summary>Owned heroes, each once, none in the team.</summary>
		private List<JsonObject> BenchHeroes(JsonObject data, List<int> ids)
		{
			var list = new List<JsonObject>();
			foreach (int id in ids)
			{
				JsonObject hero = FindHero(data, id);
				if (hero == null || list.Contains(hero))
				{
					throw new Failure(ErrHeroNotFound);
				}
				if (J.Int(hero, "position") > 0)
				{
					throw new Failure(ErrInTeam);
				}
				list.Add(hero);
			}
			if (list.Count == 0)
			{
				throw new Failure(ErrHeroNotFound);
			}
			return list;
		}

		/// <summary>304 HERO_SELL: sellIds "a,b,...": bench heroes sold for Hero column 28 + (star² + level) * 100 gold each, as Hero.Price.</summary>
		private void SellHeroes(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			List<JsonObject> heroes = BenchHeroes(data, IdList(fields, "sellIds"));
			int gold = 0;
			foreach (JsonObject hero in heroes)
			{
				int star = J.Int(hero, "star", 1);
				gold += CsvTables.Int(Tables.Row("Hero", J.Int(hero, "heroId")), 28) + (star * star + J.Int(hero, "level", 1)) * 100;
			}
			RemoveHeroes(data, heroes, reply);
			Give(data, "5_0_" + gold, reply);
			reply.Data["gold"] = gold;
		}

		/// <summary>303 HERO_COMPOSE: formulaId (the scroll's item id, a HeroFormula row), composeIds "a,b": each hero meets its slot of column 3 ("id-or-quality|star;..."; column 2 = 2 matches by quality); the scroll and the heroes go, the column 4 hero comes (column 1 = 2: a random hero of the scroll's quality).</summary>
		private void ComposeHero(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int formulaId = IntField(fields, "formulaId");
			string[] formula = Tables.Row("HeroFormula", formulaId);
			if (formula == null || ItemCount(data, formulaId) < 1)
			{
				throw new Failure(ErrItemLack);
			}
			List<JsonObject> heroes = BenchHeroes(data, IdList(fields, "composeIds"));
			string[] slots = formula[3].Split(';', StringSplitOptions.RemoveEmptyEntries);
			if (heroes.Count != slots.Length)
			{
				throw new Failure(ErrFormula);
			}
			bool byQuality = CsvTables.Int(formula, 2) == 2;
			for (int i = 0; i < slots.Length; i++)
			{
				string[] need = slots[i].Split('|');
				int have = byQuality ? J.Int(heroes[i], "color") : J.Int(heroes[i], "heroId");
				if (have != CsvTables.Int(need, 0) || J.Int(heroes[i], "star", 1) < CsvTables.Int(need, 1))
				{
					throw new Failure(ErrFormula);
				}
			}

			int result = CsvTables.Int(formula, 4);
			if (CsvTables.Int(formula, 1) == 2)
			{
				int quality = CsvTables.Int(Tables.Row("Props", formulaId), 6);
				var pool = new List<int>();
				foreach (string[] row in Tables.Rows("Hero"))
				{
					if (CsvTables.Int(row, 6) == quality) pool.Add(CsvTables.Int(row, 0));
				}
				if (pool.Count > 0) result = pool[dice.Next(pool.Count)];
			}
			if (Tables.Row("Hero", result) == null)
			{
				throw new Failure(ErrFormula);
			}

			RemoveHeroes(data, heroes, reply);
			TakeItem(data, formulaId, 1, reply);
			Give(data, "3_" + result + "_1", reply);
			AddCount(data, "dcompose", 1);
			AddCount(data, "uhcc" + CsvTables.Int(Tables.Row("Hero", result), 6, 1), 1);
			reply.Data["heroId"] = result;
		}

		/// <summary>Puts on a hero exactly the listed gear of one kind (each owned, and unique by keyOf), takes off the rest; the heroes whose gear changed go to the reply.</summary>
		private void SwitchGear(JsonObject data, string kind, int heroId, List<int> ids, Func<JsonObject, int> keyOf, string errNotFound, string errSame, Reply reply)
		{
			if (FindHero(data, heroId) == null)
			{
				throw new Failure(ErrHeroNotFound);
			}
			var wear = new List<JsonObject>();
			var keys = new HashSet<int>();
			foreach (int id in ids)
			{
				JsonObject e = FindIn(data, kind, id);
				if (e == null || wear.Contains(e))
				{
					throw new Failure(errNotFound);
				}
				if (!keys.Add(keyOf(e)))
				{
					throw new Failure(errSame);
				}
				wear.Add(e);
			}
			var heroes = new HashSet<int> { heroId };
			foreach (JsonNode node in J.ArrOf(J.ObjOf(data, "bag"), kind))
			{
				int was = J.Int(node, "heroId");
				int now = wear.Contains((JsonObject)node) ? heroId : (was == heroId ? 0 : was);
				if (now != was)
				{
					if (was > 0) heroes.Add(was);
					node["heroId"] = now;
					J.ArrOf(reply.ChangesOf(), kind).Add(node.DeepClone());
				}
			}
			foreach (int id in heroes)
			{
				JsonObject hero = FindHero(data, id);
				if (hero != null) J.ArrOf(reply.ChangesOf(), "heros").Add(HeroOut(hero));
			}
			J.ObjOf(reply.ChangesOf(), "user")["power"] = TeamPower(data);
		}

		/// <summary>501 EQUIP_SWITCH: heroId, equipIds "a,b,...": the equips the hero wears from now on, one a slot (Equip column 2).</summary>
		private void SwitchEquips(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			SwitchGear(J.Obj(account, "userData"), "equips", IntField(fields, "heroId"), IdList(fields, "equipIds"),
				e => CsvTables.Int(Tables.Row("Equip", J.Int(e, "equipId")), 2), ErrEquipNotFound, ErrEquipSlot, reply);
		}

		/// <summary>1803 RUNE_SWITCH: heroId, runeIds "a,b,...": the runes the hero wears from now on, at most 6, no two of one kind.</summary>
		private void SwitchRunes(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			List<int> ids = IdList(fields, "runeIds");
			if (ids.Count > 6)
			{
				throw new Failure(ErrRuneSame);
			}
			SwitchGear(J.Obj(account, "userData"), "runes", IntField(fields, "heroId"), ids,
				r => J.Int(r, "runeId"), ErrRuneNotFound, ErrRuneSame, reply);
		}

		/// <summary>Sends a changed equip or rune, and its wearer's new stats.</summary>
		private void GearChanged(JsonObject data, string kind, JsonObject gear, Reply reply)
		{
			J.ArrOf(reply.ChangesOf(), kind).Add(gear.DeepClone());
			JsonObject hero = FindHero(data, J.Int(gear, "heroId"));
			if (hero != null)
			{
				J.ArrOf(reply.ChangesOf(), "heros").Add(HeroOut(hero));
				J.ObjOf(reply.ChangesOf(), "user")["power"] = TeamPower(data);
			}
		}

		/// <summary>502 EQUIP_REFINE: equipId: one level up to EQUIP_MAX_LEVEL, the player's level * 1.5 and the last EquipSpend row, for floor(EquipSpend[level] * EquipSpend2[slot] * Equip column 9) gold, as UIHeroEquipUpgrade shows it.</summary>
		private void RefineEquip(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject equip = FindIn(data, "equips", IntField(fields, "equipId"));
			if (equip == null)
			{
				throw new Failure(ErrEquipNotFound);
			}
			string[] row = Tables.Row("Equip", J.Int(equip, "equipId"));
			int level = J.Int(equip, "level", 1);
			int cap = Math.Min(ConstCtrl("EQUIP_MAX_LEVEL", int.MaxValue), (int)Math.Floor(J.Int(J.Obj(data, "user"), "level", 1) * 1.5f));
			if (level >= cap || Tables.Row("EquipSpend", level + 1) == null)
			{
				throw new Failure(ErrEquipMax);
			}
			int cost = (int)Math.Floor(CsvTables.Int(Tables.Row("EquipSpend", level), 1) *
				CsvTables.Float(Tables.Row("EquipSpend2", CsvTables.Int(row, 2)), 1) * CsvTables.Float(row, 9));
			TakeGold(data, cost, reply);
			equip["level"] = level + 1;
			equip["effects"] = EquipEffects(J.Int(equip, "equipId"), level + 1);
			GearChanged(data, "equips", equip, reply);
			reply.Data["level"] = level + 1;
			reply.Data["gold"] = cost;
		}

		/// <summary>1801 RUNE_DEVOUR: runeId, devourIds "a,b,..." (1-5 runes not worn): costs runeRate column 2 * (level + 1) gold; succeeds with min(6000, the sum of each stuff's Rune column 4 * (15 + its level) / 30 * runeRate column 1 * 1.5 / level) + stuff / 5 * luck chances in 10000, as UIHeroRuneUpgrade shows them. The stuff is used up either way.</summary>
		private void DevourRunes(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int runeId = IntField(fields, "runeId");
			JsonObject rune = FindIn(data, "runes", runeId);
			if (rune == null)
			{
				throw new Failure(ErrRuneNotFound);
			}
			int level = J.Int(rune, "level", 1);
			if (level >= ConstCtrl("RUNE_MAX_LEVEL", int.MaxValue))
			{
				throw new Failure(ErrRuneMax);
			}
			var stuff = new List<JsonObject>();
			foreach (int id in IdList(fields, "devourIds"))
			{
				JsonObject r = FindIn(data, "runes", id);
				if (r == null || id == runeId || J.Int(r, "heroId") != 0 || stuff.Contains(r))
				{
					throw new Failure(ErrRuneDevour);
				}
				stuff.Add(r);
			}
			if (stuff.Count == 0 || stuff.Count > 5)
			{
				throw new Failure(ErrRuneDevour);
			}
			string[] rate = Tables.Row("runeRate", CsvTables.Int(Tables.Row("Rune", J.Int(rune, "runeId")), 3));
			TakeGold(data, CsvTables.Int(rate, 2) * (level + 1), reply);

			float odds = 0;
			foreach (JsonObject r in stuff)
			{
				odds += CsvTables.Int(Tables.Row("Rune", J.Int(r, "runeId")), 4) * ((15f + J.Int(r, "level", 1)) / 30f) * CsvTables.Float(rate, 1) * (1.5f / level);
			}
			JsonObject extend = J.ObjOf(data, "extend");
			int luck = J.Int(extend, "runeOdds");
			float chance = Math.Min(6000f, odds) + stuff.Count / 5f * luck;
			bool success = dice.Next(10000) < chance;

			JsonArray runes = J.ArrOf(J.ObjOf(data, "bag"), "runes");
			foreach (JsonObject r in stuff)
			{
				runes.Remove(r);
				J.ArrOf(reply.RemovesOf(), "runes").Add(J.Int(r, "id"));
			}
			extend["runeOdds"] = success ? 0 : luck + RuneLuckPerStuff * stuff.Count;
			J.ObjOf(reply.ChangesOf(), "extend")["runeOdds"] = J.Int(extend, "runeOdds");
			if (success)
			{
				rune["level"] = level + 1;
				rune["effects"] = RuneEffects(J.Int(rune, "runeId"), level + 1);
				GearChanged(data, "runes", rune, reply);
			}
			reply.Data["success"] = success;
		}
	}
}
