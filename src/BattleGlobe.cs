/*
 * Holds the state of one battle scene and drives it as a single shared instance. Each camp has
 * five hero slots and one machine slot. Each hero slot has a "reality" BattleData, which the scene
 * shows, and a "virtual" copy that InitVirtualDatas fills with cloned buffs; the static
 * RunTimeType chooses which set the runtime getters return. Records reach BattleRecordPlay one at
 * a time, and it hands each to a process handler or a BattleSkip method. When that handler
 * finishes, BattleRecordEnd picks what follows from deaths, wave progress, machine anger
 * thresholds and a super strike setting, or asks the attack queue for the next attack. The
 * expected order is CreateInstance, LoadBattleBeforeScene to fill the object pool,
 * LoadBattleEndScene to build the map and slots and start playback, and Release to tear it all
 * down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CreateInstance makes one instance per scene and Release clears it. Between a Release and the
/// next CreateInstance, GetInstance returns null, and every path here that goes through GetInstance
/// needs a live instance.
/// </summary>
public class BattleGlobe
{
	/* 阵容阵营 */
	public const int CAMP_ENEMY = 0;
	/// <summary>
	/// Camp ids. isPlayerCamp accepts only 1 as the player, so the camp getters treat any other
	/// value, not just 0, as the enemy side.
	/// </summary>
	public const int CAMP_PLAYER = 1;
	/// <summary>
	/// Hero slots per camp, indexed 0 to 4. Every per-slot array here has this size, and the slot
	/// loops run over exactly these five.
	/// </summary>
	public const int ACTOR_COUNT = 5;
	/// <summary>
	/// The machine sits in the slot after the heroes. LoadActorTransform finds it under child "5"
	/// and builds its BattleData with index 5, and records use this value as the machine's own
	/// index.
	/// </summary>
	public const int MACHINE_INDEX = 5;
	public const int BATTLE_ROUND_ALL = 30;
	
	/// <summary>
	/// REALITY makes the runtime getters return the reality arrays; any other value makes them
	/// return the virtual arrays.
	/// </summary>
	public static EnumRunTimeType RunTimeType;
	/// <summary>
	/// REALTIME builds records locally through BattleRecordCreator, while REPLY pulls them from
	/// ReplyManager. FirstStartBattle, BattleRecordPlay and BattleRecordEnd all branch on it.
	/// </summary>
	public static EnumBattleProcessType BattleProcessType;
	/// <summary>
	/// NORMAL sends action records to the process handlers; SKIP sends them to BattleSkip and makes
	/// BattleDurationTime read the skip clock. ShowBattleResult and Release set it back to NORMAL.
	/// </summary>
	public static EnumBattleSkipType BattleSkipType;

	/* 全局单件 */	
	private static BattleGlobe instance;
	/// <summary>
	/// Called with the final result at the start of ShowBattleResult, before the music stops and
	/// the battle UI hides.
	/// </summary>
	public delegate void OnGuide(EnumBattleResult battleResult);
	public OnGuide onGuide;

	/* 当前解析的战报数据 */
	public BattleRecord battleRecord;

	/// <summary>
	/// Cleared each time FirstStartBattle runs.
	/// </summary>
	public List<string> DebugBattleRecordList = new List<string>();

	/// <summary>
	/// Found in LoadActorTransform as child "5" under each force.
	/// </summary>
	public Transform enemyMachineTransform;
	public Transform playerMachineTransform;
	/// <summary>
	/// Camera anchors found under the Datapoints object in LoadBattleEndScene. GetCampCenterPos and
	/// GetCampCenterTransform read the two camp centres.
	/// </summary>
	public Transform enemyCenterTransform;
	public Transform playerCenterTransform;
	public Transform screenCenterTransform;
		
	/// <summary>
	/// LoadActorTransform replaces both arrays and fills them with the slot transforms under
	/// BattlePos/PlayerForce and BattlePos/EnemyForce.
	/// </summary>
	public Transform[] playerTransform = new Transform[ACTOR_COUNT];
	public Transform[] enemyTransform = new Transform[ACTOR_COUNT];
	/// <summary>
	/// Holds the current dungeon. Its per-wave arrays decide which pool entries are cached and
	/// released, and type.Length is the wave count that duplicateProgress is compared against.
	/// </summary>
	public Dungeon dungeon = new Dungeon();
	/// <summary>
	/// Wave counter, reset to 0 by FirstStartBattle. ReleaseSubLevel and the DUNGEON_END film
	/// lookup index waves with duplicateProgress - 1, so the counter is read as already past the
	/// wave just fought.
	/// </summary>
	public int duplicateProgress = 0;
	/// <summary>
	/// Loaded from the "battleScaleTime" player preference in the constructor. DoBattleSkip forces
	/// it to AUTO, and ResetSkillReadyArea moves the player's indicator only while it is AUTO.
	/// </summary>
	public EnumBattleTimeType timeScalValue = EnumBattleTimeType.ONE;
	/// <summary>
	/// FirstStartBattle seeds this and lasetPlayerDeathIndex with the id of the first non-empty
	/// player slot. HERO_ATTACK records of the player camp update it, and machine attacks set it to
	/// MACHINE_INDEX.
	/// </summary>
	public int lasetPlayerActionIndex = 0;
	public int lasetPlayerDeathIndex = 0;
	/// <summary>
	/// The Map component added to the scene's "Map" object in LoadBattleEndScene; its startPoint
	/// positions the slot prefab.
	/// </summary>
	public Map mapScript;
	
	/// <summary>
	/// ActorBattle components taken from the slot transforms. They stay bound to the scene objects
	/// while the BattleData in each slot is refilled.
	/// </summary>
	private ActorBattle enemyMachineActorBattle;
	private ActorBattle playerMachineActorBattle;
	
	private ActorBattle[] playerActorBattles = new ActorBattle[ACTOR_COUNT];
	private ActorBattle[] enemyActorBattles = new ActorBattle[ACTOR_COUNT];
	
	/// <summary>
	/// Reality data. The scene shows it, and hp changes, popups and boss bars in this class read
	/// it. LoadActorTransform creates these objects and later calls refill them in place, so
	/// IsEmpty, not a null entry, marks a slot with no hero.
	/// </summary>
	private BattleData[] realityPlayerBattleDatas = new BattleData[ACTOR_COUNT];
	private BattleData[] realityEnemyBattleDatas = new BattleData[ACTOR_COUNT];

	/// <summary>
	/// Virtual data. InitVirtualDatas fills this second set from reality, and the runtime getters
	/// return it when RunTimeType is not REALITY.
	/// </summary>
	private BattleData[] virtualPlayerBattleDatas = new BattleData[ACTOR_COUNT];
	private BattleData[] virtualEnemyBattleDatas = new BattleData[ACTOR_COUNT];
	
	/// <summary>
	/// One machine object per camp with no virtual copy, so the machine getters return the same
	/// object in either run-time mode.
	/// </summary>
	private BattleData playerMachineBattleData;
	private BattleData enemyMachineBattleData;
	
	/* 战斗开始的系统时间 */
	private float battleBeginTime = 0f;
	/* 进度播放结束的系统时间 */
	public float ResourceMovieEndTime { get; private set; }
	/* 战斗界面播放已用时间 */
	private float battleSkipBeginTime = 0f;
	/* 战斗界面播放时间快进 */
	private float battleSkipForwardTime = 0f;

	
	/* 友方BOSS战与世界BOSS战血条信息 */
	public int FriendBossEndHp;
	public int WorldBossEndHp;
	
	/* 技能特效表 */
	private Hashtable skillEffectdb;
	/* 动画特效表 */
	private Hashtable filmdb;
	
	/// <summary>
	/// Instance of the Datapoints prefab. Every slot and camera transform is looked up below it,
	/// and Release destroys it.
	/// </summary>
	private Transform ActorPoint;
	/// <summary>
	/// Empty object named "Battle", created in LoadBattleEndScene and destroyed in Release.
	/// </summary>
	private GameObject BattlePoint;
	
	/* 变身计数 */
	public int playerMachineAttackCount = MACHINE_COUNT;
	/// <summary>
	/// Machine anger counters. Both start at MACHINE_COUNT and MachineAngerAddition raises them by
	/// one. getMachineAttackCount compares these totals with its thresholds, and ReleaseSubLevel
	/// puts both back to MACHINE_COUNT.
	/// </summary>
	public int enemyMachineAttackCount = MACHINE_COUNT;
	
	/// <summary>
	/// Raised when a camp's counter lands on a threshold. BattleRecordEnd clears it when it emits
	/// that machine's deform or attack record.
	/// </summary>
	private bool isPlayerMachineAttack = false;
	private bool isEnemeyMachineAttack = false;
	
	/// <summary>
	/// Selection marker placed by SkillEffectState; a new one replaces the old one.
	/// </summary>
	private GameObject SkillEffectObject;

	
	/// <summary>
	/// Pooled ready marker placed under the first queued player attacker. It is recycled under
	/// lastReadyEffectName, so that name must stay the one the marker was taken with.
	/// </summary>
	private GameObject readyEffectObject;
	/// <summary>
	/// Pool keys chosen by the attacker's DefenderType: PHYSICS uses the first key and MAGIC the
	/// second.
	/// </summary>
	private string readyEffectPhyName = "Effect/SkillGuanghuan_wuli";
	private string readyEffectMagName = "Effect/SkillGuanghuan_fashu";
	// 上次就绪特效名
	private string lastReadyEffectName = string.Empty;
	
	/* 跳过战斗重演 */
	private bool skipReply = false;
	/// <summary>
	/// Result that a skip-reply passes to the realtime end record. DoEscape sets it; DoSkipReply
	/// reuses whatever value it holds, which is WIN until DoEscape changes it.
	/// </summary>
	private EnumBattleResult debugResult = EnumBattleResult.WIN;
	
	/* 进场动画 */
	private int entranceMovieTaskId = 0;
	/// <summary>
	/// Next hero slot that the entrance sequence reveals, kept across PlayEntranceMovie's interval
	/// ticks. It runs from 0 to ACTOR_COUNT, and ACTOR_COUNT means the heroes are done.
	/// </summary>
	private int entranceMovieIndex = 0;

	/// <summary>
	/// Starting anger count of 4. The counter initialisers and ReleaseSubLevel read it; because it
	/// is a non-const static, changing it affects every later reset.
	/// </summary>
	public static int MACHINE_COUNT = 4;
	
	/// <summary>
	/// Only the time scale is read here. The slot arrays hold null entries until LoadBattleEndScene
	/// has run LoadActorTransform, so the slot setters and getters need that first.
	/// </summary>
	public BattleGlobe()
	{
		// A missing preference gives 1, which is cast straight to EnumBattleTimeType.
		timeScalValue = (EnumBattleTimeType)PlayerPrefsX.GetInt("battleScaleTime", 1);	
	}
	
	/// <summary>
	/// Does nothing when no instance exists; otherwise tears down through Release, which also
	/// clears the instance.
	/// </summary>
	public static void ReleaseBattle() // 上个场景卸载已调用
	{
		if(instance != null)
		{
			instance.Release();
		}
	}

	/* 启动创建战斗 */
	public static void CreateInstance()
	{
		// A second call keeps the existing instance and all its state until Release clears it.
		if(instance == null)
		{
			instance = new BattleGlobe();
		}
	}
	
	/* 跳过 */
	public void DoBattleSkip()
	{
		// Called outside skip mode, the right side is read while BattleSkipType is not yet SKIP,
		// so it is wall time since battleBeginTime. Example: begin at 10 s and Time.time at 25 s
		// set both fields to 15. BattleDurationTime then stays at 15 until BattleSkipFastForward
		// moves it.
		battleSkipForwardTime = battleSkipBeginTime = BattleDurationTime;
		timeScalValue = EnumBattleTimeType.AUTO; //设置加速到自动战斗（越玩越累）
		BattleSkipType = EnumBattleSkipType.SKIP; // 进入跳过状态
	}
	
	/* 获得战斗全局单件 */
	public static BattleGlobe GetInstance()
	{
		return instance;
	}
	
	/* 进度剩余播放时间 */
	public void DropNewItem()
	{
		// Current time plus ActorBattle's drop and death durations plus 0.9 s.
		ResourceMovieEndTime = Time.time + ActorBattle.DROP_TIME + ActorBattle.DEATH_TIME + 0.9f;
	}
	
	/* 获取战斗UI */
	private UIBattle battleUI
	{
		// Looked up from UIManager on every access, so it follows a UI opened or closed after this
		// instance was made.
		get { return UIManager.Get<UIBattle>(); }
	}
	
	/* 副本进度已完 */
	public bool DuplicateNowIsEndPorgress
	{
		// True once the wave counter reaches the wave count; with three waves it turns true at
		// progress 3.
		get { return (duplicateProgress >= dungeon.type.Length); }	
	}
	
	/* 快进到指定战斗进程时间 */
	public void BattleSkipFastForward(float time)
	{
		// Takes effect only while BattleSkipType is SKIP, because BattleDurationTime reads this
		// field only then.
		battleSkipForwardTime = time;
	}
	
	/* 获取当前战斗已播放时间 */
	public float BattleDurationTime
	{
		// Returns the skip clock in SKIP mode and otherwise the seconds since FirstStartBattle
		// stored battleBeginTime.
		get
		{
			if(BattleSkipType == EnumBattleSkipType.SKIP)
			{
				return battleSkipForwardTime;
			}
			else
			{
				return Time.time - battleBeginTime;
			}
		}
	}
	
	/* 同步角色战斗数据 */
	public static void SyncBattleData(BattleData target, BattleData source)
	{
		// 战斗属性值
		target.hpMaxValue = source.hpMaxValue;
		// Copies stats, rates, coefficients, hero identity, level fields and hp from source onto
		// target. Fields not assigned here, such as buffList, skills and IsEmpty, keep the
		// target's values, so callers set IsEmpty and buffs themselves.
		target.iAttValue = source.iAttValue;
		target.iDefValue = source.iDefValue;
		target.iSpeedValue = source.iSpeedValue;
		target.iBrokenValue = source.iBrokenValue;
		
		target.hpMaxRadio = source.hpMaxRadio;
		target.iAttRadio = source.iAttRadio;
		target.iDefRadio = source.iDefRadio;
		target.iSpeedRadio = source.iSpeedRadio;
		target.iBrokenRadio = source.iBrokenRadio;
		
		// 端属性值
		target.iHitValue = source.iHitValue;
		target.iDodgeValue = source.iDodgeValue;
		target.iCritValue = source.iCritValue;
		target.iCritDefValue = source.iCritDefValue;
		target.iWithstandValue = source.iWithstandValue;
		target.iAccurateValue = source.iAccurateValue;
		
		// 端属性值加成倍率
		target.iHitRadio = source.iHitRadio;
		target.iDodgeRadio = source.iDodgeRadio;
		target.iCritRadio = source.iCritRadio;
		target.iCritDefRadio = source.iCritDefRadio;
		target.iWithstandRadio = source.iWithstandRadio;
		target.iAccurateRadio = source.iAccurateRadio;

		// 端属性系数
		target.iHitCoefficient = source.iHitCoefficient;
		target.iDodgeCoefficient = source.iDodgeCoefficient;
		target.iCritCoefficient = source.iCritCoefficient;
		target.iCritDefCoefficient = source.iCritDefCoefficient;
		target.iWithstandCoefficient = source.iWithstandCoefficient;
		target.iAccurateCoefficient = source.iAccurateCoefficient;
		
		target.iCureAttRate = source.iCureAttRate;		
		target.iCureDefRate = source.iCureDefRate;	
		target.iDamageAttRate = source.iDamageAttRate;	
		target.iDamageDefRate = source.iDamageDefRate;		
		target.iPhyDamageAttRate = source.iPhyDamageAttRate;	
		target.iMagDamageAttRate = source.iMagDamageAttRate;		
		target.iPhyDamageDefRate = source.iPhyDamageDefRate;		
		target.iMagDamageDefRate = source.iMagDamageDefRate;
			
		// heroId and battleDataType come across too, so a refilled slot object can switch to a
		// different hero while staying the same object.
		target.heroId = source.heroId;
		target.battleDataType = source.battleDataType;
		target.level = source.level;
		target.playerLevel = source.playerLevel;
		target.machineMaxDeformCount = source.machineMaxDeformCount;

		target.levelPress = source.levelPress;
		target.defenderType = source.defenderType;

		// 血量
		target.hp = source.hp;
	}
	
	/* 设置战斗队伍数据 */
	public void SetBattleDatas(int actorCamp, BattleData[] battleDatas)
	{
		// battleDatas needs at least ACTOR_COUNT entries, and the reality slot objects must
		// already exist. A null entry empties its slot; a non-null entry overwrites the slot
		// object in place, so any code holding that object sees the new hero.
		if(actorCamp == CAMP_PLAYER)
		{
			for(int i = 0; i < ACTOR_COUNT; i ++)
			{
				if(battleDatas[i] == null)
				{
					realityPlayerBattleDatas[i].IsEmpty = true;
				}
				else
				{
					realityPlayerBattleDatas[i].IsEmpty = false;
					BattleGlobe.SyncBattleData(realityPlayerBattleDatas[i], battleDatas[i]);
				}
			}
		}
		else
		{
			for(int i = 0; i < ACTOR_COUNT; i ++)
			{
				if(battleDatas[i] == null)
				{
					realityEnemyBattleDatas[i].IsEmpty = true;
				}
				else
				{
					realityEnemyBattleDatas[i].IsEmpty = false;
					BattleGlobe.SyncBattleData(realityEnemyBattleDatas[i], battleDatas[i]);
				}
			}
		}
	}
	
	/* 设置机械数据 */
	public void SetMachineData(int actorCamp, BattleData battleData)
	{
		// Same rule for the camp's single machine slot: null empties it, and anything else is
		// copied over it in place.
		if(actorCamp == CAMP_PLAYER)
		{
			if(battleData == null)
			{
				playerMachineBattleData.IsEmpty = true;
			}
			else
			{
				playerMachineBattleData.IsEmpty = false;
				BattleGlobe.SyncBattleData(playerMachineBattleData, battleData);
			}
		}
		else
		{
			if(battleData == null)
			{
				enemyMachineBattleData.IsEmpty = true;
			}
			else
			{
				enemyMachineBattleData.IsEmpty = false;
				BattleGlobe.SyncBattleData(enemyMachineBattleData, battleData);
			}
		}
	}
	
	/* 初始化虚拟数据 *///用于控制当前剩余状态
	public void InitVirtualDatas()
	{
		// Copies reality into the virtual set slot by slot, for both camps.
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			// 玩家
			virtualPlayerBattleDatas[i].IsEmpty = realityPlayerBattleDatas[i].IsEmpty;
			// An empty reality slot is mirrored only as empty; its virtual object keeps its old
			// stats and buffs.
			if(!virtualPlayerBattleDatas[i].IsEmpty)
			{
				BattleGlobe.SyncBattleData(virtualPlayerBattleDatas[i], realityPlayerBattleDatas[i]);
				
				// The list is new, so adding or removing buffs on the virtual side leaves the
				// reality list unchanged.
				virtualPlayerBattleDatas[i].buffList = new List<Buff>();
				for(int j = 0; j < realityPlayerBattleDatas[i].buffList.Count; j ++)
				{
					virtualPlayerBattleDatas[i].buffList.Add(realityPlayerBattleDatas[i].buffList[j].Clone());
				}
				virtualPlayerBattleDatas[i].RefreshOwnerControlBuffType();
			}
			
			// 敌人
			virtualEnemyBattleDatas[i].IsEmpty = realityEnemyBattleDatas[i].IsEmpty;
			if(!virtualEnemyBattleDatas[i].IsEmpty)
			{
				BattleGlobe.SyncBattleData(virtualEnemyBattleDatas[i], realityEnemyBattleDatas[i]);
				
				virtualEnemyBattleDatas[i].buffList = new List<Buff>();
				for(int j = 0; j < realityEnemyBattleDatas[i].buffList.Count; j ++)
				{
					virtualEnemyBattleDatas[i].buffList.Add(realityEnemyBattleDatas[i].buffList[j].Clone());
				}
				virtualEnemyBattleDatas[i].RefreshOwnerControlBuffType();
			}
		}
	}
	
	/* 清空虚拟数据 */
	public void ClearVirtualDatas()
	{
		// Marks every virtual slot empty and clears its buff list in place; the reality set is not
		// touched.
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			// 玩家
			virtualPlayerBattleDatas[i].IsEmpty = true;
			virtualPlayerBattleDatas[i].buffList.Clear();
			
			// 敌人
			virtualEnemyBattleDatas[i].IsEmpty = true;
			virtualEnemyBattleDatas[i].buffList.Clear();
		}
	}

	/* 快进/快退时修改buff时间 */
	public void VirtualDataTimeExtend(float time)
	{
		// Goes through the virtual set and shifts every buff on every filled slot of both camps by
		// the given time.
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			BattleData playerBattleData = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(CAMP_PLAYER, i);
			BattleData enemyBattleData = BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(CAMP_ENEMY, i);
			
			if(!playerBattleData.IsEmpty)
			{
				// Loops over an array snapshot, so the loop still completes if VirtualTimeExtend
				// adds or removes entries in buffList.
				Buff[] buffs = playerBattleData.buffList.ToArray();
				foreach(Buff buff in buffs)
				{
					buff.VirtualTimeExtend(time);
				}
			}
			
			if(!enemyBattleData.IsEmpty)
			{
				Buff[] buffs = enemyBattleData.buffList.ToArray();
				foreach(Buff buff in buffs)
				{
					buff.VirtualTimeExtend(time);
				}
			}
		}
	}

	/* 获取指定队伍虚拟数据 */
	public BattleData[] GetVirtualCampHeroBattleDatas(int camp)
	{
		// Returns the stored array itself, so writes through it change the slots.
		if(camp == CAMP_PLAYER)
		{
			return virtualPlayerBattleDatas;
		}
		return virtualEnemyBattleDatas;
	}

	/* 获取指定队伍指定位置虚拟数据 */
	public BattleData GetVirtualCampHeroBattleData(int camp, int pos)
	{
		return GetVirtualCampHeroBattleDatas(camp)[pos];
	}


	/* 获取指定队伍现实数据 */	
	public BattleData[] GetRealityCampHeroBattleDatas(int camp)
	{
		if(camp == CAMP_PLAYER)
		{
			return realityPlayerBattleDatas;
		}
		return realityEnemyBattleDatas;
	}
	
	/* 获取指定队伍指定位置现实数据 */	
	public BattleData GetRealityCampHeroBattleData(int camp, int pos)
	{
		return GetRealityCampHeroBattleDatas(camp)[pos];
	}


	/* 获取当前运行时阵营数据 */
	public BattleData[] GetRunTimeCampHeroBattleDatas(int camp)
	{
		// The death checks, skill choice and entrance order all read through these two getters, so
		// RunTimeType decides whether they see the displayed state or the virtual one.
		if(RunTimeType == EnumRunTimeType.REALITY)
		{
			return GetRealityCampHeroBattleDatas(camp);
		}
		return GetVirtualCampHeroBattleDatas(camp);
	}

	/* 获取当前运行时阵营指定位数据 */
	public BattleData GetRunTimeCampHeroBattleData(int camp, int pos)
	{
		if(RunTimeType == EnumRunTimeType.REALITY)
		{
			return GetRealityCampHeroBattleDatas(camp)[pos];
		}
		return GetVirtualCampHeroBattleDatas(camp)[pos];
	}

	
	/* 获取指定方阵营角色战斗对象 */
	public ActorBattle[] GetCampHeroActorBattles(int camp)
	{
		if(camp == CAMP_PLAYER)
		{
			return playerActorBattles;
		}
		return enemyActorBattles;
	}
	
	/* 获取指定方阵营角色指定位战斗对象 */
	public ActorBattle GetCampHeroActorBattle(int camp, int pos)
	{
		return GetCampHeroActorBattles(camp)[pos];
	}

	/* 获取指定方机械战斗对象 */
	public ActorBattle GetCampMachineActorBattle(int camp)
	{
		// Uses isPlayerCamp, so any camp value other than CAMP_PLAYER returns the enemy machine.
		if(isPlayerCamp(camp))
		{
			return playerMachineActorBattle;
		}
		return enemyMachineActorBattle;
	}
	
	/* 获取机械数据 */
	public BattleData GetCampMachineBattleData(int camp)
	{
		if(camp == CAMP_PLAYER)
		{
			return playerMachineBattleData;
		}
		return enemyMachineBattleData;
	}

	/* 检查是否为自方阵营 */
	public bool isPlayerCamp(int camp)
	{
		if(camp == CAMP_PLAYER)
		{
			return true;
		}
		return false;
	}

	/* 获取另一个阵营 */
	public int GetOtherCamp(int camp)
	{
		// Maps 1 to 0 and every other value to 1.
		if(isPlayerCamp(camp))
		{
			return CAMP_ENEMY;
		}
		return CAMP_PLAYER;
	}
	
	/* 将表中的攻击类型值转换为枚举类型 */
	public EnumBattleAttackType GetBattleAttackTypeByTableValue(int attackType)
	{
		// Each known table value maps to the enum member with the same number; any other value
		// falls back to NORMAL.
		if(attackType == (int)EnumBattleAttackType.NORMAL)
		{
			return EnumBattleAttackType.NORMAL;
		}
		else if(attackType == (int)EnumBattleAttackType.SKILL)
		{
			return EnumBattleAttackType.SKILL;
		}
		else if(attackType == (int)EnumBattleAttackType.FIT_SKILL)
		{
			return EnumBattleAttackType.FIT_SKILL;
		}
		else if(attackType == (int)EnumBattleAttackType.MACHINE_SKILL)
		{
			return EnumBattleAttackType.MACHINE_SKILL;
		}
		return EnumBattleAttackType.NORMAL;
	}
	
	/* 将表中的受击类型值转换为枚举类型 */
	public EnumBattleHurtType GetBattleHurtTypeByTableValue(int hurtType)
	{
		// Same pattern for hurt types, with NONE as the fallback for unknown values.
		if(hurtType == (int)EnumBattleHurtType.NONE)
		{
			return EnumBattleHurtType.NONE;
		}
		else if(hurtType == (int)EnumBattleHurtType.PHYSICS)
		{
			return EnumBattleHurtType.PHYSICS;
		}
		else if(hurtType == (int)EnumBattleHurtType.MAGIC)
		{
			return EnumBattleHurtType.MAGIC;
		}
		return EnumBattleHurtType.NONE;
	}

	
	/* 加载战斗前的场景 */
	public void LoadBattleBeforeScene()
	{
		// 加载UI
		UIManager.Open<UIBattle>().LoadUIPath();
		
		// 加载数据
		skillEffectdb = DataBase.SkillEffectDB;
		// Both tables must be set before the caching below, because CacheSkillEffect reads
		// skillEffectdb through GetSkillEffectByName on the current instance.
		filmdb = DataBase.FilmDB;
	
		// 加载角色模型到对象池
		foreach (BattleData[] array in dungeon.playerBattleDatas)
		{
			// Pools the model and skill effects of every hero in every player wave;
			// CachePrefabWithBattleData skips null entries.
			foreach (BattleData bd in array)
			{
				CachePrefabWithBattleData(bd);
			}
		}

		foreach(BattleData[] array in dungeon.enemyBattleDatas)
		{
			foreach(BattleData bd in array)
			{
				CachePrefabWithBattleData(bd);
			}
		}
		
		// The machine arrays may be null and are then skipped; the hero wave arrays are expected
		// to be present.
		if(dungeon.playerMachineBattleDatas != null)
			foreach(BattleData bd in dungeon.playerMachineBattleDatas)
		{
			CachePrefabWithBattleData(bd);
		}
	
		if(dungeon.enemyMachineBattleDatas != null)
			foreach(BattleData bd in dungeon.enemyMachineBattleDatas)
		{
			CachePrefabWithBattleData(bd);
		}
	}
	
	/* 加载战斗相关实体对象 */
	public void LoadBattleEndScene()
	{
		// 加载战斗点
		BattlePoint = new GameObject();
		// Empty root named "Battle"; Release destroys it.
		BattlePoint.name = "Battle";
		
		// 加载地图
		GameObject MapobjNew = GameObject.Find("Map");
		// GameObject.Find returns null when no active object has the name, so the loaded scene
		// must contain an active "Map". All of its child renderers are switched on and its root
		// moves to the world origin before the Map component loads.
		Renderer[] renderlers = MapobjNew.GetComponentsInChildren<Renderer>();
		foreach(Renderer render in renderlers) render.enabled = true;
		MapobjNew.transform.position = Vector3.zero;
		mapScript = MapobjNew.AddComponent<Map>();
		mapScript.LoadMap();
		
				
		// 加载角色出生点
		GameObject com = Assets.Load("Battle/Datapoints", typeof(GameObject), Global.AssetBundleBattle) as GameObject;
		// The slot prefab is placed at the map's start point. LoadActorTransform, which comes
		// next, finds every slot below it, so this step must come first.
		ActorPoint = (UnityEngine.Object.Instantiate(com) as GameObject).transform;
		ActorPoint.name = "Datapoints";
		ActorPoint.position = mapScript.startPoint;
		
        // 加载角色
		LoadActorTransform();

		// 加载镜头出生点
		enemyCenterTransform = ObjectUtil.Find("BattlePos/EnemyCenter", ActorPoint);
		playerCenterTransform = ObjectUtil.Find("BattlePos/PlayerCenter", ActorPoint);
		screenCenterTransform = ObjectUtil.Find("CenterPos", ActorPoint);

		BattleInfoManager.LoadPlayer();
		
		// 允许触屏点击
		EasyTouch.SetPickableLayer(1 << LayerMask.NameToLayer("UI"));
		
		// Starts playback at once. By now the slot objects exist, which FirstStartBattle's
		// first-slot scan and HideNeedEntranceMovieHero need.
		FirstStartBattle();
	}

	/* 对战斗对象池中指定进度位置对象做释放内存不 */
	public void ReleasePrefabProgress(int progress, int camp)
	{
		// progress is a wave index into the dungeon arrays; a camp value other than the two
		// constants releases nothing.
		if(camp == CAMP_PLAYER)
		{
			if(dungeon.playerBattleDatas[progress] != null)
			{
				// Removes the model and effect pool entries of every hero in that wave.
				BattleData[] datas = (BattleData[])dungeon.playerBattleDatas[progress];
				foreach (BattleData bd in datas)
				{
					ReleasePrefabWithBattleData(bd);
				}
			}
			// A null machine array or a null entry for the wave is skipped.
			if(dungeon.playerMachineBattleDatas != null)
				if(dungeon.playerMachineBattleDatas[progress] != null)
				{
					ReleasePrefabWithBattleData(dungeon.playerMachineBattleDatas[progress]);
				}
		}
		else if(camp == CAMP_ENEMY)
		{
			if(dungeon.enemyBattleDatas[progress] != null)
			{
				BattleData[] datas = (BattleData[])dungeon.enemyBattleDatas[progress];
				foreach (BattleData bd in datas)
				{
					ReleasePrefabWithBattleData(bd);
				}
			}
			if(dungeon.enemyMachineBattleDatas != null)
				if(dungeon.enemyMachineBattleDatas[progress] != null)
				{
					ReleasePrefabWithBattleData(dungeon.enemyMachineBattleDatas[progress]);
				}
		}
	}
	
	/* 从战斗角色数据中对象池 */
	private void CachePrefabWithBattleData(BattleData battleData)
	{
		// Null slots are skipped, so callers can pass sparse wave arrays.
		if (battleData == null) 
		{
			return;
		}

		// The model's resource name comes from the Heromovement row of the hero's movement id and
		// is pooled under "Actor/" plus that name.
		string name = DataBase.SelectWhere("Heromovement",DB.HEROMOVEMENT_RESNAME, battleData.GetHeroMovementId());

		// 针对角色资源
		ObjectPool.Add("Actor/"+name, Global.AssetBundleActor, 1, true);
		
		// A machine pools only its machine skill's effects; a hero pools the effects of its
		// attack, skill and fit skill.
		if(battleData.battleDataType == EnumBattleDataType.MACHINE)
		{
			CacheSkillEffect(battleData.GetMachineSkillId());
		}
		else
		{
			CacheSkillEffect(battleData.attackid);
			CacheSkillEffect(battleData.skillid);
			CacheSkillEffect(battleData.fitSkillid);
		}
	}

	/* 从战斗角色数据中释放指定角色内存 */
	private void ReleasePrefabWithBattleData(BattleData battleData)
	{
		// Mirrors CachePrefabWithBattleData and builds the same keys to remove them, so both
		// methods must derive names the same way.
		if (battleData == null) 
		{
			return;
		}
		
		string name = DataBase.SelectWhere("Heromovement",DB.HEROMOVEMENT_RESNAME, battleData.GetHeroMovementId());
		
		// 针对角色资源
		ObjectPool.Remove("Actor/"+name);
		
		if(battleData.battleDataType == EnumBattleDataType.MACHINE)
		{
			ReleaseSkillEffect(battleData.GetMachineSkillId());
		}
		else
		{
			ReleaseSkillEffect(battleData.attackid);
			ReleaseSkillEffect(battleData.skillid);
			ReleaseSkillEffect(battleData.fitSkillid);
		}
	}
	
	/* 释放技能特效资源 */
	private void ReleaseSkillEffect(int skillId)
	{
		// A skill id of 0 returns before any lookup.
		if(skillId == 0) return;

		// The skill's cartoon column names an entry in the skill effect table, and that entry is a
		// list of command hashtables. Only commands of type "Effect" with a non-empty effectName
		// have pool entries.
		string skillEffectName = DataBase.SelectWhere("Skill", DB.SKILL_CARTOON, skillId);
		ArrayList list = BattleGlobe.GetInstance().GetSkillEffectByName(skillEffectName);
		
		int listCount = list.Count;
		for(int i = 0; i < listCount; i ++)
		{
			Hashtable commandEffectObj = (Hashtable)list[i];
			string commandType = (string)commandEffectObj["commandType"];
			if(commandType == "Effect")
			{
				string effectName = (string)commandEffectObj["effectName"];
				if(effectName != null && effectName != "")
				{
					ObjectPool.Remove("Effect/"+ effectName);
				}
			}
		}
	}

	/* 将技能特效资源放入对象池 */
	private void CacheSkillEffect(int skillId)
	{
		// Same walk as ReleaseSkillEffect, but adding to the pool. A name missing from
		// skillEffectdb gives a null list, so each skill passed here needs an entry there.
		string skillEffectName = DataBase.SelectWhere("Skill", DB.SKILL_CARTOON, skillId);
		ArrayList list = BattleGlobe.GetInstance().GetSkillEffectByName(skillEffectName);
		foreach (Hashtable commandEffectObj in list)
		{
			if("Effect" == (string)commandEffectObj["commandType"])
			{
				string effectName = (string)commandEffectObj["effectName"];
				if(effectName != null && effectName != "")
				{
					// 针对特效资源
					ObjectPool.Add("Effect/"+effectName, Global.AssetBundleEffect, 1, true);
				}
			}
		}
	}
	


	/* 重新开始战斗 */
	public void LoadBattleFinsih()
	{
		// Restart path: reruns FirstStartBattle without reloading the scene, the pool or the slot
		// objects.
		FirstStartBattle();
	}
	
	/// <summary>
	/// Sets up and starts playback of one battle run; LoadBattleEndScene and LoadBattleFinsih both
	/// enter here.
	/// </summary>
	public void FirstStartBattle()
	{
		// A skip-reply still pending from the previous run is dropped.
		skipReply = false;

		// 初始化全局成员
		BattleRecordCreator.GetInstance();
		// Touches each manager through GetInstance before playback starts; Release later calls
		// Release on the same set.
		BuffManager.GetInstance();
		AttackActionQueue.GetInstance();
		ReplyManager.GetInstance();
		FilmManager.GetInstance();
		FilmRewardGame.GetInstance();
		BattleSkip.GetInstance();
		BattleRecordProcessAttack.GetInstance();
		BattleRecordProcessBuffDot.GetInstance();
		BattleRecordProcessMechineProfom.GetInstance();
		BattleRecordProcessTeamMove.GetInstance();
		BattleRecordProcessTeamDirectAppear.GetInstance();
		BattleRecordProcessTeamTurnNext.GetInstance();
		BattleRecordProcessSweep.GetInstance();
		BattleRecordProcessSuperStrike.GetInstance();
		BattleCameraController.GetInstance();

		// 重置数据
		DebugBattleRecordList.Clear();
		// The wave counter and the battle clock restart here, so BattleDurationTime counts from 0
		// for each run.
		duplicateProgress = 0;
		battleBeginTime = Time.time;

		// 开始回放
		if(BattleProcessType == EnumBattleProcessType.REALTIME)
		{
			// Realtime mode starts by generating the dungeon info record; reply mode pulls the
			// first stored record.
			BattleRecordCreator.GetInstance().CreateBattleRecordDungeonInfo();
		}
		else if(BattleProcessType == EnumBattleProcessType.REPLY)
		{
			ReplyManager.GetInstance().NextBattleRecord();
		}

		ChangeBattleMusic();
		
		// 初始化上一位出手的角色
		foreach(BattleData cbd in realityPlayerBattleDatas)
		{
			// Takes the first non-empty player slot in slot order. If every slot is empty, both
			// indices keep their earlier values.
			if(cbd != null &&  cbd.IsEmpty == false)
			{
				lasetPlayerActionIndex = lasetPlayerDeathIndex = cbd.id;
				break;
			}
		}
		
		// Hides the player team in team-move dungeons; PlayEntranceMovie later turns models and UI
		// back on one by one.
		HideNeedEntranceMovieHero();
	}
	
	/* 隐藏需要播放出场动画的角色 */
	private void HideNeedEntranceMovieHero()
	{
		// When GetCurrDungeonNeedTeamMove is false nothing is hidden.
		if(!dungeon.GetCurrDungeonNeedTeamMove()) return; 
		
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			BattleData bd = GetRunTimeCampHeroBattleData(CAMP_PLAYER, i);
			if(!bd.IsEmpty)
			{
				bd.actorBattle.Model.gameObject.SetActive(false);
				UIManager.Get<UIBattle>().ToggleActorUI(CAMP_PLAYER, i, false);
			}
		}
		// The player machine is hidden the same way, with its own UI toggle.
		BattleData bd1 = GetCampMachineBattleData(CAMP_PLAYER);
		if(!bd1.IsEmpty)
		{
			bd1.actorBattle.Model.gameObject.SetActive(false);
			UIManager.Get<UIBattle>().ToggleMachineUI(CAMP_PLAYER, false);
		}
	}
	
	/* 更换战斗音乐 */
	private void ChangeBattleMusic()
	{
		string musicName = string.Empty;
		// MONSTER dungeons read their track from the Dungeon table, and the other listed types
		// share "Music_3". A type not listed, such as WORLDBOSS, passes an empty name to
		// PlayMusic.
		if(dungeon.dungeonType == EnumDungeonType.MONSTER)
		{
			musicName = DataBase.SelectWhere("Dungeon", DB.DUNGEON_MUSIC, dungeon.id);
		}
		else if(dungeon.dungeonType == EnumDungeonType.ACTIVITY)
		{
			musicName = "Music_3";
		}
		else if(dungeon.dungeonType == EnumDungeonType.ARENA)
		{
			musicName = "Music_3";
		}
		else if(dungeon.dungeonType == EnumDungeonType.FIRENDBOSS)
		{
			musicName = "Music_3";
		}
		else if(dungeon.dungeonType == EnumDungeonType.ORE)
		{
			musicName = "Music_3";
		}
		else if(dungeon.dungeonType == EnumDungeonType.SKY)
		{
			musicName = "Music_3";
		}
		AudioManager.PlayMusic(musicName);
	}
	
	/* 设置挂在战斗Actor上面的物体透明 */
	public void SetHeroActorTransparent(int actorCamp, float a)
	{
		// Applies the alpha to every non-empty hero ActorBattle of the camp; empty slots keep
		// their look.
		ActorBattle[] _actors = GetCampHeroActorBattles(actorCamp);
		
		foreach(ActorBattle actor in _actors)
		{
			if(!actor.IsEmpty)
			{
				actor.SetAlphaf(a);
			}
		}
	}

	/* 设置挂在战斗Actor上面的物体透明 */
	public void SetHeroActorTransparent(int actorCamp, int actorIndex, float a)
	{
		ActorBattle _actor = GetCampHeroActorBattle(actorCamp, actorIndex);
		
		if(!_actor.IsEmpty)
		{
			_actor.SetAlphaf(a);
		}
	}

	/* 设置机械挂在战斗Actor上面的物体透明 */
	public void SetMachineActorTransparent(int actorCamp, float a)
	{
		// The machine gets the same treatment only when its ActorBattle is not empty.
		ActorBattle _actor = GetCampMachineActorBattle(actorCamp);
		if(!_actor.IsEmpty)
		{
			_actor.SetAlphaf(a);
		}
	}


	/* 加载战斗角色的方位Transform */
	private void LoadActorTransform()
	{
		// Each run makes fresh arrays and fresh BattleData objects for both camps, so code holding
		// the previous slot objects no longer sees the new ones.
		playerTransform = new Transform[ACTOR_COUNT];
		enemyTransform = new Transform[ACTOR_COUNT];
		
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			// Slot transforms are children named "0" to "4" under each force, and each must carry
			// an ActorBattle component.
			playerTransform[i] = ObjectUtil.Find("BattlePos/PlayerForce/" + i, ActorPoint);
			playerActorBattles[i] = playerTransform[i].GetComponent<ActorBattle>();
			// The reality and virtual sets get separate objects per slot, each built with its camp
			// and slot index.
			realityPlayerBattleDatas[i] = new BattleData(CAMP_PLAYER, i);
			virtualPlayerBattleDatas[i] = new BattleData(CAMP_PLAYER, i);

			enemyTransform[i] = ObjectUtil.Find("BattlePos/EnemyForce/" + i, ActorPoint);
			enemyActorBattles[i] = enemyTransform[i].GetComponent<ActorBattle>();
			realityEnemyBattleDatas[i] = new BattleData(CAMP_ENEMY, i);
			virtualEnemyBattleDatas[i] = new BattleData(CAMP_ENEMY, i);
			
			//友方boss战斗和世界boss战斗把boss往后移三个单位
			if(dungeon.dungeonType == EnumDungeonType.FIRENDBOSS || dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
			{
				// The boss slot is index 0 for both boss dungeon types.
				int bossIndex = 0;
				if(dungeon.dungeonType == EnumDungeonType.FIRENDBOSS)
					bossIndex = 0;
				else
					bossIndex = 0;
				
				// Only that enemy slot moves, 3 units further along z from its prefab position.
				if(i == bossIndex)
				{
					Vector3 v3 = enemyTransform[bossIndex].transform.position;
					enemyTransform[bossIndex].transform.position = new Vector3(v3.x, v3.y, v3.z + 3);
				}
			}
		}
		
		// Child "5" matches MACHINE_INDEX.
		playerMachineTransform = ObjectUtil.Find("BattlePos/PlayerForce/5", ActorPoint);
		enemyMachineTransform = ObjectUtil.Find("BattlePos/EnemyForce/5",ActorPoint);
		playerMachineActorBattle = playerMachineTransform.GetComponent<ActorBattle>();	
		enemyMachineActorBattle = enemyMachineTransform.GetComponent<ActorBattle>();
		playerMachineBattleData = new BattleData(CAMP_PLAYER, 5);
		enemyMachineBattleData = new BattleData(CAMP_ENEMY, 5);
	}

	/* 机械怒气增加 */
	public void MachineAngerAddition(int camp)
	{
		// With an empty machine the counter stays unchanged and no anger is shown.
		if(GetCampMachineActorBattle(camp).battleData.IsEmpty)
		{
			return;
		}
		
		// The counter rises before it is used, so from the starting MACHINE_COUNT of 4 the first
		// call works with 5.
		int addCount = 0;
		if(isPlayerCamp(camp))
		{
			playerMachineAttackCount ++;
			addCount = playerMachineAttackCount;
		}
		else
		{
			enemyMachineAttackCount ++;
			addCount = enemyMachineAttackCount;
		}
		
		BattleData playerBattleData = GetCampMachineBattleData(camp);
		// Compared with the EnumMachineDeformType values. A value that matches none of the three
		// updates no bar here, and getMachineAttackCount then returns -1.
		int machineMaxDeformCount = (int)playerBattleData.machineMaxDeformCount;
		
		// first, second, thrid and fourth are cumulative counts where bar segments end. Past
		// fourth, the bar repeats in cycles of duiying counts.
		int first = 0;
		int second = 0;
		int thrid = 0;
		int fourth = 0;
		// 不变身，固定循环次数
		int duiying = 8;

		// Without deform, fourth equals first, so the bar cycles right after the first fill.
		// Example: addCount = first + 1 gives temp 0 and shows 1; first + 8 shows 8; first + 9
		// shows 1 again.
		if(machineMaxDeformCount == (int)EnumMachineDeformType.NO_DEFORM)
		{
			first = (int)EnumMachineAngerType.MAX;
			fourth = first;
			if(addCount <= first)
			{
				battleUI.MachineAnger(camp, addCount);
			}
			else if(addCount > fourth)
			{
				int temp = (addCount - fourth - 1);
				battleUI.MachineAnger(camp, ((temp) % duiying) + 1, true);
			}
		}
		else if(machineMaxDeformCount == (int)EnumMachineDeformType.ONE_DEFORM)
		{
			// One deform: counts up to first fill the bar, counts up to second show the excess
			// over first with the false flag, and counts past second start the cycle of 8.
			first = (int)EnumMachineAngerType.MAX;
			second = first + (int)EnumMachineAngerType.ONE_STAGE;
			fourth = second;
			
			if(addCount <= first)
			{
				battleUI.MachineAnger(camp, addCount);
			}
			else if(addCount > first && addCount <= second)
			{
				battleUI.MachineAnger(camp, (addCount - first), false);
			}
			else if(addCount > fourth)
			{
				int temp = (addCount - fourth - 1);
				battleUI.MachineAnger(camp, ((temp % duiying)) + 1, true);
			}
		}
		else if(machineMaxDeformCount == (int)EnumMachineDeformType.TWO_DEFORM)
		{
			// Two deforms: thrid lies one duiying cycle after second, and fourth lies one
			// ONE_STAGE after thrid, giving four segments before the cycle. Example: addCount =
			// second + 3 shows 3 in the third segment.
			first = (int)EnumMachineAngerType.MAX;
			second = first + (int)EnumMachineAngerType.ONE_STAGE;
			thrid = second + duiying * 1;
			fourth = thrid + (int)EnumMachineAngerType.ONE_STAGE;
			
			if(addCount <= first)
			{
				battleUI.MachineAnger(camp, addCount);
			}
			else if(addCount > first && addCount <= second)
			{
				battleUI.MachineAnger(camp, (addCount - first), false);
			}
			else if(addCount > second && addCount <= thrid)
			{
				battleUI.MachineAnger(camp, (addCount - second));
			}
			else if(addCount > thrid && addCount <= fourth)
			{
				battleUI.MachineAnger(camp, (addCount - thrid), false);
			}
			else if(addCount > fourth)
			{
				int temp = (addCount - fourth - 1);
				battleUI.MachineAnger(camp, ((temp % duiying)) + 1, true);
			}
		}
		
		// The flag rises only when the new count lands exactly on a threshold, and it stays raised
		// until BattleRecordEnd clears it.
		if(getMachineAttackCount(camp) != -1)
		{
			if(isPlayerCamp(camp))
			{
				isPlayerMachineAttack = true;
			}
			else
			{
				isEnemeyMachineAttack = true;
			}
		}
	}
	
	/* 得到这次变身行为的触发条件 */
	public int getMachineAttackCount(int camp)
	{
		// Reads the camp's counter without changing it. Returns the stage whose threshold the
		// count equals, and -1 otherwise.
		int temp = playerMachineAttackCount;
		if(!isPlayerCamp(camp))
		{
			temp = enemyMachineAttackCount;
		}
		
		BattleData playerBattleData = GetCampMachineBattleData(camp);
		int machineMaxDeformCount = (int)playerBattleData.machineMaxDeformCount;
		
		int first = 0;
		int second = 0;
		int thrid = 0;
		int fourth = 0;
		int duiying = 8;
		// No deform: stage ONE at first and again every 8 counts past it, such as first + 8 and
		// first + 16; counts in between give -1.
		if(machineMaxDeformCount == (int)EnumMachineDeformType.NO_DEFORM)
		{
			first = (int)EnumMachineAngerType.MAX;
			fourth = first;
			if(temp == first)
			{
				return (int)EnumMachineAngerStageType.ONE;
			}
			else if(temp > fourth && (temp - fourth) % duiying == 0)
			{
				return (int)EnumMachineAngerStageType.ONE;
			}
		}
		else if(machineMaxDeformCount == (int)EnumMachineDeformType.ONE_DEFORM)
		{
			// One deform: ONE at first, TWO at second, then THREE every 8 counts past second.
			first = (int)EnumMachineAngerType.MAX;
			second = first + (int)EnumMachineAngerType.ONE_STAGE;
			fourth = second;
			
			if(temp == first)
			{
				return (int)EnumMachineAngerStageType.ONE;
			}
			else if(temp == second)
			{
				return (int)EnumMachineAngerStageType.TWO;
			}
			else if(temp > fourth && (temp - fourth) % duiying == 0)
			{
				return (int)EnumMachineAngerStageType.THREE;
			}
		}
		else if(machineMaxDeformCount == (int)EnumMachineDeformType.TWO_DEFORM)//2变
		{
			// Two deforms: ONE, TWO, THREE and FOUR at the four bounds, then FIVE every 8 counts
			// past fourth. BattleRecordEnd turns TWO and FOUR into deform records.
			first = (int)EnumMachineAngerType.MAX;
			second = first + (int)EnumMachineAngerType.ONE_STAGE;
			thrid = second + duiying * 1;
			fourth = thrid + (int)EnumMachineAngerType.ONE_STAGE;
			
			if(temp == first)
			{
				return (int)EnumMachineAngerStageType.ONE;
			}
			else if(temp == second)
			{
				return (int)EnumMachineAngerStageType.TWO;
			}
			else if(temp == thrid)
			{
				return (int)EnumMachineAngerStageType.THREE;
			}
			else if(temp == fourth)
			{
				return (int)EnumMachineAngerStageType.FOUR;
			}
			else if(temp > fourth && (temp - fourth) % duiying == 0)
			{
				return (int)EnumMachineAngerStageType.FIVE;
			}
		}
		// Also reached when the machine's deform count matches none of the three types.
		return -1;
	}
	
	/* 面板检测战斗状态 */
	private void BattleTaskDe()
	{
	}
	
	/* 战斗角色复活 */
	public void ActorRebirth(int camp, int index, int addHp = 0)
	{
		// 复活隐藏的状态
		ActorBattle _actor = GetInstance().GetCampHeroActorBattle(camp, index);
		// Only a filled, dead slot is revived; AddHP below does nothing for an empty slot.
		if(!_actor.IsEmpty)
		{
			if(_actor.battleData.isActorDeath)
			{
				_actor.battleData.ActorRebirth();
			}
		}
		
		// 如果有就复活附加一个HP
		if(addHp != 0)
		{
			// The heal goes through AddHP, so it shows the green popup and refreshes boss bars
			// like any other heal.
			AddHP(camp, index, addHp, false, EnumGainType.SKILL_REBIRTH_CURE);
		}
		
		// 还原角色状态
		_actor.ResetActorStatus();
	}
	
	/* 释放子关 */
	public void ReleaseSubLevel(int camp)
	{
		// Empties all five reality slots of the cleared camp. Slot by slot, it also strips every
		// buff from the other camp and cleans both skill objects of the cleared slots.
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			BattleData battleData = GetRealityCampHeroBattleData(camp, i);
			
			battleData.IsEmpty = true;
			
			int otherCamp = GetOtherCamp(camp);
			BattleData otherBattleData = GetRealityCampHeroBattleData(otherCamp, i);
			otherBattleData.RemoveAllBuff();
			
			// skill and fitSkill objects are expected on every slot, filled or not.
			battleData.skill.CleanSkill();
			battleData.fitSkill.CleanSkill();
		}

		BattleData machineBattleData = GetCampMachineBattleData(camp);
		if(!machineBattleData.IsEmpty)
		{
			machineBattleData.IsEmpty = true;
		}
		
		// Frees the pool entries of wave duplicateProgress - 1, so this runs after the counter has
		// moved past that wave; a counter of 0 would give index -1.
		ReleasePrefabProgress(duplicateProgress - 1, camp);
		
		// In team-move dungeons, clearing the enemy side also resets the player side for the next
		// wave: dead heroes are hidden and the player machine returns to NO_DEFORM.
		if(GetInstance().dungeon.GetCurrDungeonNeedTeamMove())
		{
			if(camp == CAMP_ENEMY)
			{
				ActorBattle[] actorBattles = GetCampHeroActorBattles(CAMP_PLAYER);
				foreach(ActorBattle ab in actorBattles)
				{
					if(!ab.battleData.IsEmpty && ab.battleData.isActorDeath)
					{
						ab.SetActive(false);
					}
				}
				
				if(!playerMachineBattleData.IsEmpty)
				{
					// The vanish effect plays only when machineLevel is not NO_DEFORM; it is
					// parented to the machine and destroyed after 1 second.
					if(playerMachineActorBattle.battleData.machineLevel != (int)EnumMachineDeformType.NO_DEFORM)
					{
						//播放消失特效
						GameObject effect = (Assets.Load( "Effect/BianShen_tkz_05" , typeof(GameObject) , Global.AssetBundleEffect) as GameObject);
						GameObject go = (GameObject)Function.InstantiateChindrenPerfab(effect , playerMachineActorBattle.transform);
						go.transform.localPosition = Vector3.zero;
						Function.SetParticlePlay(go.transform);
						GameObject.Destroy(go , 1f);
					}
					
					// Back to level NO_DEFORM with the movement id of its base data, then the idle
					// animation plays.
					playerMachineActorBattle.SetMachinLevel((int)EnumMachineDeformType.NO_DEFORM);
					playerMachineActorBattle.movementId = playerMachineActorBattle.battleData.GetHeroMovementId();

					playerMachineActorBattle.PlayActorAnimation(DB.HEROMOVEMENT_IDLE);

					// Both camps' anger counters restart at MACHINE_COUNT here, not just the
					// player's.
					playerMachineAttackCount = MACHINE_COUNT;
					enemyMachineAttackCount = MACHINE_COUNT;
					battleUI.PlayerMachineReSet();
				}	
			}
		}
		
		battleUI.ReleaseSubUI(camp);
	}
	
	/* 血量改变 */
	private void BloodChanged(int actorCamp, int index)
	{
		// Only enemy slots in FIRENDBOSS or WORLDBOSS dungeons push their reality hp, truncated to
		// int, to a boss bar.
		BattleData bd = GetRealityCampHeroBattleData(actorCamp, index);
		if(actorCamp == CAMP_ENEMY)
		{
			if(GetInstance().dungeon.dungeonType == EnumDungeonType.FIRENDBOSS)
			{
				battleUI.UpdateFriendBossHp((int)bd.hp);
			}
			else if(GetInstance().dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
			{
				battleUI.UpdateWorldBossHp((int)bd.hp);
			}	
		}
	}
	
	/* 加血 */
	public void AddHP(int actorCamp, int index, int addHp,bool isCrit,EnumGainType gainType)	
	{
		// An empty slot gets no heal and no popup.
		BattleData bd = GetRealityCampHeroBattleData(actorCamp, index);
		if(!bd.IsEmpty)
		{
			// The data receives the absolute value, so a negative addHp still heals, while the
			// popup gets addHp as passed. For example, -50 heals 50.
			bd.BeGain(gainType,Mathf.Abs(addHp));
			battleUI.ShowBloodChange(
				actorCamp, index, 
				EnumBattleNumberPrefixType.RESUME,
				EnumBattleNumberColorType.GREEN_ADD_HP,
				isCrit,
				addHp,
				EnumBattleHurtType.NONE
				);
			BloodChanged(actorCamp, index);
		}
	}
	
	/* 扣血 */
	public void LowerHP(int actorCamp, int index, int hp,bool isCrit,bool isBlock = false,EnumDamageType damageType = EnumDamageType.NORMAL,EnumBattleHurtType hurtType = EnumBattleHurtType.NONE)
	{	
		// defenderType is read before the empty check; for an empty slot nothing else happens.
		BattleData bd = GetRealityCampHeroBattleData(actorCamp, index);
		EnumBattleHurtType defenderType = (EnumBattleHurtType)bd.defenderType;
		
		if(!bd.IsEmpty)
		{
			//受击动作
			if(isBlock && RunTimeType == EnumRunTimeType.REALITY)
			{
				// The hit animation plays only for a blocked hit in reality mode on a hero who is
				// still alive.
				if(!bd.isActorDeath)
				{
					bd.actorBattle.PlayActorAnimation(DB.HEROMOVEMENT_HIT);
				}
			}
			
			// Damage uses the absolute value, as AddHP does. The popup is red when the hit's hurt
			// type equals the defender's type and blue otherwise, with a BLOCK prefix for blocked
			// hits.
			bd.BeDamage(damageType,Mathf.Abs(hp));
			battleUI.ShowBloodChange(actorCamp, index, 
				(isBlock ? EnumBattleNumberPrefixType.BLOCK : EnumBattleNumberPrefixType.NULL), 
			    (hurtType == defenderType ? EnumBattleNumberColorType.RED_DAMAGE : EnumBattleNumberColorType.BLUE_GAIN), 
				isCrit, 
				hp,
				hurtType
				);
			BloodChanged(actorCamp, index);
			
			// Checked after BeDamage, so a killing hit resets that slot's skill icon.
			if(bd.isActorDeath)
			{
				// 角色死亡时重置技能图标
				battleUI.ResetSkillIcon(actorCamp, index);
			}
			
			// The hit sound is looked up for each hit from the Heromovement row of the hero's
			// movement id.
			int movementId = bd.GetHeroMovementId();
			string hurtName = DataBase.SelectWhere("Heromovement", DB.HEROMOVEMENT_ACTORHITSOUND, movementId);

			if(hurtName != "0") //hurtName为0表示不用播放受击声音，否测可以播放。
			{
				AudioManager.PlaySound(hurtName);
			}
		}
	}
	
	/* 闪避表现 */
	public void PutDodge(int actorCamp, int index)
	{
		// A miss shows only the MISS prefix, then the model starts its dodge; an empty slot does
		// nothing.
		BattleData bd = GetRealityCampHeroBattleData(actorCamp, index);
		if(!bd.IsEmpty)
		{
			battleUI.ShowBloodChange(actorCamp, index, EnumBattleNumberPrefixType.MISS);
		
			// 闪现滑动
			bd.actorBattle.StartDodge();
		}
	}

	/* 免疫显示文字 */
	public void PutImmunity(int actorCamp, int index)
	{
		// Shows text only; the data is not changed.
		BattleData bd = GetRealityCampHeroBattleData(actorCamp, index);
		if(!bd.IsEmpty)
		{
			battleUI.ShowBloodChange(actorCamp, index, EnumBattleNumberPrefixType.IMMUNITY);
		}
	}

	/// <summary>
	/// Shows an absorbed amount in blue with the ABSORB prefix. hp is displayed but not applied to
	/// the data, and boss bars refresh from the current hp.
	/// </summary>
	public void PutAbsorb(int actorCamp, int index, int hp)
	{
		BattleData bd = GetRealityCampHeroBattleData(actorCamp, index);
		if (!bd.IsEmpty)
		{
			battleUI.ShowBloodChange(
				actorCamp, index,
				EnumBattleNumberPrefixType.ABSORB,
				EnumBattleNumberColorType.BLUE_GAIN,
				false,
				hp,
				EnumBattleHurtType.NONE
				);
			BloodChanged(actorCamp, index);
		}
	}

	/* 角色还原原始方位 */
	public void ActorResumeNormalPosition(int camp)
	{
		// Puts each filled hero model and the machine model back at zero local position and
		// rotation under its slot.
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			Transform _relativeTransform = GetCampAbsoluteTransforms(camp)[i];
			ActorBattle _actor = GetCampHeroActorBattle(camp, i);
			
			if(!_actor.IsEmpty)
			{
				_actor.Model.transform.localRotation = Quaternion.Euler(Vector3.zero);
				_actor.Model.transform.localPosition = Vector3.zero;
			}
		}
		
		// The machine is tested through its battleData, while the heroes are tested through
		// ActorBattle.IsEmpty.
		ActorBattle machineActor = GetCampMachineActorBattle(camp);
		if(!machineActor.battleData.IsEmpty)
		{
			machineActor.Model.transform.localRotation = Quaternion.Euler(Vector3.zero);
			machineActor.Model.transform.localPosition = Vector3.zero;
		}
	}
	
	/* 战斗角色死亡动画全部按完成 */
	public void ActorDeathAnimEnd()
	{
	}
	
	/* 战斗角色是否全部死亡 */
	public bool isAllActorDeath(int actorCamp)
	{
		// Counts filled, living slots of the runtime set. A camp whose slots are all empty also
		// counts as all dead; two empty slots and three dead ones give 0 alive and return true.
		int aliveActorCount = 0;
		BattleData[] battleDatas = GetRunTimeCampHeroBattleDatas(actorCamp);
		
		foreach(BattleData bd in battleDatas)
		{
			if(!bd.IsEmpty && !bd.isActorDeath)
			{
				aliveActorCount ++;
			}
		}
		if(aliveActorCount == 0)
		{
			return true;
		}
		return false;
	}
	
	/* 从技能特效表工具中获得对应名字对应的哈希 */
	public ArrayList GetSkillEffectByName(string name)
	{
		// Hashtable returns null for a missing key, so an unknown name gives a null list.
		return (ArrayList)skillEffectdb[name];
	}
	
	/* 从动画工具中获得对应名字对应的哈希 */
	public ArrayList GetFilmJsonByName(string name)
	{
		// Same lookup against the film table.
		return (ArrayList)filmdb[name];
	}
	
	/* 得到阵营位置矩阵中心位 */
	public Vector3 GetCampCenterPos(int camp)
	{
		if(isPlayerCamp(camp))
		{
			return playerCenterTransform.position;
		}
		return enemyCenterTransform.position;
	}
	
	/* 获取阵营中心位置transform */
	public Transform GetCampCenterTransform(int camp)
	{
		if(isPlayerCamp(camp))
		{
			return playerCenterTransform;
		}
		return enemyCenterTransform;
	}
	
	/* 得到阵营位置的中心位置偏前方或后方位 */
	public Vector3 GetCampCenterPos(int camp, bool isFront)
	{
		// Returns the midpoint of slot transforms 0 and 1 when the hero reference in slot 0 or
		// slot 1 is non-null, and slot 3's position otherwise. Example: slot 0 at (0,0,4) and slot
		// 1 at (2,0,4) give (1,0,4).
		ActorBattle[] _actorBattles = GetCampHeroActorBattles(camp);
		Transform[] _pos = GetCampAbsoluteTransforms(camp);
		
		if(_actorBattles[0] != null || _actorBattles[1] != null)
		{
			return (_pos[0].position - _pos[1].position) * 0.5f + _pos[1].position;
		}
		return _pos[3].position;
	}
	
	/* 释放 - 当战斗界面场景卸载时调用 */
	public void Release()
	{
		// Skip mode is reset first, so the next battle starts in NORMAL.
		BattleSkipType = EnumBattleSkipType.NORMAL;
		
		// Reality hero slots and both machine slots are marked empty; the virtual set is left as
		// it is.
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			BattleData playerBd = GetRealityCampHeroBattleData(CAMP_PLAYER, i);
			if(!playerBd.IsEmpty)
			{
				playerBd.IsEmpty = true;
			}
			BattleData enemyBd = GetRealityCampHeroBattleData(CAMP_ENEMY, i);
			if(!enemyBd.IsEmpty)
			{
				enemyBd.IsEmpty = true;
			}
		}
		BattleData playerMachineBd = GetCampMachineBattleData(CAMP_PLAYER);
		if(!playerMachineBd.IsEmpty)
		{
			playerMachineBd.IsEmpty = true;
		}
		BattleData enemyMachineBd = GetCampMachineBattleData(CAMP_ENEMY);
		if(!enemyMachineBd.IsEmpty)
		{
			enemyMachineBd.IsEmpty = true;
		}
		
		// Clears the whole object pool, then releases each manager and closes the battle UI.
		ObjectPool.RemoveAll();
		
		BattleRecordCreator.GetInstance().Release();
		BuffManager.GetInstance().Release();
		FilmManager.GetInstance().Release();
		FilmRewardGame.GetInstance().Release();
		AttackActionQueue.GetInstance().Release();
		ReplyManager.GetInstance().Release();
		BattleSkip.GetInstance().Release();
		
		BattleRecordProcessSuperStrike.GetInstance().Release();
		BattleRecordProcessSweep.GetInstance().Release();
		BattleRecordProcessTeamMove.GetInstance().Release();
		BattleRecordProcessAttack.GetInstance().Release();
		BattleRecordProcessMechineProfom.GetInstance().Release();
		BattleRecordProcessBuffDot.GetInstance().Release();
		BattleRecordProcessTeamDirectAppear.GetInstance().Release();
		BattleRecordProcessTeamTurnNext.GetInstance().Release();
		BattleCameraController.GetInstance().Release();
		
		// 关闭UI
		UIManager.Close<UIBattle>();
		
		// Destroys the slot prefab, the "Battle" root and the Map component. After that the
		// instance is cleared, the time scale returns to 1, and touch picking goes back to the
		// Default layer.
		GameObject.Destroy(ActorPoint.gameObject);
		GameObject.Destroy(BattlePoint);
		GameObject.Destroy(mapScript);
		
		// 还原成默认的音乐播放速度
		Time.timeScale = 1f;

		// 破坏战斗单件
		instance = null;
		
		// 禁止触屏点击
		EasyTouch.SetPickableLayer(1 << LayerMask.NameToLayer("Default"));
		
		// 卸载后释放所有实例化的内存
		Resources.UnloadUnusedAssets();
	}
	
	/* 获取阵营所有位置数据 */
	public Transform[] GetCampAbsoluteTransforms(int camp)
	{
		if(isPlayerCamp(camp))
		{
			return playerTransform;
		}
		return enemyTransform;	
	}

	/* 获取阵营指定位置数据 */
	public Transform GetCampAbsoluteTransform(int camp, int pos)
	{
		// pos must be 0 to 4.
		if(isPlayerCamp(camp))
		{
			return playerTransform[pos];
		}
		return enemyTransform[pos];	
	}
	
	/* 获取阵营所有机器位置数据 */
	public Transform GetCampAbsoluteMachineTransform(int camp)
	{
		if(isPlayerCamp(camp))
		{
			return playerMachineTransform;
		}
		return enemyMachineTransform;
	}
	
	/* 让阵营角色都播放动画 */
	public void PlayAnimation(int actorCamp, int nameId, float speed = 1)
	{
		// Filled, living heroes play the clip at the given speed. The machine plays it at its
		// default speed whenever its slot is filled, without a death check.
		foreach(ActorBattle actor in GetCampHeroActorBattles(actorCamp))
		{
			if(!actor.battleData.IsEmpty && !actor.battleData.isActorDeath)
			{
				actor.PlayActorAnimation(nameId, speed);
			}
		}
		ActorBattle ab = GetCampMachineActorBattle(actorCamp);
		if(!ab.battleData.IsEmpty)
		{
			ab.PlayActorAnimation(nameId);
		}
	}
	
	/* 让阵营角色都播放动画 */
	public void PlayAnimationExceptMachine(int actorCamp, int nameId, float speed = 1)
	{
		// Same hero rule, with no machine.
		foreach(ActorBattle actor in GetCampHeroActorBattles(actorCamp))
		{
			if(!actor.battleData.IsEmpty && !actor.battleData.isActorDeath)
			{
				actor.PlayActorAnimation(nameId, speed);
			}
		}
	}
	
	/* 特效不断闪烁 */
	public void SkillEffectState(int actorCamp,int attackid)
	{
		// -1 only removes the current marker.
		if(attackid == -1)
		{
			GameObject.Destroy(SkillEffectObject);
			return;
		}
		
		// Nothing is placed when the battle UI is absent.
		if(UIManager.Get<UIBattle>() == null) return;
		
		GameObject effect = (Assets.Load("Effect/XuanZe_lan", typeof(GameObject), Global.AssetBundleEffect) as GameObject);	
		ActorBattle[] actorBattles = GetCampHeroActorBattles(actorCamp);
		if(SkillEffectObject!=null)
		{
			GameObject.Destroy(SkillEffectObject);
		}
		
		// The marker goes under the model of hero slot attackid, raised 0.1 on y. The previous
		// marker was destroyed just before, so only this one remains.
		SkillEffectObject = (GameObject)Function.InstantiateChindrenPerfab(effect,actorBattles[attackid].Model.transform);
		SkillEffectObject.transform.localPosition = new Vector3(0,0.1f,0); 
		Function.SetParticlePlay(SkillEffectObject.transform);	
	}
	
	
	/* 更新战斗技能就绪状态特效 */
	public void UpdateSkillReadyEffectState(bool forceHide = false)
	{
		// In skip mode the current marker is neither recycled nor replaced.
		if(BattleSkipType == EnumBattleSkipType.SKIP)
		{
			return;
		}
		
		// 回收上次的物体
		if(readyEffectObject != null)
		{
			// The previous marker goes back to the pool under the name it was taken with.
			ObjectPool.RecycleObject(lastReadyEffectName, readyEffectObject.transform);
		}
		
		// forceHide stops after the recycle, so it only removes the marker.
		if(forceHide)
		{
			return;
		}
		
		// 取得玩家可攻击队列中第一位
		if(battleUI == null)
		{
			return;
		}
		
		// Only the first player action in the queue gets a marker, placed on that action's slot
		// transform.
		AttackAction aa = AttackActionQueue.GetInstance().GetAttackAction(CAMP_PLAYER);
		if(aa != null)
		{
			Transform _actorTransform = BattleGlobe.GetInstance().GetCampAbsoluteTransform(aa.camp, (int)aa.index);
			
			// A defender type other than PHYSICS or MAGIC keeps the last name and so reuses the
			// previous marker style. Before any marker has been shown the name is empty and
			// nothing is placed.
			if(aa.DefenderType == EnumBattleHurtType.PHYSICS)
			{
				lastReadyEffectName = readyEffectPhyName;
			}
			else if(aa.DefenderType == EnumBattleHurtType.MAGIC)
			{
				lastReadyEffectName = readyEffectMagName;
			}
			
			if(lastReadyEffectName != string.Empty)
			{
				readyEffectObject = ObjectPool.ObtainObject(lastReadyEffectName, Global.AssetBundleEffect, 1, _actorTransform).gameObject;
				Function.SetParticlePlay(readyEffectObject.transform);
			}
		}
	}
	
	/* 战斗处理中调用重置技能按钮就绪指示器 */
	public void ResetSkillReadyArea(int actorCamp)
	{
		// Nothing happens while the battle UI is missing or inactive.
		if(UIManager.Exist<UIBattle>() == false || UIManager.Get<UIBattle>().gameObject.activeSelf == false)
		{
			return;
		}
		
		// For the player camp the indicator moves only at the AUTO time scale; the enemy camp is
		// processed at any scale.
		if(actorCamp == CAMP_PLAYER && 
			timeScalValue != EnumBattleTimeType.AUTO)
		{
			return;
		}
		
		if(actorCamp == CAMP_PLAYER)
		{
			UISkillReady uiSkillReady = UIManager.Get<UIBattle>().GetUIReadySkillIcon(actorCamp);
			
			// 当技能已就绪且点击状态已发生，则不更改指示器目标
			if(uiSkillReady.HasReady && AttackActionQueue.GetInstance().playerSkillAttackAction != null)
			{
				// A ready skill the player has already clicked keeps its indicator.
				if(AttackActionQueue.GetInstance().playerSkillAttackAction.isPlayerClicked)
				{
					return;
				}
			}
		}

		// 取的可以就绪的技能图标角标
		SkillIconType type = SkillIconType.SKILL;
		// GetCanIndex writes the icon kind into type and returns a hero id, or -1 when no skill
		// fits.
		int indx = GetCanIndex(actorCamp, ref type);
		if(indx >= 0)
		{
			battleUI.UpdateSkillReadyArea(actorCamp, indx, type);
			
			// The player also gets the ready marker refreshed; the enemy gets only the area
			// update.
			if(actorCamp == CAMP_PLAYER)
			{
				UISkillIcon _icon = battleUI.GetCampSkillIcon(actorCamp, indx, type);
				UpdateSkillReadyEffectState();
			}
		}
	}

	/// <summary>
	/// True when any filled slot of the runtime set is dead.
	/// </summary>
	private bool isCanRebirthSkill(int actorCamp)
	{
		BattleData[] battleDatas = GetRunTimeCampHeroBattleDatas(actorCamp);
		foreach(BattleData bd in battleDatas)
		{
			if(bd != null && !bd.IsEmpty && bd.isActorDeath)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A hero counts as hurt when the int-truncated hp over the int-truncated max hp is at or below
	/// 0.8. For example, 800/1000 is hurt and 801/1000 is not.
	/// </summary>
	private bool isCanCuringSkill(int actorCamp)
	{
		BattleData[] battleDatas = GetRunTimeCampHeroBattleDatas(actorCamp);
		foreach(BattleData bd in battleDatas)
		{
			if(bd != null && !bd.IsEmpty && (int)bd.hp / (float)(int)bd.hpMaxValue <= 0.8f)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Collects heroes that can act and whose chosen skill matches skillSelectType or, when
	/// needBuffid is non-zero, carries that buff id. The fit skill is considered only for FIT_SKILL
	/// requests, and the normal skill only for SKILL requests.
	/// </summary>
	private BattleData[] getSkillTypeBattleData(int actorCamp, SkillIconType type, EnumSkillSelectType skillSelectType, int needBuffid = 0)
	{
		List<BattleData> list = new List<BattleData>();
		BattleData[] battleDatas = GetRunTimeCampHeroBattleDatas(actorCamp);
		foreach(BattleData bd in battleDatas)
		{
			if(bd != null && !bd.IsEmpty)
			{
				if(bd.IsCanAction)
				{
					int skillId = 0;
					
					// A fit skill also needs FitSkillCanCase from the attack queue for this camp.
					if(bd.fitSkillid > 0 && bd.isFitSkillCDComplete && type == SkillIconType.FIT_SKILL && AttackActionQueue.GetInstance().FitSkillCanCase(actorCamp,bd.fitSkillid))
					{
						skillId = bd.fitSkillid;
					}
					
					if(bd.skillid > 0 && bd.isSkillCDComplete && type == SkillIconType.SKILL)
					{
						skillId = bd.skillid;
					}
					
					if(skillId > 0)
					{
						string skillSelectTypeValue = DataBase.SelectWhere("Skill", DB.SKILL_SKILLEFFECT, skillId);
						// The effect column may hold several values separated by ';', and only the
						// first is parsed; "3;5" gives 3.
						if(skillSelectTypeValue.IndexOf(";") > 0)
						{	
							skillSelectTypeValue = skillSelectTypeValue.Split(";"[0])[0];
						}
						
						EnumSkillSelectType stype = (EnumSkillSelectType)int.Parse(skillSelectTypeValue);
						// && binds tighter than ||, so the buff test applies only when needBuffid
						// is set, and either test on its own admits the hero.
						if(stype == skillSelectType || 
							needBuffid != 0 && DataBase.SelectWhereInt("Skill", DB.SKILL_BUFFID, skillId) == needBuffid)
						{
							list.Add(bd);
						}
					}
				}
			}
		}
		return list.ToArray();
	}
	
	/// <summary>
	/// Also admits skills carrying the SKILLBUFF_HUIFUDUN buff, then keeps only the candidates
	/// whose skill has the highest target number.
	/// </summary>
	private BattleData[] getCuringBattleData(int actorCamp, SkillIconType type, EnumSkillSelectType skillSelectType)
	{
		BattleData[] skillTypeBattleData = getSkillTypeBattleData(actorCamp, type, skillSelectType, DB.SKILLBUFF_HUIFUDUN);
		
		// Highest target number over all candidates, starting from 0; with no candidates both
		// passes leave the list empty.
		int rank = 0;
		foreach(BattleData bd in skillTypeBattleData)
		{
			int rankValue = 0;
			if(type == SkillIconType.FIT_SKILL)
			{
				rankValue = DataBase.SelectWhereInt("Skill", DB.SKILL_SKILLTARGETNUMBER, bd.fitSkillid);
			}
			else
			{
				rankValue = DataBase.SelectWhereInt("Skill", DB.SKILL_SKILLTARGETNUMBER, bd.skillid);
			}
			
			if(rankValue >= rank)
			{
				rank = rankValue;
			}
		}
		
		// The second pass keeps every candidate at that maximum; target numbers 1, 3 and 3 keep
		// the two with 3.
		List<BattleData> list = new List<BattleData>();
		foreach(BattleData bd in skillTypeBattleData)
		{
			int rankValue = 0;
			if(type == SkillIconType.FIT_SKILL)
			{
				rankValue = DataBase.SelectWhereInt("Skill", DB.SKILL_SKILLTARGETNUMBER, bd.fitSkillid);
			}
			else
			{
				rankValue = DataBase.SelectWhereInt("Skill", DB.SKILL_SKILLTARGETNUMBER, bd.skillid);
			}
			
			if(rankValue == rank)
			{
				list.Add(bd);
			}
		}

		// 取最后的血最少的
		if(rank == 1)
		{
			// When the maximum is a single target, only the candidate with the lowest hp stays,
			// and the earlier slot wins a tie. The list is non-empty here because rank 1 came from
			// a candidate.
			BattleData mbd = list[0];
			foreach(BattleData bd in list)
			{
				if((int)bd.hp < (int)mbd.hp)
				{
					mbd = bd;
				}
			}
			list.Clear();
			list.Add(mbd);
		}
		
		return list.ToArray();
	}
	
	/// <summary>
	/// Collects acting heroes whose skill is neither rebirth nor curing and returns only those with
	/// the highest heroQuality among them. Qualities 2, 4 and 4 return the two at 4.
	/// </summary>
	private BattleData[] getOtherBattleData(int actorCamp, SkillIconType type)
	{
		List<BattleData> list = new List<BattleData>();
		BattleData[] battleDatas = GetRunTimeCampHeroBattleDatas(actorCamp);
		int maxQualityValue = 0;
		foreach(BattleData bd in battleDatas)
		{
			if(bd != null && !bd.IsEmpty)
			{
				if(bd.IsCanAction)
				{
					int skillId = 0;
					
					if(bd.fitSkillid > 0 && bd.isFitSkillCDComplete && type == SkillIconType.FIT_SKILL && AttackActionQueue.GetInstance().FitSkillCanCase(actorCamp,bd.fitSkillid))
					{
						skillId = bd.fitSkillid;
					}
					
					if(bd.skillid > 0 && bd.isSkillCDComplete && type == SkillIconType.SKILL)
					{
						skillId = bd.skillid;
					}
					
					if(skillId > 0)
					{
						string skillSelectTypeValue = DataBase.SelectWhere("Skill", DB.SKILL_SKILLEFFECT, skillId);
						if(skillSelectTypeValue.IndexOf(";") > 0)
						{	
							skillSelectTypeValue = skillSelectTypeValue.Split(";"[0])[0];
						}
						
						EnumSkillSelectType stype = (EnumSkillSelectType)int.Parse(skillSelectTypeValue);
						if(stype != EnumSkillSelectType.REBIRTH && stype != EnumSkillSelectType.CURING)
						{
							if(bd.heroQuality >= maxQualityValue)
							{
								maxQualityValue = bd.heroQuality;
							}
							list.Add(bd);
						}
					}
				}
			}
		}
		
		List<BattleData> resultList = new List<BattleData>();
		foreach(BattleData bd in list)
		{
			if(bd.heroQuality == maxQualityValue)
			{
				resultList.Add(bd);
			}
		}
		return resultList.ToArray();
	}

	/// <summary>
	/// Returns the id of a random matching caster and sets type to the kind that matched. Returns
	/// -1 with type SKILL when no ally is dead or no caster fits.
	/// </summary>
	private int getRebirthSkill(int actorCamp, ref SkillIconType type)
	{
		if(isCanRebirthSkill(actorCamp))
		{
			BattleData bd = null;
			// 优先使用被动技能
			BattleData[] battleDatas = getSkillTypeBattleData(actorCamp, SkillIconType.FIT_SKILL, EnumSkillSelectType.REBIRTH);
			if(battleDatas.Length > 0)
			{
				bd = battleDatas[UnityEngine.Random.Range(0, battleDatas.Length)];
				type = SkillIconType.FIT_SKILL;
				return bd.id;
			}
			
			// 其次使用主动技能
			BattleData[] battleDatas1 = getSkillTypeBattleData(actorCamp, SkillIconType.SKILL, EnumSkillSelectType.REBIRTH);
			if(battleDatas1.Length > 0)
			{
				bd = battleDatas1[UnityEngine.Random.Range(0, battleDatas1.Length)];
				type = SkillIconType.SKILL;
				return bd.id;
			}
		}
		
		type = SkillIconType.SKILL;
		return -1;
	}
	
	/// <summary>
	/// Same shape for healing. It is gated by an ally at or below 80 % hp and uses the narrowing
	/// done in getCuringBattleData.
	/// </summary>
	private int getCuringSkill(int actorCamp, ref SkillIconType type)
	{
		if(isCanCuringSkill(actorCamp))
		{
			// 优先使用被动技能
			BattleData[] battleDatas = getCuringBattleData(actorCamp, SkillIconType.FIT_SKILL, EnumSkillSelectType.CURING);
			if(battleDatas.Length > 0)
			{
				type = SkillIconType.FIT_SKILL;
				return battleDatas[UnityEngine.Random.Range(0, battleDatas.Length)].id;
			}
			
			// 其次使用主动技能
			BattleData[] battleDatas1 = getCuringBattleData(actorCamp, SkillIconType.SKILL, EnumSkillSelectType.CURING);
			if(battleDatas1.Length > 0)
			{
				type = SkillIconType.SKILL;
				return battleDatas1[UnityEngine.Random.Range(0, battleDatas1.Length)].id;
			}
		}
		
		type = SkillIconType.SKILL;
		return -1;
	}
	
	/// <summary>
	/// Fit skills, then normal skills, that are neither rebirth nor curing are tried first. Only
	/// when neither finds a caster do the rebirth and curing pickers run, and these two fallbacks
	/// accept only ids above zero.
	/// </summary>
	private int getOtherSkill(int actorCamp, ref SkillIconType type)
	{
		// 取得神位最高优先发动其他技能
		BattleData[] battleDatas = getOtherBattleData(actorCamp, SkillIconType.FIT_SKILL);
		BattleData bd = null;
		if(battleDatas.Length > 0)
		{
			bd = battleDatas[UnityEngine.Random.Range(0, battleDatas.Length)];
			type = SkillIconType.FIT_SKILL;
			return bd.id;
		}
		
		BattleData[] battleDatas1 = getOtherBattleData(actorCamp, SkillIconType.SKILL);
		if(battleDatas1.Length > 0)
		{
			bd = battleDatas1[UnityEngine.Random.Range(0, battleDatas1.Length)];
			type = SkillIconType.SKILL;
			return bd.id;
		}
		
		int r1 = getRebirthSkill(actorCamp, ref type);
		if(r1 > 0)
		{
			return r1;
		}
		
		int r2 = getCuringSkill(actorCamp, ref type);
		if(r2 > 0)
		{
			return r2;
		}
		
		type = SkillIconType.SKILL;
		return -1;
	}
	
	/* 获得就绪或过渡技能按钮 */
	private int GetCanIndex(int actorCamp, ref SkillIconType type)
	{
		// Rebirth is tried first, then curing, then the rest. Each picker writes type, so the
		// returned id goes with the type from the picker that produced it.
		int rebirthSkill = getRebirthSkill(actorCamp, ref type);
		if(rebirthSkill >= 0)
		{
			return rebirthSkill;
		}
		
		int curingSkill = getCuringSkill(actorCamp, ref type);
		if(curingSkill >= 0)
		{
			return curingSkill;
		}

		int _return = getOtherSkill(actorCamp, ref type);
		if(_return >= 0)
		{
			return _return;
		}
		
		type = SkillIconType.SKILL;
		return -1;
	}
	
	/* 获取选择目标的技能 */
	private int GetSkill(int actorCamp, SkillIconType type, EnumSkillSelectType skillType)
	{
		// Picks the highest-heroQuality hero whose current skill has select type skillType. A hero
		// is taken only when its quality beats the best so far, starting from 0, so ties keep the
		// earlier slot; for NORMAL every match is gathered and one is returned at random.
		int actorIndex = -1;
		
		int onBaseSkillId = 0;
		int baseQuality = 0;
		BattleData[] battleDatas = GetRunTimeCampHeroBattleDatas(actorCamp);
		List<int> otherList = new List<int>();
		
		foreach(BattleData bd in battleDatas)
		{
			if(bd != null && !bd.IsEmpty)
			{
				int skillId = 0;
				
				// 不可使用神位攻击
				if(bd.fitSkillid > 0 && bd.isFitSkillCDComplete && type == SkillIconType.FIT_SKILL && AttackActionQueue.GetInstance().FitSkillCanCase(actorCamp,bd.fitSkillid))
				{
					skillId = bd.fitSkillid;
				}
				
				if(bd.skillid > 0 && bd.isSkillCDComplete && type == SkillIconType.SKILL)
				{	
					skillId = bd.skillid;
				}				

				if(skillId > 0)
				{
					EnumSkillSelectType  curTargetType = (EnumSkillSelectType)DataBase.SelectWhereInt("Skill", DB.SKILL_SKILLEFFECT, skillId);
					if(curTargetType == skillType)
					{
						int quality = bd.heroQuality;
						
						// break ends the whole scan at the first matching rebirth or curing skill
						// when no ally needs it, so the method returns -1.
						if(skillType == EnumSkillSelectType.REBIRTH && !isCanRebirthSkill(actorCamp))//是否有死亡的角色
						{
							break;
						}
						
						if(skillType == EnumSkillSelectType.CURING && !isCanCuringSkill(actorCamp))//是否有掉血的角色
						{
							break;
						}
						
						if(quality > baseQuality)
						{
							onBaseSkillId = skillId;
							baseQuality = quality;
							actorIndex = bd.id;
						}
		
						if(skillType == EnumSkillSelectType.NORMAL)
						{
							otherList.Add(bd.id);
						}
					}
				}
			}
		}
		
		// 选择单体技能随机一个action
		if(skillType == EnumSkillSelectType.NORMAL && otherList.Count > 0)
		{
			return otherList[UnityEngine.Random.Range(0, otherList.Count)];
		}
		
		return actorIndex;
	}

	/* 进行战斗播放战报信息 */
	public void BattleRecordPlay(BattleRecord battleRecord)
	{
		// Stored so that BattleRecordEnd, ShowBattleResult and FilmEnd read the same record after
		// the handler finishes.
		this.battleRecord = battleRecord;
		switch(battleRecord.battleRecordType)
		{
		// In realtime mode the team entry follows the dungeon type. Sweep dungeons are tested
		// first, then team move for MONSTER, ACTIVITY and both boss types, then direct appear for
		// ARENA, ORE and SKY; any other type creates nothing here.
		case EnumBattleRecordType.DUNGEON_INFO:
			if(BattleProcessType == EnumBattleProcessType.REALTIME)
			{
				if(dungeon.IsSweepDungeon)
				{
					BattleRecordCreator.GetInstance().CreateBattleRecordSweep();
				}
				else if(dungeon.dungeonType == EnumDungeonType.MONSTER || dungeon.dungeonType == EnumDungeonType.ACTIVITY || 
						dungeon.dungeonType == EnumDungeonType.FIRENDBOSS || dungeon.dungeonType == EnumDungeonType.WORLDBOSS)
				{
					BattleRecordCreator.GetInstance().CreateBattleRecordTeamMove();
				}
				else if(dungeon.dungeonType == EnumDungeonType.ARENA || dungeon.dungeonType == EnumDungeonType.ORE || 
						dungeon.dungeonType == EnumDungeonType.SKY)
				{
					BattleRecordCreator.GetInstance().CreateBattleRecordTeamDirectAppear();
				}
			}
			else if(BattleProcessType == EnumBattleProcessType.REPLY)
			{
				ReplyManager.GetInstance().NextBattleRecord();
			}
			break;
		// A film plays after the battle only on a realtime MONSTER win with progress above 0 and a
		// film event for that wave; its end callback, FilmEnd, shows the result. In every other
		// case the result is shown at once.
		case EnumBattleRecordType.DUNGEON_END:
			if(GetInstance().duplicateProgress > 0 && BattleProcessType == EnumBattleProcessType.REALTIME && 
				GetInstance().dungeon.dungeonType == EnumDungeonType.MONSTER && battleRecord.battleResult == EnumBattleResult.WIN)
			{
				Dungeon currDungeon = GetInstance().dungeon;
				// progress - 1 is the wave just fought.
				if(currDungeon.EventIsFilmBattleAfter(GetInstance().duplicateProgress - 1))
				{
					int filmId = currDungeon.GetEventFilmId(GetInstance().duplicateProgress - 1);
					FilmManager.GetInstance().PlayFilm(DataBase.SelectWhere("Event", DB.EVENT_ARGU, filmId),
													   DataBase.SelectWhere("Event", DB.EVENT_REWARDTYPE, filmId),
													   FilmEnd, EnumFilmEndType.BATTLE_AFTER);	
				}
				else
				{
					ShowBattleResult();
				}
			}
			else
			{
				ShowBattleResult();
			}
			break;
		case EnumBattleRecordType.MONSTER_SWEEP:
			BattleRecordProcessSweep.GetInstance().Execute();
			break;
		case EnumBattleRecordType.SUPER_STRIKE:
			BattleRecordProcessSuperStrike.GetInstance().Execute();
			break;
		// Each action record below goes to its process handler in NORMAL mode and to the matching
		// BattleSkip method in SKIP mode.
		case EnumBattleRecordType.HERO_ATTACK:
			//设置最后一个出手的角色
			if(battleRecord.self_camp == CAMP_PLAYER)
			{
				lasetPlayerActionIndex = battleRecord.self_index;
			}
			
			if(BattleSkipType == EnumBattleSkipType.NORMAL)
			{
				BattleRecordProcessAttack.GetInstance().Execute();
			}
			else if(BattleSkipType == EnumBattleSkipType.SKIP)
			{
				BattleSkip.GetInstance().SkipHeroAttack();
			}
			break;
		case EnumBattleRecordType.MECHINE_ATTACK:
			// A machine attack by either camp sets the last actor to MACHINE_INDEX.
			lasetPlayerActionIndex = MACHINE_INDEX;
			if(BattleSkipType == EnumBattleSkipType.NORMAL)
			{
				BattleRecordProcessAttack.GetInstance().Execute();
			}
			else if(BattleSkipType == EnumBattleSkipType.SKIP)
			{
				BattleSkip.GetInstance().SkipMachineAttack();
			}
			break;
		case EnumBattleRecordType.MECHINE_DEFORM:
			if(BattleSkipType == EnumBattleSkipType.NORMAL)
			{
				BattleRecordProcessMechineProfom.GetInstance().Execute();
			}
			else if(BattleSkipType == EnumBattleSkipType.SKIP)
			{
				BattleSkip.GetInstance().SkipMachineDeform();
			}
			break;
		case EnumBattleRecordType.BUFF_DOT:
			if(BattleSkipType == EnumBattleSkipType.NORMAL)
			{
				BattleRecordProcessBuffDot.GetInstance().Execute();
			}
			else if(BattleSkipType == EnumBattleSkipType.SKIP)
			{
				BattleSkip.GetInstance().SkipBuffDot();
			}
			
			break;
		case EnumBattleRecordType.TEAM_MOVE:
			if(BattleSkipType == EnumBattleSkipType.NORMAL)
			{
				BattleRecordProcessTeamMove.GetInstance().Execute();
			}
			else if(BattleSkipType == EnumBattleSkipType.SKIP)
			{
				BattleSkip.GetInstance().SkipTeamMove();
			}
			
			break;
		case EnumBattleRecordType.TEAM_DIRECT_APPEAR:
			if(BattleSkipType == EnumBattleSkipType.NORMAL)
			{
				BattleRecordProcessTeamDirectAppear.GetInstance().Execute();
			}
			else if(BattleSkipType == EnumBattleSkipType.SKIP)
			{
				BattleSkip.GetInstance().SkipDirectAppear();
			}
			break;
		case EnumBattleRecordType.TEAM_TURN_NEXT:
			if(BattleSkipType == EnumBattleSkipType.NORMAL)
			{
				BattleRecordProcessTeamTurnNext.GetInstance().Execute();
			}
			else if(BattleSkipType == EnumBattleSkipType.SKIP)
			{
				BattleSkip.GetInstance().SkipTeamTurnNext();
			}
			break;
		}
	}
	
	/// <summary>
	/// Callback passed to PlayFilm; the film end type is not read.
	/// </summary>
	private void FilmEnd(EnumFilmEndType filmEndType)
	{
		ShowBattleResult();
	}

	/* 显示战斗结果 */
	private void ShowBattleResult()
	{
		// The guide callback runs first. Then music, the skip UI, the camera, the pool and the
		// time scale are reset before the UI hides and BattleInfoManager receives the result.
		if(onGuide != null)
		{
			onGuide(battleRecord.battleResult);	
		}
		
		AudioManager.StopMusic();
		UIManager.Close<UIBattleSkip>();
		BattleSkipType = EnumBattleSkipType.NORMAL;
		
		// 禁止摄像机操作
		BattleCameraController.GetInstance().SetCameraOpreate(false);

		// 移除缓存
		ObjectPool.RemoveAll();
		
		UnityEngine.Time.timeScale = 1;
		
		// 开始渐变为
		UIManager.Get<UIBattle>().HideUIWhenBattleEnd();
		
		BattleInfoManager.BattleResult(battleRecord.battleResult);
	}
	
	/* 丢弃此副本进度所有未完战斗流程，直接显示此副本战斗结果 */
	public void DoSkipReply()
	{
		// The next BattleRecordEnd consumes this flag and ends the battle instead of continuing;
		// debugResult keeps its last value.
		skipReply = true;
	}
	
	/* DEBUG - 逃跑 */
	public void DoEscape(EnumBattleResult result)
	{
		// Same as DoSkipReply, but it also sets the result that the realtime end record carries.
		debugResult = result;
		skipReply = true;
	}
	
	/* 战斗战报结束 */
	public void BattleRecordEnd()
	{
		// 跳过逃跑功能
		if(skipReply)
		{
			// Realtime mode emits a DUNGEON_END record with debugResult; reply mode has
			// ReplyManager skip straight on. The flag is cleared, so one request ends one battle.
			if(BattleProcessType == EnumBattleProcessType.REALTIME)
			{
				BattleRecordCreator.GetInstance().CreateBattleRecordDungeonEnd(debugResult);
			}
			else if(BattleProcessType == EnumBattleProcessType.REPLY)
			{
				ReplyManager.GetInstance().SkipReplyImmediate();
			}
			// Cleared before returning, so later record ends continue normally.
			skipReply = false;
			return;
		}
		
		// A sweep ends in a win as soon as its record finishes.
		if(battleRecord.battleRecordType == EnumBattleRecordType.MONSTER_SWEEP)
		{
			BattleRecordCreator.GetInstance().CreateBattleRecordDungeonEnd(EnumBattleResult.WIN);
			return;
		}
		
		// Each hero attack charges the opposing camp's machine by one. A finished machine attack
		// or deform resets that camp's machine UI.
		if(battleRecord.battleRecordType == EnumBattleRecordType.HERO_ATTACK)
		{
			MachineAngerAddition(GetOtherCamp(battleRecord.self_camp));
		}
		else if(battleRecord.battleRecordType == EnumBattleRecordType.MECHINE_ATTACK || 
			    battleRecord.battleRecordType == EnumBattleRecordType.MECHINE_DEFORM)
		{
			battleUI.MachineReset(battleRecord.self_camp);
		}
			
		// Reply mode just takes the next stored record; the checks below build realtime records
		// only.
		if(BattleProcessType == EnumBattleProcessType.REPLY)
		{
			ReplyManager.GetInstance().NextBattleRecord();
		}
		else
		{
			// A BUFF_DOT record follows every hero attack. That record is not a hero attack, so
			// the death, wave, machine and super strike checks run when it ends.
			if(battleRecord.battleRecordType ==  EnumBattleRecordType.HERO_ATTACK)
			{
				BattleRecordCreator.GetInstance().CreateBattleRecordBuffDot();
				return;
			}
			
			// Player defeat is checked before enemy defeat, so when both camps are all dead the
			// battle takes the losing path. A FRIEND activity with another team waiting sends that
			// team in instead.
			if(isAllActorDeath(CAMP_PLAYER))
			{
				if(dungeon.dungeonType == EnumDungeonType.ACTIVITY && dungeon.activityType == ActivityType.FRIEND &&
				  BattleInfoManager.Get<BattleActivity>().isPlayerHaveNext())
				{
					BattleRecordCreator.GetInstance().CreateBattleRecordTeamTurnNext(CAMP_PLAYER);
				}
				else
				{
					BattleRecordCreator.GetInstance().CreateBattleRecordDungeonEnd(EnumBattleResult.LOSE);
				}
				return;
			}
			else if(isAllActorDeath(CAMP_ENEMY))
			{
				// When every wave is done the battle is won; otherwise the next team moves in.
				if(duplicateProgress >= dungeon.type.Length)
				{
					BattleRecordCreator.GetInstance().CreateBattleRecordDungeonEnd(EnumBattleResult.WIN);
					return;
				}
				else
				{
					BattleRecordCreator.GetInstance().CreateBattleRecordTeamMove();
					return;
				}
			}
			else if(isPlayerMachineAttack || isEnemeyMachineAttack)
			{
				// The player machine is served before the enemy's when both flags are set, and the
				// other flag waits for a later record end.
				int machineAttackCount = 0;
				int _camp = 0;
				if(isPlayerMachineAttack)
				{
					_camp = CAMP_PLAYER;
				}
				else if(isEnemeyMachineAttack)
				{
					_camp = CAMP_ENEMY;
				}
				
				// The counter is read again here, so any result other than TWO or FOUR, including
				// -1 when the count has moved off a threshold, goes to the attack branch.
				machineAttackCount = getMachineAttackCount(_camp);
				
				// TWO and FOUR trigger deforms to ONE_DEFORM and TWO_DEFORM; the serving flag is
				// cleared before the record is built.
				if(machineAttackCount == (int)EnumMachineAngerStageType.TWO)
				{
					if(isPlayerMachineAttack)
					{
						isPlayerMachineAttack = false;
					}
					else if(isEnemeyMachineAttack)
					{
						isEnemeyMachineAttack = false;
					}
					BattleRecordCreator.GetInstance().CreateBattleRecordMechineDeform(
						_camp, (int)EnumMachineDeformType.ONE_DEFORM);
					return;
				}
				else if(machineAttackCount == (int)EnumMachineAngerStageType.FOUR)
				{
					if(isPlayerMachineAttack)
					{
						isPlayerMachineAttack = false;
					}
					else if(isEnemeyMachineAttack)
					{
						isEnemeyMachineAttack = false;
					}
					BattleRecordCreator.GetInstance().CreateBattleRecordMechineDeform(
						_camp, (int)EnumMachineDeformType.TWO_DEFORM);
					return;
				}
				else
				{
					BattleData bd = GetCampMachineBattleData(_camp);
					
					// The machine skill's row comes back as a string array. Columns 21 and 22 are
					// parsed and passed to the aim helpers, and column 18 is parsed and mapped
					// through GetBattleHurtTypeByTableValue.
					string[] tempSkillName = DataBase.SelectWhere("Skill",bd.GetMachineSkillId());
					
					int aimCamp = BattleRecordCreator.GetInstance().GetBattleAimCamp(_camp, 
						int.Parse(tempSkillName[21])
						);
					
					int attackAimValue = int.Parse(tempSkillName[18]);
					EnumBattleHurtType hurtType = GetInstance().GetBattleHurtTypeByTableValue(attackAimValue);
					
					int[] aims = BattleRecordCreator.GetInstance().GetBattleSelectAim(
						bd.GetMachineSkillId(),
						aimCamp,
						_camp,
						MACHINE_INDEX,
						int.Parse(tempSkillName[21]),
						int.Parse(tempSkillName[22]),
						hurtType
					);
					
					// The attack is created only when at least one target exists. With no target
					// the flag stays set, and play goes on to the super strike check or the next
					// queued attack.
					if(aims.Length > 0)
					{
						if(isPlayerMachineAttack)
						{
							isPlayerMachineAttack = false;
						}
						else if(isEnemeyMachineAttack)
						{
							isEnemeyMachineAttack = false;
						}
						BattleRecordCreator.GetInstance().CreateBattleRecordAttack(
							_camp, 
							MACHINE_INDEX,
							bd.GetMachineSkillId());
						return;
					}
				}
			}
			
			// Super strike runs when the dungeon allows it and the "SuperStrike" preference is 1,
			// taking the place of the queued attack for this turn.
			if(GetInstance().dungeon.IsCanSuperStrikeDungeon && PlayerPrefsX.GetInt("SuperStrike", 0) == 1)
			{
				BattleRecordCreator.GetInstance().CreateBattleRecordSuperStrike();
				return;
			}
			
			// Otherwise the attack queue supplies the next action.
			AttackActionQueue.GetInstance().NextAttack();
		}
	}
	
	/* 清空阵营所有角色身上的BUFF */
    public void ClearCampAllBuffs(int camp)
	{
		// Clears buffs on reality slots only, skipping empty slots.
		for(int i = 0; i < ACTOR_COUNT; i ++)
		{
			BattleData _actor = GetRealityCampHeroBattleData(camp, i);
			if(!_actor.IsEmpty)
			{
				_actor.RemoveAllBuff();
			}
		}
	}

	/* 进场动画 */
	public void PlayEntranceMovie(int camp, System.Action callBack)
	{
		// Resets progress and moves past leading empty slots before the first tick.
		entranceMovieTaskId = 0;
		entranceMovieIndex = 0;
		FindNextEntranceHero(camp);
		
		// On each tick of an interval of 100, one hero is revealed and the index moves to the next
		// filled slot. Once the index reaches ACTOR_COUNT, the interval is removed and the
		// machine, if present, is revealed. Example: with heroes only in slots 0 and 2, tick 1
		// shows 0 and moves to 2, tick 2 shows 2 and skips 3 and 4, and tick 3 handles the
		// machine.
		entranceMovieTaskId = TaskManager.Interval(delegate(){
			if(entranceMovieIndex < ACTOR_COUNT) // 1 - 5号位
			{
				BattleData _bd = GetRunTimeCampHeroBattleData(camp, entranceMovieIndex);

				ShowEntranceMovie(camp, entranceMovieIndex);

				entranceMovieIndex ++;
				FindNextEntranceHero(camp);
			}
			else
			{
				// 机械
				TaskManager.Remove(ref entranceMovieTaskId);
				BattleData _bd = GetCampMachineBattleData(camp);
				if(!_bd.IsEmpty)
				{
					ShowEntranceMovie(camp, MACHINE_INDEX);
					// The callback waits 1000 after a machine reveal and 700 when there is no
					// machine; a null callback is allowed.
					TaskManager.Timeout(delegate()
					                    {
											if(callBack != null)
											{
												callBack();
											}
					                   }, 1000);
				}
				else
				{
					TaskManager.Timeout(delegate()
					                    {
											if(callBack != null)
											{
												callBack();
											}
					                   }, 700);
				}
			}
		}, 100);
	}
	
	/* 播放进场效果 */
	private void ShowEntranceMovie(int camp, int index)
	{
		// 运行目标的数据
		BattleData _targetPlayer;
		// MACHINE_INDEX selects the machine slot; other indices read the reality hero slot.
		if (index == MACHINE_INDEX) //机械
		{
			_targetPlayer = GetInstance().GetCampMachineBattleData(camp);
		}
		else
		{
			_targetPlayer = GetInstance()
				.GetRealityCampHeroBattleData(camp, index);
		}
		
		// 释放光效
		GameObject _model = _targetPlayer.actorBattle.Model;
		// The entrance effect goes under the model's parent, the slot transform; with no parent
		// nothing is shown or revealed.
		Transform _targetObj = _model.transform.parent;
		
		if(_targetObj != null)
		{
			GameObject effect = (Assets.Load("Effect/FightChuchang_01", typeof(GameObject), Global.AssetBundleEffect) as GameObject);
			GameObject go = (GameObject)Function.InstantiateChindrenPerfab(effect, _targetObj);
			Function.SetParticlePlay(go.transform);
			// Destroy with 1f removes the effect after one second.
			GameObject.Destroy(go, 1f);
			
			// The model and its UI are switched on through TaskManager.Timeout, called with no
			// delay argument.
			TaskManager.Timeout(delegate()
			{
				_model.gameObject.SetActive(true);
				
				if (index == MACHINE_INDEX) //机械
				{
					UIManager.Get<UIBattle>().ToggleMachineUI(camp, true);
				}
				else
				{
					UIManager.Get<UIBattle>().ToggleActorUI(camp, index, true);
				}
			});
		}
	}
	
	/// <summary>
	/// Leaves the index on a filled slot, or moves it past empty slots up to ACTOR_COUNT. Starting
	/// at 2 with slots 2, 3 and 4 empty, it ends at 5.
	/// </summary>
	private void FindNextEntranceHero(int camp)
	{
		// Once every hero slot has been passed there is nothing left to find.
		if(entranceMovieIndex >= ACTOR_COUNT) return;
		
		BattleData _bd = GetRunTimeCampHeroBattleData(camp, entranceMovieIndex);
		if(_bd.IsEmpty)
		{
			entranceMovieIndex ++;
			
			// Continues from the slot after the empty one and stops at the first filled slot.
			for(int i = entranceMovieIndex; i < ACTOR_COUNT; i ++)
			{
				BattleData _bd1 = GetRunTimeCampHeroBattleData(camp, i);
				if(!_bd1.IsEmpty)
				{
					break;
				}
				entranceMovieIndex ++;
			}
		}
	}
}
