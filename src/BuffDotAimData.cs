/*
 * Holds one damage-over-time tick on a target: the buff id, damage, crit and removal flags, hurt
 * type, and any buff reactions it triggered. Encode writes five scalars and then a list of tagged
 * sublists (1 escort, 2 return damage, 3 value shield, 4 time), each only when its flag is set.
 * Decode reads them back in that order. Instances are nested inside BuffDotData's full encoding.
 */
using System.Collections;
using UnityEngine;

public class BuffDotAimData : ICodeRecord
{
	public string buffOnlyId;

	public int dotHp;

	public bool isCrit;

	public bool isNeedRemove;

	public EnumBattleHurtType dotBuffHurtType;

	public bool isTriggerBuffEscort;

	public bool isTriggerBuffReturnDamage;

	public string buffReturnDamageBuffOnlyId;

	public int buffReturnDamageLastCount;

	public bool isTriggerBuffValueShield;

	public string buffValueShieldBuffOnlyId;

	public int buffValueShieldAbsorbValue;

	public int buffValueShieldLastValue;

	public bool isTriggerBuffTime;

	public string buffTimeOnlyId;

	public int buffTimeLastCount;

	/// <summary>
	/// Tag 2 here carries only the buff id and last count, unlike the longer tag-2 sublist in
	/// AimData, so the two layouts cannot be read interchangeably.
	/// </summary>
	public ArrayList Encode()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(buffOnlyId);
		arrayList.Add(dotHp);
		arrayList.Add(BattleRecord.EncodeBool(isCrit));
		arrayList.Add(BattleRecord.EncodeBool(isNeedRemove));
		arrayList.Add(BattleRecord.EncodeEnum(typeof(EnumBattleHurtType), dotBuffHurtType));
		ArrayList arrayList2 = new ArrayList();
		// The escort sublist carries only its tag, and it is the only record of the escort.
		if (isTriggerBuffEscort)
		{
			ArrayList arrayList3 = new ArrayList();
			arrayList3.Add(1);
			arrayList2.Add(arrayList3);
		}
		if (isTriggerBuffReturnDamage)
		{
			ArrayList arrayList4 = new ArrayList();
			arrayList4.Add(2);
			arrayList4.Add(buffReturnDamageBuffOnlyId);
			arrayList4.Add(buffReturnDamageLastCount);
			arrayList2.Add(arrayList4);
		}
		if (isTriggerBuffValueShield)
		{
			ArrayList arrayList5 = new ArrayList();
			arrayList5.Add(3);
			arrayList5.Add(buffValueShieldBuffOnlyId);
			// Last value is written before absorb value, matching item[2] and item[3] in Decode.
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
		buffOnlyId = (string)code[num++];
		dotHp = (int)code[num++];
		isCrit = BattleRecord.DecodeBool((int)code[num++]);
		isNeedRemove = BattleRecord.DecodeBool((int)code[num++]);
		dotBuffHurtType = (EnumBattleHurtType)BattleRecord.DecodeEnum(typeof(EnumBattleHurtType), (int)code[num++]);
		ArrayList arrayList = (ArrayList)code[num++];
		// Sublists may come in any order and unknown tags are skipped. Flags are only ever set to
		// true, so absent reactions read as false only on a freshly built instance.
		foreach (ArrayList item in arrayList)
		{
			int tag = (int)item[0];
			switch (tag)
			{
			case 1:
				isTriggerBuffEscort = true;
				break;
			case 2:
				isTriggerBuffReturnDamage = true;
				buffReturnDamageBuffOnlyId = (string)item[1];
				buffReturnDamageLastCount = (int)item[2];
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
}
