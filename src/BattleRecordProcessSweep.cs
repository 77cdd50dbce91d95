/*
 * Runs a sweep without real fights, one wave per entry in the dungeon's enemyBattleDatas. For each
 * wave, the player camp runs and the enemy wave is loaded and slid in. All five enemy slots then
 * lose their full HP, and the slots are cleared. This repeats until every wave has run, and then
 * End is called. sweepProgress counts finished waves, is reset by Execute and is exposed through
 * SweepProgress.
 */
using UnityEngine;
using System;

public class BattleRecordProcessSweep : IBattleRecordProcess, IBattleInstance
{
    private static BattleRecordProcessSweep instance;

    private int sweepProgress;

    public BattleRecordProcessSweep()
    {
  
    }

    public static BattleRecordProcessSweep GetInstance()
    {
        if (instance == null)
        {
            instance = new BattleRecordProcessSweep();
        }

        return instance;
    }

    private Transform EnemyForce
    {
        get
        {
            return Function.GetChindrenTransform("EnemyForce", GameObject.Find("Datapoints").transform);  
        }
    }

    public int SweepProgress
    {
        get
        {
            return sweepProgress;
        }
    }

    private int mapSweepTime
    {
        get
        {
            // The map's mapSweepTime in seconds is converted to milliseconds for
            // TaskManager.Timeout.
            return Convert.ToInt32(BattleGlobe.GetInstance().mapScript.mapSweepTime * 1000);
        }
    }
     
    public void Execute()
    {
        sweepProgress = 0;

        BattleGlobe.GetInstance().mapScript.SetSweepMapActive();

        StartMapScroll();
    }

    public void End()
    {
        BattleGlobe.GetInstance().BattleRecordEnd();
    }


    public void Release()
    {
        instance = null;
    }

    private void StartMapScroll()
    {
        BattleGlobe.GetInstance().PlayAnimation(1, DB.HEROMOVEMENT_RUN, 1.5f);

        AudioManager.PlaySound("UI_SoundNormal1");


        // Enemies appear and are knocked out at a third of the sweep time, and the wave is cleared
        // at 2.5 times it. For example, 1.2 s gives 400 ms and 3000 ms.
        TaskManager.Timeout(() =>
        {
            MapScrollActiveEnemy();

            for (int i = 0; i < 5; i++)
            {
                BattleData data = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(0, i);

                // There is no IsEmpty check here, so every slot 0–4 gets LowerHP with its current
                // HP.
                BattleGlobe.GetInstance().LowerHP(0, i, Convert.ToInt32(data.hp), false);
            }

        }, mapSweepTime / 3);

        TaskManager.Timeout(() =>
        {
            ReleaseSubEnemy();

            MapScrollEnd();

        }, Convert.ToInt32(mapSweepTime * 2.5f));
    }

    private void MapScrollActiveEnemy()
    {
        BattleInfoManager.LoadSweepEnemy();

        BattleGlobe.GetInstance().PlayAnimation(0, DB.HEROMOVEMENT_IDLE, 1f);

        iTween.MoveBy(EnemyForce.gameObject, iTween.Hash("x", BattleGlobe.GetInstance().mapScript.mapMoveDistance * 1.7f, "time", BattleGlobe.GetInstance().mapScript.mapScrollTime * 2, "easeType", iTween.EaseType.linear));
    }

    private void MapScrollEnd()
    {
        sweepProgress++;

        // The loop goes back through StartMapScroll until one wave per entry has run. With 3
        // entries, progress goes 1, 2, 3, and End follows the third wave.
        if (sweepProgress < BattleGlobe.GetInstance().dungeon.enemyBattleDatas.Count)
        {
            StartMapScroll();
        }
        else
        {
            BattleGlobe.GetInstance().PlayAnimation(1, DB.HEROMOVEMENT_IDLE, 1f);

            End();
        }
    }

    /// <summary>
    /// Marks all five enemy slots empty and clears their skills, then removes the camp 0 UI. It
    /// also puts EnemyForce back at the origin, so the next wave's MoveBy starts from zero.
    /// </summary>
    private void ReleaseSubEnemy()
    {
        for (int i = 0; i < 5; i++)
        {
            BattleData data = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(0,i);
            data.IsEmpty = true;
            data.skill.CleanSkill();
            data.fitSkill.CleanSkill();
        }

        UIManager.Get<UIBattle>().ReleaseSubUI(0);

        EnemyForce.localPosition = Vector3.zero;
    }
}
