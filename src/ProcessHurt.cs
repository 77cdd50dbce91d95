/*
 * Applies the damage of one hit step. Play resolves the target actors, then picks one of three
 * paths by damageType: escort damage to the escorting hero, returned damage to the attacker's own
 * heroes, or normal damage to each target that did not dodge. When isEndHurt is set, the hit also
 * writes final buff counts and shield values, ends a stealth or accumulator wait on the attacker,
 * and applies lifesteal. Each hit plays a generic hit effect. When effectName is set it also plays
 * a named effect, which Release returns to the pool.
 */
using System.Collections;
using UnityEngine;

internal class ProcessHurt : ProcessBase
{
	/// <summary>
	/// Damage per target, indexed like aimData. In the return-damage path the index is a self-camp
	/// hero slot, and -1 marks a slot with no damage.
	/// </summary>
	public int[] HurtNumber;

	public int VampireNumber;

	public bool isEndHurt;

	public EnumDamageType damageType;

	public EnumBattleHurtType returnDamageHurtType;

	private GameObject[] effectObjects;

	public string effectName;

	public ProcessHurt(Hashtable data) : base(data)
	{
		this.effectName = (string)data["effectName"];
		// Fixed length; any durationTime in the data is replaced.
		this.duration = 0.5f;
	}

	public override void Play()
	{
		base.Play();
		if (this.actorObjects == null)
		{
			this.actorObjects = EffectController.ParseCommandActor(this.commandActor, this.roundIndex);
		}
		int count = this.actorObjects.Length;
		this.effectObjects = new GameObject[count];
		SkillData skillData = EffectController.battleRecord.skillData[this.roundIndex];
		if (this.damageType == EnumDamageType.BUFF_ESCORT)
		{
			this.effectObjects[0] = this.showHurtEffect(this.actorObjects[0].Model.transform);
			// Only the first actor and the first target are used. The effect plays on actor 0,
			// while HP is lowered on the hero at aimData[0].buffEscortIndex.
			EffectController.battleGlobe.LowerHP(skillData.aim_camp, skillData.aimData[0].buffEscortIndex, Mathf.Abs(this.HurtNumber[0]), false, false, EnumDamageType.BUFF_ESCORT, EffectController.battleRecord.battleHurtType);
		}
		else if (this.damageType == EnumDamageType.BUFF_RETURN_DAMAGE)
		{
			int returnIndex = 0;
			// A value of -1 skips the slot. Every other value is applied as its absolute value to
			// self-camp hero returnIndex, with the effect on actor returnIndex, so HurtNumber must
			// not be longer than actorObjects.
			while (returnIndex < this.HurtNumber.Length)
			{
				if (this.HurtNumber[returnIndex] != -1)
				{
					this.effectObjects[returnIndex] = this.showHurtEffect(this.actorObjects[returnIndex].Model.transform);
					EffectController.battleGlobe.LowerHP(EffectController.battleRecord.self_camp, returnIndex, Mathf.Abs(this.HurtNumber[returnIndex]), false, false, EnumDamageType.BUFF_RETURN_DAMAGE, this.returnDamageHurtType);
				}
				returnIndex++;
			}
		}
		else
		{
			for (int i = 0; i < count; i++)
			{
				AimData aimData = skillData.aimData[i];
				int hurtNumber = this.HurtNumber[i];
				int self_status = aimData.self_status;
				int aim_index = aimData.aim_index;
				int aim_status = aimData.aim_status;
				// A target with status 1, which ProcessDodge shows as a dodge, gets no effect,
				// damage or buff handling.
				if (aim_status != 1)
				{
					if (this.isEndHurt)
					{
						BuffManager.GetInstance().OnlyAddBuffTimePoint();
					}
					this.effectObjects[i] = this.showHurtEffect(this.actorObjects[i].Model.transform);
					// Zero or negative values still play the hit effect but lower no HP. The flags
					// self_status 1 and aim_status 2 are passed to LowerHP.
					if (hurtNumber > 0)
					{
						EffectController.battleGlobe.LowerHP(skillData.aim_camp, aim_index, Mathf.Abs(hurtNumber), self_status == 1, aim_status == 2, EnumDamageType.NORMAL, EffectController.battleRecord.battleHurtType);
					}
					BattleData battleData = EffectController.battleGlobe.GetRealityCampHeroBattleData(skillData.aim_camp, aimData.aim_index);
					if (aimData.isTriggerBuffReturnDamage || aimData.isTriggerBuffValueShield || aimData.isTriggerBuffTime)
					{
						// Iterates a copy of the buff list. Each triggered buff is matched by its
						// type and by the onlyId named in aimData.
						Buff[] buffs = battleData.buffList.ToArray();
						foreach (Buff buff in buffs)
						{
							if (aimData.isTriggerBuffReturnDamage && buff is BuffReturnDamage && buff.onlyId == aimData.buffReturnDamageBuffOnlyId)
							{
								buff.PlayBuffEffectiveAnim();
								// Only the final hit writes the remaining counts from aimData into
								// the buff; earlier hits only play its animation.
								if (this.isEndHurt)
								{
									buff.limitCount = aimData.buffReturnDamageLastCount;
									buff.InvalidTypeCount();
								}
							}
							if (aimData.isTriggerBuffTime && buff is BuffTime && buff.onlyId == aimData.buffTimeOnlyId)
							{
								buff.PlayBuffEffectiveAnim();
								if (this.isEndHurt)
								{
									buff.limitCount = aimData.buffTimeLastCount;
									buff.InvalidTypeCount();
									EffectController.battleGlobe.PutImmunity(skillData.aim_camp, aim_index);
								}
							}
							if (aimData.isTriggerBuffValueShield && buff is BuffValueShield && buff.onlyId == aimData.buffValueShieldBuffOnlyId)
							{
								buff.PlayBuffEffectiveAnim();
								if (this.isEndHurt)
								{
									buff.limitValue = aimData.buffValueShieldLastValue;
									// The absorb number is shown after a TaskManager delay of 300,
									// while the shield value is updated at once.
									TaskManager.Timeout(delegate
									{
										EffectController.battleGlobe.PutAbsorb(skillData.aim_camp, aim_index, aimData.buffValueShieldAbsorbValue);
									}, 300, false);
									buff.InvalidTypeValue();
								}
							}
						}
					}
				}
			}
			if (this.isEndHurt)
			{
				SkillData[] allSkillData = EffectController.battleRecord.skillData;
				// Reads the flags from the first round's skill data, whatever roundIndex is.
				// Machine attacks are skipped, and only the first stealth or accumulator buff
				// found on the attacker is ended.
				if (EffectController.battleRecord.battleAttackType != EnumBattleAttackType.MACHINE_SKILL && allSkillData != null && allSkillData.Length > 0 && (allSkillData[0].isTriggerBuffStealth || allSkillData[0].isTriggerBuffAccumulator))
				{
					BattleData selfBattleData = EffectController.battleGlobe.GetRealityCampHeroBattleData(EffectController.battleRecord.self_camp, EffectController.battleRecord.self_index);
					Buff[] selfBuffs = selfBattleData.buffList.ToArray();
					foreach (Buff buff2 in selfBuffs)
					{
						if (buff2 is BuffStealth)
						{
							buff2.InvalidTypeWaitRound();
							break;
						}
						if (buff2 is BuffAccumulator)
						{
							buff2.InvalidTypeWaitRound();
							break;
						}
					}
				}
			}
			// Lifesteal heals the attacking hero by VampireNumber, once, on the final hit.
			if (this.isEndHurt && skillData.isTriggerEffectVampire)
			{
				EffectController.battleGlobe.AddHP(EffectController.battleRecord.self_camp, EffectController.battleRecord.self_index, this.VampireNumber, skillData.isEffectVampireCrit, EnumGainType.SKILL_VAMPIRE);
			}
		}
	}

	/// <summary>
	/// Plays the hit effect chosen by battleHurtType at the actor's "body" child, or at the actor
	/// itself if it has none, and recycles it after 0.5. Returns the named extra effect, or null
	/// when effectName is null or empty; Play stores it for Release.
	/// </summary>
	private GameObject showHurtEffect(Transform actorTransform)
	{
		Vector3 bodyPosition = EffectController.getChildTagPostion("body", actorTransform);
		GameObject hurtPrefab = null;
		string effectPath = string.Empty;
		if (EffectController.battleRecord.battleHurtType == EnumBattleHurtType.PHYSICS)
		{
			effectPath = "Effect/tongyong_BJ_shensheng";
			hurtPrefab = EffectController.EffectHurtPhy;
		}
		else if (EffectController.battleRecord.battleHurtType == EnumBattleHurtType.MAGIC)
		{
			effectPath = "Effect/tongyong_BJ_wuli";
			hurtPrefab = EffectController.EffectHurtMag;
		}
		Transform hurtEffect = ObjectPool.ObtainObject(effectPath, Global.AssetBundleEffect, 1, GameObject.Find("Battle").transform, bodyPosition, true);
		Function.SetParticlePlay(hurtEffect);
		ObjectPool.RecycleObject(effectPath, hurtEffect, 0.5f);
		if (this.effectName == null || this.effectName == string.Empty)
		{
			return null;
		}
		GameObject effectObject = ObjectPool.ObtainObject("Effect/" + this.effectName, Global.AssetBundleEffect, 1, GameObject.Find("Battle").transform, bodyPosition, true).gameObject;
		Function.SetParticlePlay(effectObject.transform);
		return effectObject;
	}

	public override void Release()
	{
		base.Release();
		if (this.effectObjects == null)
		{
			return;
		}
		for (int i = 0; i < this.effectObjects.Length; i++)
		{
			if (this.effectObjects[i] != null)
			{
				ObjectPool.RecycleObject("Effect/" + this.effectName, this.effectObjects[i].transform);
			}
		}
	}
}
