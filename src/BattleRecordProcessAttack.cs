/*
 * Plays back one battle record's attack as a timeline of process objects. Execute parses the
 * record's skill commands into ProcessBase entries, splits damage across the hurt steps and adds
 * extra steps for return damage, escort and confusion, then enables the component. While enabled,
 * Update starts, advances and releases each process against the time since enabling. The parsed
 * list, the per-round hurt buckets and the start time are shared state, and the steps that build
 * them must run in the order Execute uses. End releases everything, resets both camps and hands
 * control back to the battle once any death delay has passed.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class BattleRecordProcessAttack : MonoBehaviour , IBattleRecordProcess, IBattleInstance
{
	#region instance
	/// <summary>
	/// Single shared component, created on demand by GetInstance and cleared by Release.
	/// </summary>
	private static BattleRecordProcessAttack instance;
	
	public static BattleRecordProcessAttack GetInstance()
	{
		if(!instance)
		{
			// The component is added to the scene object named "Battle", so that object must exist
			// when this is first called.
			instance = GameObject.Find("Battle").AddComponent<BattleRecordProcessAttack>();
			// Starts disabled so Update does not run before Execute has built a process list.
			instance.enabled = false;
			
			instance.beginTime = Time.time;
		}
		return instance;
	}
	#endregion instance end
	
	/// <summary>
	/// Every timed process of the current attack, driven by Update and released by End.
	/// </summary>
	private List<ProcessBase> processList = new List<ProcessBase>();
	/// <summary>
	/// Hurt processes grouped by roundIndex, one bucket per battle data entry; filled by
	/// initHurtProcess.
	/// </summary>
	private List<List<ProcessHurt>> processHurtList = new List<List<ProcessHurt>>();
	
	/// <summary>
	/// Time.time when the component was last enabled; process start times are measured from it.
	/// </summary>
	private float beginTime;
	
	/// <summary>
	/// Model transforms that ToggleFightOtherDisplay turned gray, kept so they can be restored.
	/// </summary>
	private List<Transform> fightOtherDisplayList = new List<Transform>();
	
	public void Execute()
	{
		// An enabled component means an attack is already playing, so a second call is ignored.
		if(this.enabled)
		{
			return;
		}
		BattleGlobe.RunTimeType = EnumRunTimeType.REALITY;
		EffectController.Init();
		
		// A failed skill plays no timeline: the caster shakes and End runs after 1000 ms.
		if(!EffectController.battleRecord.isSkillReleaseSuccess)
		{
			//施法者 摇晃位置 1次
			iTween.ShakePosition(EffectController.selfActorBattles[EffectController.battleRecord.self_index].Model, new Vector3(1.0f, 1.0f, 1.0f), 1);
			TaskManager.Timeout(
				()=>
				{
					End();
				},
				1000,
				false
				);
			return;
		}
				
		// The forward effect pass runs before Lazy.Start, and the rest of the parsing runs in its
		// callback.
		Lazy.Ready();
			//移除不使用的动作
			processList.Clear();
			// Only the filtered list is parsed, so both parsing passes see the same commands.
			ArrayList ableList = removeUnuseProcess(EffectController.battleRecord.jsonEffectSkill);
		
			List<ProcessBase> effectList = ParseJsonProcessEffectForward(ableList);
			
			Lazy.Start(
			()=>
			{
				// Effect commands are skipped here because effectList already holds them, and they
				// are appended after the other processes.
				processList = parseJsonEffect(ableList, false);
				processList.AddRange(effectList);
				//初始化伤害过程
				initHurtProcess();
				//初始化伤害值
				calculateHurt();
				
				//修改反伤
				modifyActionReflexDamage();
				//修改保护
				modifyActionDefend();
				//修改混乱
				modifyBuffConfusion();
				
				showSpeak();
				// initHurtProcess must come before calculateHurt and modifyActionDefend, which
				// read processHurtList. Enabling the component last fires OnEnable, which resets
				// beginTime, so the timeline starts from zero here.
				this.enabled = true;
			}
			);
	}
	
	/// <summary>
	/// For each target that triggered return damage, builds a counter-strike timeline in which the
	/// target plays the attacker role, and appends it after the main Finish.
	/// </summary>
	private void modifyActionReflexDamage()
	{
		if(EffectController.battleRecord.battleRecordType == EnumBattleRecordType.MECHINE_ATTACK)
		{
			return;
		}
		// Only the first skill data entry is checked for return damage.
		SkillData skillData = EffectController.battleRecord.skillData[0];
		List<List<ProcessBase>> extraProcessList = new List<List<ProcessBase>>();
		foreach(AimData aimData in skillData.aimData)
		{
			//回击效果
			ActorBattle[] AimActorBattleList = EffectController.battleGlobe.GetCampHeroActorBattles(skillData.aim_camp);
			if(aimData.isTriggerBuffReturnDamage)
			{
				ArrayList list = EffectController.battleGlobe.GetSkillEffectByName("Buff_" + aimData.buffReturnDamageDisplayId);
				// Falls back to the "Buff_51" effect when no effect is found for the target's
				// display id.
				if(list == null) list = EffectController.battleGlobe.GetSkillEffectByName("Buff_51");
				ActorBattle[] abs = new ActorBattle[]{AimActorBattleList[aimData.aim_index]};
				Transform[] trs = new Transform[]{(AimActorBattleList[aimData.aim_index] as MonoBehaviour).transform};
				Transform[] centerTrs = new Transform[]{EffectController.battleGlobe.GetCampCenterTransform(EffectController.battleRecord.self_camp)};
				Transform[] selfTrs = new Transform[]{EffectController.attackerActorBattle.Model.transform};
				Transform[] selfBodyTrs = new Transform[]{EffectController.attackerActorBattle.Model.transform.Find("body")};
				ActorBattle[] processABS = EffectController.selfActorBattles;
				// Effects are included here because this list does not come from the forward pass.
				List<ProcessBase> processList = parseJsonEffect(list, true);
				for(int i = 0; i < processList.Count; i++)
				{
					ProcessBase processBase = processList[i];
					if(processBase is ProcessAnimate)
					{
						// In the counter-strike the scripted "Attacker0" is rebound to the struck
						// target.
						if(processBase.commandActor == "Attacker0")
						{
							processBase.SetActorObjects(abs);
						}
					}
					else if(processBase is ProcessEffect)
					{
						if(processBase.commandRelative == "DefenderCenterPosition")
						{
							processBase.SetRelativeObjects(centerTrs);
						}
						else if(processBase.commandRelative == "Attacker0")
						{
							processBase.SetRelativeObjects(trs);
						}
						(processBase as ProcessEffect).AdjustEffectRelativeChanged();
					}
					else if(processBase is ProcessPosition)
					{
						if(processBase.commandRelative == "DefenderCenterPosition")
						{
							processBase.SetRelativeObjects(centerTrs);
						}
						else if(processBase.commandRelative == "Defender/body")
						{
							processBase.SetRelativeObjects(selfBodyTrs);
						}
					}
					else if(processBase is ProcessHurt)
					{
						if(processBase.commandActor == "Defender")
						{
							processBase.SetActorObjects(processABS);
						}
						// Return-damage hurt steps hit the attacking camp's actors, and their
						// numbers come straight from aimData rather than from calculateHurt.
						ProcessHurt ph = processBase as ProcessHurt;
						ph.damageType = EnumDamageType.BUFF_RETURN_DAMAGE;
						ph.returnDamageHurtType = aimData.buffReturnDamageHurtType;
						ph.HurtNumber = aimData.buffReturnDamageHps;
					}
					else if(processBase is ProcessRun)
					{
						if(processBase.commandActor == "Attacker0")
						{
							processBase.SetActorObjects(abs);
						}
						if(processBase.commandRelative == "Defender")
						{
							processBase.SetRelativeObjects(selfTrs);
						}
						// The run offset is mirrored because the counter-strike runs in the
						// opposite direction.
						processBase.ReverseOffsetX();
					}
					else if(processBase is ProcessShake)
					{
						continue;
					}
					else if(processBase is ProcessFinish)
					{
						// Rebinding stops at a ProcessFinish, but the whole list, including
						// anything after it, is still added below.
						break;
					}
				}
				extraProcessList.Add(processList);
			}
		}
		// From here processList is the field again: the merged timeline, not the counter-strike
		// list.
		if(extraProcessList.Count > 0)
		{
			ProcessFinish finish = null;
			for(int i = 0, j = processList.Count; i < j; i++)
			{
				ProcessBase processBase = processList[i];
				if(processBase is ProcessFinish)
				{
					finish = processBase as ProcessFinish;
					break;
				}
			}
			// Without a Finish in the main timeline the built counter-strikes are dropped.
			if(finish == null)
			{
				return;
			}
			
			float initTime = finish.startTime;
			float maxTime = initTime;
			// Adds an avoid step for "Attacker0", timed at the original finish time.
			processList.Add(EffectController.createProcessAvoid(
												initTime,
												0f,
												0,
												0,
												"Attacker0"
												));
			// Each counter-strike list starts 0.2 s after the previous one. Example: finish at 2.0
			// with two lists gives offsets 2.0 and 2.2; if the second ends at 2.2+0.5+0.3, finish
			// moves to 3.0.
			for(int i = 0; i < extraProcessList.Count; i++)
			{
				List<ProcessBase> extraProcess = extraProcessList[i];
				for(int j = 0; j < extraProcess.Count; j++)
				{
					ProcessBase processBase = extraProcess[j];
					// Start times are shifted in place, so these process objects must not be
					// reused elsewhere.
					processBase.startTime += initTime;
					if(processBase.startTime + processBase.duration > maxTime)
					{
						maxTime = processBase.startTime + processBase.duration;
					}
				}
				processList.AddRange(extraProcess);
				initTime += 0.2f;
			}
			// Finish is pushed to the latest end time so the attack does not end while a
			// counter-strike still plays.
			finish.startTime = maxTime;
		}
	}
	
	/// <summary>
	/// When a single target is escorted by another actor, moves the two actors in opposite
	/// directions and copies every first-round hurt step onto the escort.
	/// </summary>
	private void modifyActionDefend()
	{
		if(EffectController.battleRecord.battleRecordType == EnumBattleRecordType.MECHINE_ATTACK)
		{
			return;
		}
		SkillData skillData = EffectController.battleRecord.skillData[0];
		AimData[] aimDatas = skillData.aimData;
		// Escort handling only runs when the skill has exactly one target.
		if(aimDatas.Length == 1)
		{
			AimData aimData = aimDatas[0];
			if(aimData.isTriggerBuffEscort)
			{
				if(aimData.buffEscortIndex != aimData.aim_index)
				{
					string defenderIDBodyName = "Defender" + aimData.aim_index.ToString();
					string buffEscortIDBodyName = "Defender" + aimData.buffEscortIndex.ToString();
					ActorBattle[] abs = EffectController.battleGlobe.GetCampHeroActorBattles(skillData.aim_camp);
					//修改被击者位置
					ProcessPosition offsetDefender = EffectController.createProcessPosition(0,
															0, 
															0,
															0,
															"Defender",
															"Defender",
															0f,
															0f,
															1.0f);
					// The defender gets the final argument 1.0 and the escort gets -1.0, so they
					// move in opposite directions.
					offsetDefender.SetControlObjects(new GameObject[]{abs[aimData.aim_index].Model});
					//修改保护者位置
					ProcessPosition offsetBuffEscort = EffectController.createProcessPosition(0,
															0, 
															0,
															0,
															"Defender",
															"Defender",
															0f,
															0f,
															-1.0f);
					offsetBuffEscort.SetControlObjects(new GameObject[]{abs[aimData.buffEscortIndex].Model});
					
					processList.Add(offsetDefender);
					processList.Add(offsetBuffEscort);
					//修改伤害过程
					List<ProcessHurt> hurtProcessList = processHurtList[0];
					int count = hurtProcessList.Count;
					// Escort damage is split like normal damage. Example: buffEscortHp 10 over 3
					// steps gives 3, 3, and 10 - 3*2 = 4.
					int oneHpNumber = Mathf.FloorToInt(aimData.buffEscortHp / count);
					for(int i = 0; i < count; i++)
					{
						ProcessHurt orginPH = hurtProcessList[i];
						//创建新的伤害过程
						ProcessHurt newPH = EffectController.createProcessHurt(
																orginPH.startTime,
																orginPH.duration,
																0,
																orginPH.attackerIndex,
																buffEscortIDBodyName,//伤害变向
																orginPH.effectName
															);
						// The array is sized by the step count, but only index 0 holds the
						// escort's share.
						newPH.HurtNumber = new int[count];
						if(i != count-1)
						{
							newPH.HurtNumber[0] = oneHpNumber;
						}
						else
						{
							newPH.HurtNumber[0] = aimData.buffEscortHp - oneHpNumber * (count - 1);
						}
						newPH.SetActorObjects(new ActorBattle[]{abs[aimData.buffEscortIndex]});
						newPH.damageType = EnumDamageType.BUFF_ESCORT;
						processList.Add(newPH);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// For a normal attack by an actor under a controlling confusion buff that targets its own
	/// camp, mirrors the first run step's X offset.
	/// </summary>
	private void modifyBuffConfusion()
	{
		BattleRecord record = EffectController.battleRecord;
		if(record.battleAttackType == EnumBattleAttackType.NORMAL)
		{
			BattleData battleData = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(record.self_camp, record.self_index);
			if(battleData.isOwnerControlBuffConfusion && record.skillData[0].aim_camp == record.self_camp)
			{
				ProcessBase[] processes = processList.ToArray();
				foreach(ProcessBase pb in processes)
				{
					// Only the first ProcessRun is changed.
					if(pb is ProcessRun)
					{
						(pb as ProcessRun).ReverseOffsetX();
						break;
					}
				}
			}
		}
	}
	
	//头顶说话
	private void showSpeak()
	{
		// Shows the attacker's skill line above its head and plays the hero's movement sound.
		BattleRecord record = EffectController.battleRecord;
		// A speakIndex of -1 means no line is spoken; other indexes outside the talk list are
		// skipped too.
		if(record.speakIndex != -1)
		{
			BattleData battleData = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(record.self_camp, record.self_index);
			int heroId = battleData.heroId;
			String[] skillTalkList =  battleData.GetSkillTalkList;
			if(skillTalkList != null && skillTalkList.Length > record.speakIndex)
			{
				// Each entry must contain a ':'; the two parts are passed separately to
				// ActorSpeakText, and an entry without a colon has no second part.
				string[] espaceSkillTalk = skillTalkList[record.speakIndex].Split(":"[0]);
				EffectController.battleUI.ActorSpeakText(record.self_camp, record.self_index, espaceSkillTalk[0], espaceSkillTalk[1]);
			}
		}
		if(record.battleAttackType != EnumBattleAttackType.MACHINE_SKILL)
		{
			BattleData battleDataSelf = BattleGlobe.GetInstance().GetRunTimeCampHeroBattleData(record.self_camp, record.self_index);
			int shengyinId = battleDataSelf.GetHeroMovementId();
			string shengyinfilePath = DataBase.SelectWhere("Heromovement",20,shengyinId);
			// "0" from the database lookup means there is no sound to play.
			if(shengyinfilePath != "0")
			{
				AudioManager.PlaySound(shengyinfilePath);
			}
		}
	}
	
	/// <summary>
	/// Returns the objects of the first effect process with a matching id, or null when none
	/// matches or the list is empty.
	/// </summary>
	public GameObject[] GetProcessEffect(string id)
	{
		foreach(ProcessBase processBase in processList)
		{
			if(processBase is ProcessEffect
				&& (processBase as ProcessEffect).id == id)
			{
				return (processBase as ProcessEffect).GetEffectObject();
			}
		}
		return null;
	}
	
	/*
	 * init harm process
	 * 
	 * border blow index by round
	*/
	private void initHurtProcess()
	{
		// Buckets are rebuilt on every call; each hurt process's roundIndex must be below
		// GetBattleDataCount or indexing fails.
		processHurtList.Clear();
		for(int i = 0; i < EffectController.battleRecord.GetBattleDataCount(); i++)
		{
			processHurtList.Add(new List<ProcessHurt>());
		}
		foreach(ProcessBase temp in processList)
		{
			if(temp is ProcessHurt)
			{
				processHurtList[temp.roundIndex].Add(temp as ProcessHurt);
			}
		}
	}
	
	/*
	 * calculate harm value
	 * 
	*/
	private void calculateHurt()
	{
		// Splits each round's target HP across that round's hurt steps, with the last step taking
		// the remainder.
		for(int i = 0; i < processHurtList.Count; i++)
		{
			List<ProcessHurt> hurtProcessList = processHurtList[i];
			if(hurtProcessList == null)
			{
				continue;
			}
			int count = hurtProcessList.Count;
			if(count == 0)
			{
				continue;
			}
			AimData[] aimDataList = EffectController.battleRecord.skillData[i].aimData;
			int number = aimDataList.Length;
			int[] oneHpNumberList = new int[number];
			for(int j = 0; j < number; j++)
			{
				// Example: AttackHp 100 over 3 steps gives 33 per step, and the last step gets 100
				// - 33*2 = 34, so the totals always match.
				oneHpNumberList[j] = Mathf.FloorToInt(aimDataList[j].AttackHp / count);
			}
			
			bool isHaveVampire = EffectController.battleRecord.skillData[i].isTriggerEffectVampire;
			
			for(int j = 0; j < count; j++)
			{
				ProcessHurt hurtProcess = hurtProcessList[j];
				// Only the last step is marked as the end hurt, and it alone carries the vampire
				// amount when that effect triggered.
				hurtProcess.isEndHurt = j == count - 1;
				hurtProcess.HurtNumber = new int[number];
				if(isHaveVampire && hurtProcess.isEndHurt) hurtProcess.VampireNumber = EffectController.battleRecord.skillData[i].effectVapireHp;
				for(int k = 0; k < number; k++)
				{
					if(j != count - 1)
					{
						hurtProcess.HurtNumber[k] = oneHpNumberList[k];
					}
					else
					{
						hurtProcess.HurtNumber[k] = aimDataList[k].AttackHp - (oneHpNumberList[k] * (count-1));
					}
				}
			}
		}
	}
	
	/*
	* 移除多余的动作
	*/
	private ArrayList removeUnuseProcess(ArrayList list)
	{
		//过滤不用的过程
		ArrayList result = new ArrayList();
		// Machine skills drop commands for rounds that have no battle data, which keeps roundIndex
		// valid for initHurtProcess.
		if(EffectController.battleRecord.battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
		{
			//移除敌方战斗结束后 动作过滤
			int recordIndex = EffectController.battleRecord.GetBattleDataCount();
			foreach(Hashtable hashTable in list)
			{
				int roundIndex = Convert.ToInt32(hashTable["roundIndex"]);
				if(roundIndex < recordIndex)
				{
					result.Add(hashTable);
				}
			}
		}
		else if(EffectController.battleRecord.battleAttackType == EnumBattleAttackType.FIT_SKILL)
		{
			//移除合体技过滤
			if(EffectController.battleRecord.helpAssistIndexs == null){return list;}
			int recordIndex = EffectController.battleRecord.helpAssistIndexs.Length;
			foreach(Hashtable hashTable in list)
			{
				int attackerIndex = Convert.ToInt32(hashTable["attackerIndex"]);
				// Fit skills keep the main attacker (index 0) and helpers whose index minus one is
				// below the helper count. Example: with 2 helpers, attackerIndex 0, 1 and 2 stay
				// and 3 is dropped.
				if(attackerIndex == 0 || attackerIndex - 1 < recordIndex)
				{
					result.Add(hashTable);
				}
			}
		}
		else
		{
			// Other attack types return the same list instance unfiltered.
			return list;
		}
		return result;
	}
	
	//解析NGUI 本身特效 最前面
	private List<ProcessBase> ParseJsonProcessEffectForward(ArrayList list)
	{
		// Parses only "Effect" commands, with the flag set to false.
		List<ProcessBase> processList = new List<ProcessBase>();
		
		for(int i = 0, j = list.Count; i < j; i++)
		{
			Hashtable hashTable = list[i] as Hashtable;
			string commandType = hashTable["commandType"] as string;
			
			if(commandType == "Effect")
			{
				processList.Add(new ProcessEffect(hashTable, false));
			}
		}
		
		return processList;
	}
	
	private List<ProcessBase> parseJsonEffect(ArrayList list, bool includeEffect)
	{
		List<ProcessBase> processList = new List<ProcessBase>();
		
		for(int i = 0, j = list.Count; i < j; i++)
		{
			Hashtable hashTable = list[i] as Hashtable;
			string commandType = hashTable["commandType"] as string;
			
			switch(commandType)
			{
			// One "Hurt" command yields both a hurt and a dodge process with the same data.
			case "Hurt" :
				processList.Add(new ProcessHurt(hashTable));
				processList.Add(new ProcessDodge(hashTable));
				break;
			case "LookAt" :
				processList.Add(new ProcessLookAt(hashTable));
				break;
			case "MoveTo" :
				processList.Add(new ProcessPosition(hashTable));
				break;
			case "RunTo" :
				processList.Add(new ProcessRun(hashTable));
				break;
			case "PathTo" :
				processList.Add(new ProcessPath(hashTable));
				break;
			case "Effect" :
				// Effect commands are built here only when asked; the main pass leaves them to
				// ParseJsonProcessEffectForward.
				if(includeEffect)
				{
					processList.Add(new ProcessEffect(hashTable, includeEffect));
				}
				break;
			case "Animate" :
				processList.Add(new ProcessAnimate(hashTable));
				break;
			case "Finish" :
				processList.Add(new ProcessFinish(hashTable));
				break;
			case "Imitate" :
				processList.Add(new ProcessAvatar(hashTable));
				break;
			case "Darken" :
				processList.Add(new ProcessDark(hashTable));
				break;
			case "Shake" :
				processList.Add(new ProcessShake(hashTable));
				break;
			case "Buff" :
				processList.Add(new ProcessBuff(hashTable));
				break;
			case "Model" :
				processList.Add(new ProcessModel(hashTable));
				break;
			case "Sound":
				processList.Add(new ProcessSound(hashTable));
				break;
			// Unknown command types are ignored.
			default:
				break;
			}
		}
		
		return processList;
	}
	
	#region Release
	/// <summary>
	/// Runs whenever Execute enables the component, so every attack's timeline starts at zero.
	/// </summary>
	void OnEnable () 
	{
		beginTime = Time.time;
	}
	
	void OnDisable()
	{
	}
	
	#endregion
	
	#region Update
	
	/// <summary>
	/// Each frame, starts processes whose start time has passed, advances running ones, and
	/// releases them once their duration is exceeded.
	/// </summary>
	void Update ()
	{
		float currentTime = Time.time - beginTime;
		// A snapshot is iterated, so a process can change processList during Play, Update or
		// Release without breaking the loop.
		ProcessBase[] processes = processList.ToArray();
		foreach(ProcessBase processBase in processes)
		{
			if(!processBase.active)
			{
				continue;
			}
			
			// A process that is active but not yet enabled waits until the elapsed time passes its
			// startTime.
			if(!processBase.enable)//尚未接受
			{
				if(currentTime > processBase.startTime)
				{
					processBase.Play();
				}
			}
			else
			{
				// Processes with autoRelease handle their own ending and are not updated here.
				if(processBase.autoRelease)
				{
					continue;
				}
				
				float passTime = currentTime - processBase.startTime;
				processBase.passTime = passTime;
				processBase.Update();
				if(passTime > processBase.duration)
				{
					processBase.Release();
				}
			}
		}
	}
	#endregion Update
	
	/*
	* endding
	*/
	public void End()
	{
		// Disabling first stops Update before the processes are released.
		this.enabled = false;
		ProcessBase[] process = processList.ToArray();
		foreach(ProcessBase pb in process)
		{
			if(pb.active)
			{
				pb.Release();
			}
		}
		processList.Clear();
		processHurtList.Clear();
		
		//打开摄像机的缩放功能
		BattleCameraController.GetInstance().SetCameraOpreate(true);

		// Both camps, 1 and 0, are returned to their normal positions.
		EffectController.battleGlobe.ActorResumeNormalPosition(1);
		EffectController.battleGlobe.ActorResumeNormalPosition(0);
		//播放资源电影以后的处理 如果没有人死 直接向下一步走
		//死亡时间和结束时间
		if(BattleGlobe.GetInstance().isAllActorDeath(0))
		{
			// If camp 0 has been wiped out, BattleRecordEnd waits for the resource movie or the
			// death animation. Example: the movie ends 2.5 s from now gives 2500 ms, or 1500 ms
			// when DuplicateNowIsEndPorgress is false.
			if(Time.time < BattleGlobe.GetInstance().ResourceMovieEndTime)
			{
				int time = Convert.ToInt32((BattleGlobe.GetInstance().ResourceMovieEndTime - Time.time) * 1000);
				if(!BattleGlobe.GetInstance().DuplicateNowIsEndPorgress)
				{
					time = time - 1000;
				}
				TaskManager.Timeout(
					()=>
					{
						EffectController.battleGlobe.BattleRecordEnd();
					},
					time,
					false
					);
			}
			else
			{
				// The movie has already ended, so the wait is ActorBattle.DEATH_TIME seconds
				// turned into milliseconds.
				TaskManager.Timeout(
					()=>
					{
						EffectController.battleGlobe.BattleRecordEnd();
					},
					Convert.ToInt32(ActorBattle.DEATH_TIME * 1000),
					false
					);
			}
		}
		else
		{
			// Nobody has fallen, so the next record starts at once.
			EffectController.battleGlobe.BattleRecordEnd();
		}
	}

	//变灰动作 
	private void ToggleFightOtherDisplay(bool display)
	{
		// Passing false grays every model that is not part of the attack, plus the map; passing
		// true restores the stored models and the map.
		if(!display)
		{
			fightOtherDisplayList.Clear();
			BattleRecord record = EffectController.battleRecord;
			// Normal attacks gray nothing, and the list is cleared first so a later restore has
			// nothing to undo.
			if(record.battleAttackType == EnumBattleAttackType.NORMAL) return;
			//setto fightother  gray
			for(int i = 0; i < 5; i++)
			{
				BattleData self = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(1, i);
				BattleData self_m = BattleGlobe.GetInstance().GetCampMachineBattleData(1);
				BattleData defend = BattleGlobe.GetInstance().GetRealityCampHeroBattleData(0, i);
				BattleData defend_m = BattleGlobe.GetInstance().GetCampMachineBattleData(0);
				// Slots 0 to 4 of both camps are checked, and each camp's machine entry is checked
				// on each pass of the loop.
				if(!self.IsEmpty && !IsAimTarget(self.camp, self.id))
				{
					fightOtherDisplayList.Add(self.actorBattle.Model.transform);
					Function.SetModelShaderGray(self.actorBattle.Model.transform, true);
				}
				if(!self_m.IsEmpty && !IsAimTarget(self_m.camp, self_m.id))
				{
					fightOtherDisplayList.Add(self_m.actorBattle.Model.transform);
					Function.SetModelShaderGray(self_m.actorBattle.Model.transform, true);
				}
				if(!defend.IsEmpty && !IsAimTarget(defend.camp, defend.id))
				{
					fightOtherDisplayList.Add(defend.actorBattle.Model.transform);
					Function.SetModelShaderGray(defend.actorBattle.Model.transform, true);
				}
				if(!defend_m.IsEmpty && !IsAimTarget(defend_m.camp, defend_m.id))
				{
					fightOtherDisplayList.Add(defend_m.actorBattle.Model.transform);
					Function.SetModelShaderGray(defend_m.actorBattle.Model.transform, true);
				}
			}
			//setto map gray
			Function.ToggleLighttingMap(GameObject.Find("Map").transform, true);
		}
		else
		{
			foreach(Transform tra in fightOtherDisplayList)
			{
				Function.SetModelShaderGray(tra, false);
			}
			fightOtherDisplayList.Clear();
			Function.ToggleLighttingMap(GameObject.Find("Map").transform, false);
		}
		
	}
	/// <summary>
	/// Decides whether the actor at a camp and slot takes part in the current attack: the attacker,
	/// its targets, and its helpers for fit skills.
	/// </summary>
	private bool IsAimTarget(int camp, int index)
	{
		BattleRecord record = EffectController.battleRecord;
		int self_camp = record.self_camp;
		int self_index = record.self_index;
		int aim_camp = record.skillData[0].aim_camp;
		// For hero skills, slot 5 is never a participant.
		if(record.battleAttackType == EnumBattleAttackType.SKILL)
		{
			//人位 也是侦查对象
			if(index == 5) return false;
			if(self_camp == aim_camp)
			{
				if(camp == self_camp)
				{
					if(index == self_index){return true;}
					if(IsAimIndex(record.skillData[0].aimData, index)){return true;}
					return false;
				}
				else
				{return false;}
			}
			else
			{
				if(camp == aim_camp)
				{
					if(IsAimIndex(record.skillData[0].aimData, index)){return true;}
					return false;
				}
				else if(camp == self_camp)
				{
					if(index == self_index){return true;}
					return false;
				}	
			}
		}
		else if(record.battleAttackType == EnumBattleAttackType.FIT_SKILL)
		{
			//人位 也是侦查对象
			if(index == 5) return false;
			if(self_camp == aim_camp)
			{
				if(camp == self_camp)
				{
					if(index == self_index){return true;}
					if(IsAssistIndex(index)){return true;}
					if(IsAimIndex(record.skillData[0].aimData, index)){return true;}
					return false;
				}
				else
				{return false;}
			}
			else
			{
				if(camp == aim_camp)
				{
					if(IsAimIndex(record.skillData[0].aimData, index)){return true;}
					return false;
				}
				else if(camp == self_camp)
				{
					if(index == self_index){return true;}
					if(IsAssistIndex(index)){return true;}
					return false;
				}	
			}
		}
		else if(record.battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
		{
			//机器人位 也是侦查对象
			if(index == 5)
			{
				// For machine skills, slot 5 counts only in the attacker's own camp, and targets
				// are searched across every skill data entry.
				if(camp == self_camp) return true;
				return false;
			}
			int skillCount = record.skillData.Length;
			if(self_camp == aim_camp)
			{
				if(camp == self_camp)
				{
					for(int i = 0; i < skillCount; i++)
					{
						if(IsAimIndex(record.skillData[i].aimData, index)){return true;}
					}
					return false;
				}
				else
				{return false;}
			}
			else
			{
				if(camp == aim_camp)
				{
					for(int i = 0; i < skillCount; i++)
					{
						if(IsAimIndex(record.skillData[i].aimData, index)){return true;}
					}
					return false;
				}
				else if(camp == self_camp)
				{
					return false;
				}	
			}
		}
		// Attack types not handled above never count as participants.
		return false;
	}
	
	/// <summary>
	/// True when the index appears in helpAssistIndexs. The array must not be null, because it is
	/// read here without a check.
	/// </summary>
	private bool IsAssistIndex(int index)
	{
		foreach(int temp in EffectController.battleRecord.helpAssistIndexs)
		{
			if(temp == index)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when any target in the array has this aim_index; an empty array gives false.
	/// </summary>
	private bool IsAimIndex(AimData[] aimDatas, int index)
	{
		foreach(AimData aimData in aimDatas)
		{
			if(aimData.aim_index == index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Destroys the component and clears the static field, so the next GetInstance call adds a
	/// fresh one.
	/// </summary>
	public void Release()
	{
		Destroy(instance);
		instance = null;
	}
}
