// Stand-in game server, social part: chat (op 1, pushed as op 2), friends (702-707, pushes 710, 714,
// 715, 716, 717), mail (802-804, push 811) and rankings (1901). A stored friend, request or gift names
// the other account by "person"; a stored mail lives in userData.userMails. What one account does is
// kept in the other's state and pushed to it through the push socket when it is subscribed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		public const string ErrFriendNotFound = "friend.notFound";
		public const string ErrFriendAlready = "friend.already";
		public const string ErrFriendFull = "friend.full";
		public const string ErrParam = "core.paramError";
		public const string ErrFriendSelf = "friend.self";
		public const string ErrNoInvite = "friend.noInvite";
		public const string ErrNotFriend = "friend.notFriend";
		public const string ErrGiftSent = "friend.giftSent";
		public const string ErrNoGift = "friend.noGift";
		public const string ErrGiftLimit = "friend.giftLimit";
		public const string ErrMailNotFound = "mail.notFound";
		public const string ErrMailNoAttach = "mail.noAttach";
		public const string ErrMailAttachLeft = "mail.attachLeft";
		public const string ErrChatEmpty = "chat.empty";

		/// <summary>Friends a player may have, as UIFriend's FRIEND_LIMIT.</summary>
		private const int FriendLimit = 30;
		/// <summary>A friend's gift: energy (ItemType 7) 2, as UIFriend's GIFT_PLUS_ENERGY; the sender gets 1.</summary>
		private const string GiftItem = "7_0_2";
		private const string GiftSenderReward = "7_0_1";
		/// <summary>Days a mail is kept.</summary>
		private const int MailDays = 7;
		private const int RankSize = 100;

		/// <summary>The push socket, for what one account's request pushes to others (set by StandInServers).</summary>
		public PushServer Pushes { get; set; }

		private void Push(JsonObject account, int op, JsonObject data)
		{
			Pushes?.PushToUser(J.Int(account, "userId"), op, data);
		}

		private JsonObject CreatedByName(string name)
		{
			name = (name ?? "").Trim();
			return FindAccount(a => a["created"]?.GetValue<bool>() == true && J.Str(a, "name") == name);
		}

		private JsonObject CreatedById(int userId)
		{
			return FindAccount(a => a["created"]?.GetValue<bool>() == true && J.Int(a, "userId") == userId);
		}

		private static JsonObject Friends(JsonObject account) => J.ObjOf(J.Obj(account, "userData"), "userFriends");

		private static JsonObject Entry(JsonArray list, string person)
		{
			foreach (JsonNode node in list)
			{
				if (J.Str(node, "person") == person) return (JsonObject)node;
			}
			return null;
		}

		private static List<int> Ids(Dictionary<string, string> fields, string key)
		{
			List<int> ids = IdList(fields, key);
			if (ids.Count == 0)
			{
				throw new Failure(ErrParam);
			}
			return ids;
		}

		/// <summary>The client's friend object of an account (Friend.Update).</summary>
		private JsonObject FriendOut(JsonObject account, int status)
		{
			var entry = new JsonObject { ["person"] = J.Str(account, "person"), ["status"] = status };
			FillFriend(entry);
			entry.Remove("person");
			return entry;
		}

		/// <summary>Completes the social parts of an outgoing userData: requests, gifts with ids, mails keyed by id.</summary>
		private void SocialOut(JsonObject account, JsonObject data)
		{
			if (J.Obj(data, "userFriends") is JsonObject friends)
			{
				foreach (JsonNode entry in J.ArrOf(friends, "invite"))
				{
					FillFriend((JsonObject)entry);
					entry["status"] = 1;
				}
				foreach (string key in new[] { "friendGifts", "sendFriendGifts" })
				{
					var gifts = new JsonArray();
					foreach (JsonNode g in J.ArrOf(friends, key))
					{
						gifts.Add(GiftOut(account, (JsonObject)g, key == "sendFriendGifts"));
					}
					friends[key] = gifts;
				}
			}
			var mails = new JsonObject();
			foreach (JsonNode m in J.ArrOf(J.Obj(account, "userData"), "userMails"))
			{
				if (J.Int(m, "status") != 4) mails[J.Int(m, "id").ToString(CultureInfo.InvariantCulture)] = MailOut(account, (JsonObject)m);
			}
			data["userMails"] = mails;
		}

		/// <summary>A stored gift (the other side by person) as the client's gift: sendId, acceptId, status, item, sendTime.</summary>
		private JsonObject GiftOut(JsonObject account, JsonObject gift, bool sent)
		{
			int me = J.Int(account, "userId");
			int other = J.Int(AccountByPerson(J.Str(gift, "person")), "userId");
			return new JsonObject
			{
				["sendId"] = sent ? me : other,
				["acceptId"] = sent ? other : me,
				["status"] = J.Int(gift, "status", 1),
				["item"] = J.Str(gift, "item") ?? GiftItem,
				["sendTime"] = J.Int(gift, "sendTime"),
			};
		}

		private JsonObject MailOut(JsonObject account, JsonObject mail)
		{
			var m = (JsonObject)mail.DeepClone();
			m["userId"] = J.Int(account, "userId");
			m["title"] = J.Str(mail, "title") ?? "";
			m["content"] = J.Str(mail, "content") ?? "";
			m["attach"] = J.Str(mail, "attach") ?? "";
			m["type"] = J.Int(mail, "type");
			m["begTime"] = J.Int(mail, "begTime");
			m["endTime"] = J.Int(mail, "endTime");
			m["status"] = J.Int(mail, "status", 1);
			return m;
		}

		/// <summary>Mails of the starting state get ids and times when the state is made.</summary>
		private void FillMails(JsonObject data)
		{
			int now = J.Now();
			foreach (JsonNode m in J.ArrOf(data, "userMails"))
			{
				if (m["id"] == null) m["id"] = NextEntityId();
				if (m["begTime"] == null) m["begTime"] = now;
				if (m["endTime"] == null) m["endTime"] = J.Int(m, "begTime") + MailDays * 86400;
				if (m["status"] == null) m["status"] = 1;
			}
		}

		/// <summary>Puts a system mail in an account's mailbox and pushes it (811) to the player.</summary>
		private void SendMail(JsonObject account, string title, string content, string attach = "")
		{
			int now = J.Now();
			var mail = new JsonObject
			{
				["id"] = NextEntityId(), ["title"] = title, ["content"] = content, ["attach"] = attach,
				["type"] = 1, ["begTime"] = now, ["endTime"] = now + MailDays * 86400, ["status"] = 1,
			};
			J.ArrOf(J.Obj(account, "userData"), "userMails").Add(mail);
			Push(account, 811, new JsonObject { ["userMail"] = MailOut(account, mail) });
		}

		private JsonObject FindMail(JsonObject account, int id)
		{
			foreach (JsonNode m in J.ArrOf(J.Obj(account, "userData"), "userMails"))
			{
				if (J.Int(m, "id") == id && J.Int(m, "status") != 4) return (JsonObject)m;
			}
			throw new Failure(ErrMailNotFound);
		}

		#region Chat

		/// <summary>1 CHAT_SAY: channel (0 whisper, 1 world), toName, content: pushed as op 2 to the world, or to the named player and the sender.</summary>
		private void ChatSay(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			int channel = IntField(fields, "channel");
			string content;
			fields.TryGetValue("content", out content);
			if (string.IsNullOrWhiteSpace(content))
			{
				throw new Failure(ErrChatEmpty);
			}
			JsonObject data = J.Obj(account, "userData");
			JsonObject user = J.Obj(data, "user");
			var line = new JsonObject
			{
				["id"] = J.Int(account, "userId"),
				["icon"] = J.Int(user, "icon"),
				["name"] = J.Str(user, "name") ?? "",
				["content"] = content,
				["channel"] = channel,
				["vip"] = J.Int(J.Obj(data, "account"), "vip"),
				["serverTime"] = J.Now(),
			};
			if (channel == 1)
			{
				Pushes?.PushToWorld(2, line);
			}
			else if (channel == 0)
			{
				string toName;
				fields.TryGetValue("toName", out toName);
				JsonObject to = CreatedByName(toName);
				if (to == null)
				{
					throw new Failure(ErrFriendNotFound);
				}
				line["toId"] = J.Int(to, "userId");
				line["toName"] = J.Str(J.Obj(J.Obj(to, "userData"), "user"), "name");
				Push(to, 2, (JsonObject)line.DeepClone());
				if (to != account) Push(account, 2, line);
			}
			else
			{
				throw new Failure(ErrParam);
			}
		}

		#endregion

		#region Friends

		private int ConfirmedCount(JsonObject account) => J.ArrOf(Friends(account), "friendDetail").Count;

		/// <summary>Friends when either list names the other (a premade account may list only its side).</summary>
		private bool AreFriends(JsonObject a, JsonObject b)
		{
			return Entry(J.ArrOf(Friends(a), "friendDetail"), J.Str(b, "person")) != null ||
				Entry(J.ArrOf(Friends(b), "friendDetail"), J.Str(a, "person")) != null;
		}

		/// <summary>702 FRIEND_INVITEFRIEND: friendName: a request kept by that player and pushed to it (714).</summary>
		private void InviteFriend(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			string name;
			fields.TryGetValue("friendName", out name);
			JsonObject other = CreatedByName(name);
			if (other == null)
			{
				throw new Failure(ErrFriendNotFound);
			}
			if (other == account)
			{
				throw new Failure(ErrFriendSelf);
			}
			string me = J.Str(account, "person");
			if (AreFriends(account, other))
			{
				throw new Failure(ErrFriendAlready);
			}
			if (ConfirmedCount(account) >= FriendLimit || ConfirmedCount(other) >= FriendLimit)
			{
				throw new Failure(ErrFriendFull);
			}
			JsonArray invites = J.ArrOf(Friends(other), "invite");
			if (Entry(invites, me) == null)
			{
				invites.Add(new JsonObject { ["person"] = me, ["status"] = 1 });
			}
			Push(other, 714, new JsonObject { ["invite"] = FriendOut(account, 1), ["serverTime"] = J.Now() });
		}

		/// <summary>The pending requests named by friendIds, each checked.</summary>
		private List<JsonObject> Inviters(Dictionary<string, string> fields, JsonObject account)
		{
			var list = new List<JsonObject>();
			foreach (int id in Ids(fields, "friendIds"))
			{
				JsonObject other = CreatedById(id);
				if (other == null || Entry(J.ArrOf(Friends(account), "invite"), J.Str(other, "person")) == null)
				{
					throw new Failure(ErrNoInvite);
				}
				list.Add(other);
			}
			return list;
		}

		/// <summary>703 FRIEND_CONFIRM: friendIds: both become friends; the other gets push 715 and a mail.</summary>
		private void ConfirmFriend(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			List<JsonObject> others = Inviters(fields, account);
			if (ConfirmedCount(account) + others.Count > FriendLimit)
			{
				throw new Failure(ErrFriendFull);
			}
			string me = J.Str(account, "person");
			string myName = J.Str(account, "name");
			var ids = new JsonArray();
			foreach (JsonObject other in others)
			{
				string person = J.Str(other, "person");
				J.ArrOf(Friends(account), "invite").Remove(Entry(J.ArrOf(Friends(account), "invite"), person));
				JsonObject back = Entry(J.ArrOf(Friends(other), "invite"), me);
				if (back != null) J.ArrOf(Friends(other), "invite").Remove(back);
				if (Entry(J.ArrOf(Friends(account), "friendDetail"), person) == null)
					J.ArrOf(Friends(account), "friendDetail").Add(new JsonObject { ["person"] = person, ["status"] = 2 });
				if (Entry(J.ArrOf(Friends(other), "friendDetail"), me) == null)
					J.ArrOf(Friends(other), "friendDetail").Add(new JsonObject { ["person"] = me, ["status"] = 2 });
				ids.Add(J.Int(other, "userId"));
				AddCount(J.Obj(other, "userData"), "friends", 0);
				Push(other, 715, new JsonObject { ["userDetail"] = FriendOut(account, 2) });
				SendMail(other, "好友申请", myName + "同意了你的好友申请");
			}
			AddCount(J.Obj(account, "userData"), "friends", 0);
			reply.Data["userDetail"] = ids;
		}

		/// <summary>704 FRIEND_REFUSE: friendIds: the requests are dropped; the other gets push 716 and a mail.</summary>
		private void RefuseFriend(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			var ids = new JsonArray();
			foreach (JsonObject other in Inviters(fields, account))
			{
				J.ArrOf(Friends(account), "invite").Remove(Entry(J.ArrOf(Friends(account), "invite"), J.Str(other, "person")));
				ids.Add(J.Int(other, "userId"));
				Push(other, 716, new JsonObject { ["friendId"] = J.Int(account, "userId") });
				SendMail(other, "好友申请", J.Str(account, "name") + "拒绝了你的好友申请");
			}
			reply.Data["refuse"] = ids;
		}

		/// <summary>The friends named by friendIds, each checked.</summary>
		private List<JsonObject> Confirmed(Dictionary<string, string> fields, JsonObject account)
		{
			var list = new List<JsonObject>();
			foreach (int id in Ids(fields, "friendIds"))
			{
				JsonObject other = CreatedById(id);
				if (other == null || !AreFriends(account, other))
				{
					throw new Failure(ErrNotFriend);
				}
				list.Add(other);
			}
			return list;
		}

		/// <summary>705 FRIEND_DEL: friendIds: the friendship ends on both sides; the other gets push 717.</summary>
		private void DeleteFriend(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			string me = J.Str(account, "person");
			var ids = new JsonArray();
			foreach (JsonObject other in Confirmed(fields, account))
			{
				JsonObject mine = Entry(J.ArrOf(Friends(account), "friendDetail"), J.Str(other, "person"));
				if (mine != null) J.ArrOf(Friends(account), "friendDetail").Remove(mine);
				JsonObject back = Entry(J.ArrOf(Friends(other), "friendDetail"), me);
				if (back != null) J.ArrOf(Friends(other), "friendDetail").Remove(back);
				ids.Add(J.Int(other, "userId"));
				Push(other, 717, new JsonObject { ["delFriend"] = new JsonObject { ["friendId"] = J.Int(account, "userId") } });
			}
			reply.Data["delFriend"] = ids;
		}

		/// <summary>Gifts of a list sent today (the server's day).</summary>
		private int GiftsToday(JsonArray gifts, string person, int status)
		{
			int n = 0;
			foreach (JsonNode g in gifts)
			{
				bool today = (J.Int(g, "sendTime") + settings.ZoneOffset) / 86400 == Today;
				bool counted = status == 1 ? today : J.Int(g, "status") == 2 && (J.Int(g, "acceptTime") + settings.ZoneOffset) / 86400 == Today;
				if (counted && (person == null || J.Str(g, "person") == person)) n++;
			}
			return n;
		}

		/// <summary>VIP column 9 entries "kind_0_count" joined by "|": the day's gift limits of a VIP level (kind 1 sends, kind 2 accepts), as Vip.Decode reads them.</summary>
		private int GiftLimit(JsonObject account, int part)
		{
			string[] row = Tables.Row("VIP", J.Int(J.Obj(J.Obj(account, "userData"), "account"), "vip"));
			foreach (string entry in (row != null && row.Length > 9 ? row[9] : "").Split('|'))
			{
				string[] p = entry.Split('_');
				if (p.Length == 3 && CsvTables.Int(p, 0) == part + 1 && CsvTables.Int(p, 1) == 0) return CsvTables.Int(p, 2);
			}
			return 0;
		}

		/// <summary>706 FRIEND_SENDGIFT: friendIds (one), giftId: a friend's daily energy gift, pushed to it (710); the sender gets 1 energy.</summary>
		private void SendGift(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject other = Confirmed(fields, account)[0];
			string person = J.Str(other, "person");
			JsonArray sent = J.ArrOf(Friends(account), "sendFriendGifts");
			if (GiftsToday(sent, person, 1) > 0)
			{
				throw new Failure(ErrGiftSent);
			}
			if (GiftsToday(sent, null, 1) >= GiftLimit(account, 0))
			{
				throw new Failure(ErrGiftLimit);
			}
			int now = J.Now();
			// Yesterday's gifts between the two are replaced by today's.
			JsonArray got = J.ArrOf(Friends(other), "friendGifts");
			string me = J.Str(account, "person");
			sent.Remove(Entry(sent, person));
			got.Remove(Entry(got, me));
			var gift = new JsonObject { ["person"] = person, ["status"] = 1, ["item"] = GiftItem, ["sendTime"] = now };
			sent.Add(gift);
			got.Add(new JsonObject { ["person"] = me, ["status"] = 1, ["item"] = GiftItem, ["sendTime"] = now });
			Give(J.Obj(account, "userData"), GiftSenderReward, reply);
			reply.Data["newGift"] = new JsonArray(GiftOut(account, gift, true));
			Push(other, 710, new JsonObject { ["newGift"] = GiftOut(account, gift, true) });
		}

		/// <summary>707 FRIEND_ACCEPTGIFT: friendIds, giftId: takes the friend's pending gift; its energy arrives.</summary>
		private void AcceptGift(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject data = J.Obj(account, "userData");
			JsonArray got = J.ArrOf(Friends(account), "friendGifts");
			foreach (JsonObject other in Confirmed(fields, account))
			{
				JsonObject gift = Entry(got, J.Str(other, "person"));
				if (gift == null || J.Int(gift, "status", 1) != 1)
				{
					throw new Failure(ErrNoGift);
				}
				if (GiftsToday(got, null, 2) >= GiftLimit(account, 1))
				{
					throw new Failure(ErrGiftLimit);
				}
				gift["status"] = 2;
				gift["acceptTime"] = J.Now();
				JsonObject back = Entry(J.ArrOf(Friends(other), "sendFriendGifts"), J.Str(account, "person"));
				if (back != null) back["status"] = 2;
				Give(data, J.Str(gift, "item") ?? GiftItem, reply);
			}
		}

		#endregion

		#region Mail

		/// <summary>802 MAIL_READMAIL: userMailId: an unread mail becomes read.</summary>
		private void ReadMail(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject mail = FindMail(account, IntField(fields, "userMailId"));
			if (J.Int(mail, "status", 1) == 1) mail["status"] = 2;
			reply.Data["res"] = MailOut(account, mail);
		}

		/// <summary>803 MAIL_DELMAIL: userMailIds "a,b": the mails leave the mailbox; one with an untaken attachment stays.</summary>
		private void DeleteMail(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			var mails = new List<JsonObject>();
			foreach (int id in Ids(fields, "userMailIds"))
			{
				JsonObject mail = FindMail(account, id);
				if (!string.IsNullOrEmpty(J.Str(mail, "attach")) && J.Int(mail, "status") != 3)
				{
					throw new Failure(ErrMailAttachLeft);
				}
				mails.Add(mail);
			}
			var res = new JsonArray();
			JsonArray all = J.ArrOf(J.Obj(account, "userData"), "userMails");
			foreach (JsonObject mail in mails)
			{
				all.Remove(mail);
				mail["status"] = 4;
				res.Add(MailOut(account, mail));
			}
			reply.Data["res"] = res;
		}

		/// <summary>804 MAIL_GETATTACH: userMailId: the attachment (type_id_count, comma-separated) is given; the mail becomes taken (3).</summary>
		private void TakeAttachment(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			JsonObject mail = FindMail(account, IntField(fields, "userMailId"));
			string attach = J.Str(mail, "attach");
			if (string.IsNullOrEmpty(attach) || J.Int(mail, "status") == 3)
			{
				throw new Failure(ErrMailNoAttach);
			}
			GiveAll(J.Obj(account, "userData"), attach.Split(',', StringSplitOptions.RemoveEmptyEntries), reply);
			mail["status"] = 3;
			reply.Data["res"] = MailOut(account, mail);
		}

		#endregion

		#region Rank

		/// <summary>1901 RANK_GETRANK: type 1 gold, 2 power, 3 achievement, 4 arena score, 5 tower, 6 the arena list around the player (with rank): the server's players in that order.</summary>
		private void GetRank(Dictionary<string, string> fields, JsonObject account, Reply reply)
		{
			int type = IntField(fields, "type");
			if (type < 1 || type > 6)
			{
				throw new Failure(ErrParam);
			}
			var rows = new List<JsonObject>();
			foreach (JsonObject a in Accounts())
			{
				if (a["created"]?.GetValue<bool>() != true) continue;
				JsonObject data = J.Obj(a, "userData");
				JsonObject user = J.Obj(data, "user");
				JsonObject extend = J.Obj(data, "extend");
				var row = new JsonObject
				{
					["id"] = J.Int(a, "userId"),
					["name"] = J.Str(user, "name") ?? "",
					["level"] = J.Int(user, "level", 1),
					["icon"] = J.Int(user, "icon"),
					["vip"] = J.Int(J.Obj(data, "account"), "vip"),
					["power"] = TeamPower(data),
					["gold"] = J.Int(user, "gold"),
					["achieve"] = J.Int(user, "achieve"),
					["score"] = J.Int(J.Obj(data, "arena"), "score"),
					["towerLevel"] = J.Int(extend, "towerLevel"),
					["towerId"] = J.Int(extend, "towerId"),
				};
				// The tower list shows only players with a tower stage of the SkyTower table.
				if (type == 5 && Tables.Row("SkyTower", J.Int(row, "towerId")) == null) continue;
				rows.Add(row);
			}
			string key = type == 1 ? "gold" : type == 2 ? "power" : type == 3 ? "achieve" : type == 5 ? "towerLevel" : "score";
			rows.Sort((x, y) =>
			{
				int c = J.Int(y, key).CompareTo(J.Int(x, key));
				if (c == 0 && type == 5) c = J.Int(y, "towerId").CompareTo(J.Int(x, "towerId"));
				if (c == 0) c = J.Int(y, "level").CompareTo(J.Int(x, "level"));
				return c != 0 ? c : J.Int(x, "id").CompareTo(J.Int(y, "id"));
			});
			int from = 0;
			int count = Math.Min(rows.Count, RankSize);
			if (type == 6)
			{
				int mine = rows.FindIndex(r => J.Int(r, "id") == J.Int(account, "userId"));
				from = Math.Max(0, mine - 5);
				count = Math.Min(rows.Count - from, 11);
			}
			var res = new JsonArray();
			for (int i = from; i < from + count; i++)
			{
				if (type == 6) rows[i]["rank"] = i + 1;
				res.Add(rows[i]);
			}
			reply.Data["res"] = res;
		}

		#endregion
	}
}
