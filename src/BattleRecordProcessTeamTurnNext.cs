/*
 * Swaps in the next team of the camp named by battleRecord.teamTurnNextCamp and walks it onto the
 * field. Execute releases that camp's previous level, loads player or enemy data, resets the
 * attack queue and restarts that camp's cooldown. It also resets the other camp's machine to level
 * 0. Inside Lazy.Start, the camp's models move over 1.5 s while running, then switch to idle after
 * 1500 ms before End. End refreshes activity progress before calling BattleRecordEnd.
 */
using System;
using UnityEngine;

public class BattleRecordProcessTeamTurnNext : IBattleRecordProcess, IBattleInstance
{
    private static BattleRecordProcessTeamTurnNext instance;

    public BattleRecordProcessTeamTurnNext()
    {
    }

    public static BattleRecordProcessTeamTurnNext GetInstance()
    {
        if (instance == null)
        {
            instance = new BattleRecordProcessTeamTurnNext();
        }

        return instance;
    }

    public void Execute()
    {
        BattleRecord battleRecord = BattleGlobe.GetInstance().battleRecord;

        Lazy.Ready();

        /*出场方向*/
        float startz = 0f;

        /*释放上一波敌方中场的英雄*/
        BattleGlobe.GetInstance().ReleaseSubLevel(battleRecord.teamTurnNextCamp);

        Debug.Log("准备切换数据");
        // 准备下一波英雄
        if (battleRecord.teamTurnNextCamp == 1)
        {
            // The sign of startz sets the entry direction: +15 for camp 1 and -15 otherwise.
            // Heroes move along z by this amount, and the machine moves along x by the same
            // amount.
            startz = 15;

            BattleInfoManager.LoadPlayer();
        }
        else
        {
            startz = -15;

            BattleInfoManager.LoadEnemy();
        }
        Debug.Log("切换数据完毕");
        // 重置战斗升级序列
        AttackActionQueue.GetInstance().ResetQueue();

        UIManager.Get<UIBattle>().RunPublicCD(battleRecord.teamTurnNextCamp, BattleGlobe.GetInstance().BattleDurationTime);

        UIManager.Get<UIBattle>().SetPlayerSkillIconClick(true);

        /*重置机甲*/
        int otherCamp = BattleGlobe.GetInstance().GetOtherCamp(battleRecord.teamTurnNextCamp);

        ActorBattle otherMachine = BattleGlobe.GetInstance().GetCampMachineActorBattle(otherCamp);

        // The machine being reset belongs to the opposing camp, not to the camp that is turning
        // over.
        if (!otherMachine.IsEmpty)
        {
            otherMachine.SetMachinLevel(0);

            UIManager.Get<UIBattle>().PlayerMachineReSet();
        }

        Lazy.Start(() =>
            {
                ActorBattle[] actors = BattleGlobe.GetInstance().GetCampHeroActorBattles(battleRecord.teamTurnNextCamp);

                ActorBattle machine = BattleGlobe.GetInstance().GetCampMachineActorBattle(battleRecord.teamTurnNextCamp);

                for (int i = 0; i < actors.Length; i++)
                {
                    // Empty slots and actors without a model are skipped.
                    if (!actors[i].IsEmpty && actors[i].Model != null)
                    {
                        iTween.MoveBy(actors[i].Model, iTween.Hash("z", startz, "time", 1.5f, "easeType", iTween.EaseType.linear));
                    }
                }

                if (machine != null && machine.Model != null)
                {
                    iTween.MoveBy(machine.Model, iTween.Hash("x", startz, "time", 1.5f, "easeType", iTween.EaseType.linear));
                }

                BattleGlobe.GetInstance().PlayAnimation(battleRecord.teamTurnNextCamp, DB.HEROMOVEMENT_RUN, 1f);

                // The 1500 ms delay matches the 1.5 s move, so the idle animation starts as the
                // models arrive.
                TaskManager.Timeout(() =>
                    {
                        BattleGlobe.GetInstance().PlayAnimation(battleRecord.teamTurnNextCamp, DB.HEROMOVEMENT_IDLE, 1f);

                        End();

                    }, 1500);

            });
    }


    public void End()
    {
        UIManager.Get<UIBattle>().UpdateActivityProgress();

        BattleGlobe.GetInstance().BattleRecordEnd();
    }


    public void Release()
    {
        instance = null;
    }
}
