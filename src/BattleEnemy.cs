/*
 * Runs a monster dungeon battle against the server. RequestIn records the dungeon and requests
 * battle info, and the BATTLE_GETINFO reply loads the scene. Inside the load delegate both sides
 * are built into dungeon, which is then published to BattleGlobe. A realtime win sends the battle
 * record with BATTLE_FINISH, and that reply leads to BattleEnd. A loss or a replay win ends the
 * battle directly. The constructor adds the listeners and Release, called from BattleEnd, removes
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleEnemy : Battle
{
    public BattleEnemy()
        : base()
    {
        mHttp.AddEventListener(Protocol.BATTLE_GETINFO, HttpRequestEnemy);
        mHttp.AddEventListener(Protocol.BATTLE_FINISH, HttpRequestEnemyFinish);        
        dungeon.dungeonType = EnumDungeonType.MONSTER;
    }
    public override void Release() 
    {
        mHttp.RemoveEventListener(Protocol.BATTLE_GETINFO, HttpRequestEnemy);
        mHttp.RemoveEventListener(Protocol.BATTLE_FINISH, HttpRequestEnemyFinish);
    }

    /// <summary>
    /// Takes the battle name and scene suffix from columns 1 and 14 of the Dungeon table row for
    /// id.
    /// </summary>
    public void RequestIn(int id, int buildid, System.Action callAction = null)
    {
        action = callAction;
        dungeon.id = id;
        dungeon.buildId = buildid;
		dungeon.battleVsName = DataBase.SelectWhere("Dungeon", 1, id);
		dungeon.sceneName = "Scene-" + DataBase.SelectWhere("Dungeon",14,id);
        mHttp.Request(Protocol.PackBattleGetInfo(id, ""));      
    }

    /// <summary>
    /// Only WIN and LOSE act; any other result just stores the value.
    /// </summary>
    public override void ShowBattleResult(EnumBattleResult result)
    {
        battleResult = result;
        if (result == EnumBattleResult.WIN)
        {
            if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
            {
                // Sends 1 only when this dungeon was fought before and its record is already full
                // star, otherwise 0.
                int isFullStar = 0;
                if (Global.Player.InstancesFighted.ContainsKey(BattleGlobe.GetInstance().dungeon.id))
                {
                    if (Global.Player.InstancesFighted[BattleGlobe.GetInstance().dungeon.id].IsFullStar)
                    {
                        isFullStar = 1;
                    }
                }
                mHttp.Request(Protocol.PackBattleFinish(BattleGlobe.GetInstance().dungeon.id, ReplyManager.GetInstance().GetBattleRecordSaveData(),isFullStar), true ,true );
            }
            else
            {
                BattleEnd();
            }
        }
        else if (result == EnumBattleResult.LOSE)
        {
            BattleEnd();
        }
    }

	private void HttpRequestEnemy(BaseEvent e)
	{
        HttpRequestEvent evt = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)evt.data;
        // The delegate runs after the scene loads. Both sides are built first and globe.dungeon is
        // assigned last, so later Load calls see complete data. A missing "firstIn" would make the
        // bool cast throw.
        if (evt.Type == Protocol.BATTLE_GETINFO)
        {

            LoadBattle(dungeon.sceneName, delegate()
            {
                CreatDefendInfo((ArrayList)data["info"]);
                CreatAttacker(Global.Player.Team, Global.Player.BattleTrans);


                dungeon.isFirstEnterDungeon = (bool)data["firstIn"];


				
				globe.dungeon = dungeon;
            });
        }     
    }

	private void HttpRequestEnemyFinish(BaseEvent e) 
	{
        HttpRequestEvent evt = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)evt.data;
        globe.dungeon.backHashTable = data;
        // A reply with a verify error turns the result into a loss. Otherwise the fought record
        // and the star count from "battle" are updated, and BattleEnd runs either way.
        if (BattleInfoManager.CheckBattleVerifyErr(data))
        {
            battleResult = EnumBattleResult.LOSE;
        }
        else
        {
            Global.Player.UpdateBattleFighted(dungeon.id, data);
            if (data["battle"] != null)
            {
                Hashtable table = (Hashtable)data["battle"];
                globe.dungeon.startCount = (int)table["star"];

            }
        }
	    
          BattleEnd();
	}

    //创建防守方战斗信息
    protected void CreatDefendInfo(ArrayList info)
    {
        // Each info entry is one wave holding a list of events, and only MONSTER events build
        // data. If a wave has several MONSTER events the last one replaces the hero slots and
        // clears earlier drops. If it has none, a null wave is stored.
        dungeon.type = new EnumEnemyType[info.Count];
        dungeon.enemyMachineBattleDatas = new BattleData[info.Count];
        for (int i = 0; i < info.Count; i++)
        {
            ArrayList s = (ArrayList)info[i];
            BattleData[] battleDatas = null;
            ArrayList dropList = new ArrayList();
            dungeon.type[i] = EnumEnemyType.MONSTER;
            for (int j = 0; j < s.Count; j++)
            {
                Hashtable even = (Hashtable)s[j];
                EnumEvenType type = (EnumEvenType)(int)even["type"];
                if (type == EnumEvenType.MONSTER)
                {
                    dropList.Clear();
                    ArrayList heros = (ArrayList)even["heros"];
                    battleDatas = new BattleData[5];
                    for (int k = 0; k < heros.Count; k++)
                    {
                        Hashtable hero = (Hashtable)heros[k];
                        List<Drop> drops = null;
                        if (hero != null)
                        {
                            Monster monster = new Monster((int)hero["id"]);
                            battleDatas[k] = CreatMonsterBattleData(monster, 0, k);
                            if (hero["drop"] != null)
                            {
                                drops = new List<Drop>();
                                ArrayList drop = (ArrayList)hero["drop"];
                                if (drop != null)
                                {
                                    foreach (ArrayList o in drop)
                                    {
                                        Drop d = new Drop(o);
                                        drops.Add(d);
                                    }
                                }
                            }
                        }
                        // One drop entry per hero slot, null for empty slots or slots without
                        // "drop", so dropList stays aligned with the slot index k.
                        dropList.Add(drops);
                    }
                    if (even["mb"] != null)
                    {
                        Hashtable machine = (Hashtable)even["mb"];
						Transformer mtransForm = new Transformer((Hashtable)even["mb"]);
                        // Enemy machines use camp 0 and player level 0, like the monsters above.
                        dungeon.enemyMachineBattleDatas[i] = CreatMachine(mtransForm, 0, 0); //初始化机械
                    }
                }
            }
            dungeon.enemyBattleDatas.Add(battleDatas);
            dungeon.drop.Add(dropList);
        }
    }
}
