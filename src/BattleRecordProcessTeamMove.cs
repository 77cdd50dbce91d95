/*
 * Moves the player team from one wave to the next in activity, monster and boss dungeons, and
 * plays films where the dungeon's events ask for them. Execute releases the finished wave and may
 * play an after-battle film before TurnNext. TurnNext shows a win tip or the entrance movie and
 * then starts StartMapScroll. During the scroll, either MapScrollActiveEnemy walks the enemies in
 * or the scroll just ends. MapScrollEnd recycles the run effects and then either plays a film or
 * calls ResetAll, which advances duplicateProgress and ends the record after the fight tip.
 * FilmEnd picks up the chain again according to the film's end type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleRecordProcessTeamMove : IBattleRecordProcess, IBattleInstance
{
    private static BattleRecordProcessTeamMove _instance;

    private UIBattle battleUI;

    private BattleGlobe globe;

    public string RunEffectName = "RunEffect";

    /// <summary>
    /// These run effects come from ObjectPool in StartMapScroll. MapScrollEnd returns each one to
    /// the pool and empties the list.
    /// </summary>
    private List<GameObject> runEffectList = new List<GameObject>();

    /// <summary>
    /// globe and battleUI are cached once here, and the singleton keeps them until Release.
    /// </summary>
    public BattleRecordProcessTeamMove()
    {
        globe = BattleGlobe.GetInstance();

        battleUI = UIManager.Get<UIBattle>();
    }

    public static BattleRecordProcessTeamMove GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BattleRecordProcessTeamMove();
        }

        return _instance;
    }

    private Dungeon dungeon
    {
        get
        {
            return BattleGlobe.GetInstance().dungeon;
        }
    }
    private int mapScrollTime
    {
        get
        {
            // The map's scroll time in seconds is converted to milliseconds for
            // TaskManager.Timeout.
            return Convert.ToInt32(globe.mapScript.mapScrollTime * 1000);
        }
    }

    /*****************************************************************************
     * 执行地图卷轴效果
     * 执行流程：
     * 1如果是不是第一次执行
     * 2释放上一次剧情中出场的敌人
     * 3如果当前关卡有剧情
     *      如果不是队员入场，播放当前关卡剧情 
     *   否则直接转场
     * 4否则直接转场
     ******************************************************************************/
    public void Execute()
    {
        // ResetAll has already incremented duplicateProgress for the wave just fought, so index
        // duplicateProgress - 1 looks up that finished wave's event.
        if (globe.duplicateProgress > 0)
        {
            BattleGlobe.GetInstance().ReleaseSubLevel(0);

            if (dungeon.EventIsFilmBattleAfter(globe.duplicateProgress - 1))
            {
                int eventId = dungeon.GetEventFilmId(BattleGlobe.GetInstance().duplicateProgress - 1);

                FilmManager.GetInstance().PlayFilm(DataBase.SelectWhere("Event",2,eventId),DataBase.SelectWhere("Event",3,eventId), FilmEnd, EnumFilmEndType.BATTLE_AFTER);
            }
            else
            {
                TurnNext();
            }
        }
        else 
        {
            TurnNext();
        }
    }

    /*****************************************************************************
     * 剧情播放结束回调
     ******************************************************************************/
    public void FilmEnd(EnumFilmEndType filmEndType)
    {
       // BATTLE_AFTER continues with TurnNext. BATTLE_BEFORE places the enemies directly and goes
       // to ResetAll. BATTLE_ONLY_FILM skips the fight, advances progress and starts a new
       // team-move record.
       if (filmEndType == EnumFilmEndType.BATTLE_AFTER)
        {
            TurnNext();
        }
        else if (filmEndType == EnumFilmEndType.BATTLE_BEFORE)
        {
            BattleInfoManager.LoadEnemy(EnumActorPosType.PLACE);

            AttackActionQueue.GetInstance().ResetQueue();

            ResetAll();
        }
        else if (filmEndType == EnumFilmEndType.BATTLE_ONLY_FILM)
        {
            globe.duplicateProgress++;

            BattleRecordCreator.GetInstance().CreateBattleRecordTeamMove();
        }            
    }

    /*****************************************************************************
     * 结束
     * ******************************************************************************/
    public void End()
    {
        BattleGlobe.GetInstance().BattleRecordEnd();
    }

    public void Release()
    {
        _instance = null;
    }

    /*****************************************************************************
     * 完成当前流程过后播放下面展示效果
     ******************************************************************************/
    private void TurnNext()
    {    
        // A film-only wave had no fight, so no win animation or CLEAR tip is shown before the
        // scroll.
        if (globe.duplicateProgress > 0)
        {
            if (dungeon.EventIsFilmOnly(globe.duplicateProgress - 1))
            {
                StartMapScroll();
            }
            else
            {
                globe.PlayAnimationExceptMachine(1, DB.HEROMOVEMENT_WIN, 1f);

                UIManager.Get<UIBattle>().ShowFightTip(UIBattle.EnumFightTipType.CLEAR, () =>
                {
                    StartMapScroll();
                });  
            }      
        }
        else
        {
            // The first wave hides the lower UI region and plays camp 1's entrance movie before
            // scrolling. ResetAll shows the region again.
            UIManager.Get<UIBattle>().HideDownRegion();

            BattleGlobe.GetInstance().PlayEntranceMovie(1, () =>
            {
                StartMapScroll(); 
            });
        }
    }
    /*****************************************************************************
     * 开始地图卷动
     ******************************************************************************/
    private void StartMapScroll()
    {
        globe.mapScript.SetMapActive();

        globe.PlayAnimation(1, DB.HEROMOVEMENT_RUN, 1.5f);

        for (int i = 0; i < 5; i++)
        {
            ActorBattle actor = BattleGlobe.GetInstance().GetCampHeroActorBattle(1, i);

            // Only living, non-empty heroes that have a "foot" child get a run effect.
            if (!actor.IsEmpty && !actor.battleData.isActorDeath)
            {
                Transform runEffectFinalPos = actor.Model.transform.Find("foot");

                if (runEffectFinalPos != null)
                {
                    GameObject run_effect = ObjectPool.ObtainObject("Effect/RunEffect_02", Global.AssetBundleEffect, 1, runEffectFinalPos).gameObject;

                    run_effect.transform.localPosition = new Vector3(0, 1, -2);

                    Function.SetParticlePlay(run_effect.transform);

                    runEffectList.Add(run_effect);
                }
            }
        }

        AudioManager.PlaySound("UI_SoundNormal1");

        /*如果是限时副本和家族入侵副本*/

        if (globe.dungeon.dungeonType == EnumDungeonType.ACTIVITY || globe.dungeon.dungeonType == EnumDungeonType.MONSTER)
        {
            battleUI.UpdateDungeonProgress();

            // In activity and monster dungeons, a wave that opens with a film, or is only a film,
            // just ends the scroll after the full mapScrollTime, and MapScrollEnd then plays the
            // film. Other waves bring the enemies in halfway through.
            if (dungeon.EventIsFilmBattleBefore(globe.duplicateProgress) || dungeon.EventIsFilmOnly(globe.duplicateProgress))
            {
                TaskManager.Timeout(() =>
                {
                    MapScrollEnd();


                }, mapScrollTime);
            }
            else
            {
                TaskManager.Timeout(() =>
                {
                    MapScrollActiveEnemy();


                }, mapScrollTime / 2);
            }
        }
        else if (globe.dungeon.dungeonType == EnumDungeonType.FIRENDBOSS || globe.dungeon.dungeonType == EnumDungeonType.WORLDBOSS)/*如果是世界BOSS和好友BOSS*/
        {
            // Boss dungeons always bring the enemies in halfway through. Other dungeon types
            // schedule nothing here.
            TaskManager.Timeout(() =>
            {
                MapScrollActiveEnemy();

            }, mapScrollTime / 2);
        } 
    }
    /*****************************************************************
     * 激活敌方英雄
     *****************************************************************/
    public void MapScrollActiveEnemy()
    {
        // Enemies walk half the map distance in half the scroll time. For example, with
        // mapScrollTime at 2 s they start at 1000 ms and finish at 2000 ms, the same moment a full
        // scroll would end. Heroes move on z and the machine moves on x.
        BattleInfoManager.LoadEnemy();

        AttackActionQueue.GetInstance().ResetQueue();

        globe.PlayAnimation(0, DB.HEROMOVEMENT_IDLE, 1f);

        ActorBattle[] enemys = BattleGlobe.GetInstance().GetCampHeroActorBattles(0);

        ActorBattle enemyMachine = BattleGlobe.GetInstance().GetCampMachineActorBattle(0);

        for (int i = 0; i < enemys.Length; i++)
        {
            if (!enemys[i].battleData.IsEmpty)
            {
                iTween.MoveBy(enemys[i].Model, iTween.Hash("z", globe.mapScript.mapMoveDistance / 2, "time", globe.mapScript.mapScrollTime / 2, "easeType", iTween.EaseType.linear));
            }
        }

        if (!enemyMachine.battleData.IsEmpty)
        {
            iTween.MoveBy(enemyMachine.Model, iTween.Hash("x", globe.mapScript.mapMoveDistance / 2, "time", globe.mapScript.mapScrollTime / 2, "easeType", iTween.EaseType.linear));
        }


        TaskManager.Timeout(() =>
        {
            EnemyRunToBirthComplete();
        }, mapScrollTime / 2);
    }

    /*****************************************************************
     * 地图卷动结束
     *****************************************************************/
    public void EnemyRunToBirthComplete()
    {
        MapScrollEnd();
    }

    /*****************************************************************
     * 地图卷动结束
     *****************************************************************/
    public void MapScrollEnd()
    {
        // Every pooled run effect is recycled and the list is emptied, so the next scroll starts
        // with no effects.
        while(runEffectList.Count != 0)
        {
            ObjectPool.RecycleObject("Effect/RunEffect_02", runEffectList[0].transform);

            runEffectList.RemoveAt(0);
        }

        /*如果是限时副本和家族入侵副本*/

        if (globe.dungeon.dungeonType == EnumDungeonType.ACTIVITY || globe.dungeon.dungeonType == EnumDungeonType.MONSTER)
        {
            // The event is read at the current duplicateProgress, which is not yet incremented, so
            // it belongs to the wave that is starting.
            int eventId = dungeon.GetEventFilmId(BattleGlobe.GetInstance().duplicateProgress);

            // A film-only wave returns here. Its FilmEnd with BATTLE_ONLY_FILM advances progress
            // and creates the next record.
            if (dungeon.EventIsFilmOnly(globe.duplicateProgress))
            {
                globe.PlayAnimation(1, DB.HEROMOVEMENT_IDLE, 1f);

                FilmManager.GetInstance().PlayFilm(DataBase.SelectWhere("Event", 2, eventId), DataBase.SelectWhere("Event", 3, eventId), FilmEnd, EnumFilmEndType.BATTLE_ONLY_FILM);

                return;
            }
            
            if (dungeon.EventIsFilmBattleBefore(globe.duplicateProgress))
            {
                globe.PlayAnimation(1, DB.HEROMOVEMENT_IDLE, 1f);

                FilmManager.GetInstance().PlayFilm(DataBase.SelectWhere("Event", 2, eventId), DataBase.SelectWhere("Event", 3, eventId), FilmEnd, EnumFilmEndType.BATTLE_BEFORE);

            }
            else
            {
                ResetAll();
            }
        }
        else if (globe.dungeon.dungeonType == EnumDungeonType.FIRENDBOSS || globe.dungeon.dungeonType == EnumDungeonType.WORLDBOSS)/*如果是世界BOSS和好友BOSS*/
        {
            ResetAll();
        }
    }
    /*****************************************************************
     * 显示战斗界面，并创建英雄和敌人血条
     *****************************************************************/
    private void ResetAll()
    {
        // Camp 1's public cooldown and the lower region are started only on the first wave, while
        // camp 0's cooldown restarts on every wave.
        globe.PlayAnimation(1, DB.HEROMOVEMENT_IDLE, 1f);

        globe.PlayAnimation(0, DB.HEROMOVEMENT_IDLE, 1f);

        if (globe.duplicateProgress == 0)
        {
            battleUI.RunPublicCD(1, BattleGlobe.GetInstance().BattleDurationTime);

            UIManager.Get<UIBattle>().ShowDownRegion();
        }

        battleUI.RunPublicCD(0, BattleGlobe.GetInstance().BattleDurationTime);

        battleUI.SetPlayerSkillIconClick(true);

        ActorBattle playerMachine = globe.GetCampMachineActorBattle(1);

        if (!playerMachine.IsEmpty)
        {
            playerMachine.SetMachinLevel(0);

            battleUI.PlayerMachineReSet();
        }

        // duplicateProgress is incremented before the fight tip, so the next Execute reads the
        // finished wave at index duplicateProgress - 1.
        globe.duplicateProgress++;

        battleUI.UpdateActivityProgress();
        bool isBoss = false;

        BattleData[] datas = BattleGlobe.GetInstance().GetRealityCampHeroBattleDatas(0);

        // The BOSS tip is shown if any enemy slot is a boss; otherwise the FIGHT tip is shown. End
        // runs when the tip's callback fires.
        foreach (BattleData data in datas)
        {
            if (data.IsBoss)
            {
                isBoss = true;

                break;
            }
        }

        UIManager.Get<UIBattle>().ShowFightTip(isBoss ? UIBattle.EnumFightTipType.BOSS : UIBattle.EnumFightTipType.FIGHT, () =>
        {
            End();
        });
    }
}
