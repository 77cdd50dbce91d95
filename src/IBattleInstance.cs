// 战斗具体实例
public interface IBattleInstance 
{
    // 释放战斗相关的资源
    void Release();

}
