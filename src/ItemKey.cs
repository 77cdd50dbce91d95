/// <summary>
///  对应itemRes.plist的key
/// </summary>
public class ItemKey
{
    /// <summary>
    /// Item ids from the table the summary names. The same words appear in ShopKey with other
    /// numbers (MIANBAO is 3 here and 12 there), so an item id and a shop id must not be swapped.
    /// </summary>
    public const  int JIXIEBUJIAN       =   2;
    public const  int MIANBAO           =   3;
    public const  int MONENGYAOJI       =   4;
    public const  int HUOLIYAOSHUI      =   5;
    public const  int LANGMUJIU         =   6;
    public const  int FUTEJIA           =   7;
    public const  int FENGBAOLIEJIU     =   8;
    /// <summary>
    /// The numeric suffix does not order the ids: ZUANSHI_2000 is 9 while ZUANSHI_1000 is 10.
    /// </summary>
    public const  int ZUANSHI_2000      =   9;
    public const  int ZUANSHI_1000      =   10;
    public const  int AERFALIHE         =   11;
    public const  int BEITALIHE         =   12;
    public const  int NEIHELINGJIAN     =   14;
    /// <summary>
    /// After 14 the ids jump to 33 and then to 59; the numbers in between have no constant here.
    /// </summary>
    public const  int CHAIFENJUANZHOU   =   33;
    /// <summary>
    /// Boxes 1 to 7 run from 59 to 65 with no gap, so box n is 58 + n. VIP_1 to VIP_7 further down
    /// are a separate run, 170 to 176.
    /// </summary>
    public const  int VIPBAOXIANG_1     =   59;
    public const  int VIPBAOXIANG_2     =   60;
    public const  int VIPBAOXIANG_3     =   61;
    public const  int VIPBAOXIANG_4     =   62;
    public const  int VIPBAOXIANG_5     =   63;
    public const  int VIPBAOXIANG_6     =   64;
    public const  int VIPBAOXIANG_7     =   65;
    public const int JINSHA = 66;          //金沙
    public const int JINTIAO = 67;         //金条
    public const int JINZHUAN = 68;        //金砖
    /// <summary>
    /// The five colour tiers run from 69 to 73 in a row.
    /// </summary>
    public const  int HUOBANHECHENGJUANLV = 69;      //绿色
    public const  int HUOBANHECHENGJUANLAN = 70;      //蓝色
    public const  int HUOBANHECHENGJUANZI  = 71;      //紫色
    public const  int HUOBANHECHENGJUANCHENG = 72;      //橙色
    public const  int HUOBANHECHENGJUANHONG = 73;      //红色
    public const int XIAOMIANBAO = 74;      //小面包
    public const int DAMIANBAO = 75;       //大面包
    public const int MOLIYAOJIXIAO = 76;        //魔力药剂小
    public const int HUOLIYAOSHUIXIAO = 77;         //活力药水小
    public const  int XIAOTONGCHUI = 78;      //小铜锤
    public const  int XIAOYINCHUI = 79;      //小银锤
    public const  int XIAOJINCHUI = 80;      //小金锤
    public const  int BAIJINDACHUI = 81;      //白金大锤
    public const  int JINGANGWUDIZUAN = 82;      //金刚钻
    public const  int TONGHETAO = 83;      //铜核桃
    public const  int YINHETAO = 84;      //银核桃
    public const  int JINHETAO = 85;      //金核桃
    public const  int BAIJINHETAO = 86;      //白金核桃
    public const  int JINGANGHETAO = 87;      //金刚核桃
    public const int XIAOQIAOSHENMILIHE = 88;		// 小巧神秘礼盒
	public const int JINGZHISHENMILIHE = 89;		// 精致神秘礼盒
	public const int GUIZHONGSHENMILIHE = 90;		// 贵重神秘礼盒
    public const int BINJILIN = 91;	    //冰淇淋
    public const int BEIBAOGEZI_5 = 92;
    public const int HUOBANGEZI_5  = 93;
	/// <summary>
	/// Four pairs, 94 to 101, each pair sharing one name stem.
	/// </summary>
	public const int DANDANΑ = 94;  // 车辆单元
	public const int DANDANΒ	= 95;  // 车辆单元
	public const int SIJIAOΑ	= 96;  // 车辆单元
	public const int SIJIAOΒ	  = 97;  // 车辆单元
	public const int ZHANCHEΑ	= 98;  // 车辆单元
	public const int ZHANCHEΒ	= 99;  // 车辆单元
	public const int FEIHUΑ	  = 100;  // 车辆单元
	public const int FEIHUΒ	  = 101;  // 车辆单元
    public const int YUEKA          = 102;      //月卡
    public const int ZUANSHI_5          = 103;      //钻石-5
    public const int ZUANSHI_10          = 104;      //钻石
    public const int HUOBAOYAOQINGBAOXIANG = 105;        //伙伴招募
    public const int HUOBANJIESHOUBAOXIANG = 106;        //伙伴接收
    public const int PINGJIABAOXIANG = 107;        //品阶
    /// <summary>
    /// Tiers 1 to 5 run from 108 to 112, so tier n is 107 + n.
    /// </summary>
    public const int JIXIELIHE_1 = 108;        //机械碎片
    public const int JIXIELIHE_2 = 109;        //机械碎片
    public const int JIXIELIHE_3 = 110;        //机械碎片
    public const int JIXIELIHE_4 = 111;        //机械碎片
    public const int JIXIELIHE_5 = 112;        //机械碎片
    //vip礼包
    public const int 容量扩充礼包 = 169;
    public const int VIP_1 = 170;
    public const int VIP_2 = 171;
    public const int VIP_3 = 172;
    public const int VIP_4 = 173;
    public const int VIP_5 = 174;
    public const int VIP_6 = 175;
    public const int VIP_7 = 176;
    //赠送礼包
    public const int HEROEXP_GIFT = 192;   //经验赠送包
    public const int GOLD_GIFT = 193;      //金币大礼包
    public const int RUNEPIECE_4 = 194;    //至尊碎片
    public const int EQUIPPIECE_5 = 195;    //龙魂碎片
    /// <summary>
    /// The ids run from 196 to 203 one apart, while the levels step by 10 and then by 5, so no
    /// single formula gives the id from the level.
    /// </summary>
    public const int LEVELBOX_10 = 196;     //10级礼包(钻石)
    public const int LEVELBOX_20 = 197;     //20级礼包
    public const int LEVELBOX_25 = 198;     //25级礼包
    public const int LEVELBOX_30 = 199;     //30级礼包
    public const int LEVELBOX_35 = 200;     //35级礼包
    public const int LEVELBOX_40 = 201;     //40级礼包
    public const int LEVELBOX_45 = 202;     //45级礼包
    public const int LEVELBOX_50 = 203;     //50级礼包
    /// <summary>
    /// The last block, 219 to 222, follows a gap after 203.
    /// </summary>
    public const int DINGSHILIBAO = 219;    //定时礼包
    public const int WOAISHOURENLIBAO = 220; //我爱手柔的礼包
    public const int FENGCEHUIKUI_1 = 221;  //15级能力封测返利礼包
    public const int FENGCEHUIKUI_2 = 222;  //40级能力封测返利礼包
}
