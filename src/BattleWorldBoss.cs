/*
 * Runs a world-boss fight without an enemy request. loadWorldBossBattle loads the scene, then
 * builds the boss from the WorldBoss row with the given starting hp. At the end, realtime mode
 * reports the damage dealt and ends on the server's reply. An error reply ends as a loss on a
 * verify error, or otherwise leaves the fight after an alert.
 */
using System;
using System.Collections;

public class BattleWorldBoss : Battle
{
	/// <summary>
	/// Camp index, read with slot 0, for the unit whose hp is compared with worldStartHp.
	/// </summary>
	public const int BATTLE_WORLD_POS = 0;
	public BattleWorldBoss():base()
	{
	
		mHttp.AddEventListener(Protocol.BOSS_FIGHTWBOSS, HttpRequestHandel);
		mHttp.AddEventListener(Protocol.BOSS_FIGHTWBOSS_ERROR, HttpRequestHandel);
		

		dungeon.dungeonType = EnumDungeonType.WORLDBOSS;
		dungeon.sceneName = "Scene-siwangboss";
		
	}
	public override void Release()
	{
		mHttp.RemoveEventListener(Protocol.BOSS_FIGHTWBOSS, HttpRequestHandel);

		mHttp.RemoveEventListener(Protocol.BOSS_FIGHTWBOSS_ERROR, HttpRequestHandel);
	}

	
	public void loadWorldBossBattle(int bossId, int did, int bossHp,Action callAction)
	{
		action = callAction;
		LoadBattle(dungeon.sceneName, delegate() {
			dungeon.worldBossid = bossId;
			dungeon.worldBossDid = did;
			dungeon.worldStartHp = bossHp;			
			
			dungeon.battleVsName = DataBase.SelectWhere("WorldBoss", 3, did);
			// Column 2 must hold a numeric monster id, or int.Parse throws.
			int enemyId = int.Parse(DataBase.SelectWhere("WorldBoss", 2, did));
			dungeon.type = new EnumEnemyType[]{EnumEnemyType.MONSTER};
			CreatAttacker(Global.Player.Team, Global.Player.BattleTrans);
			CreatDefendInfo(new Monster(enemyId));			
			globe.dungeon = dungeon;
		});
		
	}
	// 建立防守攻击者
	protected void CreatDefendInfo(Monster monster)
	{
		BattleData[] camp = new BattleData[5];
		camp[0] = CreatMonsterBattleData(monster, 0, 0);
		// The boss resumes from the hp passed in, not from its table value.
		camp[0].hp = dungeon.worldStartHp;
		dungeon.enemyBattleDatas.Add(camp);
		dungeon.enemyMachineBattleDatas = new BattleData[1];
	}
	
	public override void ShowBattleResult(EnumBattleResult result)
	{
		battleResult = result;
		
		
		if(BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
		{
			BattleData hero =globe.GetRealityCampHeroBattleData(BATTLE_WORLD_POS,0);
			int preHp = globe.dungeon.worldStartHp;
			int aftHp =(int) hero.hp;
			// Damage is the start hp minus the remaining hp floored at zero: a start of 10000 with
			// 6500 left sends 3500, and -200 left sends 10000.
			if(aftHp < 0)
			{
				aftHp = 0;
			}
			//发送Pack							
			mHttp.Request(Protocol.PackBossFightWBoss(globe.dungeon.worldBossid, globe.dungeon.worldStartHp -aftHp,ReplyManager.GetInstance().GetBattleRecordSaveData()), true,true);
		}
		else
		{
			BattleEnd();	
		}
		
	}
	
	private void HttpRequestHandel(BaseEvent e)
	{
		HttpRequestEvent at = (HttpRequestEvent)e;		
		Hashtable data = (Hashtable)at.data;
		
		if(at.Type == Protocol.BOSS_FIGHTWBOSS)
		{
			globe.dungeon.backHashTable = data;
			BattleEnd();
		}
		else if(at.Type == Protocol.BOSS_FIGHTWBOSS_ERROR)
		{
			if(at.error == "boss.verifyErr")
			{
				UIManager.Message("网络通讯失败，战斗结束",3000);
				battleResult = EnumBattleResult.LOSE;
				BattleEnd();
			}
			else
			{
				// Tears down without BattleEnd: it releases the listeners and the battle, closes
				// the battle windows and reopens the dungeon UI.
				UIManager.Alert("Boss已被消灭!\n(点击按钮离开战斗)",delegate() {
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
