/*
 * Records one heal-over-time tick on a target by camp and slot. Encode writes camp, slot, heal
 * amount, crit flag and removal flag in the order Decode reads them. EncodeSimple stops after the
 * heal amount, so Decode needs the full form.
 */
using System.Collections;
using UnityEngine;

public class BuffHotData : ICodeRecord, ICodeSimpleRecord
{
	public int aimCamp;

	public int aimIndex;

	public int hotHp;

	public bool isCrit;

	public bool isNeedRemove;

	public ArrayList EncodeSimple()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(aimCamp);
		arrayList.Add(aimIndex);
		arrayList.Add(hotHp);
		return arrayList;
	}

	public ArrayList Encode()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(aimCamp);
		arrayList.Add(aimIndex);
		arrayList.Add(hotHp);
		arrayList.Add(BattleRecord.EncodeBool(isCrit));
		arrayList.Add(BattleRecord.EncodeBool(isNeedRemove));
		return arrayList;
	}

	public void Decode(ArrayList code)
	{
		int num = 0;
		aimCamp = (int)code[num++];
		aimIndex = (int)code[num++];
		hotHp = (int)code[num++];
		isCrit = BattleRecord.DecodeBool((int)code[num++]);
		isNeedRemove = BattleRecord.DecodeBool((int)code[num++]);
	}
}
