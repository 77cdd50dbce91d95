/*
 * Runs activity-dungeon battles from entry request to result. RequestIn stores the dungeon
 * settings on the shared dungeon object and sends a get-info request. HttpRequestEnemy handles the
 * reply: it loads the scene, builds enemy waves, drops and player teams inside the load callback,
 * and then assigns the dungeon to globe. LoadPlayer loads one player team at a time, and
 * isPlayerHaveNext reports whether a friend activity has teams left. ShowBattleResult either ends
 * the battle or sends a finish request. The reply to that request can change the result to a loss
 * before the battle ends. The two listeners added in the constructor are removed only by Release.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleActivity : Battle
{
    /// <summary>
    /// Index of the next attack team to load in friend activities. LoadPlayer uses it as the hero
    /// index and then increments it, so 0 means no team has been loaded yet.
    /// </summary>
    public int playerProgress = 0;
    /// <summary>
    /// Number of attack teams the get-info reply sent for a friend activity. isPlayerHaveNext
    /// compares playerProgress against it. It stays 0 for other activity types.
    /// </summary>
    public int playerAllProgress = 0;

    /// <summary>
    /// Subscribes to both battle replies. Release unsubscribes the same two handlers, so the two
    /// lists must stay paired.
    /// </summary>
    public BattleActivity()
    {
        mHttp.AddEventListener(Protocol.BATTLE_GETINFO, HttpRequestEnemy);
        mHttp.AddEventListener(Protocol.BATTLE_FINISH, HttpRequestEnemyFinish);

        dungeon.dungeonType = EnumDungeonType.ACTIVITY;
    }

    public override void Release()
    {
        mHttp.RemoveEventListener(Protocol.BATTLE_GETINFO, HttpRequestEnemy);
        mHttp.RemoveEventListener(Protocol.BATTLE_FINISH, HttpRequestEnemyFinish);
    }

    /// <summary>
    /// For every listed activity type, posType is replaced rather than used. In a friend activity,
    /// playerProgress 0 gives PLACE and any later team gives NEED_RUN. Challenge and normal
    /// activities always place. An unlisted type passes the caller's posType through. Only friend
    /// activities advance playerProgress; other types always load team 0.
    /// </summary>
    public override void LoadPlayer(EnumActorPosType posType)
    {
        int heroIndex = 0;
        if (dungeon.activityType == ActivityType.FRIEND)
        {
            if (playerProgress == 0)
            {
                posType = EnumActorPosType.PLACE;
            }
            else
            {
                posType = EnumActorPosType.NEED_RUN;
            }
            heroIndex = playerProgress;
            playerProgress++;
        }
        else if (dungeon.activityType == ActivityType.CHALLENG)
        {
            posType = EnumActorPosType.PLACE;
        }
        else if (dungeon.activityType == ActivityType.NOMAL)
        {
            posType = EnumActorPosType.PLACE;
        }
        LoadRealBattleData(posType, 1, heroIndex);
        LoadRealBattleUI(1);
    }

    /// <summary>
    /// True only in a friend activity while teams remain. With three attack teams, playerProgress 1
    /// or 2 gives true and 3 gives false.
    /// </summary>
    public bool isPlayerHaveNext()
    {
        if (dungeon.activityType == ActivityType.FRIEND)
        {
            if (playerProgress < playerAllProgress)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 请求活动副本
    /// </summary>
    /// <param name="type">活动副本类型:友谊副本,挑战副本...</param>
    /// <param name="dungeonId">副本ID</param>
    /// <param name="aciontId">活动副本类型对应ID</param>
    /// <param name="callAction">回调</param>
    /// <param name="friendids">友谊副本好友ids</param>
    public void RequestIn(ActivityType type, int dungeonId, int aciontId, string friendids, Action callAction)
    {
        // All of these dungeon fields must be set before the request. The reply handler reads
        // sceneName and activityType, and ShowBattleResult later reads activityFriends and
        // activityId.
        action = callAction;
        dungeon.id = dungeonId;
        dungeon.activityId = aciontId;
        dungeon.battleVsName = DataBase.SelectWhere("action", 1, aciontId);
        dungeon.activityType = type;
        dungeon.activityFriends = friendids;
        dungeon.sceneName = "Scene-" + DataBase.SelectWhere("Dungeon", 14, dungeonId);

        // Only the dungeon id and the friend ids are sent. The reply arrives in HttpRequestEnemy.
        mHttp.Request(Protocol.PackBattleGetInfo(dungeonId, friendids));
    }


    /// <summary>
    /// A real-time win is reported with the saved battle record, and the battle ends when
    /// HttpRequestEnemyFinish handles the reply. A non-real-time win ends at once. A loss never
    /// contacts the server. Any other result is only stored.
    /// </summary>
    public override void ShowBattleResult(EnumBattleResult result)
    {
        battleResult = result;

        if (result == EnumBattleResult.WIN)
        {
            if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
            {
                mHttp.Request(Protocol.PackBattleFinish(dungeon.id,
                    ReplyManager.GetInstance().GetBattleRecordSaveData(), 0), true, true);
            }
            else
            {
                BattleEnd();
            }
        }
        else if (result == EnumBattleResult.LOSE)
        {
            // On a loss, each non-zero id in the comma-separated list is added once to the
            // player's friend list for this activity. For "3,0,7", ids 3 and 7 are added unless
            // already present. Every entry must parse as an integer, or int.Parse throws.
            if (dungeon.activityFriends.Length > 0)
            {
                string[] str = dungeon.activityFriends.Split(',');
                foreach (string sstr in str)
                {
                    int id = int.Parse(sstr);
                    if (id == 0) continue;
                    if (Global.Player.DungeonActivities == null) continue;
                    if (Global.Player.DungeonActivities[dungeon.activityId] == null) continue;
                    ArrayList al = Global.Player.DungeonActivities[dungeon.activityId].arrayFriendList;
                    if (al == null) continue;
                    // ArrayList.Contains compares boxed ints by value, so an id already in the
                    // list is not added again.
                    if (!al.Contains(id)) { al.Add(id); }
                }
            }
            BattleEnd();
        }
    }

    /// <summary>
    /// HTTP请求
    /// </summary>
    private void HttpRequestEnemy(BaseEvent e)
    {
        HttpRequestEvent httpRequestEvent = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)httpRequestEvent.data;

        // The teams are built only inside the scene-load callback. globe.dungeon is assigned last,
        // after the dungeon is fully built.
        if (httpRequestEvent.Type == Protocol.BATTLE_GETINFO)
        {
            LoadBattle(dungeon.sceneName, delegate()
            {
                CreatDefendInfo((ArrayList)data["info"]);
                CreatAttacker((ArrayList)data["attackTeams"]);
                dungeon.isFirstEnterDungeon = (bool)data["firstIn"];

                if (dungeon.activityType == ActivityType.FRIEND)
                {
                    // The team count from the reply becomes the upper limit checked by
                    // isPlayerHaveNext.
                    playerAllProgress = ((ArrayList)data["attackTeams"]).Count;
                }

                globe.dungeon = dungeon;
            });
        }
    }

    private void HttpRequestEnemyFinish(BaseEvent e)
    {
        HttpRequestEvent httpRequestEvent = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)httpRequestEvent.data;

        Global.Player.UpdateBattleFighted(dungeon.id, data);
        globe.dungeon.backHashTable = data;
        if (data["battle"] != null)
        {
            Hashtable battle = (Hashtable)data["battle"];
            // The star count changes only when the reply has a battle table; otherwise the
            // previous value stays.
            globe.dungeon.startCount = (int)battle["star"];
        }

        //友谊副本特殊处理
        if (data["inviteIds"] != null && Global.Player.DungeonActivities.ContainsKey(dungeon.activityId))
            Global.Player.DungeonActivities[dungeon.activityId].arrayFriendList = (ArrayList)data["inviteIds"];

        //验证战斗失败判断
        if (BattleInfoManager.CheckBattleVerifyErr(data))
        {
            // The server's verification result replaces the WIN stored by ShowBattleResult, so
            // BattleEnd sees LOSE.
            battleResult = EnumBattleResult.LOSE;
        }

        BattleEnd();
    }

    /// <summary>
    /// 创建我方血量
    /// </summary>
    protected void CreatAttacker(ArrayList attackTeams)
    {
        // Builds one BattleData array per attack team, in reply order, and appends it to
        // dungeon.playerBattleDatas. It also sets a machine entry at the same index in
        // playerMachineBattleDatas, which stays null when the team has none. A null team entry
        // stands for the local player's own team at the player's level. Any other entry is read
        // from the server table at its level; levle stays 0 unless TryGetValue assigns it.
        int count = attackTeams.Count;
        dungeon.playerMachineBattleDatas = new BattleData[count];
        for (int i = 0; i < count; i++)
        {
            Hashtable hashTableTeam = (Hashtable)attackTeams[i];
            // Hero j goes into slot j of this five-slot array, and unused slots stay null.
            BattleData[] battleData = new BattleData[5];
            if (hashTableTeam == null)
            {

                Hero[] allHeros = Global.Player.Team;
                for (int j = 0; j < allHeros.Length; j++)
                {
                    Hero hero = allHeros[j];
                    if (hero != null)
                    {
                        battleData[j] = CreatHeroBattleData(hero, BattleGlobe.CAMP_PLAYER, j, Global.Player.Level);
                    }
                }
                dungeon.playerBattleDatas.Add(battleData);
                Transformer trans = Global.Player.BattleTrans;
                if (trans != null)
                {
                    dungeon.playerMachineBattleDatas[i] = CreatMachine(trans, BattleGlobe.CAMP_PLAYER, Global.Player.Level);
                }
            }
            else
            {
                ArrayList heros = (ArrayList)hashTableTeam["heros"];
                int levle = 0;
                HashUtil.TryGetValue(hashTableTeam, "level", ref levle);
                for (int j = 0; j < heros.Count; j++)
                {
                    Hashtable hashTableHero = (Hashtable)heros[j];
                    if (hashTableHero != null)
                    {
                        Hero hero = new Hero(hashTableHero);
                        battleData[j] = CreatHeroBattleData(hero, BattleGlobe.CAMP_PLAYER, j, levle);
                    }
                }
                dungeon.playerBattleDatas.Add(battleData);
                Hashtable hashTransformer = (Hashtable)hashTableTeam["mb"];
                if (hashTransformer != null)
                {
                    Transformer trans = new Transformer(hashTransformer);
                    dungeon.playerMachineBattleDatas[i] = CreatMachine(trans, BattleGlobe.CAMP_PLAYER, levle);
                }
            }
        }
    }

    /// <summary>
    /// Each element of info is one enemy wave. Every wave appends exactly one enemy array and one
    /// drop list, so enemyBattleDatas, drop, type and enemyMachineBattleDatas stay aligned by wave
    /// index. Only MONSTER entries are read.
    /// </summary>
    protected void CreatDefendInfo(ArrayList info)
    {
        dungeon.type = new EnumEnemyType[info.Count];
        dungeon.enemyMachineBattleDatas = new BattleData[info.Count];
        for (int i = 0; i < info.Count; i++)
        {
            ArrayList wave = (ArrayList)info[i];
            // A wave with no MONSTER entry appends null. If a wave has several MONSTER entries,
            // the last one wins, because al is cleared and battleData is replaced each time.
            BattleData[] battleData = null;

            ArrayList al = new ArrayList();
            // Every wave is marked MONSTER regardless of its entries.
            dungeon.type[i] = EnumEnemyType.MONSTER;
            for (int j = 0; j < wave.Count; j++)
            {
                Hashtable monsters = (Hashtable)wave[j];
                EnumEvenType type = (EnumEvenType)(int)monsters["type"];
                switch (type)
                {
                    case EnumEvenType.MONSTER:
                        al.Clear();

                        ArrayList heros = (ArrayList)monsters["heros"];
                        battleData = new BattleData[5];
                        for (int k = 0; k < heros.Count; k++)
                        {
                            Hashtable hashTableHero = (Hashtable)heros[k];
                            List<Drop> drops = null;
                            if (hashTableHero != null)
                            {
                                Monster hero = new Monster((int)hashTableHero["id"]);

                                battleData[k] = CreatMonsterBattleData(hero, BattleGlobe.CAMP_ENEMY, k);
                                if (hashTableHero["drop"] != null)
                                {

                                    ArrayList dropTable = (ArrayList)hashTableHero["drop"];
                                    drops = new List<Drop>();
                                    if (dropTable != null)
                                    {
                                        foreach (ArrayList item in dropTable)
                                        {
                                            Drop d = new Drop(item);
                                            drops.Add(d);
                                        }
                                    }
                                }
                            }
                            // drops is added even when null, so al keeps one entry per hero slot.
                            // The entry is null for an empty slot or a hero without a drop key.
                            al.Add(drops);
                        }

                        if (monsters["mb"] != null)
                        {
                            Transformer trans = new Transformer((Hashtable)monsters["mb"]);
                            dungeon.enemyMachineBattleDatas[i] = CreatMachine(trans, BattleGlobe.CAMP_ENEMY, 0);
                        }

                        break;
                    default:
                        break;
                }

            }
            dungeon.enemyBattleDatas.Add(battleData);
            dungeon.drop.Add(al);
        }
    }
}
