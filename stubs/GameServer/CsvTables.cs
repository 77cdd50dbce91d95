// Stand-in for the game server's own copy of the design tables: reads <AssetsPath>/Csv/<Table>.txt in
// the format the client's DB.LoadDB parses (rows end with '&', fields split on ',', key = first
// field trimmed, first row of a key wins).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	public class CsvTables
	{
		private readonly string folder;
		private readonly Dictionary<string, (DateTime stamp, Dictionary<string, string[]> rows, List<string[]> list)> cache =
			new Dictionary<string, (DateTime, Dictionary<string, string[]>, List<string[]>)>();

		public CsvTables(string assetsPath)
		{
			folder = Path.Combine(assetsPath ?? ".", "Csv");
		}

		public string Folder => folder;

		private (Dictionary<string, string[]> rows, List<string[]> list) Load(string table)
		{
			string file = Path.Combine(folder, table + ".txt");
			lock (cache)
			{
				if (!File.Exists(file))
				{
					return (new Dictionary<string, string[]>(), new List<string[]>());
				}
				DateTime stamp = File.GetLastWriteTimeUtc(file);
				if (cache.TryGetValue(table, out var entry) && entry.stamp == stamp)
				{
					return (entry.rows, entry.list);
				}
				string[] pieces = File.ReadAllText(file).Split('&');
				var rows = new Dictionary<string, string[]>();
				var list = new List<string[]>();
				for (int i = 0; i < pieces.Length - 1; i++)
				{
					string[] fields = pieces[i].Split(',');
					string key = fields[0].Trim();
					if (!rows.ContainsKey(key))
					{
						rows.Add(key, fields);
						list.Add(fields);
					}
				}
				cache[table] = (stamp, rows, list);
				return (rows, list);
			}
		}

		/// <summary>The row with that key, or null.</summary>
		public string[] Row(string table, object key)
		{
			string[] row;
			return Load(table).rows.TryGetValue(Convert.ToString(key, CultureInfo.InvariantCulture), out row) ? row : null;
		}

		public List<string[]> Rows(string table)
		{
			return Load(table).list;
		}

		public static int Int(string[] row, int col, int fallback = 0)
		{
			int value;
			if (row != null && col < row.Length && int.TryParse(row[col].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return fallback;
		}

		public static float Float(string[] row, int col, float fallback = 0f)
		{
			float value;
			if (row != null && col < row.Length && float.TryParse(row[col].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				return value;
			}
			return fallback;
		}

		/// <summary>Whether the Error table has a row whose column 1 (the code) is `code`.</summary>
		public bool HasErrorCode(string code)
		{
			foreach (string[] row in Rows("Error"))
			{
				if (row.Length > 1 && row[1] == code)
				{
					return true;
				}
			}
			return false;
		}
	}
}
