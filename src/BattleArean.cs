/*
 * Runs arena battles against either another player's team or a monster lineup read from a local
 * table. RequestIn always builds the player's side first and stores the opponent id. Arena type 1
 * asks the server for the opponent, and HttpRequestArean handles the reply. Arena type 2 loads the
 * scene and builds the monsters from the SportsJS row selected by the same id. Both paths end by
 * assigning the dungeon to the battle globe. In real-time mode ShowBattleResult reports both wins
 * and losses. HttpRequestAreanFinish copies arena stats to the player before the battle ends.
 */
using System;
using System.Collections;

public class BattleArean : Battle
{
    public BattleArean()
    {
        mHttp.AddEventListener(Protocol.ARENA_GETENEMY, HttpRequestArean);
        mHttp.AddEventListener(Protocol.ARENA_FINISH, HttpRequestAreanFinish);

        dungeon.dungeonType = EnumDungeonType.ARENA;

        // The scene name is fixed for every arena battle, so RequestIn does not set it.
        dungeon.sceneName = "Scene-luandouxueyuan";
    }

    public override void Release()
    {
        mHttp.RemoveEventListener(Protocol.ARENA_GETENEMY, HttpRequestArean);
        mHttp.RemoveEventListener(Protocol.ARENA_FINISH, HttpRequestAreanFinish);
    }

    /// <summary>
    /// 创建敌方血量
    /// </summary>
    /// <param name="data"></param>
    protected void CreatDefendAttack(ArrayList data)
    {
        // Only the first defend team is used. Its heroes fill slots by index at level 0. The
        // machine, if present, goes into a one-element enemy machine array, which otherwise holds
        // null.
        Hashtable defendTeams = (Hashtable)data[0];
        ArrayList heros = (ArrayList)defendTeams["heros"];
        BattleData[] battleData = new BattleData[5];
        for (int i = 0; i < heros.Count; i++)
        {
            Hashtable hashTableDefendHero = (Hashtable)heros[i];
            if (hashTableDefendHero != null)
            {
                Hero hero = new Hero(hashTableDefendHero);
                battleData[i] = CreatHeroBattleData(hero, BattleGlobe.CAMP_ENEMY,
                    i, 0);
            }
        }
        dungeon.enemyBattleDatas.Add(battleData);

        Hashtable hashTransformer = (Hashtable)defendTeams["mb"];
        dungeon.enemyMachineBattleDatas = new BattleData[1];
        if (hashTransformer != null)
        {
            Transformer tran = new Transformer(hashTransformer);
            dungeon.enemyMachineBattleDatas[0] = CreatMachine(tran,
                BattleGlobe.CAMP_ENEMY, 0);
        }
    }
    /// <summary>
    /// 请求竞技场入口
    /// </summary>
    /// <param name="areanType">1表示竞技场</param>
    /// <param name="pvpUserid">ID</param>
    public void RequestIn(int areanType, int pvpUserid, string vsName, Action callAction)
    {
        action = callAction;
        dungeon.battleVsName = vsName;
        dungeon.arenUserid = pvpUserid;

        // The player's side is built before either opponent path runs. An areanType other than 1
        // or 2 builds it and loads nothing else.
        CreatAttacker(Global.Player.Team, Global.Player.BattleTrans);

        dungeon.arenType = areanType;
        dungeon.battleSelfName = Global.Player.Name;
        dungeon.type = new EnumEnemyType[1];
        //1表示竞技场
        if (areanType == 1)
        {
            dungeon.type = new EnumEnemyType[1];
            dungeon.type[0] = EnumEnemyType.HERO;
            mHttp.Request(Protocol.PackArenaGetEnemy(pvpUserid));
        }
        else if (areanType == 2)
        {
            LoadBattle(dungeon.sceneName, delegate()
            {
                // The arena user id is the row key here. Slots 0 to 4 read the row entries at
                // indexes 4 to 8, and index 9 gives the id passed to Transformer. A value of 0 or
                // less leaves the slot or machine empty.
                string[] mobrow = DataBase.SelectWhere("SportsJS", dungeon.arenUserid);

                BattleData[] battleData = new BattleData[5];
                for (int i = 0; i < 5; i++)
                {
                    int id = int.Parse(mobrow[i + 4]);
                    if (id > 0)
                    {
                        Monster monster = new Monster(id);
                        battleData[i] = CreatMonsterBattleData(monster, BattleGlobe.CAMP_ENEMY, i);
                    }
                }
                dungeon.enemyBattleDatas.Add(battleData);

                dungeon.type[0] = EnumEnemyType.MONSTER;
                dungeon.enemyMachineBattleDatas = new BattleData[1];
                int mobId = int.Parse(mobrow[9]);
                if (mobId > 0)
                {
                    dungeon.enemyMachineBattleDatas[0] = CreatMachine(new Transformer(mobId), BattleGlobe.CAMP_ENEMY, 0);
                }
                BattleGlobe.GetInstance().dungeon = dungeon;
            });
        }
    }

    /// <summary>
    /// HTTP请求
    /// </summary>
    private void HttpRequestArean(BaseEvent e)
    {
        HttpRequestEvent httpRequestEvent = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)httpRequestEvent.data;

        LoadBattle(dungeon.sceneName, delegate()
        {
            CreatAttacker(Global.Player.Team, Global.Player.BattleTrans);
            CreatDefendAttack((ArrayList)data["defendTeams"]);

            globe.dungeon = dungeon;
        });
    }

    /// <summary>
    /// Unlike activity battles, a real-time loss is also reported to the server. Non-real-time
    /// results end the battle immediately.
    /// </summary>
    public override void ShowBattleResult(EnumBattleResult result)
    {
        battleResult = result;
        if (result == EnumBattleResult.WIN)
        {
            if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
            {
                Global.Http.Request(Protocol.PackArenaFinish(globe.dungeon.arenType, globe.dungeon.arenUserid
                    , ReplyManager.GetInstance().GetBattleRecordSaveData()), true, true);
            }
            else
            {
                BattleEnd();
            }
        }
        else if (result == EnumBattleResult.LOSE)
        {
            if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
            {
                Global.Http.Request(Protocol.PackArenaFinish(globe.dungeon.arenType, globe.dungeon.arenUserid
                    , ReplyManager.GetInstance().GetBattleRecordSaveData()), true, true);
            }
            else
            {
                BattleEnd();
            }
        }
    }

    public override void LoadPlayer(EnumActorPosType posType)
    {
        LoadRealBattleData(posType, 1, 0);
        LoadRealBattleUI(1);
    }

    /// <summary>
    /// The enemy side loads the set at globe.duplicateProgress, while LoadPlayer always loads index
    /// 0.
    /// </summary>
    public override void LoadEnemy(EnumActorPosType posType)
    {
        LoadRealBattleData(posType, 0, globe.duplicateProgress);
        LoadRealBattleUI(0);
    }

    private void HttpRequestAreanFinish(BaseEvent e)
    {
        HttpRequestEvent httpRequestEvent = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)httpRequestEvent.data;
        // Arena stats change only when the reply has an arena table. The score lookup also fills
        // lastScoreDiff through its second ref.
        if (data.ContainsKey("arena"))
        {
            Hashtable tableArena = (Hashtable)data["arena"];
            HashUtil.TryGetValue(tableArena, "attackTimes", ref Global.Player.AreanInfo.attackiTmes);
            HashUtil.TryGetValue(tableArena, "score", ref Global.Player.AreanInfo.score, ref Global.Player.AreanInfo.lastScoreDiff);
            HashUtil.TryGetValue(tableArena, "reportNum", ref Global.Player.AreanInfo.reportNum);
            HashUtil.TryGetValue(tableArena, "canBuy", ref Global.Player.AreanInfo.isCanBuy);
            HashUtil.TryGetValue(tableArena, "rank", ref Global.Player.ArenaRank);
        }
        globe.dungeon.backHashTable = data;

        //验证战斗失败判断
        if (BattleInfoManager.CheckBattleVerifyErr(data))
        {
            // A failed verification turns any local result into LOSE before BattleEnd.
            battleResult = EnumBattleResult.LOSE;
        }

        BattleEnd();
    }
}
