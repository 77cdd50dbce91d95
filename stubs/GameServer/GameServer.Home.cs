// The game server's account and home ops: the avatar, gift codes and the notices in the login data.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrCodeInvalid = "code.invalid";
		public const string ErrCodeUsed = "code.used";

		/// <summary>
		/// A stored notice gives "start" (days from when the state is made, default 0) and "days" (how
		/// long it shows); the client's Notice reads startTime and endTime.
		/// </summary>
		private void FillNotices(JsonObject data, int now)
		{
			foreach (JsonNode notice in J.ArrOf(data, "notice"))
			{
				if (notice["startTime"] == null)
				{
					int startTime = now + J.Int(notice, "start") * 86400;
					notice["startTime"] = startTime;
					notice["endTime"] = startTime + J.Int(notice, "days", 1) * 86400;
				}
			}
		}

		/// <summary>109 USER_CHANGEICON: heroId, the id of a team hero whose hero table id becomes the avatar.</summary>
		private void ChangeIcon(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonObject hero = FindHero(data, IntField(fields, "heroId"));
			if (hero == null || J.Int(hero, "position") <= 0)
			{
				throw new Failure(ErrHeroNotFound);
			}
			JsonObject user = J.ObjOf(data, "user");
			user["icon"] = J.Int(hero, "heroId");
			J.ObjOf(reply.ChangesOf(), "user")["icon"] = J.Int(user, "icon");
		}

		/// <summary>115 USER_GETCDKEYPRIZE: cdkey, one of the account's gift codes ("cdkeys": code, rewards "type_id_count,..."), each used once.</summary>
		private void CdkeyPrize(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			string code;
			fields.TryGetValue("cdkey", out code);
			code = (code ?? "").Trim();
			JsonObject found = null;
			foreach (JsonNode node in J.ArrOf(account, "cdkeys"))
			{
				if (code.Length > 0 && string.Equals(J.Str(node, "code"), code, StringComparison.OrdinalIgnoreCase))
				{
					found = (JsonObject)node;
				}
			}
			if (found == null)
			{
				throw new Failure(ErrCodeInvalid);
			}
			if (found["used"]?.GetValue<bool>() == true)
			{
				throw new Failure(ErrCodeUsed);
			}
			JsonObject data = J.Obj(account, "userData");
			foreach (string reward in (J.Str(found, "rewards") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				Give(data, reward, reply);
			}
			found["used"] = true;
		}
	}
}
