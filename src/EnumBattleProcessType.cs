/// <summary>
/// REALTIME is zero and therefore the default process type.
/// </summary>
public enum EnumBattleProcessType: uint
{
    ///动作实时处理, 性能
    REALTIME = 0,    
    REPLY,  //回放，不执行实际的动作，只回放录制的信息，demo
}
