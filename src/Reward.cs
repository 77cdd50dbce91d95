/*
 * Describes one granted item as a type, entry id and amount, built directly or parsed from a
 * "type_entry_amount" string. It also keeps a static list that gathers rewards while collection is
 * enabled. Switching enabled from off to on empties the list, and Add ignores calls while
 * collection is disabled or when the amount is not positive.
 */
using System.Collections.Generic;
public class Reward{

	public ItemType type;
	public int entryId;
	public int amount;
	public object obj;

	public Reward(ItemType type, int entryId, int amount = 1, object obj = null)
	{
		this.type = type;
		this.entryId = entryId;
		this.amount = amount;
		this.obj = obj;
	}

	public Reward(string data){
		if(data != null){
			string[] strArr = data.Split('_');
			// A null string, or one that does not split into exactly three parts, leaves every
			// field at its default: type 0, entry 0, amount 0.
			if(strArr.Length == 3){
				type = (ItemType)int.Parse(strArr[0]);
				entryId = int.Parse(strArr[1]);
				amount = int.Parse(strArr[2]);
				obj = null;
			}
		}
	}

	private static bool mEnabled = false;
	private static List<Reward> mRewards = new List<Reward>();

	public static bool enabled{
		get{ return mEnabled; }
		set{
			if(mEnabled == value) return;
			mEnabled = value;
			if(value && mRewards.Count > 0)
				mRewards.Clear();
		}
	}

	public static List<Reward> rewards{
		get { return mRewards; } 
	}
	public static void Add(ItemType type, int entryId)
	{
		Add(type, entryId, 1, null);
	}
	public static void Add(ItemType type, int entryId, int amount, object obj=null)
	{
		if(mEnabled && amount>0)
			mRewards.Add(new Reward(type, entryId, amount, obj));
	}

}
