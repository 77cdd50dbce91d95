/*
 * Runs a battle against another player's ore defence. RequestIn stores the opponent, formula and
 * chip details on the dungeon, builds the player's attackers and asks the server for the enemy.
 * The ORE_GETENEMY reply loads the scene and, once it has loaded, builds both camps and publishes
 * the dungeon to globe. At the end ShowBattleResult either posts the battle record and waits for
 * the ORE_FINISH reply, which updates PK energy before ending, or ends at once. Release detaches
 * both listeners the constructor attaches.
 */
using System;
using System.Collections;

public class BattleOre : Battle
{
	public BattleOre():base()
	{
		mHttp.AddEventListener(Protocol.ORE_GETENEMY, HttpRequestOre);
		mHttp.AddEventListener(Protocol.ORE_FINISH, HttpRequestOreFinish);
		dungeon.dungeonType = EnumDungeonType.ORE;
		dungeon.sceneName = "Scene-suipianzhan";
	}
	public override void Release()
	{
		mHttp.RemoveEventListener(Protocol.ORE_GETENEMY, HttpRequestOre);
		mHttp.RemoveEventListener(Protocol.ORE_FINISH, HttpRequestOreFinish);
	}
	/// <summary>
	/// Only the first team in data is read, and its list fills a five-slot camp, so it must hold at
	/// most five entries. Entries are hero hashtables when oreType is HERO and monster ids
	/// otherwise; a null hashtable or an id of zero or less leaves that slot null.
	/// </summary>
	protected void CreatDefendAttack(ArrayList data)
	{
		Hashtable info = (Hashtable)(data[0]);			
		ArrayList heros = (ArrayList)info["heros"];	
		BattleData[] camp = new BattleData[5];
		for(int i = 0; i < heros.Count; i++)
		{
			if(dungeon.oreType == EnumEnemyType.HERO)
			{	
				Hashtable item = (Hashtable)heros[i];				
				if(item != null)
				{
					Hero hero = new Hero(item);
					camp[i] = CreatHeroBattleData(hero, 0, i);
				}
			}
			else
			{
				int monsterid =(int) heros[i];
				if(monsterid > 0)
				{
					Monster mon = new Monster((int)monsterid);
					camp[i] = CreatMonsterBattleData(mon, 0, i);			
				}
			}
		}		
		dungeon.enemyBattleDatas.Add(camp);
		
		
		//机关
		Hashtable mbHashtable = (Hashtable)info["mb"];
		
		// There is always exactly one machine slot, and it stays null when the team has no mb
		// entry.
		dungeon.enemyMachineBattleDatas = new BattleData[1];
		
		if(mbHashtable != null)
		{
			
			Transformer mb = new Transformer(mbHashtable);
			dungeon.enemyMachineBattleDatas[0] = CreatMachine(mb, 0, 0);
		}		
	}
	
	public override void ShowBattleResult(EnumBattleResult result)
	{
		battleResult = result;
		
		// WIN and LOSE take the same path; any other result only records battleResult. In realtime
		// mode BattleEnd runs later, from the finish reply.
		if(result == EnumBattleResult.WIN)
		{			
			if(BattleGlobe.BattleProcessType == EnumBattleProcessType.REALTIME)
			{
				//发送PAck
				mHttp.Request(Protocol.PackOreFinish(globe.dungeon.oreFormulaid,globe.dungeon.oreFormulaPiece, (int)globe.dungeon.oreType 
					, globe.dungeon.oreUserid, ReplyManager.GetInstance().GetBattleRecordSaveData()),true,true);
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
				mHttp.Request(Protocol.PackOreFinish(globe.dungeon.oreFormulaid,globe.dungeon.oreFormulaPiece, (int)globe.dungeon.oreType 
					, globe.dungeon.oreUserid, ReplyManager.GetInstance().GetBattleRecordSaveData()),true,true);
			}
			else
			{
				BattleEnd();
			}
		}
	}
	
	public void RequestIn(EnumEnemyType formulaType, int formulaId, int enemyid, int chipid, string vsName, bool isEnemies,Action callAction)
	{
		action = callAction;
		dungeon.battleVsName = vsName;
		dungeon.battleSelfName =Global.Player.Name;
		dungeon.oreFormulaid = formulaId;
		dungeon.oreUserid = enemyid;
		dungeon.oreFormulaPiece  = chipid;
		dungeon.oreType = formulaType;
		dungeon.oreEnemies = isEnemies;
		dungeon.type = new EnumEnemyType[]{EnumEnemyType.HERO};
		CreatAttacker(Global.Player.Team, Global.Player.BattleTrans);		
		mHttp.Request(Protocol.PackOreGetEnemy(formulaId, chipid, (int)formulaType, enemyid));
	}
	
	private void HttpRequestOre(BaseEvent e)
	{
		HttpRequestEvent at = (HttpRequestEvent)e;		
		Hashtable data = (Hashtable)at.data;
		// The camps are built only after the scene loads, and globe.dungeon is set last so that it
		// sees the finished setup.
		LoadBattle(dungeon.sceneName, delegate() {
			CreatAttacker(Global.Player.Team, Global.Player.BattleTrans);
			CreatDefendAttack((ArrayList)data["defendTeams"]);
			globe.dungeon = dungeon;
		});
	}
	
	private void HttpRequestOreFinish(BaseEvent e)
	{
		HttpRequestEvent at = (HttpRequestEvent)e;		
		Hashtable data = (Hashtable)at.data;
		if(data.ContainsKey("success"))
		{
			dungeon.oreSuccess=(bool)data["success"];
		}
		if(data.ContainsKey("user"))
		{
			Hashtable user=(Hashtable)data["user"];
			Global.Player.PKEnergy=Function.SetHashtableValue( Global.Player.PKEnergy,user, "lastPKEnergy");
			Global.Player.PKEnergyModifyTimer=Function.SetHashtableValue( Global.Player.PKEnergyModifyTimer,user, "lastPKModify");
		}
		globe.dungeon.backHashTable=data;
		
		// A verify error turns the result into LOSE before BattleEnd reads it.
		if(BattleInfoManager.CheckBattleVerifyErr(data))
		{
			battleResult = EnumBattleResult.LOSE;
		}		
	
		BattleEnd();
	}
}
