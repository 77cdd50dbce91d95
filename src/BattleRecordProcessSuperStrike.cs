/*
 * Plays camp 1's skill strike, which knocks out every living enemy in camp 0, and then ends the
 * battle record. Execute starts the skill animation. After 500 ms it spawns an effect under the
 * screen centre that slides left. Enemy slots 0–1 lose all their HP 300 ms later, with a map
 * shake. AllDead handles slots 2–4 after 500 ms and times End.
 */
using System;
using UnityEngine;

public class BattleRecordProcessSuperStrike
{
    private static BattleRecordProcessSuperStrike instance;
    private static Action mv;

    public BattleRecordProcessSuperStrike()
    {

    }

    public static BattleRecordProcessSuperStrike GetInstance()
    {
        if (instance == null)
        {
            instance = new BattleRecordProcessSuperStrike();
        }

        return instance;
    }

    public void Execute()
    {
        BattleGlobe.GetInstance().PlayAnimation(1, DB.HEROMOVEMENT_SKILL, 1f);

        TaskManager.Timeout(() =>
        {
            GameObject chufengEffectModel = Assets.Load("Effect/zhandouchongfeng", typeof(GameObject), Global.AssetBundleEffect) as GameObject;

            GameObject chufengEffect = Function.InstantiateChindrenPerfab(chufengEffectModel, BattleGlobe.GetInstance().screenCenterTransform);

            chufengEffect.transform.localPosition = new Vector3(10, 4.5f, 0);

            Function.SetParticlePlay(chufengEffect.transform);

            iTween.MoveBy(chufengEffect, new Vector3(-50, 0, 0), 3);

            // The effect is destroyed after 1.1 s, long before its 3 s move would finish.
            UnityEngine.Object.Destroy(chufengEffect, 1.1f);

            TaskManager.Timeout(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    BattleData data = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(0, i);

                    if (!data.IsEmpty && !data.isActorDeath)
                    {
                        // The amount is the whole current HP, rounded to an int, so the slot drops
                        // to zero.
                        BattleGlobe.GetInstance().LowerHP(0, i, Convert.ToInt32(data.hp), false);
                    }
                }

                iTween.ShakePosition(BattleGlobe.GetInstance().mapScript.gameObject, new Vector3(1.5f, 1f, 0f), 1f);
     
            }, 300);

            TaskManager.Timeout(() =>
            {
                AllDead();
            }, 500);

        }, 500);
    }

    private void AllDead()
    {
        for (int i = 2; i < 5; i++)
        {
            BattleData data = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(0, i);

            if (!data.IsEmpty && !data.isActorDeath)
            {
                BattleGlobe.GetInstance().LowerHP(0, i, Convert.ToInt32(data.hp), false);
            }
        }

        // If the resource movie is still running, End waits for it. The remaining seconds become
        // milliseconds; for example, 4.5 s left gives 4500 ms, which drops to 3500 when
        // DuplicateNowIsEndPorgress is false. If the movie is over, End waits
        // ActorBattle.DEATH_TIME instead.
        if (Time.time < BattleGlobe.GetInstance().ResourceMovieEndTime)
        {
            int waitTime = Convert.ToInt32((BattleGlobe.GetInstance().ResourceMovieEndTime - Time.time) * 1000f);

            if (!BattleGlobe.GetInstance().DuplicateNowIsEndPorgress)
            {
                waitTime -= 1000;
            }

            TaskManager.Timeout(() =>
            {
                End();

            }, waitTime);
        }
        else
        {
            TaskManager.Timeout(() =>
            {
                End();

            }, Convert.ToInt32(ActorBattle.DEATH_TIME * 1000f));
        }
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
