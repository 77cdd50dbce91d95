/*
 * Declares the string codes for a request/response message protocol and one builder method per
 * request that packs its arguments into a Hashtable. Codes are grouped by hundreds per feature
 * area. Each code has a twin holding the same digits followed by "_ERROR". Each Pack method
 * creates a new table, adds an integer "op" entry first, then adds one entry per parameter under
 * that parameter's own name, and returns the table. The builders never read the string fields;
 * each op is an int literal that repeats a constant's digits, so a renumbered code must be changed
 * in both places. Nothing is cached or shared between calls, so the builders can be called in any
 * order and from any caller.
 */
using UnityEngine;
using System.Collections;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;


/// <summary>
/// Static class, so it is never instantiated and every member is reached through the type name. The
/// numbering gives each area its own block of codes. Chat uses 1 and 2, user codes sit in the 100s,
/// battle in the 200s, and so on up to war reports at 2001. From 1000 upward the codes have four
/// digits, for example arena 1001 and boss 1101. A new area should take a block that none of the
/// fields below already use.
/// </summary>
public static class Protocol
{
	//聊天-聊天
	public static readonly string CHAT_SAY = "1";
	/// <summary>
	/// Each error field is its code's digits with "_ERROR" appended, so "1" pairs with "1_ERROR"
	/// and "1106" with "1106_ERROR"; a new code should get its matching error field the same way.
	/// These are static readonly fields, not const, so they are not compile-time constants and
	/// cannot be used as case labels in a switch; matching against them needs equality tests.
	/// </summary>
	public static readonly string CHAT_SAY_ERROR = "1_ERROR";
	public static readonly string CHAT_TELL = "2";
	public static readonly string CHAT_TELL_ERROR = "2_ERROR";
	
	//用户-地图
	public static readonly string USER_LOGIN = "101";
	public static readonly string USER_LOGIN_ERROR = "101_ERROR";
	public static readonly string USER_SETNAME = "102";
	public static readonly string USER_SETNAME_ERROR = "102_ERROR";
	public static readonly string USER_INIT = "103";
	public static readonly string USER_INIT_ERROR = "103_ERROR";
	public static readonly string USER_GRADE = "104";
	public static readonly string USER_GRADE_ERROR = "104_ERROR";
	public static readonly string USER_ACCEPTINVITE = "105";
	public static readonly string USER_ACCEPTINVITE_ERROR = "105_ERROR";
	public static readonly string USER_GETLOGINREWARD = "106";
	public static readonly string USER_GETLOGINREWARD_ERROR = "106_ERROR";
	public static readonly string USER_GETINVITEREWARD = "107";
	public static readonly string USER_GETINVITEREWARD_ERROR = "107_ERROR";
	public static readonly string USER_GETIRLIST = "108";
	public static readonly string USER_GETIRLIST_ERROR = "108_ERROR";
	public static readonly string USER_CHANGEICON = "109";
	public static readonly string USER_CHANGEICON_ERROR = "109_ERROR";
	public static readonly string USER_LOGOUT = "110";
	public static readonly string USER_LOGOUT_ERROR = "110_ERROR";
	public static readonly string USER_GETRECOMMENDFRIEND = "111";
	public static readonly string USER_GETRECOMMENDFRIEND_ERROR = "111_ERROR";
	public static readonly string USER_ADDNEWGUIDE = "112";
	public static readonly string USER_ADDNEWGUIDE_ERROR = "112_ERROR";
	public static readonly string USER_GETDLOGINREWARD = "113";
	public static readonly string USER_GETDLOGINREWARD_ERROR = "113_ERROR";
	public static readonly string USER_GETUSERBALANCE = "114";
	public static readonly string USER_GETUSERBALANCE_ERROR = "114_ERROR";
	public static readonly string USER_GETCDKEYPRIZE = "115";
	public static readonly string USER_GETCDKEYPRIZE_ERROR = "115_ERROR";
	public static readonly string USER_BUYFUND = "116";
	public static readonly string USER_BUYFUND_ERROR = "116_ERROR";
	public static readonly string USER_GETDENERGY = "117";
	public static readonly string USER_GETDENERGY_ERROR = "117_ERROR";
	/// <summary>
	/// 196, 197 and 198 stand apart from the 101-117 run. Their builders, PackUserPushUserBalance,
	/// PackUserPushNewUOS and PackUserCreateThings, write the same numbers as ints.
	/// </summary>
	public static readonly string USER_PUSHUSERBALANCE = "196";
	public static readonly string USER_PUSHUSERBALANCE_ERROR = "196_ERROR";
	public static readonly string USER_PUSHNEWUOS = "197";
	public static readonly string USER_PUSHNEWUOS_ERROR = "197_ERROR";
	public static readonly string USER_CREATETHINGS = "198";
	public static readonly string USER_CREATETHINGS_ERROR = "198_ERROR";


	//战斗
	public static readonly string BATTLE_GETINFO = "201";
	public static readonly string BATTLE_GETINFO_ERROR = "201_ERROR";
	public static readonly string BATTLE_FINISH = "202";
	public static readonly string BATTLE_FINISH_ERROR = "202_ERROR";
	public static readonly string BATTLE_RESETTIMES = "203";
	public static readonly string BATTLE_RESETTIMES_ERROR = "203_ERROR";
	public static readonly string BATTLE_GETREWARD = "204";
	public static readonly string BATTLE_GETREWARD_ERROR = "204_ERROR";

	//英雄
	public static readonly string HERO_DEVOUR = "301";
	public static readonly string HERO_DEVOUR_ERROR = "301_ERROR";
	public static readonly string HERO_UPGRADESTAR = "302";
	public static readonly string HERO_UPGRADESTAR_ERROR = "302_ERROR";
	public static readonly string HERO_COMPOSE = "303";
	public static readonly string HERO_COMPOSE_ERROR = "303_ERROR";
	public static readonly string HERO_SELL = "304";
	public static readonly string HERO_SELL_ERROR = "304_ERROR";
	public static readonly string HERO_SETPOSITION = "305";
	public static readonly string HERO_SETPOSITION_ERROR = "305_ERROR";
		
	//商店
	public static readonly string GOODS_BUY = "401";
	public static readonly string GOODS_BUY_ERROR = "401_ERROR";
	public static readonly string GOODS_SELL = "402";
	public static readonly string GOODS_SELL_ERROR = "402_ERROR";
	public static readonly string GOODS_BAR = "403";
	public static readonly string GOODS_BAR_ERROR = "403_ERROR";
	public static readonly string GOODS_USEITEM = "404";
	public static readonly string GOODS_USEITEM_ERROR = "404_ERROR";
	public static readonly string GOODS_GETUSERBUYLIMIT = "405";
	public static readonly string GOODS_GETUSERBUYLIMIT_ERROR = "405_ERROR";
	public static readonly string GOODS_GETGOODSINFO = "406";
	public static readonly string GOODS_GETGOODSINFO_ERROR = "406_ERROR";
	public static readonly string GOODS_OPENBOX = "407";
	public static readonly string GOODS_OPENBOX_ERROR = "407_ERROR";
	public static readonly string GOODS_BARTEN = "408";
	public static readonly string GOODS_BARTEN_ERROR = "408_ERROR";

	//装备
	public static readonly string EQUIP_SWITCH = "501";
	public static readonly string EQUIP_SWITCH_ERROR = "501_ERROR";
	public static readonly string EQUIP_REFINE = "502";
	public static readonly string EQUIP_REFINE_ERROR = "502_ERROR";

	//任务
	public static readonly string MISSION_GETUSERMISSION = "601";
	public static readonly string MISSION_GETUSERMISSION_ERROR = "601_ERROR";
	public static readonly string MISSION_GETPRIZE = "602";
	public static readonly string MISSION_GETPRIZE_ERROR = "602_ERROR";
	public static readonly string MISSION_GETFNUM = "603";
	public static readonly string MISSION_GETFNUM_ERROR = "603_ERROR";
	public static readonly string MISSION_PUSHACTIVE = "604";
	public static readonly string MISSION_PUSHACTIVE_ERROR = "604_ERROR";
	public static readonly string MISSION_PUSHFINISH = "605";
	public static readonly string MISSION_PUSHFINISH_ERROR = "605_ERROR";
	public static readonly string MISSION_GETUSERASS = "606";
	public static readonly string MISSION_GETUSERASS_ERROR = "606_ERROR";

	//好友
	public static readonly string FRIEND_GETUSERFRIEND = "701";
	public static readonly string FRIEND_GETUSERFRIEND_ERROR = "701_ERROR";
	public static readonly string FRIEND_INVITEFRIEND = "702";
	public static readonly string FRIEND_INVITEFRIEND_ERROR = "702_ERROR";
	public static readonly string FRIEND_CONFIRM = "703";
	public static readonly string FRIEND_CONFIRM_ERROR = "703_ERROR";
	public static readonly string FRIEND_REFUSE = "704";
	public static readonly string FRIEND_REFUSE_ERROR = "704_ERROR";
	public static readonly string FRIEND_DEL = "705";
	public static readonly string FRIEND_DEL_ERROR = "705_ERROR";
	public static readonly string FRIEND_SENDGIFT = "706";
	public static readonly string FRIEND_SENDGIFT_ERROR = "706_ERROR";
	public static readonly string FRIEND_ACCEPTGIFT = "707";
	public static readonly string FRIEND_ACCEPTGIFT_ERROR = "707_ERROR";
	public static readonly string FRIEND_GETMESSAGE = "708";
	public static readonly string FRIEND_GETMESSAGE_ERROR = "708_ERROR";
	public static readonly string FRIEND_SENDMESSAGE = "709";
	public static readonly string FRIEND_SENDMESSAGE_ERROR = "709_ERROR";
	public static readonly string FRIEND_NEWGIFT = "710";
	public static readonly string FRIEND_NEWGIFT_ERROR = "710_ERROR";
	public static readonly string FRIEND_VISITFRIEND = "711";
	public static readonly string FRIEND_VISITFRIEND_ERROR = "711_ERROR";
	public static readonly string FRIEND_GETNEWMESSAGE = "712";
	public static readonly string FRIEND_GETNEWMESSAGE_ERROR = "712_ERROR";
	public static readonly string FRIEND_UPDATELASTTIME = "713";
	public static readonly string FRIEND_UPDATELASTTIME_ERROR = "713_ERROR";
	public static readonly string FRIEND_PUSHINVITE = "714";
	public static readonly string FRIEND_PUSHINVITE_ERROR = "714_ERROR";
	public static readonly string FRIEND_PUSHCONFIRM = "715";
	public static readonly string FRIEND_PUSHCONFIRM_ERROR = "715_ERROR";
	public static readonly string FRIEND_PUSHREFUSE = "716";
	public static readonly string FRIEND_PUSHREFUSE_ERROR = "716_ERROR";
	public static readonly string FRIEND_PUSHDEL = "717";
	public static readonly string FRIEND_PUSHDEL_ERROR = "717_ERROR";
	public static readonly string FRIEND_GETBOSSRESPONSE = "718";
	public static readonly string FRIEND_GETBOSSRESPONSE_ERROR = "718_ERROR";

	//邮件
	public static readonly string MAIL_GETUSERMAIL = "801";
	public static readonly string MAIL_GETUSERMAIL_ERROR = "801_ERROR";
	public static readonly string MAIL_READMAIL = "802";
	public static readonly string MAIL_READMAIL_ERROR = "802_ERROR";
	public static readonly string MAIL_DELMAIL = "803";
	public static readonly string MAIL_DELMAIL_ERROR = "803_ERROR";
	public static readonly string MAIL_GETATTACH = "804";
	public static readonly string MAIL_GETATTACH_ERROR = "804_ERROR";
	/// <summary>
	/// The mail block jumps from 804 to 810, so 805 to 809 are unassigned here. MAIL_GETMAILNUM is
	/// therefore "810", not "805".
	/// </summary>
	public static readonly string MAIL_GETMAILNUM = "810";
	public static readonly string MAIL_GETMAILNUM_ERROR = "810_ERROR";
	public static readonly string MAIL_PUSHNEWMAIL = "811";
	public static readonly string MAIL_PUSHNEWMAIL_ERROR = "811_ERROR";

	//灵器
	public static readonly string MB_GETUSERMB = "901";
	public static readonly string MB_GETUSERMB_ERROR = "901_ERROR";
	public static readonly string MB_CHOICEUSERMB = "902";
	public static readonly string MB_CHOICEUSERMB_ERROR = "902_ERROR";
	public static readonly string MB_UPDATEUSERMBLEVEL = "903";
	public static readonly string MB_UPDATEUSERMBLEVEL_ERROR = "903_ERROR";
	public static readonly string MB_UPDATEUSERMBSTAR = "904";
	public static readonly string MB_UPDATEUSERMBSTAR_ERROR = "904_ERROR";
	public static readonly string MB_UPDATEUSERMBCOLOR = "905";
	public static readonly string MB_UPDATEUSERMBCOLOR_ERROR = "905_ERROR";
	public static readonly string MB_GETUSERMBBYID = "906";
	public static readonly string MB_GETUSERMBBYID_ERROR = "906_ERROR";
	public static readonly string MB_SELLUSERMB = "907";
	public static readonly string MB_SELLUSERMB_ERROR = "907_ERROR";
	public static readonly string MB_CHIPCOMPOSE = "908";
	public static readonly string MB_CHIPCOMPOSE_ERROR = "908_ERROR";
	/// <summary>
	/// The MB block skips 909. MB_CHANGEPROPERTY is "910" and MB_SAVEPROPERTY is "911", both
	/// directly after MB_CHIPCOMPOSE "908".
	/// </summary>
	public static readonly string MB_CHANGEPROPERTY = "910";
	public static readonly string MB_CHANGEPROPERTY_ERROR = "910_ERROR";
	public static readonly string MB_SAVEPROPERTY = "911";
	public static readonly string MB_SAVEPROPERTY_ERROR = "911_ERROR";

	//竞技场
	public static readonly string ARENA_GETINFO = "1001";
	public static readonly string ARENA_GETINFO_ERROR = "1001_ERROR";
	public static readonly string ARENA_GETENEMY = "1002";
	public static readonly string ARENA_GETENEMY_ERROR = "1002_ERROR";
	public static readonly string ARENA_FINISH = "1003";
	public static readonly string ARENA_FINISH_ERROR = "1003_ERROR";
	public static readonly string ARENA_REFRESHENEMY = "1004";
	public static readonly string ARENA_REFRESHENEMY_ERROR = "1004_ERROR";
	public static readonly string ARENA_GETAWARD = "1005";
	public static readonly string ARENA_GETAWARD_ERROR = "1005_ERROR";
	/// <summary>
	/// Arena skips 1006, so ARENA_BUYTIMES is "1007" right after ARENA_GETAWARD "1005".
	/// </summary>
	public static readonly string ARENA_BUYTIMES = "1007";
	public static readonly string ARENA_BUYTIMES_ERROR = "1007_ERROR";
	public static readonly string ARENA_GETREPORTS = "1008";
	public static readonly string ARENA_GETREPORTS_ERROR = "1008_ERROR";
	public static readonly string ARENA_GETREWARD = "1009";
	public static readonly string ARENA_GETREWARD_ERROR = "1009_ERROR";

	//Boss模块
	public static readonly string BOSS_GETUSERBOSS = "1101";
	public static readonly string BOSS_GETUSERBOSS_ERROR = "1101_ERROR";
	public static readonly string BOSS_HELP = "1102";
	public static readonly string BOSS_HELP_ERROR = "1102_ERROR";
	public static readonly string BOSS_PUSHHELP = "1103";
	public static readonly string BOSS_PUSHHELP_ERROR = "1103_ERROR";
	public static readonly string BOSS_PUSHCHANGE = "1104";
	public static readonly string BOSS_PUSHCHANGE_ERROR = "1104_ERROR";
	public static readonly string BOSS_PUSHKILL = "1105";
	public static readonly string BOSS_PUSHKILL_ERROR = "1105_ERROR";
	public static readonly string BOSS_FIGHT = "1106";
	public static readonly string BOSS_FIGHT_ERROR = "1106_ERROR";
	public static readonly string BOSS_GETPRIZE = "1107";
	public static readonly string BOSS_GETPRIZE_ERROR = "1107_ERROR";
	public static readonly string BOSS_GETBOSS = "1108";
	public static readonly string BOSS_GETBOSS_ERROR = "1108_ERROR";
	public static readonly string BOSS_GETWBOSS = "1109";
	public static readonly string BOSS_GETWBOSS_ERROR = "1109_ERROR";
	public static readonly string BOSS_FIGHTWBOSS = "1110";
	public static readonly string BOSS_FIGHTWBOSS_ERROR = "1110_ERROR";
	public static readonly string BOSS_GETWBOSSPRIZE = "1111";
	public static readonly string BOSS_GETWBOSSPRIZE_ERROR = "1111_ERROR";
	public static readonly string BOSS_SETUSERWBOSSCD = "1112";
	public static readonly string BOSS_SETUSERWBOSSCD_ERROR = "1112_ERROR";
	public static readonly string BOSS_GETUSERWBOSS = "1113";
	public static readonly string BOSS_GETUSERWBOSS_ERROR = "1113_ERROR";

	//矿脉
	public static readonly string ORE_GETFORMULAS = "1201";
	public static readonly string ORE_GETFORMULAS_ERROR = "1201_ERROR";
	public static readonly string ORE_COMPOSE = "1202";
	public static readonly string ORE_COMPOSE_ERROR = "1202_ERROR";
	public static readonly string ORE_GETENEMYS = "1203";
	public static readonly string ORE_GETENEMYS_ERROR = "1203_ERROR";
	public static readonly string ORE_GETENEMY = "1204";
	public static readonly string ORE_GETENEMY_ERROR = "1204_ERROR";
	public static readonly string ORE_FINISH = "1205";
	public static readonly string ORE_FINISH_ERROR = "1205_ERROR";
	public static readonly string ORE_REFRESHENEMY = "1206";
	public static readonly string ORE_REFRESHENEMY_ERROR = "1206_ERROR";
	/// <summary>
	/// Ore skips 1207 and 1208. Reports are "1209" and the notice is "1210".
	/// </summary>
	public static readonly string ORE_GETREPORTS = "1209";
	public static readonly string ORE_GETREPORTS_ERROR = "1209_ERROR";
	public static readonly string ORE_REPORTNOTICE = "1210";
	public static readonly string ORE_REPORTNOTICE_ERROR = "1210_ERROR";

	//地王蛋
	public static readonly string BOX_GETUSERMAPBOX = "1301";
	public static readonly string BOX_GETUSERMAPBOX_ERROR = "1301_ERROR";
	public static readonly string BOX_GETAREWARD = "1302";
	public static readonly string BOX_GETAREWARD_ERROR = "1302_ERROR";
	public static readonly string BOX_GETSREWARD = "1303";
	public static readonly string BOX_GETSREWARD_ERROR = "1303_ERROR";
	public static readonly string BOX_PUSHAREWARD = "1304";
	public static readonly string BOX_PUSHAREWARD_ERROR = "1304_ERROR";

	//活动
	public static readonly string ACTIVITY_GETLIST = "1401";
	public static readonly string ACTIVITY_GETLIST_ERROR = "1401_ERROR";

	//试炼之塔
	public static readonly string TOWER_GETENEMY = "1501";
	public static readonly string TOWER_GETENEMY_ERROR = "1501_ERROR";
	public static readonly string TOWER_FINISH = "1502";
	public static readonly string TOWER_FINISH_ERROR = "1502_ERROR";
	public static readonly string TOWER_REWARD = "1503";
	public static readonly string TOWER_REWARD_ERROR = "1503_ERROR";
	public static readonly string TOWER_AWARD = "1504";
	public static readonly string TOWER_AWARD_ERROR = "1504_ERROR";

	//图腾
	public static readonly string TOTEM_DEVOUR = "1601";
	public static readonly string TOTEM_DEVOUR_ERROR = "1601_ERROR";
	/// <summary>
	/// Totem defines 1601 and 1603 only, and rune below likewise defines 1801 and 1803, so the
	/// middle numbers stay unassigned in both.
	/// </summary>
	public static readonly string TOTEM_USE = "1603";
	public static readonly string TOTEM_USE_ERROR = "1603_ERROR";

	//能量商店
	public static readonly string SSELLER_GETUSERSELLER = "1701";
	public static readonly string SSELLER_GETUSERSELLER_ERROR = "1701_ERROR";
	public static readonly string SSELLER_BUY = "1702";
	public static readonly string SSELLER_BUY_ERROR = "1702_ERROR";
	public static readonly string SSELLER_GETUSSREWARD = "1703";
	public static readonly string SSELLER_GETUSSREWARD_ERROR = "1703_ERROR";

	//符文
	public static readonly string RUNE_DEVOUR = "1801";
	public static readonly string RUNE_DEVOUR_ERROR = "1801_ERROR";
	public static readonly string RUNE_SWITCH = "1803";
	public static readonly string RUNE_SWITCH_ERROR = "1803_ERROR";

	//排行
	public static readonly string RANK_GETRANK = "1901";
	public static readonly string RANK_GETRANK_ERROR = "1901_ERROR";

	//战报
	public static readonly string WAR_GETREPORT = "2001";
	public static readonly string WAR_GETREPORT_ERROR = "2001_ERROR";

	//聊天
	public static Hashtable PackChatSay(int channel, string toName, string content)
	{
		Hashtable reqData = new Hashtable();
		// "op" is stored as a boxed int, while CHAT_SAY is the string "1". Comparing the two as
		// objects fails: ((object)1).Equals("1") is false. Any code matching a built table against
		// the string fields must convert one side first, for example with op.ToString().
		reqData.Add("op", 1);
		reqData.Add("channel", channel);
		reqData.Add("toName", toName);
		reqData.Add("content", content);
		return reqData;
	}
	
	//用户
	public static Hashtable PackUserLogin(string sso, string person, int deviceType, string deviceId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 101);
		reqData.Add("sso", sso);
		reqData.Add("person", person);
		reqData.Add("deviceType", deviceType);
		reqData.Add("deviceId", deviceId);
		return reqData;
	}
	/// <summary>
	/// Yields two entries, op 102 and name. The name string is stored unmodified, with no trimming
	/// or length check.
	/// </summary>
	public static Hashtable PackUserSetName(string name)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 102);
		reqData.Add("name", name);
		return reqData;
	}
	/// <summary>
	/// Writes op 103 with a heroId int. PackUserChangeIcon below writes the same heroId key under
	/// op 109, so the two tables differ only in op.
	/// </summary>
	public static Hashtable PackUserInit(int heroId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 103);
		reqData.Add("heroId", heroId);
		return reqData;
	}
	/// <summary>
	/// A builder with no parameters returns a table holding exactly one entry, "op". Here that
	/// entry is 104.
	/// </summary>
	public static Hashtable PackUserGrade()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 104);
		return reqData;
	}
	/// <summary>
	/// The inviteCode string is passed through exactly as given under the key "inviteCode", next to
	/// op 105.
	/// </summary>
	public static Hashtable PackUserAcceptInvite(string inviteCode)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 105);
		reqData.Add("inviteCode", inviteCode);
		return reqData;
	}
	public static Hashtable PackUserGetLoginReward()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 106);
		return reqData;
	}
	/// <summary>
	/// Carries the single int uirId next to op 107.
	/// </summary>
	public static Hashtable PackUserGetInviteReward(int uirId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 107);
		reqData.Add("uirId", uirId);
		return reqData;
	}
	public static Hashtable PackUserGetIRList()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 108);
		return reqData;
	}
	/// <summary>
	/// Uses the same key and type as PackUserInit, heroId as an int, with op 109 in place of 103.
	/// </summary>
	public static Hashtable PackUserChangeIcon(int heroId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 109);
		reqData.Add("heroId", heroId);
		return reqData;
	}	
	public static Hashtable PackUserLogout()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 110);
		return reqData;
	}
	
	public static Hashtable PackUserGetRecommendFriend()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 111);
		return reqData;
	}
	/// <summary>
	/// newGuide is an int value. The table is op 112 plus newGuide.
	/// </summary>
	public static Hashtable PackUserAddNewGuide(int newGuide)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 112);
		reqData.Add("newGuide", newGuide);
		return reqData;
	}
	
	public static Hashtable PackUserGetDLoginReward()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 113);
		return reqData;
	}
	
	public static Hashtable PackUserGetUserBalance()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 114);
		return reqData;
	}
	
	/// <summary>
	/// The cdkey string is stored as given under "cdkey" with op 115. No case or whitespace
	/// normalisation is applied.
	/// </summary>
	public static Hashtable PackUserGetCDkeyPrize(string cdkey)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 115);
		reqData.Add("cdkey", cdkey);
		return reqData;
	}
	
	public static Hashtable PackUserBuyFund()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 116);
		return reqData;
	}
	
	public static Hashtable PackUserGetDEnergy()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 117);
		return reqData;
	}
	
	/// <summary>
	/// Though the name says Push, the builder only writes op 196, the same way the parameterless
	/// request builders do. PackUserPushNewUOS below does the same with 197.
	/// </summary>
	public static Hashtable PackUserPushUserBalance()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 196);
		return reqData;
	}
	public static Hashtable PackUserPushNewUOS()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 197);
		return reqData;
	}
	
	/// <summary>
	/// Three ints plus op give four entries: op 198, type, id and num. For example,
	/// PackUserCreateThings(1, 5, 10) yields op=198, type=1, id=5, num=10.
	/// </summary>
	public static Hashtable PackUserCreateThings(int type, int id, int num)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 198);
		reqData.Add("type", type);
		reqData.Add("id", id);
		reqData.Add("num", num);
		return reqData;
	}
	
	//战斗
	public static Hashtable PackBattleGetInfo(int id, string friendIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 201);
		reqData.Add("id", id);
		reqData.Add("friendIds", friendIds);
		return reqData;
	}
	/// <summary>
	/// Writes op 202, id, report and auto. report is a string stored as given; auto is an int, not
	/// a bool, so the table carries whatever int the caller supplies.
	/// </summary>
	public static Hashtable PackBattleFinish(int id, string report, int auto)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 202);
		reqData.Add("id", id);
		reqData.Add("report", report);
		reqData.Add("auto", auto);
		return reqData;
	}
	/// <summary>
	/// op 203 with the single int id.
	/// </summary>
	public static Hashtable PackBattleResetTimes(int id)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 203);
		reqData.Add("id", id);
		return reqData;
	}
	/// <summary>
	/// op 204 with id and star, both ints.
	/// </summary>
	public static Hashtable PackBattleGetReward(int id, int star)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 204);
		reqData.Add("id", id);
		reqData.Add("star", star);
		return reqData;
	}
	

	//武将
	public static Hashtable PackHeroDevour(int heroId, string devourIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 301);
		reqData.Add("heroId", heroId);
		reqData.Add("devourIds", devourIds);
		return reqData;
	}
	/// <summary>
	/// op 302 with two ints, heroId and devourId.
	/// </summary>
	public static Hashtable PackHeroUpgradeStar(int heroId, int devourId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 302);
		reqData.Add("heroId", heroId);
		reqData.Add("devourId", devourId);
		return reqData;
	}	
	/// <summary>
	/// Pairs an int formulaId with a string composeIds under op 303.
	/// </summary>
	public static Hashtable PackHeroCompose(int formulaId, string composeIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 303);
		reqData.Add("formulaId", formulaId);
		reqData.Add("composeIds", composeIds);
		return reqData;
	}
	/// <summary>
	/// Carries only the sellIds string next to op 304.
	/// </summary>
	public static Hashtable PackHeroSell(string sellIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 304);
		reqData.Add("sellIds", sellIds);
		return reqData;
	}
	/// <summary>
	/// position is added before heroId, but Hashtable enumeration order follows hashing, not
	/// insertion. The order of the Add calls therefore means nothing to whoever reads the table;
	/// entries must be looked up by key.
	/// </summary>
	public static Hashtable PackHeroSetPosition(int position, int heroId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 305);
		reqData.Add("position", position);
		reqData.Add("heroId", heroId);
		return reqData;
	}
	
	//商店
	public static Hashtable PackGoodsBuy(int goodsId, int num, int cprice)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 401);
		reqData.Add("goodsId", goodsId);
		reqData.Add("num", num);
		reqData.Add("cprice", cprice);
		return reqData;
	}	
	/// <summary>
	/// The items string is passed through under op 402 without parsing.
	/// </summary>
	public static Hashtable PackGoodsSell(string items)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 402);
		reqData.Add("items", items);
		return reqData;
	}	
	/// <summary>
	/// isPay is an int flag rather than a bool and is stored as given next to dropId under op 403.
	/// </summary>
	public static Hashtable PackGoodsBar(int dropId, int isPay)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 403);
		reqData.Add("dropId", dropId);
		reqData.Add("isPay", isPay);
		return reqData;
	}
	
	/// <summary>
	/// op 404 with itemId and num, both ints.
	/// </summary>
	public static Hashtable PackGoodsUseItem(int itemId, int num)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 404);
		reqData.Add("itemId", itemId);
		reqData.Add("num", num);
		return reqData;
	}
	
	/// <summary>
	/// Like the other argument-free builders, this yields a one-entry table, here with op 405.
	/// </summary>
	public static Hashtable PackGoodsGetUserBuyLimit()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 405);
		return reqData;
	}
	
	public static Hashtable PackGoodsGetGoodsInfo()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 406);
		return reqData;
	}
	
	/// <summary>
	/// op 407 with a single int userItemId.
	/// </summary>
	public static Hashtable PackGoodsOpenBox(int userItemId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 407);
		reqData.Add("userItemId", userItemId);
		return reqData;
	}
	
	//闪电十连扭蛋
	public static Hashtable PackGoodsBarTen()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 408);
		return reqData;
	}
	
	//装备
	public static Hashtable PackEquipSwitch(int heroId, string equipIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 501);
		reqData.Add("heroId", heroId);
		reqData.Add("equipIds", equipIds);
		return reqData;
	}	
	/// <summary>
	/// op 502 with the int equipId.
	/// </summary>
	public static Hashtable PackEquipRefine(int equipId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 502);
		reqData.Add("equipId", equipId);
		return reqData;
	}
	
	//任务
	public static Hashtable PackMissionGetUserMission()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 601);
		return reqData;
	}
	/// <summary>
	/// The only mission builder with an argument. It adds an int id next to op 602.
	/// </summary>
	public static Hashtable PackMissionGetPrize(int id)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 602);
		reqData.Add("id", id);
		return reqData;
	}
	public static Hashtable PackMissionGetFNum()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 603);
		return reqData;
	}
	/// <summary>
	/// PackMissionPushActive and PackMissionPushFinish below write only op 604 and 605
	/// respectively.
	/// </summary>
	public static Hashtable PackMissionPushActive()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 604);
		return reqData;
	}
	public static Hashtable PackMissionPushFinish()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 605);
		return reqData;
	}	
	public static Hashtable PackMissionGetUserAss()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 606);
		return reqData;
	}
	
	//好友
	public static Hashtable PackFriendGetUserFriend(int message)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 701);
		reqData.Add("message", message);
		return reqData;
	}
	/// <summary>
	/// Carries friendName as a string, not an id, next to op 702.
	/// </summary>
	public static Hashtable PackFriendInviteFriend(string friendName)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 702);
		reqData.Add("friendName", friendName);
		return reqData;
	}
	/// <summary>
	/// PackFriendConfirm, PackFriendRefuse and PackFriendDel build identically shaped tables, op
	/// plus friendIds, and differ only in op 703, 704 or 705. Calling the wrong one still yields a
	/// well-formed table for a different action.
	/// </summary>
	public static Hashtable PackFriendConfirm(string friendIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 703);
		reqData.Add("friendIds", friendIds);
		return reqData;
	}
	public static Hashtable PackFriendRefuse(string friendIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 704);
		reqData.Add("friendIds", friendIds);
		return reqData;
	}
	public static Hashtable PackFriendDel(string friendIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 705);
		reqData.Add("friendIds", friendIds);
		return reqData;
	}
	/// <summary>
	/// Send and accept gift share the shape friendIds plus giftId and differ only in op, 706 versus
	/// 707.
	/// </summary>
	public static Hashtable PackFriendSendGift(string friendIds, int giftId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 706);
		reqData.Add("friendIds", friendIds);
		reqData.Add("giftId", giftId);
		return reqData;
	}
	public static Hashtable PackFriendAcceptGift(string friendIds, int giftId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 707);
		reqData.Add("friendIds", friendIds);
		reqData.Add("giftId", giftId);
		return reqData;
	}	
	/// <summary>
	/// Several friend builders carry a single int friendId: this one with op 708,
	/// PackFriendVisitFriend with 711 and PackFriendUpdateLastTime with 713.
	/// </summary>
	public static Hashtable PackFriendGetMessage(int friendId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 708);
		reqData.Add("friendId", friendId);
		return reqData;
	}
	/// <summary>
	/// The message is a string here, stored as given alongside the int friendId under op 709.
	/// </summary>
	public static Hashtable PackFriendSendMessage(int friendId, string message)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 709);
		reqData.Add("friendId", friendId);
		reqData.Add("message", message);
		return reqData;
	}
	public static Hashtable PackFriendNewGift()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 710);
		return reqData;
	}
	public static Hashtable PackFriendVisitFriend(int friendId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 711);
		reqData.Add("friendId", friendId);
		return reqData;
	}
	public static Hashtable PackFriendGetNewMessage()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 712);
		return reqData;
	}
	public static Hashtable PackFriendUpdateLastTime(int friendId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 713);
		reqData.Add("friendId", friendId);
		return reqData;
	}
	/// <summary>
	/// The friend PUSH builders from 714 to 717 each produce an op-only table.
	/// </summary>
	public static Hashtable PackFriendPushInvite()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 714);
		return reqData;
	}
	public static Hashtable PackFriendPushConfirm()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 715);
		return reqData;
	}	
	public static Hashtable PackFriendPushRefuse()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 716);
		return reqData;
	}
	public static Hashtable PackFriendPushDel()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 717);
		return reqData;
	}
	/// <summary>
	/// op 718 only, with no boss id attached, although the boss block has its own codes from 1101.
	/// </summary>
	public static Hashtable PackFriendGetBossResponse()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 718);
		return reqData;
	}
	
	//邮件
	public static Hashtable PackMailGetUserMail()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 801);
		return reqData;
	}	
	/// <summary>
	/// userMailId is an int here and in PackMailGetAttach. PackMailDelMail instead takes a plural
	/// userMailIds string.
	/// </summary>
	public static Hashtable PackMailReadMail(int userMailId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 802);
		reqData.Add("userMailId", userMailId);
		return reqData;
	}
	/// <summary>
	/// The plural string key userMailIds is stored unparsed under op 803.
	/// </summary>
	public static Hashtable PackMailDelMail(string userMailIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 803);
		reqData.Add("userMailIds", userMailIds);
		return reqData;
	}	
	public static Hashtable PackMailGetAttach(int userMailId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 804);
		reqData.Add("userMailId", userMailId);
		return reqData;
	}	
	/// <summary>
	/// Writes op 810, which follows the gap after 804 in the mail numbering.
	/// </summary>
	public static Hashtable PackMailGetMailNum()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 810);
		return reqData;
	}
	public static Hashtable PackMailPushNewMail()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 811);
		return reqData;
	}
	
	//浮游器（主动权）
	public static Hashtable PackMbGetUserMb()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 901);
		return reqData;
	}
	/// <summary>
	/// op 902 with a single int userMbId. Several MB builders share this key.
	/// </summary>
	public static Hashtable PackMbChoiceUserMb(int userMbId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 902);
		reqData.Add("userMbId", userMbId);
		return reqData;
	}
	/// <summary>
	/// Three ints under op 903: userMbId, itemId and itemNum. For example, (3, 20, 5) yields
	/// op=903, userMbId=3, itemId=20, itemNum=5.
	/// </summary>
	public static Hashtable PackMbUpdateUserMbLevel(int userMbId, int itemId, int itemNum)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 903);
		reqData.Add("userMbId", userMbId);
		reqData.Add("itemId", itemId);
		reqData.Add("itemNum", itemNum);
		return reqData;
	}
	/// <summary>
	/// op 904 with userMbId and num.
	/// </summary>
	public static Hashtable PackMbUpdateUserMbStar(int userMbId, int num)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 904);
		reqData.Add("userMbId", userMbId);
		reqData.Add("num", num);
		return reqData;
	}
	/// <summary>
	/// op 905 with userMbId and formulaId.
	/// </summary>
	public static Hashtable PackMbUpdateUserMbColor(int userMbId, int formulaId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 905);
		reqData.Add("userMbId", userMbId);
		reqData.Add("formulaId", formulaId);
		return reqData;
	}	
	public static Hashtable PackMbGetUserMbById(int userMbId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 906);
		reqData.Add("userMbId", userMbId);
		return reqData;
	}
	/// <summary>
	/// Unlike the single-id MB builders, this takes a string userMbIds and writes it unchanged
	/// under op 907.
	/// </summary>
	public static Hashtable PackMbSellUserMb(string userMbIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 907);
		reqData.Add("userMbIds", userMbIds);
		return reqData;
	}
	/// <summary>
	/// op 908 with targetId and num. There is no userMbId entry in this table.
	/// </summary>
	public static Hashtable PackMbChipCompose(int targetId, int num)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 908);
		reqData.Add("targetId", targetId);
		reqData.Add("num", num);
		return reqData;
	}
	/// <summary>
	/// PackMbChangeProperty and PackMbSaveProperty build the same shape, op plus userMbId, and
	/// differ only in op 910 versus 911.
	/// </summary>
	public static Hashtable PackMbChangeProperty(int userMbId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 910);
		reqData.Add("userMbId", userMbId);
		return reqData;
	}
	public static Hashtable PackMbSaveProperty(int userMbId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 911);
		reqData.Add("userMbId", userMbId);
		return reqData;
	}
	
	//竞技场
	public static Hashtable PackArenaGetInfo()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1001);
		return reqData;
	}
	public static Hashtable PackArenaGetEnemy(int id)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1002);
		reqData.Add("id", id);
		return reqData;
	}
	/// <summary>
	/// op 1003 with type, id and report; type and id are ints and report is a string.
	/// </summary>
	public static Hashtable PackArenaFinish(int type, int id, string report)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1003);
		reqData.Add("type", type);
		reqData.Add("id", id);
		reqData.Add("report", report);
		return reqData;
	}
	/// <summary>
	/// useGold is an int flag, stored as passed under op 1004.
	/// </summary>
	public static Hashtable PackArenaRefreshEnemy(int useGold)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1004);
		reqData.Add("useGold", useGold);
		return reqData;
	}
	public static Hashtable PackArenaGetAward()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1005);
		return reqData;
	}
	/// <summary>
	/// op 1007. Arena builders skip 1006, matching the constants above.
	/// </summary>
	public static Hashtable PackArenaBuyTimes()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1007);
		return reqData;
	}
	public static Hashtable PackArenaGetReports()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1008);
		return reqData;
	}
	public static Hashtable PackArenaGetReward()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1009);
		return reqData;
	}
	
	//Boss
	public static Hashtable PackBossGetUserBoss()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1101);
		return reqData;
	}
	/// <summary>
	/// Pairs an int bossId with a string friendIds under op 1102.
	/// </summary>
	public static Hashtable PackBossHelp(int bossId, string friendIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1102);
		reqData.Add("bossId", bossId);
		reqData.Add("friendIds", friendIds);
		return reqData;
	}
	public static Hashtable PackBossPushHelp()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1103);
		return reqData;
	}
	public static Hashtable PackBossPushChange()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1104);
		return reqData;
	}
	public static Hashtable PackBossPushKill()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1105);
		return reqData;
	}
	/// <summary>
	/// The key here is uppercase "HP", while PackBossFightWBoss writes lowercase "hp". Hashtable
	/// compares keys case-sensitively by default, so looking up "hp" in a 1106 table returns null.
	/// </summary>
	public static Hashtable PackBossFight(int bossId, int HP, int isPay, string report)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1106);
		reqData.Add("bossId", bossId);
		reqData.Add("HP", HP);
		reqData.Add("isPay", isPay);
		reqData.Add("report", report);
		return reqData;
	}
	/// <summary>
	/// The builders for 1107, 1108 and 1109 each carry only bossId. They differ only in op.
	/// </summary>
	public static Hashtable PackBossGetPrize(int bossId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1107);
		reqData.Add("bossId", bossId);
		return reqData;
	}
	public static Hashtable PackBossGetBoss(int bossId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1108);
		reqData.Add("bossId", bossId);
		return reqData;
	}
	
	public static Hashtable PackBossGetWBoss(int bossId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1109);
		reqData.Add("bossId", bossId);
		return reqData;
	}
	
	/// <summary>
	/// Uses lowercase "hp", unlike PackBossFight. The table also omits the isPay entry that 1106
	/// carries.
	/// </summary>
	public static Hashtable PackBossFightWBoss(int bossId, int hp, string report)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1110);
		reqData.Add("bossId", bossId);
		reqData.Add("hp", hp);
		reqData.Add("report", report);
		return reqData;
	}
	
	public static Hashtable PackBossGetWBossPrize()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1111);
		return reqData;
	}
	
	/// <summary>
	/// op 1112 with bossId and the int isPay flag.
	/// </summary>
	public static Hashtable PackBossSetUserWBossCD(int bossId, int isPay)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1112);
		reqData.Add("bossId", bossId);
		reqData.Add("isPay", isPay);
		return reqData;
	}
	
	public static Hashtable PackBossGetUserWBoss()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1113);
		return reqData;
	}
	
	//矿脉
	public static Hashtable PackOreGetFormulas()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1201);
		return reqData;
	}
	/// <summary>
	/// PackOreCompose, PackOreGetEnemys and PackOreRefreshEnemy all send just formulaId, with ops
	/// 1202, 1203 and 1206.
	/// </summary>
	public static Hashtable PackOreCompose(int formulaId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1202);
		reqData.Add("formulaId", formulaId);
		return reqData;
	}
	public static Hashtable PackOreGetEnemys(int formulaId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1203);
		reqData.Add("formulaId", formulaId);
		return reqData;
	}
	/// <summary>
	/// Four int entries under op 1204: formulaId, chipId, type and enemyId.
	/// </summary>
	public static Hashtable PackOreGetEnemy(int formulaId, int chipId, int type, int enemyId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1204);
		reqData.Add("formulaId", formulaId);
		reqData.Add("chipId", chipId);
		reqData.Add("type", type);
		reqData.Add("enemyId", enemyId);
		return reqData;
	}
	/// <summary>
	/// The 1205 table holds the same four keys as PackOreGetEnemy plus a report string. That makes
	/// six entries in total, op included.
	/// </summary>
	public static Hashtable PackOreFinish(int formulaId, int chipId, int type, int enemyId, string report)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1205);
		reqData.Add("formulaId", formulaId);
		reqData.Add("chipId", chipId);
		reqData.Add("type", type);
		reqData.Add("enemyId", enemyId);
		reqData.Add("report", report);
		return reqData;
	}
	public static Hashtable PackOreRefreshEnemy(int formulaId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1206);
		reqData.Add("formulaId", formulaId);
		return reqData;
	}

	/// <summary>
	/// op 1209 only, matching ORE_GETREPORTS after the 1207-1208 gap.
	/// </summary>
	public static Hashtable PackOreGetReports()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1209);
		return reqData;
	}
	
	public static Hashtable PackOreReportNotice()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1210);
		return reqData;
	}
	
	
	//地王蛋
	public static Hashtable PackBoxGetUserMapBox()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1301);
		return reqData;
	}	
	/// <summary>
	/// Carries only the code string, stored as given, next to op 1302.
	/// </summary>
	public static Hashtable PackBoxGetAReward(string code)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1302);
		reqData.Add("code", code);
		return reqData;
	}
	public static Hashtable PackBoxGetSReward()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1303);
		return reqData;
	}
	public static Hashtable PackBoxPushAReward()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1304);
		return reqData;
	}

	//活动
	public static Hashtable PackActivityGetList()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1401);
		return reqData;
	}

	//试炼之塔
	public static Hashtable PackTowerGetEnemy(int id)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1501);
		reqData.Add("id", id);
		return reqData;
	}
	public static Hashtable PackTowerFinish(int id, string report)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1502);
		reqData.Add("id", id);
		reqData.Add("report", report);
		return reqData;
	}
	public static Hashtable PackTowerReward()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1503);
		return reqData;
	}
	public static Hashtable PackTowerAward()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1504);
		return reqData;
	}

	//图腾
	public static Hashtable PackTotemDevour(int totemId, string devourIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1601);
		reqData.Add("totemId", totemId);
		reqData.Add("devourIds", devourIds);
		return reqData;
	}
	/// <summary>
	/// op 1603 carries only totemId.
	/// </summary>
	public static Hashtable PackTotemUse(int totemId)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1603);
		reqData.Add("totemId", totemId);
		return reqData;
	}	

	//能量商店
	public static Hashtable PackSSellerGetUserSeller()
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1701);
		return reqData;
	}
	/// <summary>
	/// index is an int passed through under op 1702. No range is checked here.
	/// </summary>
	public static Hashtable PackSSellerBuy(int index)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1702);
		reqData.Add("index", index);
		return reqData;
	}
	/// <summary>
	/// Two ints under op 1703: index and x2. x2 is stored as whatever int the caller gives.
	/// </summary>
	public static Hashtable PackSSellerGetUSSReward(int index, int x2)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1703);
		reqData.Add("index", index);
		reqData.Add("x2", x2);
		return reqData;
	}	

	//符文
	public static Hashtable PackRuneDevour(int runeId, string devourIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1801);
		reqData.Add("runeId", runeId);
		reqData.Add("devourIds", devourIds);
		return reqData;
	}
	/// <summary>
	/// op 1803 pairs heroId with the runeIds string, the same shape as PackEquipSwitch.
	/// </summary>
	public static Hashtable PackRuneSwitch(int heroId, string runeIds)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1803);
		reqData.Add("heroId", heroId);
		reqData.Add("runeIds", runeIds);
		return reqData;
	}

	//排行
	public static Hashtable PackRankGetRank(int type)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 1901);
		reqData.Add("type", type);
		return reqData;
	}

	//战报
	public static Hashtable PackWarGetReport(string id)
	{
		Hashtable reqData = new Hashtable();
		reqData.Add("op", 2001);
		reqData.Add("id", id);
		return reqData;
	}
}
