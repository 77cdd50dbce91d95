// Stand-in game server, transformer ("mb") and totem ops: battle transformer, level-up with parts,
// core evolution, remodel and craft, sale, part compose, property wash and save, active totem and
// totem upgrade. Costs, odds and results come from the tables the client reads (MachinePet,
// MachinePetLevel, MachinePetReform, MPComponentFormula, Props, Totems, TotemsCrit) and from the two
// it never reads, which are the server's own: MachineIntense (id, exp multiplier, weight) and
// MpProperty (id, job, type, level, min value, max value, weight).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrMbNotFound = "mb.notFound";
		public const string ErrMbInTeam = "mb.inTeam";
		public const string ErrMbLastOne = "mb.lastOne";
		public const string ErrMbLevelMax = "mb.maxLevel";
		public const string ErrMbStarMax = "mb.maxStar";
		public const string ErrMbStarLack = "mb.starNotEnough";
		public const string ErrMbFormula = "mb.formulaErr";
		public const string ErrMbItemLack = "mb.itemNotEnough";
		public const string ErrMbNoWash = "mb.noWash";
		public const string ErrTotemNotFound = "totem.notFound";
		public const string ErrTotemDevour = "totem.devourErr";
		public const string ErrTotemLevelMax = "totem.maxLevel";

		private JsonObject FindMb(JsonObject data, int id)
		{
			foreach (JsonNode node in J.ArrOf(data, "mb"))
			{
				if (J.Int(node, "id") == id)
				{
					return (JsonObject)node;
				}
			}
			throw new Failure(ErrMbNotFound);
		}

		/// <summary>A MachinePetLevel row: kind 1 = level, 2 = core (star); column 2 quality, 3 the level.</summary>
		private string[] MbLevelRow(int kind, int quality, int level)
		{
			foreach (string[] row in Tables.Rows("MachinePetLevel"))
			{
				if (CsvTables.Int(row, 1) == kind && CsvTables.Int(row, 2) == quality && CsvTables.Int(row, 3) == level)
				{
					return row;
				}
			}
			return null;
		}

		private int MbQuality(JsonObject mb) => CsvTables.Int(Tables.Row("MachinePet", J.Int(mb, "mbId")), 2);

		/// <summary>The mb object the client reads: the stored fields plus attack and hp as Transformer(int) sums them (MachinePet, level row, core row, columns 4 and 5).</summary>
		private JsonObject MbOut(JsonObject stored)
		{
			var mb = (JsonObject)stored.DeepClone();
			string[] pet = Tables.Row("MachinePet", J.Int(stored, "mbId"));
			int quality = CsvTables.Int(pet, 2);
			string[] level = MbLevelRow(1, quality, J.Int(stored, "level", 1));
			string[] star = MbLevelRow(2, quality, J.Int(stored, "star"));
			mb["attack"] = CsvTables.Int(pet, 4) + CsvTables.Int(level, 4) + CsvTables.Int(star, 4);
			mb["hp"] = CsvTables.Int(pet, 5) + CsvTables.Int(level, 5) + CsvTables.Int(star, 5);
			foreach (string key in new[] { "propertys", "prepropertys" })
			{
				if (mb[key] == null) mb[key] = "";
			}
			return mb;
		}

		private void MbChanged(JsonObject mb, Reply reply) => J.ArrOf(reply.ChangesOf(), "mbs").Add(MbOut(mb));

		private void CheckItems(JsonObject data, int itemId, int count)
		{
			if (count <= 0 || ItemCount(data, itemId) < count)
			{
				throw new Failure(ErrMbItemLack);
			}
		}

		/// <summary>Checks and takes that many items of a Props entry, its entry kept at 0; the item's new count goes in the changes.</summary>
		private void TakeItems(JsonObject data, int itemId, int count, Reply reply)
		{
			CheckItems(data, itemId, count);
			JsonObject item = BagItem(data, itemId);
			item["itemNum"] = J.Int(item, "itemNum") - count;
			J.ArrOf(reply.ChangesOf(), "items").Add(item.DeepClone());
		}

		/// <summary>902 MB_CHOICEUSERMB: userMbId: that transformer becomes the battle transformer (status 1), the one before it leaves (status 0).</summary>
		private void ChoiceMb(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject chosen = FindMb(data, IntField(fields, "userMbId"));
			// The one leaving goes first in the changes: the client's battle transformer follows the last one applied.
			foreach (JsonNode node in J.ArrOf(data, "mb"))
			{
				if (node != chosen && J.Int(node, "status") != 0)
				{
					node["status"] = 0;
					MbChanged((JsonObject)node, reply);
				}
			}
			chosen["status"] = 1;
			MbChanged(chosen, reply);
		}

		/// <summary>The highest transformer level: the last MachinePetLevel level row of its quality, 100 and 1.5 times the player's level, as Transformer.CheckCanLevelUp.</summary>
		private int MbLevelCap(JsonObject data, int quality)
		{
			int rows = 0;
			while (MbLevelRow(1, quality, rows + 1) != null)
			{
				rows++;
			}
			int playerCap = (int)Math.Floor(J.Int(J.Obj(data, "user"), "level", 1) * 1.5f);
			return Math.Min(Math.Min(rows, 100), playerCap);
		}

		/// <summary>903 MB_UPDATEUSERMBLEVEL: userMbId, itemId (a TransUpgradeStuff part), itemNum: exp = itemNum * Props column 10, gold = itemNum * column 7 of the level row; levels by the cumulative exp of column 6.</summary>
		private void MbLevelUp(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject mb = FindMb(data, IntField(fields, "userMbId"));
			int itemId = IntField(fields, "itemId");
			int num = IntField(fields, "itemNum");
			string[] props = Tables.Row("Props", itemId);
			if (CsvTables.Int(props, 3) != 16)
			{
				throw new Failure(ErrMbItemLack);
			}
			int quality = MbQuality(mb);
			int level = J.Int(mb, "level", 1);
			int cap = MbLevelCap(data, quality);
			if (level >= cap)
			{
				throw new Failure(ErrMbLevelMax);
			}
			CheckItems(data, itemId, num);
			int cost = num * CsvTables.Int(MbLevelRow(1, quality, level), 7);
			TakeGold(data, cost, reply);
			TakeItems(data, itemId, num, reply);

			int exp = J.Int(mb, "exp") + num * CsvTables.Int(props, 10);
			while (level < cap && exp >= CsvTables.Int(MbLevelRow(1, quality, level), 6, int.MaxValue))
			{
				level++;
			}
			mb["exp"] = exp;
			mb["level"] = level;
			MbChanged(mb, reply);
		}

		/// <summary>904 MB_UPDATEUSERMBSTAR: userMbId, num core parts (the item of MachinePet column 13): the multiplier is drawn from MachineIntense, core exp = num * Props column 10 * multiplier, gold = num * column 7 of the core row; the core rises by the cumulative exp of column 6 up to its last row.</summary>
		private void MbEvolve(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject mb = FindMb(data, IntField(fields, "userMbId"));
			int num = IntField(fields, "num");
			int quality = MbQuality(mb);
			int star = J.Int(mb, "star");
			int limit = -1;
			while (MbLevelRow(2, quality, limit + 1) != null)
			{
				limit++;
			}
			if (star >= limit)
			{
				throw new Failure(ErrMbStarMax);
			}
			int partId = CsvTables.Int(Tables.Row("MachinePet", J.Int(mb, "mbId")), 13);
			string[] part = Tables.Row("Props", partId);
			CheckItems(data, partId, num);
			TakeGold(data, num * CsvTables.Int(MbLevelRow(2, quality, star), 7), reply);
			TakeItems(data, partId, num, reply);

			int multiple = CsvTables.Int(DrawByWeight(Tables.Rows("MachineIntense"), 2), 1, 1);
			int starExp = J.Int(mb, "starExp") + num * CsvTables.Int(part, 10) * multiple;
			while (star < limit && starExp >= CsvTables.Int(MbLevelRow(2, quality, star), 6, int.MaxValue))
			{
				star++;
			}
			mb["starExp"] = starExp;
			mb["star"] = star;
			MbChanged(mb, reply);
			reply.Data["odd"] = new JsonObject { ["exp"] = multiple };
			reply.Data["userMb"] = MbOut(mb);
		}

		/// <summary>905 MB_UPDATEUSERMBCOLOR: userMbId, formulaId (a MachinePetReform row): with a transformer of the row's quality (column 2) whose core reached column 3, it becomes the MachinePet of column 6 (core restarts); with id 0 and a quality-0 row, a new one of column 6 is made. Either takes the items of column 4 ("itemId|count") and the gold of column 5.</summary>
		private void MbRemodel(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int id = IntField(fields, "userMbId");
			string[] formula = Tables.Row("MachinePetReform", IntField(fields, "formulaId"));
			if (formula == null || Tables.Row("MachinePet", CsvTables.Int(formula, 6)) == null)
			{
				throw new Failure(ErrMbFormula);
			}
			JsonObject mb = id == 0 ? null : FindMb(data, id);
			if (CsvTables.Int(formula, 2) != (mb == null ? 0 : MbQuality(mb)))
			{
				throw new Failure(ErrMbFormula);
			}
			if (mb != null && J.Int(mb, "star") < CsvTables.Int(formula, 3))
			{
				throw new Failure(ErrMbStarLack);
			}
			string[] need = formula[4].Split('|');
			int itemId = CsvTables.Int(need, 0);
			int count = CsvTables.Int(need, 1);
			CheckItems(data, itemId, count);
			TakeGold(data, CsvTables.Int(formula, 5), reply);
			TakeItems(data, itemId, count, reply);

			if (mb == null)
			{
				mb = new JsonObject
				{
					["id"] = NextEntityId(), ["level"] = 1, ["exp"] = 0, ["star"] = 0, ["starExp"] = 0,
					["status"] = 0, ["propertys"] = "", ["prepropertys"] = "",
				};
				J.ArrOf(data, "mb").Add(mb);
			}
			else
			{
				mb["star"] = 0;
				mb["starExp"] = 0;
			}
			mb["mbId"] = CsvTables.Int(formula, 6);
			MbChanged(mb, reply);
		}

		/// <summary>907 MB_SELLUSERMB: userMbIds "a,b": transformers not in battle, at least one kept; each pays its price as Transformer.Price (MachinePet column 14 + (level² + core) * 30).</summary>
		private void MbSell(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			var sold = new List<JsonObject>();
			foreach (int id in IdList(fields, "userMbIds"))
			{
				JsonObject mb = FindMb(data, id);
				if (J.Int(mb, "status") != 0)
				{
					throw new Failure(ErrMbInTeam);
				}
				if (!sold.Contains(mb)) sold.Add(mb);
			}
			JsonArray all = J.ArrOf(data, "mb");
			if (sold.Count == 0 || sold.Count >= all.Count)
			{
				throw new Failure(ErrMbLastOne);
			}
			int gold = 0;
			foreach (JsonObject mb in sold)
			{
				int level = J.Int(mb, "level", 1);
				gold += CsvTables.Int(Tables.Row("MachinePet", J.Int(mb, "mbId")), 14) + (level * level + J.Int(mb, "star")) * 30;
				all.Remove(mb);
				J.ArrOf(reply.RemovesOf(), "mbs").Add(J.Int(mb, "id"));
			}
			Give(data, "5_0_" + gold.ToString(CultureInfo.InvariantCulture), reply);
		}

		/// <summary>908 MB_CHIPCOMPOSE: targetId, num: the MPComponentFormula row making that item takes num times its chips (column 2 "itemId|count") and gold (column 4).</summary>
		private void MbChipCompose(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			int target = IntField(fields, "targetId");
			int num = IntField(fields, "num");
			string[] formula = null;
			foreach (string[] row in Tables.Rows("MPComponentFormula"))
			{
				if (formula == null && CsvTables.Int(row, 3) == target) formula = row;
			}
			if (formula == null || num <= 0)
			{
				throw new Failure(ErrMbFormula);
			}
			string[] need = formula[2].Split('|');
			int chipId = CsvTables.Int(need, 0);
			int count = CsvTables.Int(need, 1) * num;
			CheckItems(data, chipId, count);
			TakeGold(data, CsvTables.Int(formula, 4) * num, reply);
			TakeItems(data, chipId, count, reply);
			Give(data, "2_" + target.ToString(CultureInfo.InvariantCulture) + "_" + num.ToString(CultureInfo.InvariantCulture), reply);
		}

		/// <summary>The property types of MpProperty columns 1-10, in the order DB.cs names them (UITransformerProps.TYPENAMES).</summary>
		private static readonly string[] MpPropertyTypes = { null, "hp", "att", "def", "broken", "hit", "dodge", "crit", "critDef", "withstand", "accurate" };

		/// <summary>910 MB_CHANGEPROPERTY: userMbId: for MachinePet column 20 gold, draws MachinePet column 19 properties into the pending set (prepropertys): each a job of the Hero table, a level row of MpProperty (column 0) and one of its types above 0 (columns 1-10), with that column's value.</summary>
		private void MbWash(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject mb = FindMb(data, IntField(fields, "userMbId"));
			string[] pet = Tables.Row("MachinePet", J.Int(mb, "mbId"));
			List<string[]> pool = Tables.Rows("MpProperty");
			var jobs = new List<int>();
			foreach (string[] hero in Tables.Rows("Hero"))
			{
				if (!jobs.Contains(CsvTables.Int(hero, 5))) jobs.Add(CsvTables.Int(hero, 5));
			}
			if (pool.Count == 0 || jobs.Count == 0)
			{
				throw new Failure(ErrMbFormula);
			}
			TakeGold(data, CsvTables.Int(pet, 20), reply);
			var props = new List<string>();
			for (int i = 0; i < Math.Max(1, CsvTables.Int(pet, 19)); i++)
			{
				string[] row = pool[dice.Next(pool.Count)];
				var types = new List<int>();
				for (int col = 1; col < MpPropertyTypes.Length; col++)
				{
					if (CsvTables.Int(row, col) > 0) types.Add(col);
				}
				int type = types.Count > 0 ? types[dice.Next(types.Count)] : 1;
				props.Add(string.Join(",", jobs[dice.Next(jobs.Count)].ToString(CultureInfo.InvariantCulture), MpPropertyTypes[type],
					CsvTables.Int(row, type).ToString(CultureInfo.InvariantCulture), row[0].Trim()));
			}
			mb["prepropertys"] = string.Join("|", props);
			MbChanged(mb, reply);
		}

		/// <summary>911 MB_SAVEPROPERTY: userMbId: the pending set becomes the transformer's properties.</summary>
		private void MbSaveProps(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject mb = FindMb(data, IntField(fields, "userMbId"));
			if (string.IsNullOrEmpty(J.Str(mb, "prepropertys")))
			{
				throw new Failure(ErrMbNoWash);
			}
			mb["propertys"] = J.Str(mb, "prepropertys");
			mb["prepropertys"] = "";
			MbChanged(mb, reply);
		}

		/// <summary>A totem's effects at its level: the five (type, value, growth) triples of its Totems row from column 6, value + growth * (level - 1).</summary>
		private JsonArray TotemEffects(int totemId, int level)
		{
			string[] row = Tables.Row("Totems", totemId);
			var effects = new JsonArray();
			for (int col = 6; row != null && col + 2 < row.Length; col += 3)
			{
				effects.Add(new JsonObject
				{
					["type"] = CsvTables.Int(row, col),
					["value"] = CsvTables.Int(row, col + 1) + CsvTables.Int(row, col + 2) * (level - 1),
				});
			}
			return effects;
		}

		/// <summary>1603 TOTEM_USE: totemId: that totem becomes the active one (status 1), the one before it 0.</summary>
		private void TotemUse(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject chosen = FindIn(data, "totems", IntField(fields, "totemId")) ?? throw new Failure(ErrTotemNotFound);
			JsonArray changed = J.ArrOf(reply.ChangesOf(), "totems");
			foreach (JsonNode node in J.ArrOf(J.ObjOf(data, "bag"), "totems"))
			{
				if (node != chosen && J.Int(node, "status") == 1)
				{
					node["status"] = 0;
					changed.Add(node.DeepClone());
				}
			}
			chosen["status"] = 1;
			changed.Add(chosen.DeepClone());
		}

		/// <summary>1601 TOTEM_DEVOUR: totemId, devourIds "a,b" (1 to 5 totems, not active, not the target): for TotemsCrit column 2 * (level + 1) gold, succeeds with the odds UIHeroTotemUpgrade shows (each material Totems column 5 * (15 + its level) / 30 * the target's TotemsCrit column 1 * 1.5 / target level, at most 6000, plus count / 5 of the luck extend.totemOdds, of 10000); success adds a level and clears the luck, failure adds a tenth of the material odds to it.</summary>
		private void TotemDevour(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject totem = FindIn(data, "totems", IntField(fields, "totemId")) ?? throw new Failure(ErrTotemNotFound);
			int level = J.Int(totem, "level", 1);
			int playerLevel = J.Int(J.Obj(data, "user"), "level", 1);
			if (level >= 15 || level >= (int)Math.Round(playerLevel * 15 / 120f, MidpointRounding.AwayFromZero))
			{
				throw new Failure(ErrTotemLevelMax);
			}
			var materials = new List<JsonObject>();
			foreach (int id in IdList(fields, "devourIds"))
			{
				JsonObject m = FindIn(data, "totems", id);
				if (m == null || m == totem || J.Int(m, "status") == 1 || materials.Contains(m))
				{
					throw new Failure(ErrTotemDevour);
				}
				materials.Add(m);
			}
			if (materials.Count == 0 || materials.Count > 5)
			{
				throw new Failure(ErrTotemDevour);
			}
			string[] crit = Tables.Row("TotemsCrit", CsvTables.Int(Tables.Row("Totems", J.Int(totem, "totemId")), 3));
			TakeGold(data, (int)(CsvTables.Float(crit, 2) * (level + 1)), reply);

			float baseOdds = 0;
			foreach (JsonObject m in materials)
			{
				baseOdds += CsvTables.Int(Tables.Row("Totems", J.Int(m, "totemId")), 5) * ((15f + J.Int(m, "level", 1)) / 30f) * CsvTables.Float(crit, 1) * (1.5f / level);
			}
			baseOdds = Math.Min(6000, Math.Max(0, baseOdds));
			JsonObject extend = J.ObjOf(data, "extend");
			float odds = Math.Min(10000, baseOdds + materials.Count / 5f * J.Int(extend, "totemOdds"));
			bool success = dice.Next(10000) < odds;

			JsonArray all = J.ArrOf(J.ObjOf(data, "bag"), "totems");
			foreach (JsonObject m in materials)
			{
				all.Remove(m);
				J.ArrOf(reply.RemovesOf(), "totems").Add(J.Int(m, "id"));
			}
			if (success)
			{
				totem["level"] = level + 1;
				totem["effects"] = TotemEffects(J.Int(totem, "totemId"), level + 1);
				extend["totemOdds"] = 0;
				J.ArrOf(reply.ChangesOf(), "totems").Add(totem.DeepClone());
			}
			else
			{
				extend["totemOdds"] = J.Int(extend, "totemOdds") + (int)Math.Floor(baseOdds * 0.1f);
			}
			J.ObjOf(reply.ChangesOf(), "extend")["totemOdds"] = J.Int(extend, "totemOdds");
			reply.Data["success"] = success;
		}
	}
}
