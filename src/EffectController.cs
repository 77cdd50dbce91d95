/*
 * Resolves the text commands of battle effect scripts into scene objects for the current attack,
 * and builds timed process steps from plain parameters. Init stores the battle globe, the current
 * record, the attacker and the self camp's heroes in static fields. Every parse method reads those
 * fields, so Init must run for a record before any of its commands is parsed. The three
 * ParseCommand methods turn names such as "Attacker1", "Defender/Bone" or "Attacker0Position" into
 * actors, anchor transforms or controllable objects, with defenders taken from the target list of
 * the given round. The create methods pack their arguments into the Hashtable keys that
 * ProcessBase reads in its constructor.
 */
using System;
using System.Collections;
using UnityEngine;

internal static class EffectController
{
	/// <summary>
	/// Static state shared by every process step; each Init overwrites it, so a step reads
	/// whichever record was initialized last.
	/// </summary>
	public static BattleGlobe battleGlobe;

	public static BattleRecord battleRecord;

	public static UIBattle battleUI;

	/// <summary>
	/// The machine actor for MACHINE_SKILL records, otherwise the hero at self_index in the self
	/// camp.
	/// </summary>
	public static ActorBattle attackerActorBattle;

	/// <summary>
	/// Heroes of the attacking camp, indexed by hero slot; self_index and the entries of
	/// helpAssistIndexs are indexes into this array.
	/// </summary>
	public static ActorBattle[] selfActorBattles;

	/// <summary>
	/// Shared prefabs, loaded once: the null check on EffectFlashAvoid in Init guards all three
	/// loads.
	/// </summary>
	public static GameObject EffectFlashAvoid;

	public static GameObject EffectHurtPhy;

	public static GameObject EffectHurtMag;

	/// <summary>
	/// Refreshes the cached battle state from the globe's current record; the prefabs are loaded
	/// only while EffectFlashAvoid is still null.
	/// </summary>
	public static void Init()
	{
		EffectController.battleGlobe = BattleGlobe.GetInstance();
		EffectController.battleRecord = EffectController.battleGlobe.battleRecord;
		EffectController.battleUI = UIManager.Get<UIBattle>();
		EffectController.selfActorBattles = BattleGlobe.GetInstance().GetCampHeroActorBattles(EffectController.battleRecord.self_camp);
		if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
		{
			EffectController.attackerActorBattle = BattleGlobe.GetInstance().GetCampMachineActorBattle(EffectController.battleRecord.self_camp);
		}
		else
		{
			EffectController.attackerActorBattle = BattleGlobe.GetInstance().GetCampHeroActorBattle(EffectController.battleRecord.self_camp, EffectController.battleRecord.self_index);
		}
		if (EffectController.EffectFlashAvoid == null)
		{
			EffectController.EffectFlashAvoid = (Assets.Load("Effect/ShanHui", typeof(GameObject), Global.AssetBundleEffect) as GameObject);
			EffectController.EffectHurtPhy = (Assets.Load("Effect/tongyong_BJ_wuli", typeof(GameObject), Global.AssetBundleEffect) as GameObject);
			EffectController.EffectHurtMag = (Assets.Load("Effect/tongyong_BJ_shensheng", typeof(GameObject), Global.AssetBundleEffect) as GameObject);
		}
	}

	/// <summary>
	/// Maps an actor command to battle actors. Any command containing "Attacker" yields one actor
	/// chosen by attack type. Any command containing "Defender" yields one actor per target in
	/// skillData[roundIndex], in aimData order, so result[i] lines up with aimData[i]. Other
	/// commands return null, and an attack type not listed leaves the single slot null.
	/// </summary>
	public static ActorBattle[] ParseCommandActor(string command, int roundIndex)
	{
		ActorBattle[] result = null;
		if (command.IndexOf("Attacker") != -1)
		{
			result = new ActorBattle[1];
			if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.NORMAL || EffectController.battleRecord.battleAttackType == EnumBattleAttackType.SKILL)
			{
				result[0] = EffectController.selfActorBattles[EffectController.battleRecord.self_index];
			}
			else if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
			{
				result[0] = EffectController.battleGlobe.GetCampMachineActorBattle(EffectController.battleRecord.self_camp);
			}
			else if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.FIT_SKILL)
			{
				// In a fit skill "Attacker0" is the initiator and "AttackerN" is the assist at
				// helpAssistIndexs[N-1]; "Attacker2" parses to 2 and picks
				// selfActorBattles[helpAssistIndexs[1]]. A suffix that is not an integer makes
				// int.Parse throw.
				if (command == "Attacker0")
				{
					result[0] = EffectController.selfActorBattles[EffectController.battleRecord.self_index];
				}
				else
				{
					int assistNumber = int.Parse(command.Replace("Attacker", string.Empty));
					result[0] = EffectController.selfActorBattles[EffectController.battleRecord.helpAssistIndexs[assistNumber - 1]];
				}
			}
		}
		else if (command.IndexOf("Defender") != -1)
		{
			SkillData skillData = EffectController.battleRecord.skillData[roundIndex];
			AimData[] aimData = skillData.aimData;
			result = new ActorBattle[aimData.Length];
			for (int i = 0; i < aimData.Length; i++)
			{
				AimData aim = aimData[i];
				result[i] = EffectController.battleGlobe.GetCampHeroActorBattle(skillData.aim_camp, aim.aim_index);
			}
		}
		return result;
	}

	/// <summary>
	/// Maps a reference command to anchor transforms. Branch order matters: any command containing
	/// "Effect" is taken first, and the exact center names are tested before the general "Attacker"
	/// test, because "AttackerCenterPosition" also contains "Attacker" and "Position". Commands
	/// with "Position" resolve to fixed slot transforms, plain names resolve to the model root, and
	/// names with "/" resolve to a child path.
	/// </summary>
	public static Transform[] ParseCommandRelative(string command, int roundIndex)
	{
		Transform[] transforms = null;
		string childPath = string.Empty;
		if (command.IndexOf("Effect") >= 0)
		{
			// One transform per effect object the attack process already holds for this command.
			GameObject[] processEffect = BattleRecordProcessAttack.GetInstance().GetProcessEffect(command);
			int effectCount = processEffect.Length;
			transforms = new Transform[effectCount];
			for (int i = 0; i < effectCount; i++)
			{
				transforms[i] = processEffect[i].transform;
			}
		}
		else if (command == "AttackerCenterPosition")
		{
			transforms = new Transform[1];
			transforms[0] = EffectController.battleGlobe.GetCampCenterTransform(EffectController.battleRecord.self_camp);
		}
		else if (command == "DefenderCenterPosition")
		{
			transforms = new Transform[1];
			// Always uses the first round's target camp, whatever roundIndex is.
			transforms[0] = EffectController.battleGlobe.GetCampCenterTransform(EffectController.battleRecord.skillData[0].aim_camp);
		}
		else if (command == "CenterPosition")
		{
			transforms = new Transform[1];
			transforms[0] = BattleGlobe.GetInstance().screenCenterTransform;
		}
		else if (command.IndexOf("Attacker") >= 0)
		{
			transforms = new Transform[1];
			if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.NORMAL || EffectController.battleRecord.battleAttackType == EnumBattleAttackType.SKILL)
			{
				if (command.IndexOf("Position") >= 0)
				{
					Transform[] campAbsoluteTransforms = EffectController.battleGlobe.GetCampAbsoluteTransforms(EffectController.battleRecord.self_camp);
					transforms[0] = campAbsoluteTransforms[EffectController.battleRecord.self_index];
				}
				else
				{
					GameObject model = EffectController.selfActorBattles[EffectController.battleRecord.self_index].Model;
					if (command.IndexOf("/") >= 0)
					{
						// Only the literal prefix "Attacker0/" is stripped. The rest is a child
						// path, searched from the object that carries the model's Animation
						// component.
						childPath = command.Replace("Attacker0/", string.Empty);
						GameObject animationObject = model.GetComponentInChildren<Animation>().gameObject;
						transforms[0] = Function.GetChindrenTransform(childPath, animationObject.transform);
					}
					else
					{
						transforms[0] = model.transform;
					}
				}
			}
			else if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
			{
				if (command.IndexOf("Position") >= 0)
				{
					transforms[0] = EffectController.battleGlobe.GetCampAbsoluteMachineTransform(EffectController.battleRecord.self_camp);
				}
				else
				{
					GameObject machineModel = EffectController.battleGlobe.GetCampMachineActorBattle(EffectController.battleRecord.self_camp).Model;
					if (command.IndexOf("/") >= 0)
					{
						childPath = command.Replace("Attacker0/", string.Empty);
						GameObject machineAnimationObject = machineModel.GetComponentInChildren<Animation>().gameObject;
						transforms[0] = Function.GetChindrenTransform(childPath, machineAnimationObject.transform);
					}
					else
					{
						transforms[0] = machineModel.transform;
					}
				}
			}
			else if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.FIT_SKILL)
			{
				// Builds the slot list [self_index, assist slots...] so that command number N maps
				// to attackerIndexes[N]. With helpAssistIndexs {3,4} the list is {self_index,3,4},
				// and "Attacker2Position" resolves to slot 4. Unlike ParseCommandActor, no one is
				// subtracted here.
				int attackerNumber = 0;
				int[] attackerIndexes = new int[EffectController.battleRecord.helpAssistIndexs.Length + 1];
				attackerIndexes[0] = EffectController.battleRecord.self_index;
				for (int j = 1; j < attackerIndexes.Length; j++)
				{
					attackerIndexes[j] = EffectController.battleRecord.helpAssistIndexs[j - 1];
				}
				if (command.IndexOf("Position") >= 0)
				{
					attackerNumber = int.Parse(command.Replace("Attacker", string.Empty).Replace("Position", string.Empty));
					Transform[] fitAbsoluteTransforms = EffectController.battleGlobe.GetCampAbsoluteTransforms(EffectController.battleRecord.self_camp);
					transforms[0] = fitAbsoluteTransforms[attackerIndexes[attackerNumber]].transform;
				}
				else
				{
					GameObject fitModel = null;
					if (command.IndexOf("/") >= 0)
					{
						// For "Attacker1/Bone" the prefix is "Attacker1/", which gives number 1
						// and child path "Bone".
						string prefix = command.Substring(0, command.IndexOf("/") + 1);
						attackerNumber = int.Parse(prefix.Replace("Attacker", string.Empty).Replace("/", string.Empty));
						fitModel = EffectController.selfActorBattles[attackerIndexes[attackerNumber]].Model;
						childPath = command.Replace(prefix, string.Empty);
						GameObject fitAnimationObject = fitModel.GetComponentInChildren<Animation>().gameObject;
						transforms[0] = Function.GetChindrenTransform(childPath, fitAnimationObject.transform);
					}
					else
					{
						attackerNumber = int.Parse(command.Replace("Attacker", string.Empty));
						fitModel = EffectController.selfActorBattles[attackerIndexes[attackerNumber]].Model;
						transforms[0] = fitModel.transform;
					}
				}
			}
		}
		else if (command.IndexOf("Defender") >= 0)
		{
			SkillData skillData = EffectController.battleRecord.skillData[roundIndex];
			AimData[] aimData = skillData.aimData;
			int aimCount = aimData.Length;
			transforms = new Transform[aimCount];
			for (int k = 0; k < aimCount; k++)
			{
				AimData aim = aimData[k];
				if (command.IndexOf("Position") >= 0)
				{
					Transform[] aimAbsoluteTransforms = EffectController.battleGlobe.GetCampAbsoluteTransforms(skillData.aim_camp);
					transforms[k] = aimAbsoluteTransforms[aim.aim_index];
				}
				else
				{
					GameObject aimModel = EffectController.battleGlobe.GetCampHeroActorBattle(skillData.aim_camp, aim.aim_index).Model;
					if (command.IndexOf("/") >= 0)
					{
						// Defender child paths are searched from the model root itself, not from
						// the animated child used on the attacker side.
						childPath = command.Replace("Defender/", string.Empty);
						transforms[k] = Function.GetChindrenTransform(childPath, aimModel.transform);
					}
					else
					{
						transforms[k] = aimModel.transform;
					}
				}
			}
		}
		return transforms;
	}

	/// <summary>
	/// Maps a control command to GameObjects that a step can move. "Camera" and "Map" must match
	/// exactly, effect names come from the attack process, and attackers and defenders resolve as
	/// in ParseCommandActor but return their models. Unmatched commands return null.
	/// </summary>
	public static GameObject[] ParseCommandControl(string command, int roundIndex)
	{
		GameObject[] controls = null;
		if (command == "Camera")
		{
			controls = new GameObject[1];
			controls[0] = BattleCameraController.GetInstance().gameObject;
		}
		else if (command == "Map")
		{
			controls = new GameObject[1];
			controls[0] = EffectController.battleGlobe.mapScript.gameObject;
		}
		else if (command.IndexOf("Effect") >= 0)
		{
			controls = BattleRecordProcessAttack.GetInstance().GetProcessEffect(command);
		}
		else if (command.IndexOf("Attacker") >= 0)
		{
			controls = new GameObject[1];
			if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.NORMAL || EffectController.battleRecord.battleAttackType == EnumBattleAttackType.SKILL)
			{
				controls[0] = EffectController.selfActorBattles[EffectController.battleRecord.self_index].Model;
			}
			else if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.MACHINE_SKILL)
			{
				controls[0] = EffectController.battleGlobe.GetCampMachineActorBattle(EffectController.battleRecord.self_camp).Model;
			}
			else if (EffectController.battleRecord.battleAttackType == EnumBattleAttackType.FIT_SKILL)
			{
				if (command == "Attacker0")
				{
					controls[0] = EffectController.selfActorBattles[EffectController.battleRecord.self_index].Model;
				}
				else
				{
					int assistNumber = int.Parse(command.Replace("Attacker", string.Empty));
					controls[0] = EffectController.selfActorBattles[EffectController.battleRecord.helpAssistIndexs[assistNumber - 1]].Model;
				}
			}
		}
		else if (command.IndexOf("Defender") >= 0)
		{
			SkillData skillData = EffectController.battleRecord.skillData[roundIndex];
			AimData[] aimData = skillData.aimData;
			controls = new GameObject[aimData.Length];
			for (int i = 0; i < aimData.Length; i++)
			{
				AimData aim = aimData[i];
				controls[i] = EffectController.battleGlobe.GetCampHeroActorBattle(skillData.aim_camp, aim.aim_index).Model;
			}
		}
		return controls;
	}

	/// <summary>
	/// Reads x, y and z from a list of numbers. X is negated when the attacking camp is not the
	/// player's, so offsets written for the player side are mirrored for the other side: (1, 0, 2)
	/// becomes (-1, 0, 2).
	/// </summary>
	public static Vector3 ParseVector(ArrayList list)
	{
		float xValue = (float)Convert.ToDouble(list[0]);
		if (!EffectController.battleGlobe.isPlayerCamp(EffectController.battleGlobe.battleRecord.self_camp))
		{
			xValue = -xValue;
		}
		return new Vector3(xValue, (float)Convert.ToDouble(list[1]), (float)Convert.ToDouble(list[2]));
	}

	public static bool ParseBool(string info)
	{
		return info == "true";
	}

	/// <summary>
	/// With no transform the offset is used as an absolute position; otherwise it is added to the
	/// transform's world position.
	/// </summary>
	public static Vector3 GetCommandOffset(Transform transform, Vector3 offset)
	{
		return (!(transform == null)) ? (transform.position + offset) : offset;
	}

	/// <summary>
	/// Treats camps as 0 and 1: self camp 1 gives 0, and any other value gives 1.
	/// </summary>
	public static int otherSideCamp()
	{
		if (EffectController.battleRecord.self_camp == 1)
		{
			return 0;
		}
		return 1;
	}

	/// <summary>
	/// Iterating a Transform yields only its direct children. Returns the world position of the
	/// first child named tag, or the parent's own position when no child matches.
	/// </summary>
	public static Vector3 getChildTagPostion(string tag, Transform transforms)
	{
		foreach (Transform transform in transforms)
		{
			if (transform.gameObject.name == tag)
			{
				return transform.gameObject.transform.position;
			}
		}
		return transforms.position;
	}

	public static Vector3 fixVector3(Vector3 v3, float x, float y, float z)
	{
		return new Vector3(v3.x + x, v3.y + y, v3.z + z);
	}

	/// <summary>
	/// Builds a step through the same keys that ProcessBase's constructor reads. The x, y, z offset
	/// passes through ParseVector there, so it is mirrored when the attacking camp is not the
	/// player's.
	/// </summary>
	public static ProcessRun createProcessRun(float startTime, float duration, int roundIndex, int attackerIndex, string commandActorName, string commandReferenceName, float x = 0f, float y = 0f, float z = 0f)
	{
		Hashtable data = new Hashtable();
		data.Add("startTime", startTime);
		data.Add("durationTime", duration);
		data.Add("roundIndex", roundIndex);
		data.Add("attackerIndex", attackerIndex);
		data.Add("actorName", commandActorName);
		data.Add("referenceName", commandReferenceName);
		ArrayList offsetValues = new ArrayList();
		offsetValues.Add(x);
		offsetValues.Add(y);
		offsetValues.Add(z);
		data.Add("referenceOffset", offsetValues);
		return new ProcessRun(data);
	}

	/// <summary>
	/// Same packing as createProcessRun, but the name is stored under "commanderName", which
	/// ProcessBase keeps as the control command.
	/// </summary>
	public static ProcessPosition createProcessPosition(float startTime, float duration, int roundIndex, int attackerIndex, string commandCommanderName, string commandReferenceName, float x = 0f, float y = 0f, float z = 0f)
	{
		Hashtable data = new Hashtable();
		data.Add("startTime", startTime);
		data.Add("durationTime", duration);
		data.Add("roundIndex", roundIndex);
		data.Add("attackerIndex", attackerIndex);
		data.Add("commanderName", commandCommanderName);
		data.Add("referenceName", commandReferenceName);
		ArrayList offsetValues = new ArrayList();
		offsetValues.Add(x);
		offsetValues.Add(y);
		offsetValues.Add(z);
		data.Add("referenceOffset", offsetValues);
		return new ProcessPosition(data);
	}

	/// <summary>
	/// The duration is passed along, but ProcessHurt's constructor replaces it with 0.5.
	/// </summary>
	public static ProcessHurt createProcessHurt(float startTime, float duration, int roundIndex, int attackerIndex, string commandActorName, string effectName)
	{
		Hashtable data = new Hashtable();
		data.Add("startTime", startTime);
		data.Add("durationTime", duration);
		data.Add("roundIndex", roundIndex);
		data.Add("attackerIndex", attackerIndex);
		data.Add("actorName", commandActorName);
		data.Add("effectName", effectName);
		return new ProcessHurt(data);
	}

	public static ProcessAvoid createProcessAvoid(float startTime, float duration, int roundIndex, int attackerIndex, string commandActorName)
	{
		Hashtable data = new Hashtable();
		data.Add("startTime", startTime);
		data.Add("durationTime", duration);
		data.Add("roundIndex", roundIndex);
		data.Add("attackerIndex", attackerIndex);
		data.Add("actorName", commandActorName);
		return new ProcessAvoid(data);
	}
}
