/*
 * Describes a dropped item by type and id, with start and level added for heroes. The ArrayList
 * constructor builds it from raw data, while Encode and Decode share a separate layout.
 */
using System.Collections;
using UnityEngine;

public class Drop : ICodeRecord
{
	public ItemType type;
	public int id;
	public int start;
	public int level;
	public int mum;

	public Drop()
	{
	}

	public Drop(ArrayList data)
	{
		// For heroes, data[1] is split by Function.ParseHeroStr into id, level and start, taken in
		// that order. Other types use data[1] as the id directly.
		type = (ItemType)(int)data[0];
		if (type == ItemType.Hero)
		{
			int[] array = Function.ParseHeroStr((int)data[1]);
			id = array[0];
			level = array[1];
			start = array[2];
		}
		else
		{
			id = (int)data[1];
		}
		mum = (int)data[2];
	}

	public ArrayList Encode()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(BattleRecord.EncodeEnum(typeof(ItemType), type));
		arrayList.Add(id);
		// Only heroes carry start and then level, the order Decode reads them in. mum is not
		// written.
		if (type == ItemType.Hero)
		{
			arrayList.Add(start);
			arrayList.Add(level);
		}
		return arrayList;
	}

	public void Decode(ArrayList code)
	{
		int num = 0;
		type = (ItemType)(int)BattleRecord.DecodeEnum(typeof(ItemType), (int)code[num++]);
		id = (int)code[num++];
		if (type == ItemType.Hero)
		{
			start = (int)code[num++];
			level = (int)code[num++];
		}
	}
}
