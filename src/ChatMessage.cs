/*
 * Holds one chat line built from a server hashtable. Per whisper partner, it tracks the newest
 * server time already seen, so unread whispers can be counted. The static helpers scan
 * Global.Player.ChatMessages for whispers whose id matches a user and compare each serverTime with
 * the time stored in userMsgTime. After SetNewTime records the newest time, GetNewWhisperNumber
 * returns 0 and GetLastMsg returns null for that user until a later whisper arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatMessage
{
	public int id;
	public string name;
	public int icon;
	public string content;
	public Channel channel;
	public int vip;

	public int toId;
	public string toName;
	/// <summary>
	/// Counts as a whisper only when both a nonzero target id and a target name are present;
	/// missing either makes it a public line.
	/// </summary>
	public bool IsWhisper
	{
		get
		{
			return toId != 0 && toName != null;
		}
	}

	public enum Channel
	{
		USER,
		WORLD,
		ALLIANCE
	}

	/// <summary>
	/// The first five keys are cast directly, so a missing key or a non-int value for an int field
	/// throws here.
	/// </summary>
	public ChatMessage(Hashtable table)
	{
		id = (int)table["id"];
		icon = (int)table["icon"];
		name = (string)table["name"];
		content = (string)table["content"];
		channel = (Channel)(int)table["channel"];
		HashUtil.TryGetValue(table, "vip", ref vip);
		HashUtil.TryGetValue(table, "toId", ref toId);
		HashUtil.TryGetValue(table, "toName", ref toName);
		HashUtil.TryGetValue(table, "serverTime", ref serverTime);
	}
	public ChatMessage()
	{
		
	}

	public int serverTime;
	public bool copyActived = false;
	
	/// <summary>
	/// User id to newest whisper serverTime seen; a user with no entry reads as 0, so every whisper
	/// with a positive serverTime counts as new.
	/// </summary>
	public static Dictionary<int, int> userMsgTime = new Dictionary<int, int>();
	
	public static ChatMessage GetLastMsg(int userId, bool isNew)
	{
		return GetLastMsg(userId, GetNewTime(userId), isNew);
	}
	
	/// <summary>
	/// Scans from the end of the list, so it returns the last matching whisper newer than time, or
	/// null when none is newer.
	/// </summary>
	public static ChatMessage GetLastMsg(int userId, int time, bool isNew)
	{
		for (int i = Global.Player.ChatMessages.Count - 1; i >= 0; i--)
		{
			ChatMessage msg = Global.Player.ChatMessages[i];
			if (msg.IsWhisper && msg.id == userId)
			{
				if (time < msg.serverTime)
				{
					if (isNew && time < msg.serverTime)
					{
						return msg;
					}
					return msg;
				}
			}
		}
		return null;
	}
		
	public static int GetNewWhisperNumber(int userId, int time)
	{
		int count = 0;
		foreach (ChatMessage msg in Global.Player.ChatMessages)
		{
			if (msg.IsWhisper && msg.id == userId)
			{
				if (time < msg.serverTime)
				{
					count++;
				}
			}
		}
		return count;
	}
	
	public static int GetNewWhisperNumber(int userId)
	{
		return GetNewWhisperNumber(userId, GetNewTime(userId));
	}
	
	public static int GetAllNewWhisperNumber
	{
		get
		{
			int count = 0;
			foreach (Friend member in Global.Player.Friends.Values)
			{
				if (member.IsFriend)
				{
					count += GetNewWhisperNumber(member.Id);
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Example: whispers from user 7 at times 100 and 250 store 250, so a later
	/// GetNewWhisperNumber(7) returns 0.
	/// </summary>
	public static void SetNewTime(int userId)
	{
		int time = 0;
		for (int i = Global.Player.ChatMessages.Count - 1; i >= 0; i--)
		{
			ChatMessage msg = Global.Player.ChatMessages[i];
			if (msg.IsWhisper && msg.id == userId)
			{
				time = Mathf.Max(time, msg.serverTime);
			}
		}
		userMsgTime[userId] = time;
	}

	public static int GetNewTime(int userId)
	{
		if (userMsgTime.ContainsKey(userId))
		{
			return userMsgTime[userId];
		}
		return 0;
	}

}
