/*
 * Holds what one skill did to one camp: the per-target AimData, applied buffs, three buff trigger
 * flags, and optional effects (rebirth, curing, vampire, single and group purify). Encode writes
 * aim_camp, the nested AimData and BuffData arrays, the three flags, and then tagged sublists 1 to
 * 5 for triggered effects only. Decode walks that same order and hands the nested arrays to
 * BattleRecord.DecodeArrayObject. EncodeSimple keeps aim_camp, reduced AimData and tags 1 to 3
 * with fewer fields.
 */
using System.Collections;
using UnityEngine;

public class SkillData : ICodeRecord, ICodeSimpleRecord
{
	public int aim_camp;

	public AimData[] aimData;

	public BuffData[] buffDatas;

	public bool isTriggerBuffFly;

	public bool isTriggerBuffStealth;

	public bool isTriggerBuffAccumulator;

	public bool isTriggerEffectRebirth;

	public int effectRebirthType;

	public int effectRebirthIndex;

	public int effectRebirthHp;

	public bool isTriggerEffectSinglePurify;

	public string[] effectSinglePurifyIds;

	public bool isTriggerEffectGroupPurify;

	public string[] effectGroupPurifyIds;

	public bool isTriggerEffectCuring;

	public int[] effectCuringHp;

	public bool[] effectCuringCrit;

	public bool isTriggerEffectVampire;

	public bool isEffectVampireCrit;

	public int effectVapireHp;

	/// <summary>
	/// Drops buffDatas, the three buff flags, curing crits, the vampire crit and both purify
	/// effects. Tag 3 here holds only the heal amount, while the full tag 3 puts the crit flag
	/// first.
	/// </summary>
	public ArrayList EncodeSimple()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(aim_camp);
		arrayList.Add(BattleRecord.EncodeSimpleArrayObject(aimData));
		ArrayList arrayList2 = new ArrayList();
		if (isTriggerEffectRebirth)
		{
			ArrayList arrayList3 = new ArrayList();
			arrayList3.Add(1);
			arrayList3.Add(effectRebirthType);
			arrayList3.Add(effectRebirthIndex);
			arrayList3.Add(effectRebirthHp);
			arrayList2.Add(arrayList3);
		}
		if (isTriggerEffectCuring)
		{
			ArrayList arrayList4 = new ArrayList();
			arrayList4.Add(2);
			arrayList4.Add(BattleRecord.EncodeArray(effectCuringHp));
			arrayList2.Add(arrayList4);
		}
		if (isTriggerEffectVampire)
		{
			ArrayList arrayList5 = new ArrayList();
			arrayList5.Add(3);
			arrayList5.Add(effectVapireHp);
			arrayList2.Add(arrayList5);
		}
		arrayList.Add(arrayList2);
		return arrayList;
	}

	public ArrayList Encode()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(aim_camp);
		// Null entries in aimData or buffDatas are written as 0 and come back as null through
		// DecodeArrayObject.
		arrayList.Add(BattleRecord.EncodeArrayObject(aimData));
		arrayList.Add(BattleRecord.EncodeArrayObject(buffDatas));
		arrayList.Add(BattleRecord.EncodeBool(isTriggerBuffFly));
		arrayList.Add(BattleRecord.EncodeBool(isTriggerBuffStealth));
		arrayList.Add(BattleRecord.EncodeBool(isTriggerBuffAccumulator));
		ArrayList arrayList2 = new ArrayList();
		if (isTriggerEffectRebirth)
		{
			ArrayList arrayList3 = new ArrayList();
			arrayList3.Add(1);
			arrayList3.Add(effectRebirthType);
			arrayList3.Add(effectRebirthIndex);
			arrayList3.Add(effectRebirthHp);
			arrayList2.Add(arrayList3);
		}
		if (isTriggerEffectCuring)
		{
			ArrayList arrayList4 = new ArrayList();
			arrayList4.Add(2);
			arrayList4.Add(BattleRecord.EncodeArray(effectCuringHp));
			// Crit flags go in a separate array after the heal amounts, and Decode reads them at
			// item[2].
			arrayList4.Add(BattleRecord.EncodeArray(effectCuringCrit));
			arrayList2.Add(arrayList4);
		}
		if (isTriggerEffectVampire)
		{
			ArrayList arrayList5 = new ArrayList();
			arrayList5.Add(3);
			arrayList5.Add(BattleRecord.EncodeBool(isEffectVampireCrit));
			arrayList5.Add(effectVapireHp);
			arrayList2.Add(arrayList5);
		}
		if (isTriggerEffectSinglePurify)
		{
			ArrayList arrayList6 = new ArrayList();
			arrayList6.Add(4);
			arrayList6.Add(BattleRecord.EncodeArray(effectSinglePurifyIds));
			arrayList2.Add(arrayList6);
		}
		if (isTriggerEffectGroupPurify)
		{
			ArrayList arrayList7 = new ArrayList();
			arrayList7.Add(5);
			arrayList7.Add(BattleRecord.EncodeArray(effectGroupPurifyIds));
			arrayList2.Add(arrayList7);
		}
		arrayList.Add(arrayList2);
		return arrayList;
	}

	/// <summary>
	/// Reads the full layout only. Each trigger flag is set when its sublist is present.
	/// </summary>
	public void Decode(ArrayList code)
	{
		int num = 0;
		aim_camp = (int)code[num++];
		aimData = BattleRecord.DecodeArrayObject<AimData>((ArrayList)code[num++]);
		buffDatas = BattleRecord.DecodeArrayObject<BuffData>((ArrayList)code[num++]);
		isTriggerBuffFly = BattleRecord.DecodeBool((int)code[num++]);
		isTriggerBuffStealth = BattleRecord.DecodeBool((int)code[num++]);
		isTriggerBuffAccumulator = BattleRecord.DecodeBool((int)code[num++]);
		// As in the nested records, tags may appear in any order and unknown ones are ignored.
		// Flags are only set to true, so absent effects read as false only on a fresh instance.
		ArrayList arrayList = (ArrayList)code[num++];
		foreach (ArrayList item in arrayList)
		{
			int tag = (int)item[0];
			switch (tag)
			{
			case 1:
				isTriggerEffectRebirth = true;
				effectRebirthType = (int)item[1];
				effectRebirthIndex = (int)item[2];
				effectRebirthHp = (int)item[3];
				break;
			case 2:
				isTriggerEffectCuring = true;
				effectCuringHp = (int[])BattleRecord.DecodeArray((ArrayList)item[1], typeof(int));
				// Decoding to bool[] works because EncodeArray kept the original bool elements;
				// EncodeBool's ints are not used for this array.
				effectCuringCrit = (bool[])BattleRecord.DecodeArray((ArrayList)item[2], typeof(bool));
				break;
			case 3:
				isTriggerEffectVampire = true;
				// The vampire crit, by contrast, was written with EncodeBool, so it is read back
				// as an int.
				isEffectVampireCrit = BattleRecord.DecodeBool((int)item[1]);
				effectVapireHp = (int)item[2];
				break;
			case 4:
				isTriggerEffectSinglePurify = true;
				effectSinglePurifyIds = (string[])BattleRecord.DecodeArray((ArrayList)item[1], typeof(string));
				break;
			case 5:
				isTriggerEffectGroupPurify = true;
				effectGroupPurifyIds = (string[])BattleRecord.DecodeArray((ArrayList)item[1], typeof(string));
				break;
			}
		}
	}
}
