/*
 * Holds one battle's setup and results: both sides' per-wave camps and machines, a random-number
 * pool, per-wave drops, and fields for each battle mode. Encode and Decode write and read it as an
 * ArrayList in one fixed order, so both must change together. Mode checks decide drops, skipping
 * and record style, and the film queries parse per-progress event lists from the Dungeon and Event
 * tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dungeon base.
/// </summary>
public class Dungeon : ICodeRecord
{	
	public EnumDungeonType dungeonType;					//副本类型
	public EnumEnemyType[] type;						//敌方类型
	public ArrayList playerBattleDatas = new ArrayList();			//我方初始信息
	public BattleData[] playerMachineBattleDatas;			//机关
	/// <summary>
	/// Each entry is one wave's BattleData[] camp; Encode casts every entry to that type.
	/// </summary>
	public ArrayList enemyBattleDatas = new ArrayList();			//敌方初始信息
	public BattleData[] enemyMachineBattleDatas;			//机关
	/// <summary>
	/// Read three entries at a time by GetOnceBattleAimRandom.
	/// </summary>
	public ArrayList randoms = new ArrayList();				//随机数组
	public int id;											//对应当前副本id 若PK等副本则为uid
    public int buildId;										//对应副本建筑Id
	/// <summary>
	/// One ArrayList per wave, holding a List&lt;Drop&gt; or null for each camp slot.
	/// </summary>
	public ArrayList drop = new ArrayList();				//对应副本战利品 打完之后服务器返回
	public bool isFirstEnterDungeon = true;				//判断是否是第一次进入这个副本
	public string battleSelfName = string.Empty;			//玩家自身名字
	public string battleVsName = string.Empty;			//关卡难度名字
	public string activityFriends = string.Empty;			//活动副本之友
	public string sceneName = string.Empty;
	public Hashtable backHashTable = null;				//返回数据
	
	public int startCount = 0;
	
	//user特有的战斗信息
	public int arenUserid =0;
	public int arenType =0;
	
	//ore信息
	public int oreFormulaid = 0;
	public int oreUserid =0;
	public int oreFormulaPiece =0;
	public bool oreSuccess = false;
	public bool oreEnemies;
	public EnumEnemyType oreType;
	//之友boss信息
	public int friendBossId =0;
	public int friendBossdID =0;
	public int friendBossStartHp =0;
	public int isFriendBossPay =0;
	public bool isFriendBossAwake =false;
	
	public int activityId = 0;
	public ActivityType activityType ;
	
	public int skyLevelId = 0;
	
	//人类世界boss 信息
	public int worldBossid =0;
	public int worldBossDid =0;
	public int worldStartHp =0;
	
	//每次战斗随机的起始点
	public int randomStartIndex = 0;
	public Dungeon()
	{	
	}

	#region ICodeRecord implementation
	
	public ArrayList Encode ()
	{		
		ArrayList res = new ArrayList();		
		res.Add(BattleRecord.EncodeEnum(typeof(EnumDungeonType), dungeonType));
		
		ArrayList enemyType = new ArrayList();
		// type must be set before encoding; its length gives the wave count.
		for(int i = 0; i < type.Length; i++)
		{
			enemyType.Add(BattleRecord.EncodeEnum(typeof(EnumEnemyType), type[i]));
		}
				
		res.Add(enemyType);
		
		
		ArrayList playerAllInfo = new ArrayList();		
		foreach(BattleData[] item in playerBattleDatas)
		{
			//编码为数组
			playerAllInfo.Add(BattleRecord.EncodeArrayObject(item));
		}
		
		res.Add(playerAllInfo);
		res.Add(BattleRecord.EncodeArrayObject(playerMachineBattleDatas));
		
		ArrayList enemyAllInfo = new ArrayList();	
		foreach(BattleData[] item in enemyBattleDatas)
		{
			//编码为数组
			enemyAllInfo.Add(BattleRecord.EncodeArrayObject(item));
		}
		
		res.Add(enemyAllInfo);
		res.Add(BattleRecord.EncodeArrayObject(enemyMachineBattleDatas));
		
		res.Add(randoms);
		
		// Only MONSTER adds id and drops, and only ARENA adds arenUserid, so the ore, sky and boss
		// fields are not recorded.
		if(dungeonType == EnumDungeonType.MONSTER)
		{
			res.Add(id);
			
			ArrayList dropAllInfo = new ArrayList();	
			foreach(ArrayList item in drop)
			{
				ArrayList itemDrops = new ArrayList();				
				// A null wave or slot encodes as an empty list, so after Decode it comes back as
				// an empty List<Drop> rather than null.
				if(item != null)
				{
					foreach(List<Drop> item2 in item)
					{
						ArrayList itemDrops2 = new ArrayList();
						if(item2 != null)
						{	
							foreach(Drop drp in item2)
							{
								itemDrops2.Add(drp.Encode());
							}
						}
						itemDrops.Add(itemDrops2);
					}
				}
				dropAllInfo.Add(itemDrops);
			}	
			
			res.Add(dropAllInfo);
		}
		else if(dungeonType == EnumDungeonType.ARENA)
		{
			res.Add(arenUserid);
		}
		res.Add(battleSelfName);
		res.Add(battleVsName);
		
		return res;
	}
	
	public void Decode (ArrayList code)
	{
		// index walks code in Encode's order; each element is cast directly, so a record with
		// another layout throws InvalidCastException.
		int index = 0;
		dungeonType = (EnumDungeonType)BattleRecord.DecodeEnum(typeof(EnumDungeonType), (int)code[index++]);
		

		ArrayList enemyTypes = (ArrayList)code[index++];
		type = new EnumEnemyType[enemyTypes.Count];
		for(int i = 0; i < enemyTypes.Count; i++)
		{
			type[i] = (EnumEnemyType)BattleRecord.DecodeEnum(typeof(EnumEnemyType),(int)enemyTypes[i]);
		}
		
		ArrayList playerInfo = (ArrayList)code[index++];
		playerBattleDatas = new ArrayList();
		for(int i = 0; i < playerInfo.Count; i++)
		{
			playerBattleDatas.Add(BattleRecord.DecodeArrayObject<BattleData>((ArrayList)playerInfo[i]));		
		}
		playerMachineBattleDatas = BattleRecord.DecodeArrayObject<BattleData>((ArrayList)code[index++]);
		
		ArrayList enemyInfo = (ArrayList)code[index++];
		enemyBattleDatas = new ArrayList();
		for(int i = 0; i < enemyInfo.Count; i++)
		{
			enemyBattleDatas.Add(BattleRecord.DecodeArrayObject<BattleData>((ArrayList)enemyInfo[i]));					
		}
		enemyMachineBattleDatas = BattleRecord.DecodeArrayObject<BattleData>((ArrayList)code[index++]);
				
		randoms = (ArrayList)code[index++];
				
		if(dungeonType == EnumDungeonType.MONSTER)
		{
			id = (int)code[index++];
			ArrayList dropInfo = (ArrayList)code[index++];
			drop = new ArrayList();
			for(int i = 0; i < dropInfo.Count; i++)
			{
				ArrayList item = (ArrayList)dropInfo[i];
				ArrayList itemDrops = new ArrayList();	
				for(int j = 0; j < item.Count; j++)
				{
					ArrayList item2 = (ArrayList)item[j];
					List<Drop> itemDrops2 = new List<Drop>();
					for(int k = 0; k < item2.Count; k++)
					{
						Drop dp = new Drop();
						dp.Decode((ArrayList)item2[k]);
						itemDrops2.Add(dp);
					}
					itemDrops.Add(itemDrops2);
				}
				drop.Add(itemDrops);
			}	
			
		}
		else if(dungeonType == EnumDungeonType.ARENA)
		{
			arenUserid = (int)code[index++];
		}
		battleSelfName = (string)code[index++];
		battleVsName = (string)code[index++];
	}
	
	#endregion
	
	/// <summary>
	/// Constant false, so GetEnemyDrop always takes its progress from BattleGlobe.
	/// </summary>
	public bool IsSweepDungeon 
	{
		get 
		{
			return false;
		}
	}
	
	public bool IsShowSuperStrikeDungeon 
	{
		 get
		{
			return dungeonType == EnumDungeonType.MONSTER;
		}
	}
	
	public bool IsCanSuperStrikeDungeon
	{
		get
		{		
			if(dungeonType != EnumDungeonType.MONSTER)
			{
				return false;
			}
			
			// Needs a fight record for this id with three or more stars.
			if(Global.Player.InstancesFighted.ContainsKey(id) && Global.Player.InstancesFighted[id].IsFullStar)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
	
	public bool IsCanBattleSkipDungeon
	{
		get
		{
			return dungeonType== EnumDungeonType.ORE
						||dungeonType== EnumDungeonType.ARENA
							||dungeonType== EnumDungeonType.SKY;
		}
	}
	 
	 public void ResetRandomIndex()
	 {
		// The integer range excludes its upper bound, so with 10 entries the start is 1 to 7 and
		// reading begins one earlier, at 0 to 6.
		randomStartIndex = UnityEngine.Random.Range(1,randoms.Count-2);		 
		randomIndex = randomStartIndex-1;
	 }
	
	int randomIndex =0;
	public ArrayList GetOnceBattleAimRandom()
	{
		// Wraps to 0 once three or fewer entries remain from randomIndex on. With 10 entries,
		// index 6 reads 6 to 8 and moves to 9, and the next call starts again at 0. The pool needs
		// at least three entries or GetRange throws.
		if(randomIndex+3 > randoms.Count -1 )
		{
			randomIndex = 0;
		}
		ArrayList res =randoms.GetRange(randomIndex,3);
		randomIndex += 3;
		
		return res;
	}
	
	
	/// <summary>
	/// Gets the enemy drop.
	/// </summary>
	/// <returns>
	/// The enemy drop.
	/// </returns>
	/// <param name='pos'>
	/// Position.
	/// </param>
	public List<Drop> GetEnemyDrop(int pos)
	{
		// duplicateProgress is 1-based, so progress 2 reads drop[1]; pos is the camp slot, and a
		// null slot returns null.
		int duplicateProgress= 0;
		if(IsSweepDungeon)
		{
			
			duplicateProgress = BattleRecordProcessSweep.GetInstance().SweepProgress +1;
		}
		else
		{
			duplicateProgress = BattleGlobe.GetInstance().duplicateProgress;
		}
		ArrayList items =(ArrayList)drop[duplicateProgress -1];
		
		if(items[pos] != null)
		{
			return (List<Drop>)items[pos];
		}
		
		return null;
	}
	
	
	public List<Drop> GetSweepEnemyDrop(int pos)
	{
		// SweepProgress is used here directly as a 0-based wave index.
		ArrayList items =(ArrayList)drop[BattleRecordProcessSweep.GetInstance().SweepProgress ];
		
		if(items[pos] != null)
		{
			return (List<Drop>)items[pos];
		}
		
		return null;
	}
			
	
	public int dungeonLength
	{
		get
		{
			// Counts waves from type, so it throws if type was never set.
			return type.Length;
		}
	}
	
	// 该战斗是需要返回整理过的精简过后的
	public EnumBattleRecordOrganizeType currBattleRecordOrganizeType
	{
		get
		{
			// Arena and ore records are kept in REPLY form; every other mode uses SIMPLE.
			if(dungeonType == EnumDungeonType.ARENA || dungeonType == EnumDungeonType.ORE)
			{
				return EnumBattleRecordOrganizeType.REPLY;
			}
			
			return EnumBattleRecordOrganizeType.SIMPLE;
		}
	}
	
	public bool GetCurrDungeonNeedTeamMove()
	{
		// Monster dungeons, and activity dungeons of the three listed kinds, move the team; all
		// others do not.
		if(dungeonType == EnumDungeonType.MONSTER 
				|| (dungeonType == EnumDungeonType.ACTIVITY && (activityType == ActivityType.NOMAL 
				|| activityType == ActivityType.CHALLENG 
				|| activityType == ActivityType.FRIEND)))
		{
			return true;
		}
		return false;
	}
	
	public bool GetCurrDungeonNeedShowMachineDeform()
	{
		return true;
	}
	
	public bool currentDungeonHasDrop
	{
		get
		{
			if(dungeonType == EnumDungeonType.MONSTER	
					|| dungeonType == EnumDungeonType.ACTIVITY)
			{
				return true;
			}
			
			return false;
		}
	}
	
	private int[] GetDuplicateProgressEventList(int duplicateProgress)
	{
		// The first-entry flag picks column 8 or 9 of the dungeon row. A ';' separates progress
		// steps and a '|' separates event ids, so "101|102;103" gives [101, 102] for progress 0
		// and [103] for progress 1. A progress past the last step, or a non-numeric id, throws.
		string duplicateEvents = string.Empty;
		
		if(isFirstEnterDungeon)	// 本轮是该关卡的第一次战斗
		{
			duplicateEvents = DataBase.SelectWhere("Dungeon",8,id);	//首次进入事件	
		}
		else
		{
			duplicateEvents = DataBase.SelectWhere("Dungeon",9,id);	//重复进入事件
		}
		
		string[] duplicateSplit = duplicateEvents.Split(';');
		string[] progressSplit = duplicateSplit[duplicateProgress].Split('|');
		List<int> tmpIntList = new List<int>();
		foreach(string item in progressSplit)
		{
			int val = int.Parse(item);
			tmpIntList.Add(val);
		}
		
		return tmpIntList.ToArray();		
	}
	
	/// <summary>
	/// Events the is film battle before.
	/// 当前进度含两个事件且第一个事件为电影时返回true
	/// </summary>
	/// <returns>
	/// The is film battle before.
	/// </returns>
	public bool EventIsFilmBattleBefore(int duplicateProgress)
	{
		// Re-reads and re-parses the event list on every call; an event counts as a film when
		// column 1 of its Event row is "2".
		int[] duplicateEvents = GetDuplicateProgressEventList(duplicateProgress);
		if(duplicateEvents.Length == 2)//包含电影
		{
			if(DataBase.SelectWhere("Event",1,duplicateEvents[0]) == "2") //第一个电影
			{
				return true;
			}
		}
		return false;
	}
	
	public bool EventIsFilmBattleAfter(int duplicateProgress)
	{
		// True only when the step has two events and the second one is a film.
		int[] duplicateEvents =GetDuplicateProgressEventList(duplicateProgress);
		if(duplicateEvents.Length == 2)//包含电影
		{
			
			if(DataBase.SelectWhere("Event",1,duplicateEvents[1]) == "2")//第二个电影
			{
				return true;
			}
		}
		
		return false;
	}
	
	public bool EventIsFilmOnly(int duplicateProgress)
	{
		int[] duplicateEvents = GetDuplicateProgressEventList(duplicateProgress);
		// A film-only step has exactly one event.
		if(duplicateEvents.Length == 1)
		{
			if(DataBase.SelectWhere("Event",1,duplicateEvents[0]) == "2") //第一事件为电影播放
			{
				return true;
			}
		}
		return false;
	}
	
	public int GetEventFilmId(int duplicateProgress)
	{
		// Checks film-only first, then a film after, then a film before, so a step with films on
		// both sides returns the second id. With no film the first id is returned anyway, and each
		// check parses the list again.
		int[] duplicateEvents =GetDuplicateProgressEventList(duplicateProgress);
		
		if(EventIsFilmOnly(duplicateProgress))
		{
			return duplicateEvents[0];
		}
		
		if(EventIsFilmBattleAfter(duplicateProgress))
		{
			return duplicateEvents[1];
		}
		
		if(EventIsFilmBattleBefore(duplicateProgress))
		{
			return duplicateEvents[0];
		}
		return duplicateEvents[0];
	}
}
