/*
 * Puts the next enemy team straight into place, with no scroll or waiting. Execute runs
 * synchronously and does the following in order: loads the enemies, resets the attack queue, sets
 * idle animations and restarts both camps' public cooldowns. It then enables skill icons, resets
 * the player machine to level 0, advances duplicateProgress and ends the record.
 */
using UnityEngine;

public class BattleRecordProcessTeamDirectAppear : IBattleRecordProcess, IBattleInstance
{
    private static BattleRecordProcessTeamDirectAppear instance;

    private BattleGlobe globe;

    private UIBattle battleUI;

    public BattleRecordProcessTeamDirectAppear()
    {

    }

    public static BattleRecordProcessTeamDirectAppear GetInstance()
    {
        if (instance == null)
        {
            instance = new BattleRecordProcessTeamDirectAppear();
        }

        return instance;
    }
    public void Execute()
    {
        // globe and battleUI are refreshed on each Execute rather than cached in the constructor.
        globe = BattleGlobe.GetInstance();

        battleUI = UIManager.Get<UIBattle>();

        BattleInfoManager.LoadEnemy();

        AttackActionQueue.GetInstance().ResetQueue();

        /****************** 一顿动画序列播放 *******************/
        globe.PlayAnimation(0, DB.HEROMOVEMENT_IDLE, 1f);

        globe.PlayAnimation(1, DB.HEROMOVEMENT_IDLE, 1f);

        globe.PlayAnimation(0, DB.HEROMOVEMENT_IDLE, 1f);

        battleUI.RunPublicCD(1, BattleGlobe.GetInstance().BattleDurationTime);

        battleUI.RunPublicCD(0, BattleGlobe.GetInstance().BattleDurationTime); 

        battleUI.SetPlayerSkillIconClick(true);

        ActorBattle playerMachine = globe.GetCampMachineActorBattle(1);

        if (playerMachine != null)
        {
            playerMachine.SetMachinLevel(0);

            battleUI.PlayerMachineReSet();
        }

        // duplicateProgress is incremented before End, so whatever runs after this record sees the
        // new wave index.
        globe.duplicateProgress++;

        End();
    }

    public void End()
    {
        BattleGlobe.GetInstance().BattleRecordEnd();
    }


    public void Release()
    {
        instance = null;
    }
}
