/// <summary>
/// Values up to 23 are item kinds; 1000 and above are a separate range for user stats.
/// </summary>
public enum ItemType
{
    None = 0,
    Equip = 1,  //装备
    Item = 2,   //物品
    Hero = 3,   //冒险者
    BagSlot = 4,    //背包扩展
    /// <summary>
    /// Gold and Coin match fixed item table ids 5 and 6.
    /// </summary>
    Gold = 5,   //物品表id5为金币
    Coin = 6,   //物品表id6为魔晶
    Energy = 7, //体力光环
    AchievePoint = 8,//荣誉
    Transformer = 9,      //器灵碎片
    Magicka = 10,    //魔力源核
    Chest = 11,      //宝箱，神器创世宝箱，
    MonthCard = 12,   //月卡
    HeroSlot = 13,    // 冒险者格子                             
    PK = 14, // PK点
    ChestKey = 15,//开启宝箱钥匙
    TransUpgradeStuff = 16, //升级材料
    TransCoreStuff = 17,   //核心材料
    TransRemakeStuff = 18,  //定制材料
    HeroComposeScroll = 19, //合成卷轴
    Totem = 20,             //图腾值
    ArenaTimes = 21,        //竞技场挑战次数

    /// <summary>
    /// Chip and Rune continue the item range after ArenaTimes.
    /// </summary>
    Chip = 22,              //金刚碎片
    Rune = 23,              //金刚石

    /// <summary>
    /// UserExp and UserLevel start at 1000 to stay clear of item kinds.
    /// </summary>
    UserExp = 1000, // 用户经验
    UserLevel = 1001, //用户等级

    /// <summary>
    /// Skill continues the 1000 range at 1002.
    /// </summary>
    Skill = 1002 //技能
}
