/// <summary>
/// Starts at 1; later members count up, DALY_SYNTHESIS is 6.
/// </summary>
public enum DalyMissionType
{
    DALY_AREN = 1,   //竞技挑战
    DALY_ORE,        //迷雾之森
    DALY_ACTIVITY,     //好友祈祷
    DALY_FRIEND_BOSS,    //星魂（好友BOSS）
    DALY_DUNGEON,    //活动副本
    DALY_SYNTHESIS   //转化
}
