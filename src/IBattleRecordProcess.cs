/// <summary>
/// Execute runs a record, End finishes it.
/// </summary>
public interface IBattleRecordProcess
{
    // 记录执行
    void Execute();
    
    // 结束
    void End();

}
