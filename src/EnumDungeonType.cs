/// <summary>
/// Starts at 1; WORLDBOSS is 7.
/// </summary>
public enum EnumDungeonType: uint
{
    MONSTER = 1,  //怪物数值副本，也就是聊天副本
    ARENA,  //竞技场返回的玩家数据
    ORE,  //黑雾矿石返回的玩家数据
    FIRENDBOSS,  //好友BOSS
    ACTIVITY, //段位赛等活动数据
    SKY,  //通天塔
    WORLDBOSS,   //世界BOSS
}
