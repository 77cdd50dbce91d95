/*
 * Groups the damage-over-time ticks on one target, identified by camp and slot. Encode nests each
 * BuffDotAimData in full and Decode rebuilds them. EncodeSimple sends only the summed damage.
 */
using System.Collections;
using UnityEngine;

public class BuffDotData : ICodeRecord, ICodeSimpleRecord
{
	public int aimCamp;

	public int aimIndex;

	public BuffDotAimData[] buffDotAimData;

	public ArrayList EncodeSimple()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(aimCamp);
		arrayList.Add(aimIndex);
		// Totals dotHp over all ticks: ticks of 30 and 45 give 75, and an empty array gives 0.
		int num = 0;
		BuffDotAimData[] array = buffDotAimData;
		foreach (BuffDotAimData aimData in array)
		{
			num += aimData.dotHp;
		}
		arrayList.Add(num);
		return arrayList;
	}

	public ArrayList Encode()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(aimCamp);
		arrayList.Add(aimIndex);
		arrayList.Add(BattleRecord.EncodeArrayObject(buffDotAimData));
		return arrayList;
	}

	public void Decode(ArrayList code)
	{
		int num = 0;
		aimCamp = (int)code[num++];
		aimIndex = (int)code[num++];
		buffDotAimData = BattleRecord.DecodeArrayObject<BuffDotAimData>((ArrayList)code[num++]);
	}
}
