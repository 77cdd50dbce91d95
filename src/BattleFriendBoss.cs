/*
 * Runs a friend boss battle: a single monster in enemy slot 0 starts at an hp given by the caller.
 * loadFriendBossBattle fills the dungeon inside the scene-load delegate and publishes it. In
 * realtime mode both a win and a loss send the damage dealt to the server with BOSS_FIGHT. A
 * BOSS_FIGHT reply ends the battle normally. BOSS_FIGHT_ERROR either forces a loss on a verify
 * error or shows an alert whose button releases the battle and opens UIDungeon.
 */
using UnityEngine;
using System.Collections;

public class BattleFriendBoss : Battle
{
    /// <summary>
    /// Slot of the boss. BattleEnd also reads enemy slot 0 for FriendBossEndHp.
    /// </summary>
    public const int BATTLE_FRIEND_POS = 0;
	public BattleFriendBoss()
		: base()
	{
        mHttp.AddEventListener(Protocol.BOSS_FIGHT, HttpRequestHandel);
        mHttp.AddEventListener(Protocol.BOSS_FIGHT_ERROR, HttpRequestHandel);
		dungeon.dungeonType = EnumDungeonType.FIRENDBOSS;
        dungeon.sceneName = "Scene-haoyouBOSS";
	}

	public override void Release()
	{
        mHttp.RemoveEventListener(Protocol.BOSS_FIGHT, HttpRequestHandel);
        mHttp.RemoveEventListener(Protocol.BOSS_FIGHT_ERROR, HttpRequestHandel);
	}


    //创建防守方战斗信息
    protected void CreatDefendInfo(Monster monster)
    {
        // Overwrites the monster's full hp with friendBossStartHp, so that field must be set
        // before this runs. The single null machine slot means the enemy fields no machine.
        BattleData[] battleDatas = new BattleData[5];
        battleDatas[BattleFriendBoss.BATTLE_FRIEND_POS] = CreatMonsterBattleData(monster, BattleGlobe.CAMP_ENEMY, BattleFriendBoss.BATTLE_FRIEND_POS);
        battleDatas[BattleFriendBoss.BATTLE_FRIEND_POS].hp = (int32)dungeon.friendBossStartHp;
        dungeon.enemyBattleDatas.Add(battleDatas);
        dungeon.enemyMachineBattleDatas = (new BattleData[1]);
        
    }
    
      
    /// <summary>
    /// Every dungeon field is set inside the delegate, after the scene loads. Column 3 of the
    /// FriendBoss row must parse as an integer, or int.Parse throws.
    /// </summary>
    public void loadFriendBossBattle(int bossId, int dID, int bossHp, int isPay ,bool isAwake,System.Action callAction)
    {       
        action = callAction;
        LoadBattle(dungeon.sceneName, delegate()
        {
            dungeon.friendBossId = bossId;
            dungeon.friendBossdID = dID;
            dungeon.friendBossStartHp = bossHp;
            dungeon.isFriendBossAwake = isAwake;
            dungeon.battleVsName = DataBase.SelectWhere("FriendBoss",1, dID);
            dungeon.isFriendBossPay = isPay;
            int bossID = int.Parse(DataBase.SelectWhere("FriendBoss", 3, dID));
            dungeon.type = new EnumEnemyType[] { EnumEnemyType.MONSTER };
            CreatAttacker(Global.Player.Team, Global.Player.BattleTrans);
          
            
            
            CreatDefendInfo(new Monster(bossID));//boss 机械表

            globe.dungeon = dungeon;
        });
       
    }


    public override void ShowBattleResult(EnumBattleResult result)
    {
        battleResult = result;
        if (result == EnumBattleResult.WIN)  
        {
            if (BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
            {
                // Damage is the start hp minus what is left, with the remainder floored at 0. For
                // example, start 1000 and remaining -50 send 1000, and remaining 300 sends 700.
                int maxHP = globe.dungeon.friendBossStartHp;
                int lastHp =(int) globe.GetRealityCampHeroBattleData(BattleGlobe.CAMP_ENEMY, BattleFriendBoss.BATTLE_FRIEND_POS).hp;
                if (lastHp < 0)
                {
                    lastHp = 0;
                }
                mHttp.Request(Protocol.PackBossFight(globe.dungeon.friendBossId, maxHP - lastHp, dungeon.isFriendBossPay, ReplyManager.GetInstance().GetBattleRecordSaveData()), true, true);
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
                int maxHP = globe.dungeon.friendBossStartHp;
                int lastHp = (int)globe.GetRealityCampHeroBattleData(BattleGlobe.CAMP_ENEMY, BattleFriendBoss.BATTLE_FRIEND_POS).hp;
                if (lastHp < 0)
                {
                    lastHp = 0;
                }
                mHttp.Request(Protocol.PackBossFight(globe.dungeon.friendBossId, maxHP - lastHp, dungeon.isFriendBossPay, ReplyManager.GetInstance().GetBattleRecordSaveData()), true, true);
            }
            else
            {
                BattleEnd();
            }
        }
    }

    private void HttpRequestHandel(BaseEvent e)
    {
       
        HttpRequestEvent evt = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)evt.data;
        globe.dungeon.backHashTable = data;

      
        if (evt.Type == Protocol.BOSS_FIGHT)
        {
            globe.dungeon.backHashTable = data;
            BattleEnd();
            return;
        }
        else if (evt.Type == Protocol.BOSS_FIGHT_ERROR)
        {
          
            // On a verify error the player sees a message and the battle ends as a loss. Any other
            // error skips BattleEnd and tears down through the alert callback instead.
            if (string.Equals(evt.error, "boss.verifyErr"))
            {
                UIManager.Message("身上有外挂，惩罚你退出战斗", 3000);
                battleResult= EnumBattleResult.LOSE;               
                BattleEnd();
                return;             
            }
            else
            {
                //战斗结束，通知服务器结束战斗
                UIManager.Alert("魔王已被消灭!\n(点击按钮离开战斗)", delegate()
                {
                    Release();
                    BattleGlobe.ReleaseBattle();
                    UIManager.Close<UIBattleWin>();
                    UIManager.Close<UIBattleLose>();
                    UIManager.Close<UIBattle>();
                    UIManager.Open<UIDungeon>();
                   
                });
            }
        }
    }
}
