/*
 * Reads per-level limits from the VIP table. Each limit column holds entries separated by "|",
 * with the fields of each entry separated by "_". Decode returns the count of the first entry
 * whose category and id both match, and 0 otherwise.
 */
using UnityEngine;
using System.Collections;

public class Vip 
{
	
	/// <summary>
	/// 获得VIP对某类商品的购买限制
	/// </summary>
	public static int GetVipDBuyLimit(int vipLv,ItemType catogery)
	{
		// An id of 0 selects the entry that applies to the whole category.
		return GetVipDBuyLimit(vipLv, catogery, 0);
	}
	
	/// <summary>
	/// 获得VIP对指定商品的购买限制
	/// </summary>
	public static int GetVipDBuyLimit(int vipLv,ItemType catogery, int goodsId)
	{
		// Buy limits come from column 4 and use limits from column 5.
		int buyCount = Decode("VIP", 4, vipLv, (int)catogery, goodsId);
		return buyCount;
	}

	/// <summary>
	/// 获得VIP对某类商品的使用限制
	/// </summary>
	public static int GetVipDUseLimit(int vipLv,ItemType catogery)
	{
		return GetVipDUseLimit(vipLv, catogery, 0);
	}
	
	/// <summary>
	/// 获得VIP对指定道具的使用限制
	/// </summary>
	public static int GetVipDUseLimit(int vipLv,ItemType catogery,int itemId)
	{
		int useCount = Decode("VIP", 5, vipLv, (int)catogery, itemId);
		return useCount;
	}

	/// <summary>
	/// 获得VIP对赠送好友体力数限制
	/// </summary>
	public static int GetGiftSendLimit(int vipLv)
	{
		// Send and accept limits share column 9, told apart by category 1 or 2.
		int sendCount = Decode("VIP",9,vipLv,1,0);
		return sendCount;
	}


	/// <summary>
	/// 获得VIP对接收好友体力数限制
	/// </summary>
	public static int GetGiftAcceptLimit(int vipLv)
	{
		int acceptCount = Decode("VIP",9,vipLv,2,0);
		return acceptCount;
	}


	private static int Decode(string DBName, int DBColum,int vipLv, int catogery, int goodsId)
	{
		string[] vipArrInfo = DataBase.SelectWhere(DBName, vipLv);
		string colum = vipArrInfo[DBColum];
		ArrayList allResults = Function.Split(colum, "|", new string[] { "_" });
		foreach(ArrayList result in allResults)
		{
			// For a column of "1_0_5|2_0_3", category 2 with id 0 returns 3.
			if(int.Parse(result[0].ToString()) == catogery && int.Parse(result[1].ToString())==goodsId)
			{
				return int.Parse(result[2].ToString());
			}
		}
		return 0;
	}


	/// <summary>
	/// Scans the level 0 buy-limit column and follows each goods id through the Shop row to its
	/// item and the Props row to its type. The first goods whose item type matches writes both ids.
	/// If nothing matches, both refs keep their incoming values.
	/// </summary>
	public static void TryGetID(ref int goodId, ref int itemId, ItemType itemType)
	{
		string[] vipArrInfo = DataBase.SelectWhere("VIP", 0);
		string colum = vipArrInfo[4];
		ArrayList allResults = Function.Split(colum, "|", new string[] { "_" });
		
		foreach(ArrayList result in allResults)
		{
			int _goodId = int.Parse(result[1].ToString());
			int _itemId = int.Parse(DataBase.SelectWhere("Shop", _goodId)[9]);
			int _itemType = int.Parse(DataBase.SelectWhere("Props", _itemId)[3]);
			if(_itemType == (int)itemType)
			{
				goodId = _goodId;
				itemId = _itemId;
				break;
			}
		}
	}
}
