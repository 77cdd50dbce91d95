/*
 * Singleton battle-record process for sweeps whose Execute and End do nothing; besides Release,
 * which drops the singleton, its only work is StartMapScroll, which asks BattleGlobe's map script
 * to activate the map.
 */
using UnityEngine;

/// <summary>
/// 扫荡的战场管理
/// </summary>
public class SweepManager : IBattleRecordProcess, IBattleInstance
{
    private static SweepManager instance;

    public SweepManager()
    {
        
    }

    public static SweepManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SweepManager();
        }
        return instance;
    }

    #region battle flow logic

    public void Execute()
    {
    }

    public void End()
    {

    }
    #endregion

    public void Release()
    {
        instance = null;
    }

    #region 扫荡地图
    /// <summary>
    /// 开始播放地图滚动动画
    /// </summary>
    private void StartMapScroll()
    {
        BattleGlobe.GetInstance().mapScript.SetMapActive();
    }
    #endregion
}
