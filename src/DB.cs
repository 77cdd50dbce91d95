/*
 * Loads a fixed set of game configuration tables from text assets into static lookup dictionaries
 * and gives other code access to them by table name. Load calls LoadDB once per table. LoadDB
 * splits the text into records on '&' and into fields on ',', and keys each record by its trimmed
 * first field. getTab then hands out the dictionary for a name, and the integer constants are
 * zero-based indexes into each record's field array. A second set of per-table lists is never
 * filled here: it holds only what callers pass to AppArrayList and is read back through
 * getTabArrayList.
 */
using System;
using System.IO.Compression;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
 
//-------动态加载CSV表格-------
public static class DB
{
	/// <summary>
	/// Each *_TABLE_NAME string does two jobs. Load passes it to LoadDB, which builds the asset
	/// path from it ("Csv/Assistant.txt" here), and getTab, getTabArrayList and AppArrayList match
	/// it exactly as a switch label. The int constants after it are zero-based positions in a row's
	/// field array, so getTab(ASSISTANT_TABLE_NAME)["5"][ASSISTANT_DESC] reads field 2 of the row
	/// whose first field trims to "5". Assistant rows need at least 4 fields for ASSISTANT_ORDER to
	/// be in range.
	/// </summary>
	public const string ASSISTANT_TABLE_NAME = "Assistant";
	/// <summary>
	/// Index 0 of every table is also its dictionary key. LoadDB trims this field to make the key,
	/// while the stored array keeps the untrimmed text at the same position. LoadDB stores rows of
	/// any length, so reading a column past a short row's end throws IndexOutOfRangeException.
	/// </summary>
	public const int ASSISTANT_ID = 0;			//item_id
	public const int ASSISTANT_NAME = 1;			//名字
	public const int ASSISTANT_DESC = 2;			//描述
	public const int ASSISTANT_ORDER = 3;			//排序
	/// <summary>
	/// Box rows are keyed by BOX_ID and need 7 fields to reach BOX_FREEGOLD at index 6. All values
	/// come back as strings, so a caller must parse a weight such as BOX_SUMWEIGHT before doing any
	/// arithmetic with it.
	/// </summary>
	public const string BOX_TABLE_NAME = "Box";
	public const int BOX_ID = 0;			//id
	public const int BOX_NAME = 1;			//name
	public const int BOX_SUMWEIGHT = 2;			//总权重
	public const int BOX_TYPE = 3;			//类型
	public const int BOX_ITEMID = 4;			//id
	public const int BOX_CATEGORY = 5;
	public const int BOX_FREEGOLD = 6;
	/// <summary>
	/// BoxDrop is keyed by BOXDROP_ID, not by BOXDROP_BOXID, so several drop rows can point at one
	/// box. Gathering them means scanning the dictionary's values and comparing field 1. Rows need
	/// 7 fields to reach BOXDROP_TEST.
	/// </summary>
	public const string BOXDROP_TABLE_NAME = "BoxDrop";
	public const int BOXDROP_ID = 0;			//ID
	public const int BOXDROP_BOXID = 1;			//Box ID
	public const int BOXDROP_CATEGORY = 2;			//种类
	public const int BOXDROP_ITEMID = 3;			//物品ID
	public const int BOXDROP_NUM = 4;			//物品数量
	public const int BOXDROP_WEIGHT = 5;			//权重
	public const int BOXDROP_TEST = 6;			//服务器标识
	/// <summary>
	/// Keyed by BUFFEFFECT_ID. Rows need 8 fields to reach BUFFEFFECT_EFFECTEFFECTIVEMETHOD at
	/// index 7.
	/// </summary>
	public const string BUFFEFFECT_TABLE_NAME = "BuffEffect";
	public const int BUFFEFFECT_ID = 0;			//技能ID
	public const int BUFFEFFECT_DESC = 1;			//描述
	public const int BUFFEFFECT_EFFECTKEEPNAME = 2;			//持续效果名
	public const int BUFFEFFECT_EFFECTKEEPPOSITION = 3;			//持续特效位置
	public const int BUFFEFFECT_EFFECTKEEPMETHOD = 4;			//持续特效调用方式
	public const int BUFFEFFECT_EFFECTEFFECTIVENAME = 5;			//触及效果名
	public const int BUFFEFFECT_EFFECTEFFECTIVEPOSITION = 6;			//触及效果位置
	public const int BUFFEFFECT_EFFECTEFFECTIVEMETHOD = 7;			//触及效果调用方式
	/// <summary>
	/// Keyed by CGSOUNDCONFIG_ID alone, so part and frame in fields 1 and 2 play no part in the
	/// key, and two rows with the same id keep only the first. Rows need 4 fields.
	/// </summary>
	public const string CGSOUNDCONFIG_TABLE_NAME = "CGSoundConfig";
	public const int CGSOUNDCONFIG_ID = 0;			//id
	public const int CGSOUNDCONFIG_PART = 1;			//部分
	public const int CGSOUNDCONFIG_FRAME = 2;			//帧
	public const int CGSOUNDCONFIG_SOUNDNAME = 3;			//声音名称
	/// <summary>
	/// Keyed by CHARGE_ID. CHARGE_CHARGEID at index 8 is a plain field, not a key, so finding a row
	/// by it takes a scan over the values. Rows need 9 fields.
	/// </summary>
	public const string CHARGE_TABLE_NAME = "Charge";
	public const int CHARGE_ID = 0;			//目标物品ID
	public const int CHARGE_NAME = 1;			//名称
	public const int CHARGE_AMOUNT = 2;			//充值金额
	public const int CHARGE_COIN = 3;			//获得钻石数量
	public const int CHARGE_COUPON = 4;			//代金券
	public const int CHARGE_KB = 5;			//赠送钻石
	public const int CHARGE_ICON = 6;			//图标资源名称
	public const int CHARGE_DESCRIPTION = 7;			//描述
	public const int CHARGE_CHARGEID = 8;			//指定Key
	/// <summary>
	/// Keyed by DIAMOND_ID. Rows need 4 fields to reach DIAMOND_ORDER.
	/// </summary>
	public const string DIAMOND_TABLE_NAME = "Diamond";
	public const int DIAMOND_ID = 0;			//Diamond_ID
	public const int DIAMOND_NAME = 1;			//名称
	public const int DIAMOND_DESC = 2;			//描述
	public const int DIAMOND_ORDER = 3;			//排序
	/// <summary>
	/// Keyed by DROP_DROPID, while DROP_LIBRARIESID is only field 1, so rows sharing a library are
	/// separate entries found by scanning. Rows need 9 fields to reach DROP_TEST at index 8.
	/// </summary>
	public const string DROP_TABLE_NAME = "Drop";
	public const int DROP_DROPID = 0;			//奖品ID
	public const int DROP_LIBRARIESID = 1;			//库ID
	public const int DROP_RANDOMTYPE = 2;			//随机类型
	public const int DROP_DROPTYPE = 3;			//奖品类型
	public const int DROP_ARGU = 4;			//参数
	public const int DROP_PROBABILITY = 5;			//概率
	public const int DROP_MINIMUMNUM = 6;			//最小数量
	public const int DROP_MAXNUM = 7;			//最大数量
	public const int DROP_TEST = 8;			//服务器标识
	/// <summary>
	/// Keyed by DROPGROUP_ID, not DROPGROUP_GROUPID, so every member of a group has its own key.
	/// Collecting a group means filtering the values on field 1. Rows need 7 fields to reach
	/// DROPGROUP_WEIGHT.
	/// </summary>
	public const string DROPGROUP_TABLE_NAME = "DropGroup";
	public const int DROPGROUP_ID = 0;			//掉落ID
	public const int DROPGROUP_GROUPID = 1;			//掉落组ID
	public const int DROPGROUP_NAME = 2;			//掉落名称
	public const int DROPGROUP_CATEGORY = 3;			//种类
	public const int DROPGROUP_ITEMID = 4;			//物品ID
	public const int DROPGROUP_NUM = 5;			//数量
	public const int DROPGROUP_WEIGHT = 6;			//权重
	/// <summary>
	/// Rows need 21 fields to reach DUNGEON_BOSSSPEAK at index 20. To follow DUNGEON_PREDUNGEONID
	/// as a key into a table, trim it first: keys are trimmed by LoadDB but stored fields are not.
	/// </summary>
	public const string DUNGEON_TABLE_NAME = "Dungeon";
	public const int DUNGEON_ID = 0;			//id
	public const int DUNGEON_NAME_C = 1;			//副本名
	public const int DUNGEON_DESC = 2;			//副本描述
	public const int DUNGEON_GROUPID = 3;			//副本组
	public const int DUNGEON_PREDUNGEONID = 4;			//前置副本
	public const int DUNGEON_NEEDFATIGUE = 5;			//消耗体力
	public const int DUNGEON_ICON = 6;			//副本缩略图标
	public const int DUNGEON_FIRSTREWARD = 7;			//首次挑战银币奖励
	public const int DUNGEON_FIRSTEVENTID = 8;			//副本首次奖励
	public const int DUNGEON_AGAINEVENTID = 9;			//副本成功领取奖励
	public const int DUNGEON_DAILYCHALLENGENUM = 10;			//每日挑战次数
	public const int DUNGEON_EXPREWARD = 11;			//经验奖励
	public const int DUNGEON_GOLDREWARD = 12;			//银币奖励
	public const int DUNGEON_DUNGEONBATTLEDATA = 13;			//战斗数据
	public const int DUNGEON_MAPID = 14;			//地图Id
	public const int DUNGEON_LIGHTMAPCOUNT = 15;			//场景灯光贴图
	public const int DUNGEON_MONSTERMODEL = 16;			//副本形象
	public const int DUNGEON_DROPICON = 17;			//掉落符石
	public const int DUNGEON_REFRESHGOLD = 18;			//每次刷新银币
	public const int DUNGEON_MUSIC = 19;			//副本背景音乐
	public const int DUNGEON_BOSSSPEAK = 20;			//副本BossTalk
	/// <summary>
	/// Keyed by DUNGEONGROUP_GROUPID. Rows need 8 fields to reach DUNGEONGROUP_STARREWARD.
	/// </summary>
	public const string DUNGEONGROUP_TABLE_NAME = "DungeonGroup";
	public const int DUNGEONGROUP_GROUPID = 0;			//id
	public const int DUNGEONGROUP_GROUPNAME_C = 1;			//组名
	public const int DUNGEONGROUP_PREID = 2;			//前置副本
	public const int DUNGEONGROUP_DIFFICULTY = 3;			//难度
	public const int DUNGEONGROUP_LEVELLIMIT = 4;			//副本等级限制
	public const int DUNGEONGROUP_BACKGROUND = 5;			//副本组背景图
	public const int DUNGEONGROUP_BUILDING = 6;			//副本组建筑
	public const int DUNGEONGROUP_STARREWARD = 7;			//星级奖励
	/// <summary>
	/// Keyed by EQUIP_EQUIP_ID. Rows need 13 fields to reach EQUIP_EQUIP_DESCRIPTION at index 12.
	/// </summary>
	public const string EQUIP_TABLE_NAME = "Equip";
	public const int EQUIP_EQUIP_ID = 0;			//装备ID
	public const int EQUIP_EQUIP_NAME = 1;			//装备名称
	public const int EQUIP_EQUIP_SLOT = 2;			//装备位置
	public const int EQUIP_EQUIP_QUALITY = 3;			//装备品质
	public const int EQUIP_QUALITY_TYPE = 4;			//基本属性1
	public const int EQUIP_QUALITY = 5;			//属性1初值
	public const int EQUIP_QUALITY_UP = 6;			//属性1成长值
	public const int EQUIP_AFFILIATED_TYPE = 7;			//附加属性1
	public const int EQUIP_AFFILIATED = 8;			//属性2初值
	public const int EQUIP_INTENSIFY = 9;			//附加属性1成长值
	public const int EQUIP_EQUIP_PRICE = 10;			//出售价格
	public const int EQUIP_EQUIP_ICON = 11;			//图片引用名称
	public const int EQUIP_EQUIP_DESCRIPTION = 12;			//装备描述
	/// <summary>
	/// Keyed by the quality value itself, so there is one row per quality and a lookup passes the
	/// quality as text, for example "3". Each row has the quality plus five crit columns, and crit
	/// n sits at index n, so crit 4 is field 4. Rows need 6 fields.
	/// </summary>
	public const string EQUIPCRIT_TABLE_NAME = "EquipCrit";
	public const int EQUIPCRIT_EQUIP_QUALITY = 0;			//装备品质
	public const int EQUIPCRIT_CRIT1 = 1;			//暴击1概率和效果
	public const int EQUIPCRIT_CRIT2 = 2;			//暴击2概率和效果
	public const int EQUIPCRIT_CRIT3 = 3;			//暴击3概率和效果
	public const int EQUIPCRIT_CRIT4 = 4;			//暴击4概率和效果
	public const int EQUIPCRIT_CRIT5 = 5;			//暴击5概率和效果
	/// <summary>
	/// Keyed by level, so the cost at level 10 is
	/// getTab(EQUIPSPEND_TABLE_NAME)["10"][EQUIPSPEND_EQUIP_SPEND]. A level with no row throws
	/// KeyNotFoundException through the dictionary indexer; TryGetValue returns false instead. Rows
	/// need 2 fields.
	/// </summary>
	public const string EQUIPSPEND_TABLE_NAME = "EquipSpend";
	public const int EQUIPSPEND_EQUIP_LV = 0;			//LV
	public const int EQUIPSPEND_EQUIP_SPEND = 1;			//花费
	/// <summary>
	/// Keyed by slot, so one row per slot value. Rows need 2 fields.
	/// </summary>
	public const string EQUIPSPEND2_TABLE_NAME = "EquipSpend2";
	public const int EQUIPSPEND2_EQUIP_SLOT = 0;			//装备位置
	public const int EQUIPSPEND2_SLOT_RATIO = 1;			//槽位系数
	/// <summary>
	/// Keyed by ERROR_ID. The code at ERROR_ERRORCODE is only field 1, so mapping a code to its row
	/// takes a scan. Rows need 4 fields.
	/// </summary>
	public const string ERROR_TABLE_NAME = "Error";
	public const int ERROR_ID = 0;			//Id
	public const int ERROR_ERRORCODE = 1;			//错误码
	public const int ERROR_ERRORINFO = 2;			//提示信息
	public const int ERROR_ERRORDEAL = 3;			//错误处理
	/// <summary>
	/// Keyed by EVENT_EVENTID. Rows need 4 fields to reach EVENT_REWARDTYPE.
	/// </summary>
	public const string EVENT_TABLE_NAME = "Event";
	public const int EVENT_EVENTID = 0;			//事件ID
	public const int EVENT_EVENTTYPE = 1;			//类型
	public const int EVENT_ARGU = 2;			//参数
	public const int EVENT_REWARDTYPE = 3;			//是否推送界面
	/// <summary>
	/// Keyed by EXCELLENCECHEST_ID. Rows need 5 fields to reach EXCELLENCECHEST_ITEMNUM.
	/// </summary>
	public const string EXCELLENCECHEST_TABLE_NAME = "ExcellenceChest";
	public const int EXCELLENCECHEST_ID = 0;			//id
	public const int EXCELLENCECHEST_NEEDTYPE = 1;			//条件类型
	public const int EXCELLENCECHEST_CATEGORY = 2;			//物品类别
	public const int EXCELLENCECHEST_ITEMID = 3;			//物品id
	public const int EXCELLENCECHEST_ITEMNUM = 4;			//条件数量
	/// <summary>
	/// Keyed by FATESKILL_ID. Rows need 7 fields to reach FATESKILL_ICON.
	/// </summary>
	public const string FATESKILL_TABLE_NAME = "FateSkill";
	public const int FATESKILL_ID = 0;			//物品ID
	public const int FATESKILL_NAME = 1;			//技能名
	public const int FATESKILL_TYPE = 2;			//类型(buff/主动技能/被动技能)
	public const int FATESKILL_ITEMID = 3;			//激活所需英雄
	public const int FATESKILL_EFFECTS = 4;			//Buff效果类型
	public const int FATESKILL_ICONCOVER = 5;			//技能框图标
	public const int FATESKILL_ICON = 6;			//技能图标
	/// <summary>
	/// Keyed by FIGHTING_ID. Rows need 4 fields to reach FIGHTING_NUMBER.
	/// </summary>
	public const string FIGHTING_TABLE_NAME = "Fighting";
	public const int FIGHTING_ID = 0;			//ID
	public const int FIGHTING_CLASS = 1;			//战力名称
	public const int FIGHTING_NAME = 2;			//相应战力系统
	public const int FIGHTING_NUMBER = 3;			//系数
	/// <summary>
	/// After the id come three (category, item id, count) triples, so entry n in 1..3 uses indexes
	/// 3n-2, 3n-1 and 3n. Entry 2, for example, is fields 4, 5 and 6. Rows need 10 fields.
	/// </summary>
	public const string FIVESTAREVALUATE_TABLE_NAME = "FiveStarEvaluate";
	public const int FIVESTAREVALUATE_ID = 0;
	public const int FIVESTAREVALUATE_CATEGORY1 = 1;			//物品类型1
	public const int FIVESTAREVALUATE_ITEMID1 = 2;			//物品ID1
	public const int FIVESTAREVALUATE_ITEMNUM1 = 3;			//物品数量1
	public const int FIVESTAREVALUATE_CATEGORY2 = 4;			//物品类型2
	public const int FIVESTAREVALUATE_ITEMID2 = 5;			//物品ID2
	public const int FIVESTAREVALUATE_ITEMNUM2 = 6;			//物品数量2
	public const int FIVESTAREVALUATE_CATEGORY3 = 7;			//物品类型3
	public const int FIVESTAREVALUATE_ITEMID3 = 8;			//物品ID3
	public const int FIVESTAREVALUATE_ITEMNUM3 = 9;			//物品数量3
	/// <summary>
	/// Keyed by FORMULA_ID. Rows need 4 fields to reach FORMULA_TARGETID.
	/// </summary>
	public const string FORMULA_TABLE_NAME = "Formula";
	public const int FORMULA_ID = 0;			//配方ID
	public const int FORMULA_NEEDITEM = 1;			//所需材料ID
	public const int FORMULA_TARGETTYPE = 2;			//目标物品种类
	public const int FORMULA_TARGETID = 3;			//目标物品ID
	/// <summary>
	/// Keyed by FORMULAPIECES_ID. Rows need 7 fields to reach FORMULAPIECES_DESCRIPTION.
	/// </summary>
	public const string FORMULAPIECES_TABLE_NAME = "FormulaPieces";
	public const int FORMULAPIECES_ID = 0;			//碎片ID
	public const int FORMULAPIECES_NM = 1;			//Name
	public const int FORMULAPIECES_COLOR = 2;			//Name颜色
	public const int FORMULAPIECES_ICON = 3;			//图标
	public const int FORMULAPIECES_ICONCOVER = 4;			//图标框
	public const int FORMULAPIECES_TYPE = 5;			//类型
	public const int FORMULAPIECES_DESCRIPTION = 6;			//描述
	/// <summary>
	/// Keyed by FRIENDBOSS_ID. Rows need 13 fields to reach FRIENDBOSS_HEROICON at index 12.
	/// </summary>
	public const string FRIENDBOSS_TABLE_NAME = "FriendBoss";
	public const int FRIENDBOSS_ID = 0;			//BOSSID
	public const int FRIENDBOSS_NAME = 1;			//BOSS名字
	public const int FRIENDBOSS_ANGRYNAME = 2;			//愤怒BOSS名字
	public const int FRIENDBOSS_NPCID = 3;			//BOSS模型ID
	public const int FRIENDBOSS_EXPIRE = 4;			//BOSS存在时间（单位小时）
	public const int FRIENDBOSS_ODDS = 5;			//出现几率（XX%出现）
	public const int FRIENDBOSS_USERLEVEL = 6;			//玩家等级
	public const int FRIENDBOSS_HP = 7;			//BOSS生命基数
	public const int FRIENDBOSS_UPDATEODD = 8;			//几率
	public const int FRIENDBOSS_UPDATENPCID = 9;			//升级后模型ID
	public const int FRIENDBOSS_UPDATEHP = 10;			//BOSS生命基数
	public const int FRIENDBOSS_PRIZE = 11;			//奖励系数
	public const int FRIENDBOSS_HEROICON = 12;			//头像
	/// <summary>
	/// Keyed by FRIENDBOSSREWARDS_ID, not by the boss in field 3, so one boss can have several
	/// reward rows. Rows need 7 fields.
	/// </summary>
	public const string FRIENDBOSSREWARDS_TABLE_NAME = "FriendBossRewards";
	public const int FRIENDBOSSREWARDS_ID = 0;			//ID
	public const int FRIENDBOSSREWARDS_TIME = 1;			//时间
	public const int FRIENDBOSSREWARDS_RATIO = 2;			//积分比
	public const int FRIENDBOSSREWARDS_BOSSID = 3;			//BOSS
	public const int FRIENDBOSSREWARDS_PRIZE = 4;			//奖励
	public const int FRIENDBOSSREWARDS_PRIZEITEM = 5;			//奖励物品ID
	public const int FRIENDBOSSREWARDS_CHANGEPRIZEITEM = 6;			//奖励物品可替换项
	/// <summary>
	/// Keyed by GIFT_ID. Rows need 5 fields to reach GIFT_ITEMNUM.
	/// </summary>
	public const string GIFT_TABLE_NAME = "Gift";
	public const int GIFT_ID = 0;			//ID
	public const int GIFT_NAME = 1;			//名称
	public const int GIFT_CATEGORY = 2;			//物品种类
	public const int GIFT_ITEMID = 3;			//物品ID
	public const int GIFT_ITEMNUM = 4;			//数量
	/// <summary>
	/// Keyed by GRADEOPEN_OPENSYSID. Finding a system by GRADEOPEN_ENGLISHNAME in field 1 takes a
	/// scan. Rows need 11 fields to reach GRADEOPEN_TIPS.
	/// </summary>
	public const string GRADEOPEN_TABLE_NAME = "GradeOpen";
	public const int GRADEOPEN_OPENSYSID = 0;			//系统ID
	public const int GRADEOPEN_ENGLISHNAME = 1;			//英文系统名称
	public const int GRADEOPEN_SYSTEMNAME = 2;			//系统名称
	public const int GRADEOPEN_LEVELLIMIT = 3;			//等级限制
	public const int GRADEOPEN_VIPLEVELLIMIT = 4;			//vip等级限制
	public const int GRADEOPEN_INSTANCE = 5;			//系统内容及数值
	public const int GRADEOPEN_GUIDETYPE = 6;			//引导类型
	public const int GRADEOPEN_GUIDEID = 7;			//引导ID
	public const int GRADEOPEN_WILLOPENID = 8;			//即将开启
	public const int GRADEOPEN_NEEDPOPUP = 9;			//是否需要提示
	public const int GRADEOPEN_TIPS = 10;			//开启提示
	/// <summary>
	/// Keyed by HELPER_ID. Rows need 4 fields to reach HELPER_CONTENT.
	/// </summary>
	public const string HELPER_TABLE_NAME = "Helper";
	public const int HELPER_ID = 0;			//Id
	public const int HELPER_NAME = 1;			//名称
	public const int HELPER_TITLE = 2;			//标题
	public const int HELPER_CONTENT = 3;			//内容
	/// <summary>
	/// Keyed by HERO_HEROID. Rows need 33 fields to reach HERO_DEFENCETYPE at index 32, so a row
	/// cut short by a missing comma fails only when one of its later columns is read.
	/// </summary>
	public const string HERO_TABLE_NAME = "Hero";
	public const int HERO_HEROID = 0;			//英雄序列
	public const int HERO_MODELENLARGEPERCENT = 1;			//模型缩放比
	public const int HERO_NAME = 2;			//英雄名称
	public const int HERO_HEROICON = 3;			//图标
	public const int HERO_HEROEXPLAIN = 4;			//英雄说明
	public const int HERO_PROFESSION = 5;			//职业
	public const int HERO_HEROCOLOUR = 6;			//英雄阵位
	public const int HERO_STARLEVELUP = 7;			//英雄星级
	public const int HERO_ATTACKTYPE = 8;			//攻击类型
	public const int HERO_BORNEXP = 9;			//初始产出经验
	public const int HERO_COMMONSKILL = 10;			//普通技能ID
	public const int HERO_ACTIVESKILL = 11;			//主动技能ID
	public const int HERO_FITSKILL = 12;			//被动技能ID
	public const int HERO_GROWUPATT = 13;			//攻击
	public const int HERO_GROWUPATTDEF = 14;			//防御
	public const int HERO_GROWUPHP = 15;			//HP
	public const int HERO_GROWBRO = 16;			//破甲
	public const int HERO_BORNATT = 17;			//初始攻击
	public const int HERO_BORNATTDEF = 18;			//初始防御
	public const int HERO_BORNHP = 19;			//初始HP
	public const int HERO_BROKEN = 20;			//初始破甲
	public const int HERO_BORNSPEED = 21;			//初始速度
	public const int HERO_HIT = 22;			//初始命中
	public const int HERO_DODGE = 23;			//初始闪避
	public const int HERO_CRIT = 24;			//初始暴击
	public const int HERO_CRITDEF = 25;			//初始抗暴
	public const int HERO_WITHSTAND = 26;			//初始格挡
	public const int HERO_ACCURATE = 27;			//初始穿透
	public const int HERO_PRICE = 28;			//出售价格
	public const int HERO_HEROMOVEMENTID = 29;			//英雄动作面板
	public const int HERO_TALK = 30;			//说话
	public const int HERO_FATESKILL = 31;			//缘分技能
	public const int HERO_DEFENCETYPE = 32;			//防御类型
	/// <summary>
	/// Keyed by the color value, with no separate id column. A duplicate color keeps only the first
	/// row. Rows need 5 fields to reach HEROCOLOR_NEEDGOLD.
	/// </summary>
	public const string HEROCOLOR_TABLE_NAME = "HeroColor";
	public const int HEROCOLOR_COLOR = 0;
	public const int HEROCOLOR_GROWRATE = 1;
	public const int HEROCOLOR_STARTRATE = 2;
	public const int HEROCOLOR_NEEDLEVEL = 3;
	public const int HEROCOLOR_NEEDGOLD = 4;
	/// <summary>
	/// Keyed by HERODROP_ID. The drop id in field 1 is not a key, so all heroes of one drop are
	/// found by scanning. Rows need 5 fields.
	/// </summary>
	public const string HERODROP_TABLE_NAME = "HeroDrop";
	public const int HERODROP_ID = 0;			//ID
	public const int HERODROP_DROPID = 1;			//掉落ID
	public const int HERODROP_HEROID = 2;			//英雄ID
	public const int HERODROP_WEIGHT = 3;			//权重
	public const int HERODROP_DESC = 4;			//权重解释（测试用）
	/// <summary>
	/// Keyed by the scroll item id at index 0. Rows need 5 fields to reach HEROFORMULA_TARGETHERO.
	/// </summary>
	public const string HEROFORMULA_TABLE_NAME = "HeroFormula";
	public const int HEROFORMULA_REELITEMID = 0;			//卷轴ID
	public const int HEROFORMULA_TYPE = 1;			//种类
	public const int HEROFORMULA_NEEDHEROTYPE = 2;			//为1时拥有此卷轴所需英雄的图鉴即可合成,2所有英雄
	public const int HEROFORMULA_NEEDHERO = 3;			//材料所需英雄
	public const int HEROFORMULA_TARGETHERO = 4;			//目标
	/// <summary>
	/// Keyed by level, looked up as text such as "20". Rows need 3 fields to reach
	/// HEROLEVEL_COSTRATE.
	/// </summary>
	public const string HEROLEVEL_TABLE_NAME = "HeroLevel";
	public const int HEROLEVEL_LEVEL = 0;			//等级
	public const int HEROLEVEL_EXP = 1;			//经验
	public const int HEROLEVEL_COSTRATE = 2;			//资质消耗比例
	/// <summary>
	/// Keyed by HEROLOTTERY_ID. Rows need 20 fields to reach HEROLOTTERY_DESCRIPTION at index 19.
	/// </summary>
	public const string HEROLOTTERY_TABLE_NAME = "HeroLottery";
	public const int HEROLOTTERY_ID = 0;			//英雄ID
	public const int HEROLOTTERY_NAME = 1;			//名称
	public const int HEROLOTTERY_HERONAME = 2;			//英雄名字
	public const int HEROLOTTERY_ICON = 3;			//图标
	public const int HEROLOTTERY_QUALITY = 4;			//品质
	public const int HEROLOTTERY_NEEDITEMS = 5;			//所需材料
	public const int HEROLOTTERY_BASEDROPID = 6;			//基础掉落
	public const int HEROLOTTERY_FIRSTDROPID = 7;			//首抽
	public const int HEROLOTTERY_EASYDROPNUM = 8;			//单次普通抽卡次数
	public const int HEROLOTTERY_EASYDROPID = 9;			//普通抽
	public const int HEROLOTTERY_TIMESLIMIT = 10;			//每天每个英雄抽取上限
	public const int HEROLOTTERY_CD = 11;			//冷却时间
	public const int HEROLOTTERY_FREEDROPID = 12;			//免费
	public const int HEROLOTTERY_AWARDHERO = 13;			//武魂雷达出现
	public const int HEROLOTTERY_SERIESEASYDROPID = 14;			//连续完抽
	public const int HEROLOTTERY_MYBUSINESSPURPLE = 15;			//紫将商人库
	public const int HEROLOTTERY_RATIONUM = 16;			//优先概率次数
	public const int HEROLOTTERY_PROBABILITY = 17;			//优先级
	public const int HEROLOTTERY_MYBUSINESSGROUP = 18;			//商人组
	public const int HEROLOTTERY_DESCRIPTION = 19;			//描述注释
	/// <summary>
	/// The name string is "Heromovement" with a lower-case m. Switch matching is exact and
	/// case-sensitive, so getTab("HeroMovement") returns null. Rows need 25 fields to reach
	/// HEROMOVEMENT_SEX.
	/// </summary>
	public const string HEROMOVEMENT_TABLE_NAME = "Heromovement";
	public const int HEROMOVEMENT_HEROMOVEMENTID = 0;			//英雄ID
	public const int HEROMOVEMENT_BEIZHU = 1;			//备注
	public const int HEROMOVEMENT_RESNAME = 2;			//动画资源名称
	public const int HEROMOVEMENT_ATTTACK = 3;			//攻击（名称与策划约定）
	public const int HEROMOVEMENT_DIE = 4;			//死亡
	public const int HEROMOVEMENT_DIZZY = 5;			//眩晕
	public const int HEROMOVEMENT_HIT = 6;			//受击
	public const int HEROMOVEMENT_IDLE = 7;			//待机
	public const int HEROMOVEMENT_PARRY = 8;			//格挡
	public const int HEROMOVEMENT_RUN = 9;			//位移
	public const int HEROMOVEMENT_SING = 10;			//吟唱
	public const int HEROMOVEMENT_SKILL = 11;			//施法
	public const int HEROMOVEMENT_UNLOCK = 12;			//创建
	public const int HEROMOVEMENT_RETURNDAMAGE = 13;			//反弹伤害
	public const int HEROMOVEMENT_WIN = 14;			//胜利
	public const int HEROMOVEMENT_SPECIAL1 = 15;			//特技1
	public const int HEROMOVEMENT_SPECIAL2 = 16;			//特技2
	public const int HEROMOVEMENT_SPECIAL3 = 17;			//特技3
	public const int HEROMOVEMENT_MODELRADIUS = 18;			//模型半径
	public const int HEROMOVEMENT_ACTORDIESOUND = 19;			//出现时的声音
	public const int HEROMOVEMENT_ACTORSKILLSOUND = 20;			//角色技能的声音
	public const int HEROMOVEMENT_ACTORHITSOUND = 21;			//造成伤害的声音
	public const int HEROMOVEMENT_SKILLSOUND = 22;			//技能音效
	public const int HEROMOVEMENT_DUNGEONSOUND = 23;			//拼点音效
	public const int HEROMOVEMENT_SEX = 24;			//性别
	/// <summary>
	/// Keyed by INVITATIONCONTENT_ID. Rows need 2 fields.
	/// </summary>
	public const string INVITATIONCONTENT_TABLE_NAME = "InvitationContent";
	public const int INVITATIONCONTENT_ID = 0;			//ID
	public const int INVITATIONCONTENT_INVITATIONCONTENT = 1;			//默认邀请内容
	/// <summary>
	/// Keyed by LOADING_ID. Rows need 3 fields to reach LOADING_RULE.
	/// </summary>
	public const string LOADING_TABLE_NAME = "Loading";
	public const int LOADING_ID = 0;			//ID
	public const int LOADING_LOADINGINFORMATION = 1;			//LOADING显示信息
	public const int LOADING_RULE = 2;			//规则
	/// <summary>
	/// The name keeps its upper-case "MP" exactly as written. Keyed by MPCOMPONENTFORMULA_ID, and
	/// rows need 5 fields.
	/// </summary>
	public const string MPCOMPONENTFORMULA_TABLE_NAME = "MPComponentFormula";
	public const int MPCOMPONENTFORMULA_ID = 0;			//组件Id
	public const int MPCOMPONENTFORMULA_NAME = 1;			//组件名称
	public const int MPCOMPONENTFORMULA_NEEDITEMS = 2;			//所需材料Id
	public const int MPCOMPONENTFORMULA_TARGETITEMID = 3;			//目标物品Id
	public const int MPCOMPONENTFORMULA_NEEDGOLD = 4;			//消耗银币
	/// <summary>
	/// Keyed by MPROBOT_ID, not by level or difficulty, so picking a row by level means scanning.
	/// Rows need 6 fields.
	/// </summary>
	public const string MPROBOT_TABLE_NAME = "MProbot";
	public const int MPROBOT_ID = 0;			//编号
	public const int MPROBOT_LEVEL = 1;			//角色等级
	public const int MPROBOT_DIFFICULTY = 2;			//难度
	public const int MPROBOT_MPID = 3;			//机械小队
	public const int MPROBOT_MPLEVEL = 4;			//机械小队等级
	public const int MPROBOT_MPSTAR = 5;			//机械小队星数
	/// <summary>
	/// Keyed by MACHINEINTENSE_ID. Rows need 4 fields.
	/// </summary>
	public const string MACHINEINTENSE_TABLE_NAME = "MachineIntense";
	public const int MACHINEINTENSE_ID = 0;			//强化ID
	public const int MACHINEINTENSE_EXP = 1;			//经验
	public const int MACHINEINTENSE_PROBABILITY = 2;			//概率
	public const int MACHINEINTENSE_DESCRIPTION = 3;			//描述
	/// <summary>
	/// Each row covers a level span from field 1 to field 2. Finding the row for a given level
	/// means scanning and comparing both bounds after parsing them. Rows need 7 fields.
	/// </summary>
	public const string MACHINEINTENSENAME_TABLE_NAME = "MachineIntenseName";
	public const int MACHINEINTENSENAME_ID = 0;			//Id
	public const int MACHINEINTENSENAME_STARTLEVEL = 1;			//起始等级
	public const int MACHINEINTENSENAME_ENDLEVEL = 2;			//终止等级
	public const int MACHINEINTENSENAME_NAME = 3;			//名称
	public const int MACHINEINTENSENAME_TRANSFORMMAXCOUNT = 4;			//最多变形数
	public const int MACHINEINTENSENAME_TRANSFORMDESCRIPTION = 5;			//可变形状
	public const int MACHINEINTENSENAME_SKILLDESCRIPTION = 6;			//技能描述
	/// <summary>
	/// Keyed by MACHINEPET_PET_ID. Rows need 21 fields to reach MACHINEPET_PROPERTYGOLD at index
	/// 20.
	/// </summary>
	public const string MACHINEPET_TABLE_NAME = "MachinePet";
	public const int MACHINEPET_PET_ID = 0;			//机械兽ID
	public const int MACHINEPET_PET_NAME = 1;			//机械兽名称
	public const int MACHINEPET_PET_QUALITY = 2;			//机械兽品质
	public const int MACHINEPET_PET_ICON = 3;			//机械兽头像引用名称
	public const int MACHINEPET_BASICEFFECTVALUE = 4;			//机械基础属性（百分比）
	public const int MACHINEPET_TEAMEFFECTVALUE = 5;			//机械队加成属性（百分比）
	public const int MACHINEPET_PET_SKILLID1 = 6;			//技能1
	public const int MACHINEPET_PET_SKILLID2 = 7;			//技能2
	public const int MACHINEPET_PET_SKILLID3 = 8;			//技能3
	public const int MACHINEPET_PET_DESCRIPTION = 9;			//描述
	public const int MACHINEPET_PET_FORM0 = 10;			//初始形态
	public const int MACHINEPET_PET_FORM1 = 11;			//形态1
	public const int MACHINEPET_PET_FORM2 = 12;			//形态2
	public const int MACHINEPET_INTENSEITEMID = 13;			//喂食物品ID
	public const int MACHINEPET_SELLPRICE = 14;			//出售价格
	public const int MACHINEPET_FRISTCAMERABEGINLOOKPOS = 15;			//机械兽相机首选起始朝向
	public const int MACHINEPET_FRISTCAMERAENDLOOKPOS = 16;			//机械兽相机首选终止朝向
	public const int MACHINEPET_SECONDCAMERABEGINLOOKPOS = 17;			//机械兽相机次选起始朝向
	public const int MACHINEPET_SECONDCAMERAENDLOOKPOS = 18;			//机械兽相机次选终止朝向
	public const int MACHINEPET_PROPERTYLEVEL = 19;			//属性等级
	public const int MACHINEPET_PROPERTYGOLD = 20;			//属性金币
	/// <summary>
	/// Keyed by MACHINEPETLEVEL_ID, so the combination of level type, color and level is not a key.
	/// Finding the row for one such combination means scanning fields 1 to 3. Rows need 8 fields.
	/// </summary>
	public const string MACHINEPETLEVEL_TABLE_NAME = "MachinePetLevel";
	public const int MACHINEPETLEVEL_ID = 0;			//ID
	public const int MACHINEPETLEVEL_LEVELTYPE = 1;			//等级类型（1主动机械兽等级，2被动机械兽等级）
	public const int MACHINEPETLEVEL_COLOR = 2;			//颜色（0 white  1 green 2 blue 3 purple 4 orange ）
	public const int MACHINEPETLEVEL_LEVEL = 3;			//达到等级
	public const int MACHINEPETLEVEL_ATTACK = 4;			//攻击加成
	public const int MACHINEPETLEVEL_HP = 5;			//生命值加成
	public const int MACHINEPETLEVEL_EXPREQUIRED = 6;			//升级所需总经验
	public const int MACHINEPETLEVEL_GOLDREQUIRED = 7;			//升级所需金钱（万）
	/// <summary>
	/// Keyed by MACHINEPETREFORM_REFORM_ID. Rows need 7 fields to reach
	/// MACHINEPETREFORM_TARGETPETID.
	/// </summary>
	public const string MACHINEPETREFORM_TABLE_NAME = "MachinePetReform";
	public const int MACHINEPETREFORM_REFORM_ID = 0;			//ID
	public const int MACHINEPETREFORM_REFORM_NAME = 1;			//名称
	public const int MACHINEPETREFORM_QUALITYREQUIRED = 2;			//所需进化颜色
	public const int MACHINEPETREFORM_INTENSIFYLEVELREQUIRED = 3;			//所需强化等级
	public const int MACHINEPETREFORM_ITEMREQUAIRD = 4;			//所需材料
	public const int MACHINEPETREFORM_NEEDGOLD = 5;			//所需金币（万）
	public const int MACHINEPETREFORM_TARGETPETID = 6;			//目标
	/// <summary>
	/// Keyed by MAXCONSTCTRL_ID. A lookup by the English name in field 1 needs a scan over the
	/// values. Rows need 4 fields.
	/// </summary>
	public const string MAXCONSTCTRL_TABLE_NAME = "MaxConstCtrl";
	public const int MAXCONSTCTRL_ID = 0;			//id
	public const int MAXCONSTCTRL_ENNAME = 1;			//英文名
	public const int MAXCONSTCTRL_MAXCONST = 2;			//数值
	public const int MAXCONSTCTRL_CONSTNAME = 3;			//中文名
	/// <summary>
	/// Keyed by MISSION_ID. Rows need 19 fields to reach MISSION_PRIZENUM at index 18.
	/// </summary>
	public const string MISSION_TABLE_NAME = "Mission";
	public const int MISSION_ID = 0;			//主线任务ID
	public const int MISSION_BEIZHU = 1;			//备注
	public const int MISSION_NAME = 2;			//名称
	public const int MISSION_DESCRIPTION = 3;			//介绍
	public const int MISSION_SEQUENCE = 4;			//主线任务序列
	public const int MISSION_OPTCODE = 5;			//操作类型
	public const int MISSION_COUNTTYPE = 6;			//任务计数
	public const int MISSION_COUNT = 7;			//操作计数
	public const int MISSION_TUBIAO = 8;			//图标
	public const int MISSION_TYPE = 9;			//类型
	public const int MISSION_ACHIEVEMENTTYPE = 10;			//成就类型
	public const int MISSION_LEVELLIMIT = 11;			//玩家等级限制
	public const int MISSION_VIPLEVELLIMIT = 12;			//玩家VIP等级限制
	public const int MISSION_PRETASKID = 13;			//前置任务ID
	public const int MISSION_AFTTASKID = 14;			//后置任务ID
	public const int MISSION_BATTLEID = 15;			//战斗ID
	public const int MISSION_PRIZETYPE = 16;			//悬赏奖励类型
	public const int MISSION_PRIZEITEMID = 17;			//悬赏奖励类物品ID
	public const int MISSION_PRIZENUM = 18;			//悬赏奖励类数量
	/// <summary>
	/// Mission2 has the same column names as Mission at other positions, for example OPTCODE is 5
	/// in Mission but 3 here. Using a MISSION_ constant on a Mission2 row reads the wrong field
	/// without any error. Rows need 19 fields.
	/// </summary>
	public const string MISSION2_TABLE_NAME = "Mission2";
	public const int MISSION2_ID = 0;			//任务ID
	public const int MISSION2_NAME = 1;			//任务名称
	public const int MISSION2_DESCRIPTION = 2;			//任务描述
	public const int MISSION2_OPTCODE = 3;			//操作类型
	public const int MISSION2_TYPE = 4;			//任务类型
	public const int MISSION2_PRETASKID = 5;			//前置任务ID
	public const int MISSION2_AFTTASKID = 6;			//后置任务ID
	public const int MISSION2_LEVELLIMIT = 7;			//玩家等级限制
	public const int MISSION2_VIPLEVELLIMIT = 8;			//玩家VIP等级限制
	public const int MISSION2_BATTLEID = 9;			//战斗ID
	public const int MISSION2_COUNTTYPE = 10;			//任务计数
	public const int MISSION2_COUNT = 11;			//操作计数
	public const int MISSION2_PRIZETYPE = 12;			//悬赏奖励类型
	public const int MISSION2_PRIZEITEMID = 13;			//悬赏奖励类物品ID
	public const int MISSION2_PRIZENUM = 14;			//悬赏奖励类数量
	public const int MISSION2_STARTTIME = 15;			//配置开始时效
	public const int MISSION2_ENDTIME = 16;			//配置结束时效
	public const int MISSION2_PSTARTTIME = 17;			//任务个人开始时效
	public const int MISSION2_PENDTIME = 18;			//任务个人结束时效
	/// <summary>
	/// Keyed by MONSTER_MOUNSTER_ID. Rows need 37 fields to reach MONSTER_COLOUR at index 36, the
	/// widest row in this class.
	/// </summary>
	public const string MONSTER_TABLE_NAME = "Monster";
	public const int MONSTER_MOUNSTER_ID = 0;			//怪物ID
	public const int MONSTER_MOUNSTER_NAME = 1;			//怪物名字
	public const int MONSTER_MOUNSTER_TYPE = 2;			//Npc类型
	public const int MONSTER_STRENGTHTYPE = 3;			//怪物阵位
	public const int MONSTER_DEFENCETYPE = 4;			//防御类型
	public const int MONSTER_MOUNSTER_LEVEL = 5;			//怪物等级
	public const int MONSTER_MOUNSTER_JOB = 6;			//职业行为
	public const int MONSTER_ATTACKRANGE = 7;			//攻击半径
	public const int MONSTER_DIFFICULTY = 8;			//怪物难度
	public const int MONSTER_IHP = 9;			//初始HP
	public const int MONSTER_IATT = 10;			//初始攻击
	public const int MONSTER_IATTDEF = 11;			//初始防御
	public const int MONSTER_IBROKEN = 12;			//初始破甲
	public const int MONSTER_ISPEED = 13;			//初始速度
	public const int MONSTER_IHIT = 14;			//初始命中
	public const int MONSTER_IDODGE = 15;			//初始闪避
	public const int MONSTER_ICRIT = 16;			//初始暴击
	public const int MONSTER_ICRITDEF = 17;			//初始抗暴
	public const int MONSTER_IWITHSTAND = 18;			//初始格挡
	public const int MONSTER_IACCURATE = 19;			//初始穿透
	public const int MONSTER_IDAMENLARGE = 20;			//伤害加成
	public const int MONSTER_IDAMREDUCE = 21;			//伤害减免
	public const int MONSTER_IPHYDAMENLARGE = 22;			//物理伤害加成
	public const int MONSTER_IPHYDAMREDUCE = 23;			//物理伤害减免
	public const int MONSTER_IMAGDAMENLARGE = 24;			//法术伤害加成
	public const int MONSTER_IMAGDAMREDUCE = 25;			//法术伤害减免
	public const int MONSTER_COMMONSKILL = 26;			//普通技能ID
	public const int MONSTER_ACTIVESKILL = 27;			//主动技能ID
	public const int MONSTER_FITSKILL = 28;			//被动技能ID
	public const int MONSTER_MODELENLARGEPERCENT = 29;			//模型缩放比
	public const int MONSTER_AITYPE = 30;			//AI类型
	public const int MONSTER_DROPID = 31;			//掉落组ID
	public const int MONSTER_HEROMOVEMENTID = 32;			//动作面板
	public const int MONSTER_PRESSPARAM = 33;			//压制参数
	public const int MONSTER_TALK = 34;			//说话
	public const int MONSTER_ICON = 35;			//图标
	public const int MONSTER_COLOUR = 36;			//英雄阵位
	/// <summary>
	/// Keyed by MOONCARD_ID. Rows need 5 fields.
	/// </summary>
	public const string MOONCARD_TABLE_NAME = "MoonCard";
	public const int MOONCARD_ID = 0;			//摸底奖励ID
	public const int MOONCARD_NAME = 1;			//名称
	public const int MOONCARD_ARG = 2;			//参数
	public const int MOONCARD_ICON = 3;			//图标
	public const int MOONCARD_DESCRIPTION = 4;			//描述
	/// <summary>
	/// Keyed by MOONCARDSERVER_ID. Rows need 6 fields to reach MOONCARDSERVER_MAX.
	/// </summary>
	public const string MOONCARDSERVER_TABLE_NAME = "MoonCardServer";
	public const int MOONCARDSERVER_ID = 0;			//ID
	public const int MOONCARDSERVER_BUY = 1;			//VIP摸底已购买次数
	public const int MOONCARDSERVER_USE = 2;			//VIP摸底已使用次数
	public const int MOONCARDSERVER_DBUY = 3;			//月卡摸底已购买次数
	public const int MOONCARDSERVER_DUSE = 4;			//月卡摸底已使用次数
	public const int MOONCARDSERVER_MAX = 5;			//各项摸底总次数
	/// <summary>
	/// The name string is "MpProperty", which differs in case from the MPPROPERTY constant prefix.
	/// The table is keyed by level, and rows need 11 fields to reach MPPROPERTY_ACCURATE.
	/// </summary>
	public const string MPPROPERTY_TABLE_NAME = "MpProperty";
	public const int MPPROPERTY_LEVEL = 0;			//等级
	public const int MPPROPERTY_HP = 1;			//初始HP
	public const int MPPROPERTY_ATT = 2;			//初始攻击
	public const int MPPROPERTY_DEF = 3;			//初始防御
	public const int MPPROPERTY_BROKEN = 4;			//初始破甲
	public const int MPPROPERTY_HIT = 5;			//初始命中
	public const int MPPROPERTY_DODGE = 6;			//初始闪避
	public const int MPPROPERTY_CRIT = 7;			//初始暴击
	public const int MPPROPERTY_CRITDEF = 8;			//初始抗暴
	public const int MPPROPERTY_WITHSTAND = 9;			//初始格挡
	public const int MPPROPERTY_ACCURATE = 10;			//初始穿透
	/// <summary>
	/// Keyed by MUSIC_ID. Rows need 4 fields.
	/// </summary>
	public const string MUSIC_TABLE_NAME = "Music";
	public const int MUSIC_ID = 0;			//音乐ID
	public const int MUSIC_NAME = 1;			//音乐名称
	public const int MUSIC_FILENAME = 2;			//文件名
	public const int MUSIC_BEIZHU1 = 3;			//备注1
	/// <summary>
	/// Keyed by MYBUSINESS_ID. MYBUSINESS_GROUPID in field 1 is not a key, so a group's goods are
	/// collected by scanning. Rows need 5 fields.
	/// </summary>
	public const string MYBUSINESS_TABLE_NAME = "MyBusiness";
	public const int MYBUSINESS_ID = 0;			//ID
	public const int MYBUSINESS_GROUPID = 1;			//组ID
	public const int MYBUSINESS_GOODSID = 2;			//物品编号
	public const int MYBUSINESS_WEIGHT = 3;			//抽取权重
	public const int MYBUSINESS_GOODSMAXNUM = 4;			//数量
	/// <summary>
	/// Keyed by MYBUSINESSMAN_ID. Rows need 8 fields to reach MYBUSINESSMAN_NEEDITEMNUM.
	/// </summary>
	public const string MYBUSINESSMAN_TABLE_NAME = "MyBusinessman";
	public const int MYBUSINESSMAN_ID = 0;			//ID
	public const int MYBUSINESSMAN_NAME = 1;			//商人名称
	public const int MYBUSINESSMAN_USERLEVEL = 2;			//开启等级
	public const int MYBUSINESSMAN_WEIGHT = 3;			//优先级(越大越容易出)
	public const int MYBUSINESSMAN_REWARD = 4;			//诚信点数
	public const int MYBUSINESSMAN_CD = 5;			//生成CD时间
	public const int MYBUSINESSMAN_NEEDITEMID = 6;			//刷新需要物品
	public const int MYBUSINESSMAN_NEEDITEMNUM = 7;			//数量
	/// <summary>
	/// Keyed by NAME_ID. Rows need 3 fields.
	/// </summary>
	public const string NAME_TABLE_NAME = "Name";
	public const int NAME_ID = 0;			//ID
	public const int NAME_FAMILYNAME = 1;			//姓氏
	public const int NAME_GIVENNAME = 2;			//名字
	/// <summary>
	/// Keyed by PAWNCOLORRATIO_ID, so several rows can share one color in field 1. Rows need 4
	/// fields.
	/// </summary>
	public const string PAWNCOLORRATIO_TABLE_NAME = "PawnColorRatio";
	public const int PAWNCOLORRATIO_ID = 0;			//id
	public const int PAWNCOLORRATIO_COLOR = 1;			//当前对局颜色
	public const int PAWNCOLORRATIO_WEIGHT = 2;			//权重百分比
	public const int PAWNCOLORRATIO_TCOLOR = 3;			//对战颜色
	/// <summary>
	/// Keyed by PHYSICALPOWERCOST_ID_C. Rows need 5 fields to reach PHYSICALPOWERCOST_GOODSID.
	/// </summary>
	public const string PHYSICALPOWERCOST_TABLE_NAME = "PhysicalPowerCost";
	public const int PHYSICALPOWERCOST_ID_C = 0;			//编号
	public const int PHYSICALPOWERCOST_LIMITTIME = 1;			//累计次数
	public const int PHYSICALPOWERCOST_CATEGORY = 2;			//购买价格类型
	public const int PHYSICALPOWERCOST_PRICE = 3;			//价值
	public const int PHYSICALPOWERCOST_GOODSID = 4;			//增加体力量
	/// <summary>
	/// Keyed by PIECENAME_ID. Rows need 2 fields.
	/// </summary>
	public const string PIECENAME_TABLE_NAME = "PieceName";
	public const int PIECENAME_ID = 0;			//ID
	public const int PIECENAME_NAME = 1;			//碎片名字
	/// <summary>
	/// Keyed by PROMOTESYSTEM_ID. Rows need 4 fields.
	/// </summary>
	public const string PROMOTESYSTEM_TABLE_NAME = "PromoteSystem";
	public const int PROMOTESYSTEM_ID = 0;			//物品ID
	public const int PROMOTESYSTEM_CATEGORY = 1;			//物品种类
	public const int PROMOTESYSTEM_ITEMID = 2;			//目标物品
	public const int PROMOTESYSTEM_ITEMNUM = 3;			//数量
	/// <summary>
	/// Keyed by PROPERTY_ID. Rows need 5 fields to reach PROPERTY_EXPLAIN.
	/// </summary>
	public const string PROPERTY_TABLE_NAME = "Property";
	public const int PROPERTY_ID = 0;			//id
	public const int PROPERTY_NAME = 1;			//属性名
	public const int PROPERTY_TYPE = 2;			//属性分类
	public const int PROPERTY_FORMAT = 3;			//数值类型
	public const int PROPERTY_EXPLAIN = 4;			//说明
	/// <summary>
	/// Keyed by PROPS_ITEM_ID. Rows need 20 fields to reach PROPS_ISBATCH at index 19.
	/// </summary>
	public const string PROPS_TABLE_NAME = "Props";
	public const int PROPS_ITEM_ID = 0;			//物品ID
	public const int PROPS_ENGLISH = 1;			//英文名称
	public const int PROPS_ITEM_NAME = 2;			//物品名称
	public const int PROPS_ITEM_TYPE = 3;			//物品类型
	public const int PROPS_ITEM_SUBTYPE = 4;			//物品子类型
	public const int PROPS_USERLEVEL = 5;			//使用等级要求
	public const int PROPS_ITEM_QUALITY = 6;			//装备品质
	public const int PROPS_ITEM_GOLDVALUE = 7;			//收购价格
	public const int PROPS_ITEM_MAXSUM = 8;			//叠加数量
	public const int PROPS_ITEM_FUNCID = 9;			//功能ID
	public const int PROPS_ITEM_BASEEXP = 10;			//基础经验
	public const int PROPS_ITEM_ICON = 11;			//图片引用名称
	public const int PROPS_ITEM_TIMELIMIT = 12;			//使用间隔时间
	public const int PROPS_ITEM_DESCRIPTION = 13;			//描述
	public const int PROPS_LIMIT = 14;			//累计购买上限
	public const int PROPS_VIPLEVEL = 15;			//vip等级
	public const int PROPS_NEEDITEMS = 16;			//所需材料Id
	public const int PROPS_NUM = 17;			//数量
	public const int PROPS_BOXID = 18;			//对应宝箱ID
	public const int PROPS_ISBATCH = 19;			//一键使用
	/// <summary>
	/// Keyed by REQUESTINFO_REQUESTID. Rows need 2 fields.
	/// </summary>
	public const string REQUESTINFO_TABLE_NAME = "RequestInfo";
	public const int REQUESTINFO_REQUESTID = 0;			//请求ID
	public const int REQUESTINFO_CONTENT = 1;			//服务端对应函数
	/// <summary>
	/// Keyed by RUNE_RUNEID. Rows need 12 fields to reach RUNE_RUNECOST at index 11.
	/// </summary>
	public const string RUNE_TABLE_NAME = "Rune";
	public const int RUNE_RUNEID = 0;			//ID
	public const int RUNE_RUNENAME = 1;			//符石名字
	public const int RUNE_RUNEICON = 2;			//符石图标
	public const int RUNE_RUNEQUA = 3;			//符石品质
	public const int RUNE_BASICRATE = 4;			//金币兑换比率
	public const int RUNE_MAINTYPE = 5;			//主属性类型
	public const int RUNE_MAINVALUE = 6;			//主属性基础值
	public const int RUNE_MAINVALUEUP = 7;			//主属性成长值
	public const int RUNE_SECONDTYPE = 8;			//副属性类型
	public const int RUNE_SECVALUE = 9;			//副属性基础值
	public const int RUNE_SECVALUEUP = 10;			//副属性成长值
	public const int RUNE_RUNECOST = 11;			//符石
	/// <summary>
	/// Keyed by SEVENDAYS_ID, not by the day in field 1, so finding a day's row takes a scan. Rows
	/// need 4 fields.
	/// </summary>
	public const string SEVENDAYS_TABLE_NAME = "Sevendays";
	public const int SEVENDAYS_ID = 0;			//ID
	public const int SEVENDAYS_DAY = 1;			//天
	public const int SEVENDAYS_DESCRIPTION = 2;			//描述
	public const int SEVENDAYS_REWARD = 3;			//奖励
	/// <summary>
	/// Keyed by SHOP_ID. Rows need 25 fields to reach SHOP_ISBATCH at index 24.
	/// </summary>
	public const string SHOP_TABLE_NAME = "Shop";
	public const int SHOP_ID = 0;			//商城ID
	public const int SHOP_ENGLISH = 1;			//英文名称
	public const int SHOP_NAME = 2;			//物品名称
	public const int SHOP_ICON = 3;			//物品图标
	public const int SHOP_COLOR = 4;			//物品品质
	public const int SHOP_BELONG = 5;			//物品所属人
	public const int SHOP_PRICETYPE = 6;			//价格类型
	public const int SHOP_PRICE = 7;			//价格
	public const int SHOP_CATEGORY = 8;			//兑换物品种类
	public const int SHOP_ITEMID = 9;			//兑换物品ID
	public const int SHOP_NUM = 10;			//兑换数量
	public const int SHOP_STATUS = 11;			//是否在售
	public const int SHOP_BEGTIME = 12;			//上架时间
	public const int SHOP_ENDTIME = 13;			//下架时间
	public const int SHOP_COUPON = 14;			//取消优惠
	public const int SHOP_CBEGTIME = 15;			//取消优惠开始时效
	public const int SHOP_CENDTIME = 16;			//取消优惠结束时效
	public const int SHOP_LIMIT = 17;			//限购／时间(标识)
	public const int SHOP_ORDER = 18;			//排序
	public const int SHOP_LOGO = 19;			//图标类型
	public const int SHOP_DECRIPTION = 20;			//描述
	public const int SHOP_SHOW = 21;			//前台显示
	public const int SHOP_VIPLEVEL = 22;			//Vip限购
	public const int SHOP_USERLEVEL = 23;			//玩家等级限制
	public const int SHOP_ISBATCH = 24;			//一键使用
	/// <summary>
	/// Keyed by SKILL_STILLALLID. SKILL_STILLID in field 3 is an ordinary column, so rows sharing
	/// it stay separate entries found by scanning. Rows need 32 fields to reach SKILL_BUFFEFFECT.
	/// </summary>
	public const string SKILL_TABLE_NAME = "Skill";
	public const int SKILL_STILLALLID = 0;			//技能ID
	public const int SKILL_BEIZHU1 = 1;			//备注
	public const int SKILL_BEIZHU2 = 2;			//备注
	public const int SKILL_STILLID = 3;			//技能ID（用以区分唯一ID）
	public const int SKILL_STILLLV = 4;			//技能等级
	public const int SKILL_STILLNAMEID = 5;			//技能名称
	public const int SKILL_STILLEXPLAIN = 6;			//技能说明
	public const int SKILL_FIGHTEXPLAIN = 7;			//战斗内文字描述
	public const int SKILL_STILLIMAGE = 8;			//技能图标
	public const int SKILL_CARTOON = 9;			//技能特效
	public const int SKILL_STILLCD = 10;			//初始CD
	public const int SKILL_STILLCONDITION1 = 11;			//DAMAGE条件
	public const int SKILL_CONDITION1NUM = 12;			//DAMAGE参数
	public const int SKILL_STILLCONDITION2 = 13;			//CD条件
	public const int SKILL_CONDITION2NUM = 14;			//CD参数
	public const int SKILL_CONDITIONNUMBER = 15;			//触发概率
	public const int SKILL_STILLKIND = 16;			//技能类型
	public const int SKILL_STILLHIT = 17;			//命中条件
	public const int SKILL_STILLHURT = 18;			//是否造成伤害
	public const int SKILL_SKILLEFFECT = 19;			//技能对象
	public const int SKILL_SKILLEFFECTPARAM = 20;			//参数
	public const int SKILL_SKILLTARGET = 21;			//目标类型
	public const int SKILL_SKILLTARGETNUMBER = 22;			//目标类型参数
	public const int SKILL_HURT = 23;			//战斗概率
	public const int SKILL_HURTNUMBER = 24;			//伤害值
	public const int SKILL_BUFFOVERNUM = 25;			//buff激活概率
	public const int SKILL_BUFFOVERLAYER = 26;			//buff叠加层数
	public const int SKILL_BUFFPURGE = 27;			//buff是否可驱散
	public const int SKILL_BUFFHIT = 28;			//buff是否可抵抗
	public const int SKILL_BUFFID = 29;			//升级技能Buff对应的起始ID
	public const int SKILL_PARAMETER = 30;			//参数
	public const int SKILL_BUFFEFFECT = 31;			//buff对象效果
	/// <summary>
	/// Keyed by SKILLBUFF_BUFFID. Rows need 8 fields to reach SKILLBUFF_BUFFTEXT at index 7.
	/// </summary>
	public const string SKILLBUFF_TABLE_NAME = "Skillbuff";
	public const int SKILLBUFF_BUFFID = 0;			//buffid
	public const int SKILLBUFF_BEIZHU1 = 1;			//备注1
	public const int SKILLBUFF_MIAOSHU = 2;			//描述
	public const int SKILLBUFF_LUOJISHUOMING = 3;			//逻辑说明
	public const int SKILLBUFF_PROGRAM = 4;			//程序代码
	public const int SKILLBUFF_DUIBI = 5;			//对比
	public const int SKILLBUFF_PARMATERNUM = 6;			//参数个数
	public const int SKILLBUFF_BUFFTEXT = 7;			//翻译
	/// <summary>
	/// From here the values restart at 3 and jump (6 to 9, 16 to 19), so they overlap the column
	/// indexes above: 3 is both SKILLBUFF_LUOJISHUOMING and SKILLBUFF_GUJIAGONGJI. Indexing a row
	/// with one of these constants reads whatever column has that number.
	/// </summary>
	public const int SKILLBUFF_GUJIAGONGJI = 3;			//估加攻击
	public const int SKILLBUFF_GUJIANGONGJI = 4;			//估减攻击
	public const int SKILLBUFF_GUZENGFANGYU = 5;			//估增防御
	public const int SKILLBUFF_GUJIANFANGYU = 6;			//估减防御
	public const int SKILLBUFF_GUJIAXUEXIAN = 9;			//估加血限
	public const int SKILLBUFF_GUJIANXUEXIAN = 10;			//估减血限
	public const int SKILLBUFF_GUJIAPOFANG = 11;			//估加破防
	public const int SKILLBUFF_GUJIANPOFANG = 12;			//估减破防
	public const int SKILLBUFF_BIJIAGONGJI = 13;			//比加攻击
	public const int SKILLBUFF_BIJIANGONGJI = 14;			//比减攻击
	public const int SKILLBUFF_BIZENGFANGYU = 15;			//比增防御
	public const int SKILLBUFF_BIJIANFANGYU = 16;			//比减防御
	public const int SKILLBUFF_BIJIAPOFANG = 19;			//比加破防
	public const int SKILLBUFF_BIJIANPOFANG = 20;			//比减破防
	public const int SKILLBUFF_BIJIAXUEXIAN = 21;			//比加血限
	public const int SKILLBUFF_BIJIANXUEXIAN = 22;			//比减血限
	public const int SKILLBUFF_JIABAOJI = 23;			//加暴击率
	public const int SKILLBUFF_JIANBAOJI = 24;			//减暴击率
	public const int SKILLBUFF_JIARENXING = 25;			//加抗暴率
	public const int SKILLBUFF_JIANRENXING = 26;			//减抗暴率
	public const int SKILLBUFF_JIAMINGZHONG = 27;			//加命中率
	public const int SKILLBUFF_JIANMINGZHONG = 28;			//减命中率
	public const int SKILLBUFF_JIASHANBI = 29;			//加闪避率
	public const int SKILLBUFF_JIANSHANBI = 30;			//减闪避率
	public const int SKILLBUFF_JIAZHAOJIA = 31;			//加格挡率
	public const int SKILLBUFF_JIANZHAOJIA = 32;			//减格挡率
	public const int SKILLBUFF_JIACHUANTOU = 33;			//加穿透率
	public const int SKILLBUFF_JIANCHUANTOU = 34;			//减穿透率
	public const int SKILLBUFF_SHUZHIDUN = 35;			//保护盾
	public const int SKILLBUFF_SHIJIANJIANGONG = 36;			//时间加攻
	public const int SKILLBUFF_SHIJIANJIANSHANG = 37;			//时间减伤
	public const int SKILLBUFF_WUSHANGZENGJIA = 38;			//物伤增加
	public const int SKILLBUFF_FASHANGZENGJIA = 39;			//法伤增加
	public const int SKILLBUFF_WUKUANGBAO = 40;			//物理狂暴
	public const int SKILLBUFF_FAKUANGBAO = 41;			//法术狂暴
	public const int SKILLBUFF_SHUIMIAN = 42;			//睡眠
	public const int SKILLBUFF_XUANYUN = 43;			//眩晕
	public const int SKILLBUFF_YINSHEN = 44;			//隐身
	public const int SKILLBUFF_HUIFUDUN = 45;			//回复盾
	public const int SKILLBUFF_DANTIDU = 46;			//单体毒
	public const int SKILLBUFF_FABIANSHEN = 47;			//法遍伤
	public const int SKILLBUFF_BINGDONG = 48;			//冰冻
	public const int SKILLBUFF_CHENMO = 49;			//沉默
	public const int SKILLBUFF_DANGSHANG = 50;			//挡伤
	public const int SKILLBUFF_WUDANFAN = 51;			//物单反
	public const int SKILLBUFF_WUQUNFAN = 52;			//物群反
	public const int SKILLBUFF_FADANFAN = 53;			//法单反
	public const int SKILLBUFF_FAQUNFAN = 54;			//法群反
	public const int SKILLBUFF_FEIXING = 55;			//飞行
	public const int SKILLBUFF_HUWEI = 56;			//护卫
	public const int SKILLBUFF_HUNLUAN = 57;			//混乱
	public const int SKILLBUFF_JIANGZHILIAO = 58;			//降治疗
	public const int SKILLBUFF_WUBIANSHEN = 59;			//无变身
	public const int SKILLBUFF_XULISHANGHAI = 60;			//蓄力伤害
	public const int SKILLBUFF_SHANGHAIXIUZHENG = 61;			//伤害修正
	/// <summary>
	/// Keyed by SKYTOWER_LAYER, so if several checkpoint rows share a layer value only the first is
	/// kept. The monster columns put monster n (1..5) at index 10 + n. Rows need 17 fields to reach
	/// SKYTOWER_POWER.
	/// </summary>
	public const string SKYTOWER_TABLE_NAME = "SkyTower";
	public const int SKYTOWER_LAYER = 0;			//层号ID
	public const int SKYTOWER_CHECKPOINT = 1;			//关卡号ID
	public const int SKYTOWER_CHECKPOINTNAME = 2;			//关卡名称
	public const int SKYTOWER_GUANKAID = 3;			//副本编号
	public const int SKYTOWER_LAYERNAME = 4;			//层名
	public const int SKYTOWER_MONSTERMODEL = 5;			//形象
	public const int SKYTOWER_ICON = 6;			//图标
	public const int SKYTOWER_LAYERMH = 7;			//层号
	public const int SKYTOWER_PRELAYER = 8;			//前置层
	public const int SKYTOWER_CHECKPOINTBOX = 9;			//宝箱
	public const int SKYTOWER_DORP = 10;			//掉落组
	public const int SKYTOWER_MONSTERID1 = 11;			//左1怪物ID
	public const int SKYTOWER_MONSTERID2 = 12;			//左2怪物ID
	public const int SKYTOWER_MONSTERID3 = 13;			//左3怪物ID
	public const int SKYTOWER_MONSTERID4 = 14;			//右1怪物ID
	public const int SKYTOWER_MONSTERID5 = 15;			//右2怪物ID
	public const int SKYTOWER_POWER = 16;			//战力
	/// <summary>
	/// Each row holds a span from field 1 to field 2. Finding the row for a value means parsing
	/// both bounds and scanning. Rows need 6 fields.
	/// </summary>
	public const string SPORTSJL_TABLE_NAME = "SportsJL";
	public const int SPORTSJL_ID = 0;			//ID
	public const int SPORTSJL_MIN = 1;			//最小值
	public const int SPORTSJL_MAX = 2;			//最大值
	public const int SPORTSJL_JLBASE = 3;			//竞技基础点
	public const int SPORTSJL_LVBASE = 4;			//等级基础点
	public const int SPORTSJL_DIAMONDS = 5;			//钻石加成点
	/// <summary>
	/// Position k (0..5) sits at index 4 + k, so SPORTSJS_POSITION3 is field 7. Keyed by
	/// SPORTSJS_SPORTSJS_ID, and rows need 12 fields.
	/// </summary>
	public const string SPORTSJS_TABLE_NAME = "SportsJS";
	public const int SPORTSJS_SPORTSJS_ID = 0;			//军师ID
	public const int SPORTSJS_LV_ID = 1;			//军衔ID
	public const int SPORTSJS_LV = 2;			//军衔等级
	public const int SPORTSJS_NAME = 3;			//官职
	public const int SPORTSJS_POSITION0 = 4;			//位置1
	public const int SPORTSJS_POSITION1 = 5;			//位置2
	public const int SPORTSJS_POSITION2 = 6;			//位置3
	public const int SPORTSJS_POSITION3 = 7;			//位置4
	public const int SPORTSJS_POSITION4 = 8;			//位置5
	public const int SPORTSJS_POSITION5 = 9;			//位置6
	public const int SPORTSJS_POWER = 10;			//战斗力
	public const int SPORTSJS_HERO_ID = 11;			//英雄ID
	/// <summary>
	/// Keyed by SPORTSLV_LV_ID. A ranking is matched to its row by scanning fields 2 and 3 as
	/// bounds. Rows need 9 fields to reach SPORTSLV_IHP.
	/// </summary>
	public const string SPORTSLV_TABLE_NAME = "SportsLV";
	public const int SPORTSLV_LV_ID = 0;			//ID
	public const int SPORTSLV_NAME_ID = 1;			//名称
	public const int SPORTSLV_RANKINGMIN = 2;			//名次最小值
	public const int SPORTSLV_RANKINGMAX = 3;			//名次最大值
	public const int SPORTSLV_POINTS = 4;			//加点
	public const int SPORTSLV_IATT = 5;			//伤害加成
	public const int SPORTSLV_IBROKEN = 6;			//伤害减免
	public const int SPORTSLV_IATTDEF = 7;
	public const int SPORTSLV_IHP = 8;
	/// <summary>
	/// The five attributes use three columns each: attribute n (1..5) has type at 3n+3, initial
	/// value at 3n+4 and growth at 3n+5. Attribute 5, for example, is fields 18, 19 and 20. Rows
	/// need 21 fields.
	/// </summary>
	public const string TOTEMS_TABLE_NAME = "Totems";
	public const int TOTEMS_TOTEMS_ID = 0;			//图腾ID
	public const int TOTEMS_NAME = 1;			//名称
	public const int TOTEMS_ICON = 2;			//图标
	public const int TOTEMS_TOTEMS_QUALITY = 3;			//初始品质
	public const int TOTEMS_PRICE = 4;			//价格
	public const int TOTEMS_ODDS = 5;			//品质概率
	public const int TOTEMS_TYPE1 = 6;			//图腾属性1
	public const int TOTEMS_QUALITY1 = 7;			//初始值
	public const int TOTEMS_QUALITY1_UP = 8;			//每次升级成长速度
	public const int TOTEMS_TYPE2 = 9;			//图腾属性2
	public const int TOTEMS_QUALITY2 = 10;			//初始值
	public const int TOTEMS_QUALITY2_UP = 11;			//每次升级成长速度
	public const int TOTEMS_TYPE3 = 12;			//图腾属性3
	public const int TOTEMS_QUALITY3 = 13;			//初始值
	public const int TOTEMS_QUALITY3_UP = 14;			//每次升级成长速度
	public const int TOTEMS_TYPE4 = 15;			//图腾属性4
	public const int TOTEMS_QUALITY4 = 16;			//初始值
	public const int TOTEMS_QUALITY4_UP = 17;			//每次升级成长速度
	public const int TOTEMS_TYPE5 = 18;			//图腾属性5
	public const int TOTEMS_QUALITY5 = 19;			//初始值
	public const int TOTEMS_QUALITY5_UP = 20;			//每次升级成长速度
	/// <summary>
	/// Keyed by the quality value. Rows need 3 fields to reach TOTEMSCRIT_QUALITY_PRICE.
	/// </summary>
	public const string TOTEMSCRIT_TABLE_NAME = "TotemsCrit";
	public const int TOTEMSCRIT_TOTEMS_QUALITY = 0;			//图腾品质
	public const int TOTEMSCRIT_QUALITY_ODDS = 1;			//图腾合成概率（%）
	public const int TOTEMSCRIT_QUALITY_PRICE = 2;			//图腾获取价格（神符）
	/// <summary>
	/// Keyed by player level as text. Rows need 11 fields to reach USERLEVEL_FRIENDBOSS at index
	/// 10.
	/// </summary>
	public const string USERLEVEL_TABLE_NAME = "UserLevel";
	public const int USERLEVEL_LEVEL = 0;			//等级
	public const int USERLEVEL_EXP = 1;			//基础经验
	public const int USERLEVEL_ENERGY = 2;			//初始体力
	public const int USERLEVEL_MAXHERONUM = 3;			//可携带英雄人数
	public const int USERLEVEL_MAXHEROLEVEL = 4;			//英雄成长上限
	public const int USERLEVEL_SPORTDORP = 5;			//对战掉落
	public const int USERLEVEL_PIECEWIN = 6;			//我赢得碎片
	public const int USERLEVEL_PIECEFAIL = 7;			//我失败碎片
	public const int USERLEVEL_OREWINHERO = 8;			//竞技场成功碎片
	public const int USERLEVEL_ORELOSEHERO = 9;			//竞技场失败碎片
	public const int USERLEVEL_FRIENDBOSS = 10;			//助力Boss最大数量
	/// <summary>
	/// Keyed by the VIP level in field 0. Rows need 10 fields to reach VIP_DGIFTLIMIT.
	/// </summary>
	public const string VIP_TABLE_NAME = "VIP";
	public const int VIP_VIP_ID = 0;			//等级
	public const int VIP_NAME_ID = 1;			//名称
	public const int VIP_VIPCONTENT = 2;			//VIP内容
	public const int VIP_DIAMOND = 3;			//达到该VIP等级所需充值数量
	public const int VIP_DBUYLIMIT = 4;			//VIP购买古塔扫荡次数
	public const int VIP_DUSELIMIT = 5;			//VIP每天使用古塔扫荡次数
	public const int VIP_MAX = 6;			//古塔累积清扫上限
	public const int VIP_GOODID = 7;			//VIP领取物品ID
	public const int VIP_BOXID = 8;			//VIP宝箱ID
	public const int VIP_DGIFTLIMIT = 9;			//VIP每天礼包限制
	/// <summary>
	/// Keyed by VIPPACKGE_PACKGE_ID. Rows need 4 fields.
	/// </summary>
	public const string VIPPACKGE_TABLE_NAME = "VIPpackge";
	public const int VIPPACKGE_PACKGE_ID = 0;			//Id
	public const int VIPPACKGE_PACKGE_NAME = 1;			//名称
	public const int VIPPACKGE_PACKGE_PRICE = 2;			//售价
	public const int VIPPACKGE_PACKGE_GOOD = 3;			//商品
	/// <summary>
	/// Keyed by WARLOST_ID. Rows need 3 fields.
	/// </summary>
	public const string WARLOST_TABLE_NAME = "WarLost";
	public const int WARLOST_ID = 0;			//ID
	public const int WARLOST_OPENSYSID = 1;			//开启系统ID
	public const int WARLOST_OPENSYSNAME = 2;			//开启系统名称
	/// <summary>
	/// Keyed by WORLDBOSS_ID, not by the level in field 1. Rows need 10 fields to reach
	/// WORLDBOSS_ICON.
	/// </summary>
	public const string WORLDBOSS_TABLE_NAME = "WorldBoss";
	public const int WORLDBOSS_ID = 0;			//世界Boss编号ID
	public const int WORLDBOSS_LEVEL = 1;			//Boss等级
	public const int WORLDBOSS_NPCID = 2;			//NPCID
	public const int WORLDBOSS_NAME = 3;			//名字
	public const int WORLDBOSS_HP = 4;			//生命
	public const int WORLDBOSS_EXPIRE = 5;			//持续时间(小时)
	public const int WORLDBOSS_FCD = 6;			//免费CD(分钟)
	public const int WORLDBOSS_PAYCD = 7;			//付费CD(分钟)
	public const int WORLDBOSS_LASTPRIZE = 8;			//终结奖励倍率
	public const int WORLDBOSS_ICON = 9;			//头像
	/// <summary>
	/// Keyed by the rank in field 0. Rows need 2 fields.
	/// </summary>
	public const string WORLDBOSSREWARD_TABLE_NAME = "WorldBossReward";
	public const int WORLDBOSSREWARD_ID = 0;			//排名
	public const int WORLDBOSSREWARD_PRIZE = 1;			//现价系数
	/// <summary>
	/// This name and the next three are lower-case or mixed case, and the switches match them
	/// exactly, so "Action" finds nothing. Dungeon n (1..3) sits at index 8 + 2n with its icon at 9
	/// + 2n. Rows need 22 fields.
	/// </summary>
	public const string ACTION_TABLE_NAME = "action";
	public const int ACTION_ACTIONID = 0;			//活动ID
	public const int ACTION_NAME = 1;			//活动名
	public const int ACTION_TYPE = 2;			//活动类型ID
	public const int ACTION_ICON = 3;			//活动图标
	public const int ACTION_MONSTERMODEL = 4;			//显示形象
	public const int ACTION_PREDUNGEONID = 5;			//前置副本
	public const int ACTION_SHOWDATA = 6;			//活动推送时间配置
	public const int ACTION_OPENDATA = 7;			//开启时间配置
	public const int ACTION_CLOSEDATA = 8;			//关闭时间配置
	public const int ACTION_OPENTIMETYPE = 9;			//具体开启时间类型
	public const int ACTION_DUNGEON1 = 10;			//副本1
	public const int ACTION_DUNGEON1ICON = 11;			//副本1图标
	public const int ACTION_DUNGEON2 = 12;			//副本2
	public const int ACTION_DUNGEON2ICON = 13;			//副本2图标
	public const int ACTION_DUNGEON3 = 14;			//副本3
	public const int ACTION_DUNGEON3ICON = 15;			//副本3图标
	public const int ACTION_EXPLAIN = 16;			//资源说明
	public const int ACTION_PRIZEEXPLAIN = 17;			//奖励发放机制说明
	public const int ACTION_TALK = 18;			//显示对话文本
	public const int ACTION_PROMPTMESSAGE1 = 19;			//活动开启提示
	public const int ACTION_PROMPTMESSAGE2 = 20;			//活动进行中提示
	public const int ACTION_PROMPTMESSAGE3 = 21;			//活动结束提示
	/// <summary>
	/// Keyed by ACTIONTIME_ID. The activity id in field 1 is not a key, so one activity's time rows
	/// are collected by scanning. Rows need 6 fields.
	/// </summary>
	public const string ACTIONTIME_TABLE_NAME = "actiontime";
	public const int ACTIONTIME_ID = 0;			//编号
	public const int ACTIONTIME_ACTIONID = 1;			//活动ID
	public const int ACTIONTIME_DESC = 2;			//活动备注
	public const int ACTIONTIME_OPENWEEK = 3;			//开启星期
	public const int ACTIONTIME_OPENTIME = 4;			//开启时间点
	public const int ACTIONTIME_LASTTIME = 5;			//持续时间（分钟）
	/// <summary>
	/// Keyed by PAWN_DROP_ID. Rows need 5 fields to reach PAWN_DROP_NUM.
	/// </summary>
	public const string PAWN_DROP_TABLE_NAME = "pawn_drop";
	public const int PAWN_DROP_ID = 0;			//id
	public const int PAWN_DROP_EQUIPID = 1;			//装备ID
	public const int PAWN_DROP_WEIGHT = 2;			//权重
	public const int PAWN_DROP_COLOR = 3;			//颜色类型
	public const int PAWN_DROP_NUM = 4;			//数量
	/// <summary>
	/// The name starts with a lower-case r. Keyed by rune quality, and rows need 3 fields.
	/// </summary>
	public const string RUNERATE_TABLE_NAME = "runeRate";
	public const int RUNERATE_RUNEQUALITY = 0;			//符石品质
	public const int RUNERATE_COEFFICIENT = 1;			//系数
	public const int RUNERATE_GOLDEXPENSE = 2;			//消耗金币
    /// <summary>
    /// One list slot per table, declared without an initializer, so each stays null until
    /// AppArrayList assigns it. Load never touches these slots. They are independent of the
    /// dictionaries below, so nothing in this class keeps a list in step with its table's rows.
    /// </summary>
    static List < string[] > AssistantArrayList;
    static List < string[] > BoxArrayList;
    static List < string[] > BoxDropArrayList;
    static List < string[] > BuffEffectArrayList;
    static List < string[] > CGSoundConfigArrayList;
    static List < string[] > ChargeArrayList;
    static List < string[] > DiamondArrayList;
    static List < string[] > DropArrayList;
    static List < string[] > DropGroupArrayList;
    static List < string[] > DungeonArrayList;
    static List < string[] > DungeonGroupArrayList;
    static List < string[] > EquipArrayList;
    static List < string[] > EquipCritArrayList;
    static List < string[] > EquipSpendArrayList;
    static List < string[] > EquipSpend2ArrayList;
    static List < string[] > ErrorArrayList;
    static List < string[] > EventArrayList;
    static List < string[] > ExcellenceChestArrayList;
    static List < string[] > FateSkillArrayList;
    static List < string[] > FightingArrayList;
    static List < string[] > FiveStarEvaluateArrayList;
    static List < string[] > FormulaArrayList;
    static List < string[] > FormulaPiecesArrayList;
    static List < string[] > FriendBossArrayList;
    static List < string[] > FriendBossRewardsArrayList;
    static List < string[] > GiftArrayList;
    static List < string[] > GradeOpenArrayList;
    static List < string[] > HelperArrayList;
    static List < string[] > HeroArrayList;
    static List < string[] > HeroColorArrayList;
    static List < string[] > HeroDropArrayList;
    static List < string[] > HeroFormulaArrayList;
    static List < string[] > HeroLevelArrayList;
    static List < string[] > HeroLotteryArrayList;
    static List < string[] > HeromovementArrayList;
    static List < string[] > InvitationContentArrayList;
    static List < string[] > LoadingArrayList;
    static List < string[] > MPComponentFormulaArrayList;
    static List < string[] > MProbotArrayList;
    static List < string[] > MachineIntenseArrayList;
    static List < string[] > MachineIntenseNameArrayList;
    static List < string[] > MachinePetArrayList;
    static List < string[] > MachinePetLevelArrayList;
    static List < string[] > MachinePetReformArrayList;
    static List < string[] > MaxConstCtrlArrayList;
    static List < string[] > MissionArrayList;
    static List < string[] > Mission2ArrayList;
    static List < string[] > MonsterArrayList;
    static List < string[] > MoonCardArrayList;
    static List < string[] > MoonCardServerArrayList;
    static List < string[] > MpPropertyArrayList;
    static List < string[] > MusicArrayList;
    static List < string[] > MyBusinessArrayList;
    static List < string[] > MyBusinessmanArrayList;
    static List < string[] > NameArrayList;
    static List < string[] > PawnColorRatioArrayList;
    static List < string[] > PhysicalPowerCostArrayList;
    static List < string[] > PieceNameArrayList;
    static List < string[] > PromoteSystemArrayList;
    static List < string[] > PropertyArrayList;
    static List < string[] > PropsArrayList;
    static List < string[] > RequestInfoArrayList;
    static List < string[] > RuneArrayList;
    static List < string[] > SevendaysArrayList;
    static List < string[] > ShopArrayList;
    static List < string[] > SkillArrayList;
    static List < string[] > SkillbuffArrayList;
    static List < string[] > SkyTowerArrayList;
    static List < string[] > SportsJLArrayList;
    static List < string[] > SportsJSArrayList;
    static List < string[] > SportsLVArrayList;
    static List < string[] > TotemsArrayList;
    static List < string[] > TotemsCritArrayList;
    static List < string[] > UserLevelArrayList;
    static List < string[] > VIPArrayList;
    static List < string[] > VIPpackgeArrayList;
    static List < string[] > WarLostArrayList;
    static List < string[] > WorldBossArrayList;
    static List < string[] > WorldBossRewardArrayList;
    static List < string[] > actionArrayList;
    static List < string[] > actiontimeArrayList;
    static List < string[] > pawn_dropArrayList;
    static List < string[] > runeRateArrayList;
    /// <summary>
    /// One dictionary per table, each starting as an empty Dictionary, so getTab returns an empty
    /// map rather than null before Load. Load replaces every field with a new instance from LoadDB,
    /// so a reference taken from getTab before Load keeps pointing at the old empty map.
    /// </summary>
    static Dictionary < string, string[] > AssistantDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > BoxDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > BoxDropDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > BuffEffectDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > CGSoundConfigDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > ChargeDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > DiamondDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > DropDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > DropGroupDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > DungeonDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > DungeonGroupDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > EquipDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > EquipCritDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > EquipSpendDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > EquipSpend2Dictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > ErrorDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > EventDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > ExcellenceChestDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > FateSkillDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > FightingDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > FiveStarEvaluateDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > FormulaDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > FormulaPiecesDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > FriendBossDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > FriendBossRewardsDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > GiftDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > GradeOpenDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > HelperDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > HeroDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > HeroColorDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > HeroDropDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > HeroFormulaDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > HeroLevelDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > HeroLotteryDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > HeromovementDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > InvitationContentDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > LoadingDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MPComponentFormulaDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MProbotDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MachineIntenseDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MachineIntenseNameDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MachinePetDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MachinePetLevelDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MachinePetReformDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MaxConstCtrlDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MissionDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > Mission2Dictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MonsterDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MoonCardDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MoonCardServerDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MpPropertyDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MusicDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MyBusinessDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > MyBusinessmanDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > NameDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > PawnColorRatioDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > PhysicalPowerCostDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > PieceNameDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > PromoteSystemDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > PropertyDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > PropsDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > RequestInfoDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > RuneDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > SevendaysDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > ShopDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > SkillDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > SkillbuffDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > SkyTowerDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > SportsJLDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > SportsJSDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > SportsLVDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > TotemsDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > TotemsCritDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > UserLevelDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > VIPDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > VIPpackgeDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > WarLostDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > WorldBossDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > WorldBossRewardDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > actionDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > actiontimeDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > pawn_dropDictionary = new Dictionary < string, string[] > ();
    static Dictionary < string, string[] > runeRateDictionary = new Dictionary < string, string[] > ();

    /// <summary>
    /// Fills every table dictionary in a fixed sequence, one LoadDB call per table name. Each call
    /// builds a fresh dictionary and the assignment swaps it in, so calling Load again rereads all
    /// assets and discards the previous maps. Nothing here catches exceptions: if one LoadDB call
    /// throws, the tables after it keep what they held before, which is an empty map on a first
    /// run.
    /// </summary>
    public static void Load()
    {
		AssistantDictionary = LoadDB(ASSISTANT_TABLE_NAME);
		BoxDictionary = LoadDB(BOX_TABLE_NAME);
		BoxDropDictionary = LoadDB(BOXDROP_TABLE_NAME);
		BuffEffectDictionary = LoadDB(BUFFEFFECT_TABLE_NAME);
		CGSoundConfigDictionary = LoadDB(CGSOUNDCONFIG_TABLE_NAME);
		ChargeDictionary = LoadDB(CHARGE_TABLE_NAME);
		DiamondDictionary = LoadDB(DIAMOND_TABLE_NAME);
		DropDictionary = LoadDB(DROP_TABLE_NAME);
		DropGroupDictionary = LoadDB(DROPGROUP_TABLE_NAME);
		DungeonDictionary = LoadDB(DUNGEON_TABLE_NAME);
		DungeonGroupDictionary = LoadDB(DUNGEONGROUP_TABLE_NAME);
		EquipDictionary = LoadDB(EQUIP_TABLE_NAME);
		EquipCritDictionary = LoadDB(EQUIPCRIT_TABLE_NAME);
		EquipSpendDictionary = LoadDB(EQUIPSPEND_TABLE_NAME);
		EquipSpend2Dictionary = LoadDB(EQUIPSPEND2_TABLE_NAME);
		ErrorDictionary = LoadDB(ERROR_TABLE_NAME);
		EventDictionary = LoadDB(EVENT_TABLE_NAME);
		ExcellenceChestDictionary = LoadDB(EXCELLENCECHEST_TABLE_NAME);
		FateSkillDictionary = LoadDB(FATESKILL_TABLE_NAME);
		FightingDictionary = LoadDB(FIGHTING_TABLE_NAME);
		FiveStarEvaluateDictionary = LoadDB(FIVESTAREVALUATE_TABLE_NAME);
		FormulaDictionary = LoadDB(FORMULA_TABLE_NAME);
		FormulaPiecesDictionary = LoadDB(FORMULAPIECES_TABLE_NAME);
		FriendBossDictionary = LoadDB(FRIENDBOSS_TABLE_NAME);
		FriendBossRewardsDictionary = LoadDB(FRIENDBOSSREWARDS_TABLE_NAME);
		GiftDictionary = LoadDB(GIFT_TABLE_NAME);
		GradeOpenDictionary = LoadDB(GRADEOPEN_TABLE_NAME);
		HelperDictionary = LoadDB(HELPER_TABLE_NAME);
		HeroDictionary = LoadDB(HERO_TABLE_NAME);
		HeroColorDictionary = LoadDB(HEROCOLOR_TABLE_NAME);
		HeroDropDictionary = LoadDB(HERODROP_TABLE_NAME);
		HeroFormulaDictionary = LoadDB(HEROFORMULA_TABLE_NAME);
		HeroLevelDictionary = LoadDB(HEROLEVEL_TABLE_NAME);
		HeroLotteryDictionary = LoadDB(HEROLOTTERY_TABLE_NAME);
		HeromovementDictionary = LoadDB(HEROMOVEMENT_TABLE_NAME);
		InvitationContentDictionary = LoadDB(INVITATIONCONTENT_TABLE_NAME);
		LoadingDictionary = LoadDB(LOADING_TABLE_NAME);
		MPComponentFormulaDictionary = LoadDB(MPCOMPONENTFORMULA_TABLE_NAME);
		MProbotDictionary = LoadDB(MPROBOT_TABLE_NAME);
		MachineIntenseDictionary = LoadDB(MACHINEINTENSE_TABLE_NAME);
		MachineIntenseNameDictionary = LoadDB(MACHINEINTENSENAME_TABLE_NAME);
		MachinePetDictionary = LoadDB(MACHINEPET_TABLE_NAME);
		MachinePetLevelDictionary = LoadDB(MACHINEPETLEVEL_TABLE_NAME);
		MachinePetReformDictionary = LoadDB(MACHINEPETREFORM_TABLE_NAME);
		MaxConstCtrlDictionary = LoadDB(MAXCONSTCTRL_TABLE_NAME);
		MissionDictionary = LoadDB(MISSION_TABLE_NAME);
		Mission2Dictionary = LoadDB(MISSION2_TABLE_NAME);
		MonsterDictionary = LoadDB(MONSTER_TABLE_NAME);
		MoonCardDictionary = LoadDB(MOONCARD_TABLE_NAME);
		MoonCardServerDictionary = LoadDB(MOONCARDSERVER_TABLE_NAME);
		MpPropertyDictionary = LoadDB(MPPROPERTY_TABLE_NAME);
		MusicDictionary = LoadDB(MUSIC_TABLE_NAME);
		MyBusinessDictionary = LoadDB(MYBUSINESS_TABLE_NAME);
		MyBusinessmanDictionary = LoadDB(MYBUSINESSMAN_TABLE_NAME);
		NameDictionary = LoadDB(NAME_TABLE_NAME);
		PawnColorRatioDictionary = LoadDB(PAWNCOLORRATIO_TABLE_NAME);
		PhysicalPowerCostDictionary = LoadDB(PHYSICALPOWERCOST_TABLE_NAME);
		PieceNameDictionary = LoadDB(PIECENAME_TABLE_NAME);
		PromoteSystemDictionary = LoadDB(PROMOTESYSTEM_TABLE_NAME);
		PropertyDictionary = LoadDB(PROPERTY_TABLE_NAME);
		PropsDictionary = LoadDB(PROPS_TABLE_NAME);
		RequestInfoDictionary = LoadDB(REQUESTINFO_TABLE_NAME);
		RuneDictionary = LoadDB(RUNE_TABLE_NAME);
		SevendaysDictionary = LoadDB(SEVENDAYS_TABLE_NAME);
		ShopDictionary = LoadDB(SHOP_TABLE_NAME);
		SkillDictionary = LoadDB(SKILL_TABLE_NAME);
		SkillbuffDictionary = LoadDB(SKILLBUFF_TABLE_NAME);
		SkyTowerDictionary = LoadDB(SKYTOWER_TABLE_NAME);
		SportsJLDictionary = LoadDB(SPORTSJL_TABLE_NAME);
		SportsJSDictionary = LoadDB(SPORTSJS_TABLE_NAME);
		SportsLVDictionary = LoadDB(SPORTSLV_TABLE_NAME);
		TotemsDictionary = LoadDB(TOTEMS_TABLE_NAME);
		TotemsCritDictionary = LoadDB(TOTEMSCRIT_TABLE_NAME);
		UserLevelDictionary = LoadDB(USERLEVEL_TABLE_NAME);
		VIPDictionary = LoadDB(VIP_TABLE_NAME);
		VIPpackgeDictionary = LoadDB(VIPPACKGE_TABLE_NAME);
		WarLostDictionary = LoadDB(WARLOST_TABLE_NAME);
		WorldBossDictionary = LoadDB(WORLDBOSS_TABLE_NAME);
		WorldBossRewardDictionary = LoadDB(WORLDBOSSREWARD_TABLE_NAME);
		// These four names are passed in the case they are declared with. The asset path and every
		// switch label use those exact strings.
		actionDictionary = LoadDB(ACTION_TABLE_NAME);
		actiontimeDictionary = LoadDB(ACTIONTIME_TABLE_NAME);
		pawn_dropDictionary = LoadDB(PAWN_DROP_TABLE_NAME);
		runeRateDictionary = LoadDB(RUNERATE_TABLE_NAME);
    }

    /// <summary>
    /// Reads one table's text and turns it into a map from each record's trimmed first field to
    /// that record's full field array. Records are separated by '&amp;' and fields by ','. There is
    /// no quoting, so a comma inside a value splits it into two fields. Example:
    /// "1,Sword,10&amp;2,Shield,5&amp;" gives keys "1" and "2", mapped to {"1","Sword","10"} and
    /// {"2","Shield","5"}.
    /// </summary>
    static Dictionary < string, string[] > LoadDB(string name)
    {
		// The path is "Csv/" + name + ".txt", so BOX_TABLE_NAME gives "Csv/Box.txt". The result is
		// cast with 'as', so anything that is not a TextAsset becomes null, and reading .text on
		// the next step then throws NullReferenceException out to Load.
		TextAsset ta = Assets.Load("Csv/" + name + ".txt", typeof(TextAsset), Global.AssetBundleCsv) as TextAsset;
		string text = ta.text;
    
		// StringSplitOptions.None keeps empty pieces, so "a&&b&" yields four entries: "a", "",
		// "b", "". The empty middle record still goes through the loop and is stored under the key
		// "".
		string[] datastr = text.Split(new string[] {"&"}, StringSplitOptions.None);
		Dictionary < string, string[] > dataset = new Dictionary < string, string[] > ();
		// Stops one short of the last piece. With a trailing '&', that piece is the empty text
		// after it, so "1,a&2,b&" processes 2 records. Without a trailing '&' the final record is
		// the last piece and is skipped: "1,a&2,b" stores only key "1". Empty text gives one empty
		// piece, the loop never runs, and an empty map is returned.
		for(int i = 0 ; i < datastr.Length-1 ; i++)
		{
			// Split with None always returns at least one element, so data[0] exists even for an
			// empty record. Empty fields stay as "", for example "5,,x" becomes {"5","","x"}. The
			// array length follows each record's comma count, so rows in one table can differ in
			// width.
			string[] data = datastr[i].Split(new string[] {","}, StringSplitOptions.None);
			// The only exception these two steps can raise is ArgumentException from Add on a
			// duplicate key. The catch is empty, so nothing is logged and loading continues with
			// the next record.
			try
			{
				// Only the key is trimmed; data[0] inside the stored array keeps its original
				// spacing. If line breaks sit next to '&' in the text, "\r\n7" is stored under key
				// "7" while the row's own field 0 still reads "\r\n7".
				string key = data[0].Trim();
				// For duplicate keys the first record wins: Add throws for any later record with
				// the same trimmed key, and that record is dropped. Records "3,a" and " 3,b" both
				// trim to "3", so only {"3","a"} remains.
				dataset.Add(key,data);
			}
			catch
			{
			}
		}
		
		// Returns a new map on each call. The row arrays inside are the ones Split created and
		// getTab hands them out directly, so a caller that edits a row's array changes what every
		// later lookup sees.
		return dataset;
	}
	
	/// <summary>
	/// Maps a table name to its loaded dictionary. The match is exact and case-sensitive: "Hero"
	/// works, while "hero" falls to default and returns null. A known name returns the live field
	/// itself, so the result reflects the latest Load and is shared with all callers; adding or
	/// removing entries changes the table for everyone.
	/// </summary>
	public static Dictionary<string,string[]> getTab(string name)
	{
		// C# rejects duplicate case labels at compile time, so every *_TABLE_NAME constant must
		// stay distinct. A new table needs a constant, a list field, a dictionary field, a Load
		// call and a case in each of the three switches.
		switch (name) {
			case ASSISTANT_TABLE_NAME :
			return AssistantDictionary;
			case BOX_TABLE_NAME :
			return BoxDictionary;
			case BOXDROP_TABLE_NAME :
			return BoxDropDictionary;
			case BUFFEFFECT_TABLE_NAME :
			return BuffEffectDictionary;
			case CGSOUNDCONFIG_TABLE_NAME :
			return CGSoundConfigDictionary;
			case CHARGE_TABLE_NAME :
			return ChargeDictionary;
			case DIAMOND_TABLE_NAME :
			return DiamondDictionary;
			case DROP_TABLE_NAME :
			return DropDictionary;
			case DROPGROUP_TABLE_NAME :
			return DropGroupDictionary;
			case DUNGEON_TABLE_NAME :
			return DungeonDictionary;
			case DUNGEONGROUP_TABLE_NAME :
			return DungeonGroupDictionary;
			case EQUIP_TABLE_NAME :
			return EquipDictionary;
			case EQUIPCRIT_TABLE_NAME :
			return EquipCritDictionary;
			case EQUIPSPEND_TABLE_NAME :
			return EquipSpendDictionary;
			case EQUIPSPEND2_TABLE_NAME :
			return EquipSpend2Dictionary;
			case ERROR_TABLE_NAME :
			return ErrorDictionary;
			case EVENT_TABLE_NAME :
			return EventDictionary;
			case EXCELLENCECHEST_TABLE_NAME :
			return ExcellenceChestDictionary;
			case FATESKILL_TABLE_NAME :
			return FateSkillDictionary;
			case FIGHTING_TABLE_NAME :
			return FightingDictionary;
			case FIVESTAREVALUATE_TABLE_NAME :
			return FiveStarEvaluateDictionary;
			case FORMULA_TABLE_NAME :
			return FormulaDictionary;
			case FORMULAPIECES_TABLE_NAME :
			return FormulaPiecesDictionary;
			case FRIENDBOSS_TABLE_NAME :
			return FriendBossDictionary;
			case FRIENDBOSSREWARDS_TABLE_NAME :
			return FriendBossRewardsDictionary;
			case GIFT_TABLE_NAME :
			return GiftDictionary;
			case GRADEOPEN_TABLE_NAME :
			return GradeOpenDictionary;
			case HELPER_TABLE_NAME :
			return HelperDictionary;
			case HERO_TABLE_NAME :
			return HeroDictionary;
			case HEROCOLOR_TABLE_NAME :
			return HeroColorDictionary;
			case HERODROP_TABLE_NAME :
			return HeroDropDictionary;
			case HEROFORMULA_TABLE_NAME :
			return HeroFormulaDictionary;
			case HEROLEVEL_TABLE_NAME :
			return HeroLevelDictionary;
			case HEROLOTTERY_TABLE_NAME :
			return HeroLotteryDictionary;
			case HEROMOVEMENT_TABLE_NAME :
			return HeromovementDictionary;
			case INVITATIONCONTENT_TABLE_NAME :
			return InvitationContentDictionary;
			case LOADING_TABLE_NAME :
			return LoadingDictionary;
			case MPCOMPONENTFORMULA_TABLE_NAME :
			return MPComponentFormulaDictionary;
			case MPROBOT_TABLE_NAME :
			return MProbotDictionary;
			case MACHINEINTENSE_TABLE_NAME :
			return MachineIntenseDictionary;
			case MACHINEINTENSENAME_TABLE_NAME :
			return MachineIntenseNameDictionary;
			case MACHINEPET_TABLE_NAME :
			return MachinePetDictionary;
			case MACHINEPETLEVEL_TABLE_NAME :
			return MachinePetLevelDictionary;
			case MACHINEPETREFORM_TABLE_NAME :
			return MachinePetReformDictionary;
			case MAXCONSTCTRL_TABLE_NAME :
			return MaxConstCtrlDictionary;
			case MISSION_TABLE_NAME :
			return MissionDictionary;
			case MISSION2_TABLE_NAME :
			return Mission2Dictionary;
			case MONSTER_TABLE_NAME :
			return MonsterDictionary;
			case MOONCARD_TABLE_NAME :
			return MoonCardDictionary;
			case MOONCARDSERVER_TABLE_NAME :
			return MoonCardServerDictionary;
			case MPPROPERTY_TABLE_NAME :
			return MpPropertyDictionary;
			case MUSIC_TABLE_NAME :
			return MusicDictionary;
			case MYBUSINESS_TABLE_NAME :
			return MyBusinessDictionary;
			case MYBUSINESSMAN_TABLE_NAME :
			return MyBusinessmanDictionary;
			case NAME_TABLE_NAME :
			return NameDictionary;
			case PAWNCOLORRATIO_TABLE_NAME :
			return PawnColorRatioDictionary;
			case PHYSICALPOWERCOST_TABLE_NAME :
			return PhysicalPowerCostDictionary;
			case PIECENAME_TABLE_NAME :
			return PieceNameDictionary;
			case PROMOTESYSTEM_TABLE_NAME :
			return PromoteSystemDictionary;
			case PROPERTY_TABLE_NAME :
			return PropertyDictionary;
			case PROPS_TABLE_NAME :
			return PropsDictionary;
			case REQUESTINFO_TABLE_NAME :
			return RequestInfoDictionary;
			case RUNE_TABLE_NAME :
			return RuneDictionary;
			case SEVENDAYS_TABLE_NAME :
			return SevendaysDictionary;
			case SHOP_TABLE_NAME :
			return ShopDictionary;
			case SKILL_TABLE_NAME :
			return SkillDictionary;
			case SKILLBUFF_TABLE_NAME :
			return SkillbuffDictionary;
			case SKYTOWER_TABLE_NAME :
			return SkyTowerDictionary;
			case SPORTSJL_TABLE_NAME :
			return SportsJLDictionary;
			case SPORTSJS_TABLE_NAME :
			return SportsJSDictionary;
			case SPORTSLV_TABLE_NAME :
			return SportsLVDictionary;
			case TOTEMS_TABLE_NAME :
			return TotemsDictionary;
			case TOTEMSCRIT_TABLE_NAME :
			return TotemsCritDictionary;
			case USERLEVEL_TABLE_NAME :
			return UserLevelDictionary;
			case VIP_TABLE_NAME :
			return VIPDictionary;
			case VIPPACKGE_TABLE_NAME :
			return VIPpackgeDictionary;
			case WARLOST_TABLE_NAME :
			return WarLostDictionary;
			case WORLDBOSS_TABLE_NAME :
			return WorldBossDictionary;
			case WORLDBOSSREWARD_TABLE_NAME :
			return WorldBossRewardDictionary;
			// The lower-case names reach their dictionaries only when spelled exactly as "action",
			// "actiontime", "pawn_drop" and "runeRate".
			case ACTION_TABLE_NAME :
			return actionDictionary;
			case ACTIONTIME_TABLE_NAME :
			return actiontimeDictionary;
			case PAWN_DROP_TABLE_NAME :
			return pawn_dropDictionary;
			case RUNERATE_TABLE_NAME :
			return runeRateDictionary;
		  // Unknown names, including null, end here. A null result is therefore different from a
		  // table that loaded but has no rows, which comes back as an empty map.
		  default:
			return null;
		}
	}
	
	/// <summary>
	/// Uses the same name matching as getTab but returns the list slot last set by AppArrayList. A
	/// valid name whose slot was never set returns null just like an unknown name, so a null result
	/// does not show which of the two happened.
	/// </summary>
	public static List<string[]> getTabArrayList(string name)
	{
		switch (name) {
			case ASSISTANT_TABLE_NAME :
			return AssistantArrayList;
			case BOX_TABLE_NAME :
			return BoxArrayList;
			case BOXDROP_TABLE_NAME :
			return BoxDropArrayList;
			case BUFFEFFECT_TABLE_NAME :
			return BuffEffectArrayList;
			case CGSOUNDCONFIG_TABLE_NAME :
			return CGSoundConfigArrayList;
			case CHARGE_TABLE_NAME :
			return ChargeArrayList;
			case DIAMOND_TABLE_NAME :
			return DiamondArrayList;
			case DROP_TABLE_NAME :
			return DropArrayList;
			case DROPGROUP_TABLE_NAME :
			return DropGroupArrayList;
			case DUNGEON_TABLE_NAME :
			return DungeonArrayList;
			case DUNGEONGROUP_TABLE_NAME :
			return DungeonGroupArrayList;
			case EQUIP_TABLE_NAME :
			return EquipArrayList;
			case EQUIPCRIT_TABLE_NAME :
			return EquipCritArrayList;
			case EQUIPSPEND_TABLE_NAME :
			return EquipSpendArrayList;
			case EQUIPSPEND2_TABLE_NAME :
			return EquipSpend2ArrayList;
			case ERROR_TABLE_NAME :
			return ErrorArrayList;
			case EVENT_TABLE_NAME :
			return EventArrayList;
			case EXCELLENCECHEST_TABLE_NAME :
			return ExcellenceChestArrayList;
			case FATESKILL_TABLE_NAME :
			return FateSkillArrayList;
			case FIGHTING_TABLE_NAME :
			return FightingArrayList;
			case FIVESTAREVALUATE_TABLE_NAME :
			return FiveStarEvaluateArrayList;
			case FORMULA_TABLE_NAME :
			return FormulaArrayList;
			case FORMULAPIECES_TABLE_NAME :
			return FormulaPiecesArrayList;
			case FRIENDBOSS_TABLE_NAME :
			return FriendBossArrayList;
			case FRIENDBOSSREWARDS_TABLE_NAME :
			return FriendBossRewardsArrayList;
			case GIFT_TABLE_NAME :
			return GiftArrayList;
			case GRADEOPEN_TABLE_NAME :
			return GradeOpenArrayList;
			case HELPER_TABLE_NAME :
			return HelperArrayList;
			case HERO_TABLE_NAME :
			return HeroArrayList;
			case HEROCOLOR_TABLE_NAME :
			return HeroColorArrayList;
			case HERODROP_TABLE_NAME :
			return HeroDropArrayList;
			case HEROFORMULA_TABLE_NAME :
			return HeroFormulaArrayList;
			case HEROLEVEL_TABLE_NAME :
			return HeroLevelArrayList;
			case HEROLOTTERY_TABLE_NAME :
			return HeroLotteryArrayList;
			case HEROMOVEMENT_TABLE_NAME :
			return HeromovementArrayList;
			case INVITATIONCONTENT_TABLE_NAME :
			return InvitationContentArrayList;
			case LOADING_TABLE_NAME :
			return LoadingArrayList;
			case MPCOMPONENTFORMULA_TABLE_NAME :
			return MPComponentFormulaArrayList;
			case MPROBOT_TABLE_NAME :
			return MProbotArrayList;
			case MACHINEINTENSE_TABLE_NAME :
			return MachineIntenseArrayList;
			case MACHINEINTENSENAME_TABLE_NAME :
			return MachineIntenseNameArrayList;
			case MACHINEPET_TABLE_NAME :
			return MachinePetArrayList;
			case MACHINEPETLEVEL_TABLE_NAME :
			return MachinePetLevelArrayList;
			case MACHINEPETREFORM_TABLE_NAME :
			return MachinePetReformArrayList;
			case MAXCONSTCTRL_TABLE_NAME :
			return MaxConstCtrlArrayList;
			case MISSION_TABLE_NAME :
			return MissionArrayList;
			case MISSION2_TABLE_NAME :
			return Mission2ArrayList;
			case MONSTER_TABLE_NAME :
			return MonsterArrayList;
			case MOONCARD_TABLE_NAME :
			return MoonCardArrayList;
			case MOONCARDSERVER_TABLE_NAME :
			return MoonCardServerArrayList;
			case MPPROPERTY_TABLE_NAME :
			return MpPropertyArrayList;
			case MUSIC_TABLE_NAME :
			return MusicArrayList;
			case MYBUSINESS_TABLE_NAME :
			return MyBusinessArrayList;
			case MYBUSINESSMAN_TABLE_NAME :
			return MyBusinessmanArrayList;
			case NAME_TABLE_NAME :
			return NameArrayList;
			case PAWNCOLORRATIO_TABLE_NAME :
			return PawnColorRatioArrayList;
			case PHYSICALPOWERCOST_TABLE_NAME :
			return PhysicalPowerCostArrayList;
			case PIECENAME_TABLE_NAME :
			return PieceNameArrayList;
			case PROMOTESYSTEM_TABLE_NAME :
			return PromoteSystemArrayList;
			case PROPERTY_TABLE_NAME :
			return PropertyArrayList;
			case PROPS_TABLE_NAME :
			return PropsArrayList;
			case REQUESTINFO_TABLE_NAME :
			return RequestInfoArrayList;
			case RUNE_TABLE_NAME :
			return RuneArrayList;
			case SEVENDAYS_TABLE_NAME :
			return SevendaysArrayList;
			case SHOP_TABLE_NAME :
			return ShopArrayList;
			case SKILL_TABLE_NAME :
			return SkillArrayList;
			case SKILLBUFF_TABLE_NAME :
			return SkillbuffArrayList;
			case SKYTOWER_TABLE_NAME :
			return SkyTowerArrayList;
			case SPORTSJL_TABLE_NAME :
			return SportsJLArrayList;
			case SPORTSJS_TABLE_NAME :
			return SportsJSArrayList;
			case SPORTSLV_TABLE_NAME :
			return SportsLVArrayList;
			case TOTEMS_TABLE_NAME :
			return TotemsArrayList;
			case TOTEMSCRIT_TABLE_NAME :
			return TotemsCritArrayList;
			case USERLEVEL_TABLE_NAME :
			return UserLevelArrayList;
			case VIP_TABLE_NAME :
			return VIPArrayList;
			case VIPPACKGE_TABLE_NAME :
			return VIPpackgeArrayList;
			case WARLOST_TABLE_NAME :
			return WarLostArrayList;
			case WORLDBOSS_TABLE_NAME :
			return WorldBossArrayList;
			case WORLDBOSSREWARD_TABLE_NAME :
			return WorldBossRewardArrayList;
			case ACTION_TABLE_NAME :
			return actionArrayList;
			case ACTIONTIME_TABLE_NAME :
			return actiontimeArrayList;
			case PAWN_DROP_TABLE_NAME :
			return pawn_dropArrayList;
			case RUNERATE_TABLE_NAME :
			return runeRateArrayList;
		  default:
			return null;
		}
	}
	
	/// <summary>
	/// Stores the given list in the named table's slot, replacing any earlier list; passing null
	/// clears the slot. Only the reference is kept, so later changes the caller makes to that list
	/// show through getTabArrayList. A name that matches no case does nothing and reports nothing,
	/// because this switch has no default.
	/// </summary>
	public static void AppArrayList(string name, List<string[]> newArrayList)
	{
		// Each case ends with break because C# does not allow falling through from one non-empty
		// case into the next.
		switch (name) {
			case ASSISTANT_TABLE_NAME :
			AssistantArrayList = newArrayList;
			break;
			case BOX_TABLE_NAME :
			BoxArrayList = newArrayList;
			break;
			case BOXDROP_TABLE_NAME :
			BoxDropArrayList = newArrayList;
			break;
			case BUFFEFFECT_TABLE_NAME :
			BuffEffectArrayList = newArrayList;
			break;
			case CGSOUNDCONFIG_TABLE_NAME :
			CGSoundConfigArrayList = newArrayList;
			break;
			case CHARGE_TABLE_NAME :
			ChargeArrayList = newArrayList;
			break;
			case DIAMOND_TABLE_NAME :
			DiamondArrayList = newArrayList;
			break;
			case DROP_TABLE_NAME :
			DropArrayList = newArrayList;
			break;
			case DROPGROUP_TABLE_NAME :
			DropGroupArrayList = newArrayList;
			break;
			case DUNGEON_TABLE_NAME :
			DungeonArrayList = newArrayList;
			break;
			case DUNGEONGROUP_TABLE_NAME :
			DungeonGroupArrayList = newArrayList;
			break;
			case EQUIP_TABLE_NAME :
			EquipArrayList = newArrayList;
			break;
			case EQUIPCRIT_TABLE_NAME :
			EquipCritArrayList = newArrayList;
			break;
			case EQUIPSPEND_TABLE_NAME :
			EquipSpendArrayList = newArrayList;
			break;
			case EQUIPSPEND2_TABLE_NAME :
			EquipSpend2ArrayList = newArrayList;
			break;
			case ERROR_TABLE_NAME :
			ErrorArrayList = newArrayList;
			break;
			case EVENT_TABLE_NAME :
			EventArrayList = newArrayList;
			break;
			case EXCELLENCECHEST_TABLE_NAME :
			ExcellenceChestArrayList = newArrayList;
			break;
			case FATESKILL_TABLE_NAME :
			FateSkillArrayList = newArrayList;
			break;
			case FIGHTING_TABLE_NAME :
			FightingArrayList = newArrayList;
			break;
			case FIVESTAREVALUATE_TABLE_NAME :
			FiveStarEvaluateArrayList = newArrayList;
			break;
			case FORMULA_TABLE_NAME :
			FormulaArrayList = newArrayList;
			break;
			case FORMULAPIECES_TABLE_NAME :
			FormulaPiecesArrayList = newArrayList;
			break;
			case FRIENDBOSS_TABLE_NAME :
			FriendBossArrayList = newArrayList;
			break;
			case FRIENDBOSSREWARDS_TABLE_NAME :
			FriendBossRewardsArrayList = newArrayList;
			break;
			case GIFT_TABLE_NAME :
			GiftArrayList = newArrayList;
			break;
			case GRADEOPEN_TABLE_NAME :
			GradeOpenArrayList = newArrayList;
			break;
			case HELPER_TABLE_NAME :
			HelperArrayList = newArrayList;
			break;
			case HERO_TABLE_NAME :
			HeroArrayList = newArrayList;
			break;
			case HEROCOLOR_TABLE_NAME :
			HeroColorArrayList = newArrayList;
			break;
			case HERODROP_TABLE_NAME :
			HeroDropArrayList = newArrayList;
			break;
			case HEROFORMULA_TABLE_NAME :
			HeroFormulaArrayList = newArrayList;
			break;
			case HEROLEVEL_TABLE_NAME :
			HeroLevelArrayList = newArrayList;
			break;
			case HEROLOTTERY_TABLE_NAME :
			HeroLotteryArrayList = newArrayList;
			break;
			case HEROMOVEMENT_TABLE_NAME :
			HeromovementArrayList = newArrayList;
			break;
			case INVITATIONCONTENT_TABLE_NAME :
			InvitationContentArrayList = newArrayList;
			break;
			case LOADING_TABLE_NAME :
			LoadingArrayList = newArrayList;
			break;
			case MPCOMPONENTFORMULA_TABLE_NAME :
			MPComponentFormulaArrayList = newArrayList;
			break;
			case MPROBOT_TABLE_NAME :
			MProbotArrayList = newArrayList;
			break;
			case MACHINEINTENSE_TABLE_NAME :
			MachineIntenseArrayList = newArrayList;
			break;
			case MACHINEINTENSENAME_TABLE_NAME :
			MachineIntenseNameArrayList = newArrayList;
			break;
			case MACHINEPET_TABLE_NAME :
			MachinePetArrayList = newArrayList;
			break;
			case MACHINEPETLEVEL_TABLE_NAME :
			MachinePetLevelArrayList = newArrayList;
			break;
			case MACHINEPETREFORM_TABLE_NAME :
			MachinePetReformArrayList = newArrayList;
			break;
			case MAXCONSTCTRL_TABLE_NAME :
			MaxConstCtrlArrayList = newArrayList;
			break;
			case MISSION_TABLE_NAME :
			MissionArrayList = newArrayList;
			break;
			case MISSION2_TABLE_NAME :
			Mission2ArrayList = newArrayList;
			break;
			case MONSTER_TABLE_NAME :
			MonsterArrayList = newArrayList;
			break;
			case MOONCARD_TABLE_NAME :
			MoonCardArrayList = newArrayList;
			break;
			case MOONCARDSERVER_TABLE_NAME :
			MoonCardServerArrayList = newArrayList;
			break;
			case MPPROPERTY_TABLE_NAME :
			MpPropertyArrayList = newArrayList;
			break;
			case MUSIC_TABLE_NAME :
			MusicArrayList = newArrayList;
			break;
			case MYBUSINESS_TABLE_NAME :
			MyBusinessArrayList = newArrayList;
			break;
			case MYBUSINESSMAN_TABLE_NAME :
			MyBusinessmanArrayList = newArrayList;
			break;
			case NAME_TABLE_NAME :
			NameArrayList = newArrayList;
			break;
			case PAWNCOLORRATIO_TABLE_NAME :
			PawnColorRatioArrayList = newArrayList;
			break;
			case PHYSICALPOWERCOST_TABLE_NAME :
			PhysicalPowerCostArrayList = newArrayList;
			break;
			case PIECENAME_TABLE_NAME :
			PieceNameArrayList = newArrayList;
			break;
			case PROMOTESYSTEM_TABLE_NAME :
			PromoteSystemArrayList = newArrayList;
			break;
			case PROPERTY_TABLE_NAME :
			PropertyArrayList = newArrayList;
			break;
			case PROPS_TABLE_NAME :
			PropsArrayList = newArrayList;
			break;
			case REQUESTINFO_TABLE_NAME :
			RequestInfoArrayList = newArrayList;
			break;
			case RUNE_TABLE_NAME :
			RuneArrayList = newArrayList;
			break;
			case SEVENDAYS_TABLE_NAME :
			SevendaysArrayList = newArrayList;
			break;
			case SHOP_TABLE_NAME :
			ShopArrayList = newArrayList;
			break;
			case SKILL_TABLE_NAME :
			SkillArrayList = newArrayList;
			break;
			case SKILLBUFF_TABLE_NAME :
			SkillbuffArrayList = newArrayList;
			break;
			case SKYTOWER_TABLE_NAME :
			SkyTowerArrayList = newArrayList;
			break;
			case SPORTSJL_TABLE_NAME :
			SportsJLArrayList = newArrayList;
			break;
			case SPORTSJS_TABLE_NAME :
			SportsJSArrayList = newArrayList;
			break;
			case SPORTSLV_TABLE_NAME :
			SportsLVArrayList = newArrayList;
			break;
			case TOTEMS_TABLE_NAME :
			TotemsArrayList = newArrayList;
			break;
			case TOTEMSCRIT_TABLE_NAME :
			TotemsCritArrayList = newArrayList;
			break;
			case USERLEVEL_TABLE_NAME :
			UserLevelArrayList = newArrayList;
			break;
			case VIP_TABLE_NAME :
			VIPArrayList = newArrayList;
			break;
			case VIPPACKGE_TABLE_NAME :
			VIPpackgeArrayList = newArrayList;
			break;
			case WARLOST_TABLE_NAME :
			WarLostArrayList = newArrayList;
			break;
			case WORLDBOSS_TABLE_NAME :
			WorldBossArrayList = newArrayList;
			break;
			case WORLDBOSSREWARD_TABLE_NAME :
			WorldBossRewardArrayList = newArrayList;
			break;
			case ACTION_TABLE_NAME :
			actionArrayList = newArrayList;
			break;
			case ACTIONTIME_TABLE_NAME :
			actiontimeArrayList = newArrayList;
			break;
			case PAWN_DROP_TABLE_NAME :
			pawn_dropArrayList = newArrayList;
			break;
			case RUNERATE_TABLE_NAME :
			runeRateArrayList = newArrayList;
			break;
		}
	}
}
