/*
 * Runs a sky-tower battle against table-configured waves of monsters. RequestIn stores the level,
 * builds the versus name from the SkyTower row and asks for the enemy; a single handler serves
 * both replies by event type. The TOWER_GETENEMY reply loads one of five scene variants and builds
 * the waves and the player's attackers, and the TOWER_FINISH reply updates tower progress before
 * ending. ShowBattleResult posts the record in realtime mode or ends at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleSky : Battle
{
	public BattleSky():base()
	{
		mHttp.AddEventListener(Protocol.TOWER_GETENEMY, HttpRequestHandle);
		mHttp.AddEventListener(Protocol.TOWER_FINISH, HttpRequestHandle);
		dungeon.dungeonType = EnumDungeonType.SKY;
		// Random.Range with ints excludes the upper bound, so the suffix is 0 to 4.
		dungeon.sceneName = "Scene-tongtianta"+UnityEngine.Random.Range(0,5);
	}
	public override void Release()
	{
		mHttp.RemoveEventListener(Protocol.TOWER_GETENEMY, HttpRequestHandle);
		mHttp.RemoveEventListener(Protocol.TOWER_FINISH, HttpRequestHandle);
	}
	
	public void RequestIn(int levelId,Action callAction = null)
	{
		action = callAction;
		
		dungeon.skyLevelId = levelId;
		string[] skytower = DataBase.SelectWhere("SkyTower", levelId);
		// Columns 2 and 4 of the level row, joined by a dash.
		dungeon.battleVsName = string.Format("{0}-{1}",skytower[2],skytower[4]);
		mHttp.Request(Protocol.PackTowerGetEnemy(levelId));
	}
	
	public override void ShowBattleResult(EnumBattleResult result)
	{
		battleResult = result;
		
		if(result == EnumBattleResult.WIN)
		{			
			if(BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
			{
				//发送Pack							
				mHttp.Request(Protocol.PackTowerFinish(dungeon.skyLevelId,ReplyManager.GetInstance().GetBattleRecordSaveData()), true,true);
			}
			else
			{
				BattleEnd();	
			}
		}
		else if(result == EnumBattleResult.LOSE)
		{
			if(BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
			{
				mHttp.Request(Protocol.PackTowerFinish(dungeon.skyLevelId,ReplyManager.GetInstance().GetBattleRecordSaveData()), true,true);
			}
			else
			{
				BattleEnd();
			}
		}
	}
	
	
	private void HttpRequestHandle(BaseEvent e)
	{
		HttpRequestEvent at = (HttpRequestEvent)e;		
		Hashtable data = (Hashtable)at.data;
		
		if(at.Type == Protocol.TOWER_GETENEMY)
		{
			LoadBattle(dungeon.sceneName,delegate() {
				CreatDefendInfo((ArrayList)data["info"]);
				CreatAttacker(Global.Player.Team, Global.Player.BattleTrans);				
				globe.dungeon = dungeon;
			});
		}		
		else if(at.Type == Protocol.TOWER_FINISH)
		{
			// Each key in extend is optional, and a missing one leaves the player's stored value
			// unchanged.
			if(data.ContainsKey("extend"))
			{
				Hashtable extend = (Hashtable)data["extend"];
				
				if(extend.ContainsKey("towerId"))
				{
					Global.Player.towerId=(int)extend["towerId"];
				}
				if(extend.ContainsKey("towerLevel"))
				{
					Global.Player.towerLevel=(int)extend["towerLevel"];
				}
				if(extend.ContainsKey("towerReward"))
				{
					Global.Player.towerReward=(int)extend["towerReward"];
				}
			}	
			
			globe.dungeon.backHashTable=data;
			if(BattleInfoManager.CheckBattleVerifyErr(data))
			{
				battleResult = EnumBattleResult.LOSE;
			}	
			
			
			BattleEnd();
		}
	}
	// 建立防守攻击者
	protected void CreatDefendInfo(ArrayList info)
	{
		// Each entry of info is one wave with index j, all marked MONSTER, and machine slot j
		// stays null when no mb appears. Only MONSTER events build a camp: with several, the last
		// one wins, and with none the wave adds a null camp and an empty drop list.
		dungeon.type = new EnumEnemyType[info.Count];
		dungeon.enemyMachineBattleDatas = new BattleData[info.Count];
		for(int j = 0; j < info.Count; j++)
		{			
			ArrayList item = (ArrayList)info[j];
			
			BattleData[] camp = null;
			
			ArrayList dropInfo = new ArrayList();
			
			dungeon.type[j] = EnumEnemyType.MONSTER;	
			
			for(int i = 0; i < item.Count; i++)
			{	
				Hashtable monster = (Hashtable)item[i];			
				EnumEvenType type = (EnumEvenType)(int)monster["type"];
				
				if(type == EnumEvenType.MONSTER)
				{
					dropInfo.Clear();
					ArrayList heros = (ArrayList)monster["heros"];
					
					camp = new BattleData[5];
					
					for(int m = 0; m < heros.Count; m++)
					{
						Hashtable mon = (Hashtable)heros[m];
						
						List<Drop> drops = null;
						
						if(mon != null)
						{
							Monster monster1 = new Monster((int)mon["id"]);
							camp[m] = CreatMonsterBattleData(monster1, 0, m);
							
							if(mon["drop"] != null)
							{
								ArrayList rewards = (ArrayList)mon["drop"];
								drops=new List<Drop>();
								
								if(rewards != null)
								{
									foreach(ArrayList reward in rewards)
									{
										Drop dr = new Drop(reward);
										drops.Add(dr);
									}
								}
							}
						}
						// Added even when null, so drop positions match camp slots: heros [A,
						// null, B] gives [dropsA, null, dropsB], which GetEnemyDrop reads by pos.
						dropInfo.Add(drops);
					}
					
					//机关
					if(monster["mb"]!=null)
					{
						Hashtable mbHashtable = (Hashtable)monster["mb"];
						Transformer mb = new Transformer((Hashtable)monster["mb"]);
						dungeon.enemyMachineBattleDatas[j] = CreatMachine(mb, 0, 0);
					}
					
				}
			}
			
			dungeon.enemyBattleDatas.Add(camp);
			// Drop lists stay index-aligned with enemyBattleDatas, one per wave.
			dungeon.drop.Add(dropInfo);
		}		
	}
}
