// Stand-in game server, pieces of war (formulas and ore, ops 1201-1206, 1209, push 1210) and the
// daily activities (1401).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>
		/// 1401 ACTIVITY_GETLIST: each activity of the actiontime table (column 1 the action id,
		/// 3 the weekday 1-7 or 0 for every day, 4-5 the opening and closing hour, both 0 for the
		/// whole day) with its next opening: today's if it opens today, else the next day it opens;
		/// inviteIds the friends who helped in it today.
		/// </summary>
		private void ActivityList(JsonObject account, Reply reply)
		{
			int dayStart = Today * 86400 - settings.ZoneOffset;
			int weekday = (Today + 3) % 7 + 1;
			var times = new Dictionary<int, int[]>();
			foreach (string[] row in Tables.Rows("actiontime"))
			{
				int id = CsvTables.Int(row, 1), day = CsvTables.Int(row, 3), open = CsvTables.Int(row, 4), close = CsvTables.Int(row, 5);
				int ahead = day == 0 ? 0 : (day - weekday + 7) % 7;
				int[] at = open == 0 && close == 0 && ahead == 0 ? new[] { 0, 0 } :
					new[] { dayStart + ahead * 86400 + open * 3600, dayStart + ahead * 86400 + (close == 0 ? 24 : close) * 3600 };
				if (!times.TryGetValue(id, out int[] known) || (known[0] != 0 && (at[0] == 0 || at[0] < known[0])))
				{
					times[id] = at;
				}
			}
			JsonObject invites = J.Obj(J.Obj(account, "userData"), "activityInvites");
			var info = new JsonArray();
			var ids = new List<int>(times.Keys);
			ids.Sort((x, y) => y.CompareTo(x));
			foreach (int id in ids)
			{
				var pair = new KeyValuePair<int, int[]>(id, times[id]);
				var invited = J.Int(invites, "day") == Today ? invites[pair.Key.ToString()]?.DeepClone() as JsonArray : null;
				info.Add(new JsonObject { ["id"] = pair.Key, ["openTime"] = pair.Value[0], ["closeTime"] = pair.Value[1], ["inviteIds"] = invited ?? new JsonArray() });
			}
			reply.Data["info"] = info;
		}
	}
}
