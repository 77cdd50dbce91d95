/*
 * Records the result of an attack on one target: its slot, the two status values, the damage
 * dealt, and any buff reactions it set off (escort, return damage, value shield, buff time). Each
 * triggered reaction is written as a tagged sublist after five leading scalars. Encode writes the
 * full form that Decode reads back. EncodeSimple writes a shorter form. CalcEffectiveAttackHp
 * derives a capped damage value that stays local and is exposed through EffectiveAttackHp.
 */
using System.Collections;
using UnityEngine;

public class AimData : ICodeRecord, ICodeSimpleRecord
{
	public int aim_index;

	public int self_status;

	public int aim_status;

	public int AttackHp;

	/// <summary>
	/// Set only by CalcEffectiveAttackHp and read through EffectiveAttackHp. Neither encoding
	/// writes it, so a decoded instance holds 0 until that method runs.
	/// </summary>
	private int effectiveAttackHp;

	public bool AimIsOwnBuff;

	public bool isTriggerBuffEscort;

	public int buffEscortIndex;

	public int buffEscortHp;

	public bool isTriggerBuffReturnDamage;

	public string buffReturnDamageBuffOnlyId;

	public string buffReturnDamageDisplayId;

	public int buffReturnDamageCamp;

	public int[] buffReturnDamageHps;

	public EnumBattleHurtType buffReturnDamageHurtType;

	public int buffReturnDamageLastCount;

	public bool isTriggerBuffValueShield;

	public string buffValueShieldBuffOnlyId;

	public int buffValueShieldAbsorbValue;

	public int buffValueShieldLastValue;

	public bool isTriggerBuffTime;

	public string buffTimeOnlyId;

	public int buffTimeLastCount;

	public ArrayList aimRandoms;

	public int EffectiveAttackHp => effectiveAttackHp;

	/// <summary>
	/// Reduced layout. Escort (tag 1) keeps its index and hp, and return damage (tag 2) keeps only
	/// its hp array; shield and time reactions are dropped. Decode expects the longer tag-2 sublist
	/// of Encode, not this one.
	/// </summary>
	public ArrayList EncodeSimple()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(aim_index);
		arrayList.Add(self_status);
		arrayList.Add(aim_status);
		arrayList.Add(AttackHp);
		arrayList.Add(BattleRecord.EncodeBool(AimIsOwnBuff));
		ArrayList arrayList2 = new ArrayList();
		// A reaction whose flag is false writes no sublist, so an empty outer list means nothing
		// triggered. The leading tag tells the reader which fields follow.
		if (isTriggerBuffEscort)
		{
			ArrayList arrayList3 = new ArrayList();
			arrayList3.Add(1);
			arrayList3.Add(buffEscortIndex);
			arrayList3.Add(buffEscortHp);
			arrayList2.Add(arrayList3);
		}
		if (isTriggerBuffReturnDamage)
		{
			ArrayList arrayList4 = new ArrayList();
			arrayList4.Add(2);
			arrayList4.Add(BattleRecord.EncodeArray(buffReturnDamageHps));
			arrayList2.Add(arrayList4);
		}
		arrayList.Add(arrayList2);
		return arrayList;
	}

	/// <summary>
	/// The field order inside each sublist must match the item indexes Decode uses. For example,
	/// tag 2 is [2, onlyId, camp, hps, lastCount, displayId, hurtType] and tag 3 puts last value
	/// before absorb value.
	/// </summary>
	public ArrayList Encode()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(aim_index);
		arrayList.Add(self_status);
		arrayList.Add(aim_status);
		arrayList.Add(AttackHp);
		arrayList.Add(BattleRecord.EncodeBool(AimIsOwnBuff));
		ArrayList arrayList2 = new ArrayList();
		if (isTriggerBuffEscort)
		{
			ArrayList arrayList3 = new ArrayList();
			arrayList3.Add(1);
			arrayList3.Add(buffEscortIndex);
			arrayList3.Add(buffEscortHp);
			arrayList2.Add(arrayList3);
		}
		if (isTriggerBuffReturnDamage)
		{
			ArrayList arrayList4 = new ArrayList();
			arrayList4.Add(2);
			arrayList4.Add(buffReturnDamageBuffOnlyId);
			arrayList4.Add(buffReturnDamageCamp);
			arrayList4.Add(BattleRecord.EncodeArray(buffReturnDamageHps));
			arrayList4.Add(buffReturnDamageLastCount);
			arrayList4.Add(buffReturnDamageDisplayId);
			arrayList4.Add(BattleRecord.EncodeEnum(typeof(EnumBattleHurtType), buffReturnDamageHurtType));
			arrayList2.Add(arrayList4);
		}
		if (isTriggerBuffValueShield)
		{
			ArrayList arrayList5 = new ArrayList();
			arrayList5.Add(3);
			arrayList5.Add(buffValueShieldBuffOnlyId);
			arrayList5.Add(buffValueShieldLastValue);
			arrayList5.Add(buffValueShieldAbsorbValue);
			arrayList2.Add(arrayList5);
		}
		if (isTriggerBuffTime)
		{
			ArrayList arrayList6 = new ArrayList();
			arrayList6.Add(4);
			arrayList6.Add(buffTimeOnlyId);
			arrayList6.Add(buffTimeLastCount);
			arrayList2.Add(arrayList6);
		}
		arrayList.Add(arrayList2);
		return arrayList;
	}

	public void Decode(ArrayList code)
	{
		int num = 0;
		aim_index = (int)code[num++];
		self_status = (int)code[num++];
		aim_status = (int)code[num++];
		AttackHp = (int)code[num++];
		// Reads AimIsOwnBuff as written by EncodeBool.
		AimIsOwnBuff = BattleRecord.DecodeBool((int)code[num++]);
		// Tags may arrive in any order and unknown tags are ignored. Flags are only ever set to
		// true here, so a reaction missing from the list reads as false only on a fresh instance,
		// as DecodeArrayObject supplies.
		ArrayList arrayList = (ArrayList)code[num++];
		foreach (ArrayList item in arrayList)
		{
			int tag = (int)item[0];
			switch (tag)
			{
			case 1:
				isTriggerBuffEscort = true;
				buffEscortIndex = (int)item[1];
				buffEscortHp = (int)item[2];
				break;
			case 2:
				isTriggerBuffReturnDamage = true;
				buffReturnDamageBuffOnlyId = (string)item[1];
				buffReturnDamageCamp = (int)item[2];
				buffReturnDamageHps = (int[])BattleRecord.DecodeArray((ArrayList)item[3], typeof(int));
				buffReturnDamageLastCount = (int)item[4];
				buffReturnDamageDisplayId = (string)item[5];
				buffReturnDamageHurtType = (EnumBattleHurtType)BattleRecord.DecodeEnum(typeof(EnumBattleHurtType), (int)item[6]);
				break;
			case 3:
				isTriggerBuffValueShield = true;
				buffValueShieldBuffOnlyId = (string)item[1];
				buffValueShieldLastValue = (int)item[2];
				buffValueShieldAbsorbValue = (int)item[3];
				break;
			case 4:
				isTriggerBuffTime = true;
				buffTimeOnlyId = (string)item[1];
				buffTimeLastCount = (int)item[2];
				break;
			}
		}
	}

	/// <summary>
	/// Caps recorded damage at hp. AttackHp 120 with hp 80 gives 80, and AttackHp 50 with hp 80
	/// gives 50.
	/// </summary>
	public void CalcEffectiveAttackHp(int hp)
	{
		effectiveAttackHp = ((AttackHp < hp) ? AttackHp : hp);
	}
}
