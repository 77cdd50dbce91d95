/// <summary>
/// Collects, as const fields, the string names played for screens, UI events, battle events and
/// hero talk lines, so callers refer to an event rather than to a raw string. Several events share
/// one value: LOGMUSIC and HOMEMUSIC both hold "Music_1", five screens share "Music_3", and many UI
/// events hold "UI_SoundNormal1". A value alone therefore cannot tell which event asked for it.
/// Each field is independent, so editing one changes only that event even where values match. The
/// talk lines come in female and male pairs for the same event.
/// </summary>
public class MusicType
{
    public const string LOGMUSIC                    = "Music_1";// 登陆界面
    public const string CREATROLEMUSIC              = "Music_4";// 创建角色界面
    public const string HOMEMUSIC                   = "Music_1";// 主界面
    public const string FBGROUPMUSIC                = "Music_2";// 副本选择界面
    public const string ACTIVITYMUSIC               = "Music_3";// 活动界面
    public const string TOWERMUSIC                  = "Music_3";// 天空斗场界面
    public const string ARENAMUSIC                  = "Music_3";// 竞技场界面
    public const string SUIPIANZHANMUSIC            = "Music_3";// 碎片战界面
    public const string FRIENDBOSSMUSIC = "Music_3";//好友BOSS战
    public const string LOG_LOGSUCCEED             = "UI_SoundNormal1";// 恭喜祢获得新手大礼
    public const string LOG_REGISTERSUCCEED        = "UI_SoundNormal1";// 恭喜祢已成功创建角色
    public const string LOG_INTOTHENEWWORLD        = "UI_SoundNormal1";// 《时光之链》全新登場
    public const string FINGT_WIN                                      = "UI_SoundNormal3";// 战斗胜利音效
    public const string FINGT_FBWIN                                = "UI_SoundNormal4";// 战斗前挨揍会有的音效
    public const string FINGT_FIGHTLOSE                                = "UI_SoundNormal5";// 战斗失败音效
    public const string FINGT_FIGHTRUN                             = "UI_SoundNormal1";// 战斗而跑路的声音文件
    public const string FINGT_SKILLRELEASE                         = "UI_SoundNormal7";// 技能释放音效
    public const string COMMON_INTERFACEOPEN                       = "UI_SoundNormal1";// 打开页签的音效
    public const string COMMON_INTERFACECLOSE                      = "UI_SoundNormal1";// 关闭页签的音效
    public const string COMMON_TAPCHANGE                           = "UI_SoundNormal10";// 所有页签切换音效
    public const string COMMON_EXPUP                               = "UI_SoundNormal11";// 战斗获得经验音效
    public const string COMMON_BUTTONINVALID                       = "UI_SoundNormal12";// 按钮无效化时音效
    public const string JIXIESHOU_TRANSFORM1                       = "UI_SoundNormal13";// 装备碎片界面切换武器使用
    public const string JIXIESHOU_LEVELUP                      = "UI_SoundNormal14";// 机械师升级使用
    public const string JIXIESHOU_EVOLUTION2                       = "UI_SoundNormal15";// 机械师进阶成功时
    public const string JIXIESHOU_EVOLUTION3                       = "UI_SoundNormal1";// 机械师进阶失败
    public const string JINGJICHANG_FANPAI                         = "UI_SoundNormal1";// 竞技场翻牌
    public const string JINGJICHANG_SHUAXIN                        = "UI_SoundNormal1";// 竞技场刷新
    public const string SUIPIANZHAN_COMPOSE1                       = "UI_SoundNormal1";// 碎片合成失败
    public const string SUIPIANZHAN_COMPOSE2                       = "UI_SoundNormal20";// 碎片合成
    public const string SHOP_DRAWCARD1                             = "UI_SoundNormal21";// 抽卡一次(没抽出碎片)
    public const string SHOP_DRAWCARD2                             = "UI_SoundNormal22";// 抽卡一次(抽出碎片)
    public const string TONGTIANTA_OPENBOX                         = "UI_SoundNormal1";// 打开宝箱
    public const string COMMON_BUTTON                               = "UI_SoundNormal1000";// 按钮通用
    public const string FINGT_USESKILL                              = "UI_SoundNormal1001";// 战斗使用技能
    public const string COMMON_SOLD                                 = "UI_SoundNormal1002";// 物品出售
    public const string ITEM_USE                                    = "UI_SoundNormal1003";// 道具使用
    public const string MISSION_COMPLETE                            = "UI_SoundNormal1004";// 任务完成
    public const string RUNE_LEVELUP                                = "UI_SoundNormal1005";// 符文界面升级
    public const string RUNE_PUTON                                  = "UI_SoundNormal1006";// 符文镶嵌
    public const string RUNE_REMOVE                                 = "UI_SoundNormal1007";// 符文拆卸
    public const string TOTEM_LEVELUP                               = "UI_SoundNormal1008";// 图腾界面升级
    public const string JIXIESHOU_EVOLUTION1                        = "UI_SoundNormal1009";// 机械师进阶使用
    public const string EQUIP_LEVELUP1                             = "UI_SoundNormal24";// 装备升级
    public const string EQUIP_LEVELUP2                                 = "UI_SoundNormal25";//装备界面升级
    public const string COMMON_NUMBERINCREASE                      = "UI_SoundNormal26";// 通用数字增长音效
    public const string LOUDSPEAKER                                = "UI_SoundNormal27";// 广播消息
    public const string MAP_HITBUILDING1                           = "UI_SoundNormal28";// 主城地图打到建筑物的声音
    public const string MAP_HITBUILDING2                           = "UI_SoundNormal1000";// 主城地图打到建筑物的声音
    public const string TOTEM_LEVELUPLOSE                          = "UI_SoundNormal29"; // 图腾界面升级失败使用
    public const string JIXIESHOU_EVOLUTION4                       = "UI_SoundNorma30";   // 机械手进阶消耗碎片数量超过当前数量使用
    public const string USER_LEVELUP                               = "UI_SoundNormal14"; // ：玩家升级时候使用 性别无关
    public const string HERO_LEVELUP                               = "UI_SoundNormal14"; // ：机械升级时候使用 性别无关
    public const string HERO_ABILITYUP                             = "UI_SoundNormal31"; // ：机械手发现内核裂痕时候使用 性别无关
    public const string JINGJICHANG_LINGJIANG                      = "UI_SoundNormal22"; // ：竞技场战斗获得经验使用 性别无关
    public const string HERO_FEMALESHENGXINGTALK                   = "0nvxingtongyong3"; //机械对话女生发生升星事件时院用 女性专用
    public const string HERO_MALESHENGXINGTALK                     = "0nanxingtongyong3"; //机械对话男生发生升星事件时院用 男性专用
    public const string HERO_FEMALELEVELUPTALK                     = "0nvxingtongyong1"; //机械对话女生发生升级事件时院用 女性专用
    public const string HERO_MALELEVELUPTALK                       = "0nanxingtongyong1"; //机械对话男生发生升级事件时院用 男性专用
    public const string HERO_FEMALEEXPUPTALK                       = "0nvxingtongyong2"; //机械对话女生发生获得经验事件时院用 女性专用
    public const string HERO_MALEEXPUPTALK = "0nanxingtongyong2"; //机械对话男生发生获得经验事件时院用 男性专用
}
