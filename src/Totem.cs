/*
 * Models a totem item whose name, quality and icon come from a "Totems" table row. Its effects are
 * either five fixed pairs read from that row by the int constructor or a list replaced by server
 * data in Update. Update also records the totem as the player's effective one when its status is
 * 1. The odds and price properties query the tables on every read, and FightPower sums the effects
 * weighted by the "Fighting" table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Totem : AbstractItem{

	public int HeroId;
	public int Position;	//Totem Index
	public int Status;

	private string[] info;

	public List<PropertyEffect> effectList = new List<PropertyEffect>();

	/// <summary>
	/// Initializes a new instance of the <see cref="Totem"/> class.
	/// 计算图腾属性加成
	/// </summary>
	/// <param name="EntryId">Entry identifier.</param>
	public Totem(int EntryId)
	{
		Amount = 1;
		this.EntryId = EntryId;
		InitBase(EntryId);
		// 静态图腾
		effectList.Add(new PropertyEffect(int.Parse(info[6]), int.Parse(info[7])));
		effectList.Add(new PropertyEffect(int.Parse(info[9]), int.Parse(info[10])));
		effectList.Add(new PropertyEffect(int.Parse(info[12]), int.Parse(info[13])));
		effectList.Add(new PropertyEffect(int.Parse(info[15]), int.Parse(info[16])));
		effectList.Add(new PropertyEffect(int.Parse(info[18]), int.Parse(info[19])));
	}

	public Totem(Hashtable data)
	{
		Amount = 1;
		Update(data);
	}

	#region 静态属性

	/// <summary>
	/// 基础概率
	/// </summary>
	/// <value>odds</value>
	public int BaseOdds
	{
		get
		{
			// Each read queries the table and parses the result again; nothing is cached.
			return int.Parse(DataBase.SelectWhere("Totems", 5, EntryId));
		}
	}

	/// <summary>
	/// 品质别概率
	/// </summary>
	/// <value>odds.</value>
	public float QualityOdds
	{
		get
		{
			// This is keyed by Quality, so it follows the quality reloaded by Update.
			return float.Parse(DataBase.SelectWhere("TotemsCrit", 1, Quality));
		}
	}

	/// <summary>
	/// 品质别售价倍率
	/// </summary>
	/// <value>price.</value>
	public float QualityPrice
	{
		get
		{
			return float.Parse(DataBase.SelectWhere("TotemsCrit", 2, Quality));
		}
	}

	/// <summary>
	/// 图腾显示模型
	/// </summary>
	/// <value>The name of the model.</value>
	public string ModelName
	{
		get { return "Battle/Totem" + Quality; }
	}

	#endregion

	#region 私有方法
	private void InitBase(int EntryId)
	{
		info = DataBase.SelectWhere("Totems", EntryId);
		Name = info[1];
		Quality = int.Parse(info[3]);
		Icon = info[2];

	}
	#endregion

	#region 更新

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="data">Data.</param>
	public void Update(Hashtable data)
	{
		HashUtil.TryGetValue(data, "id", ref Id);
		if(HashUtil.TryGetValue(data, "totemId", ref EntryId))
		{
			InitBase(EntryId);
		}
		HashUtil.TryGetValue(data, "level", ref Level);
		HashUtil.TryGetValue(data, "sailPrice", ref Price);
		HashUtil.TryGetValue(data, "status", ref Status);
		// Only a status of 1 writes EffectiveTotemId; other statuses leave it unchanged, so it may
		// still hold another totem's id.
		if(Status == 1)
			Global.Player.EffectiveTotemId = Id;


		// The list is cleared whenever the key exists, even if its value is not an ArrayList.
		if(data.Contains("effects"))
		{
			effectList.Clear();
			ArrayList effects = data["effects"] as ArrayList;
			if(effects != null)
			{
				for(int i=0; i<effects.Count; i++)
				{
					Hashtable ht = (Hashtable)effects[i];
					effectList.Add(new PropertyEffect((int)ht["type"], (int)ht["value"]));
				}
			}
		}
	}
	#endregion

	#region 只读属性

	/// <summary>
	/// 计算图腾战力
	/// </summary>
	public int FightPower
	{
		get
		{
			float fPower = 0;
			foreach(PropertyEffect pe in effectList)
			{
				// Each effect adds value times column 3 of its "Fighting" row, floored once at the
				// end, e.g. 7×1.5 + 3×0.5 gives 12.
				fPower += pe.value * System.Convert.ToSingle(DataBase.SelectWhere("Fighting", pe.type)[3]);
			}
			return Mathf.FloorToInt(fPower);
		}
	}
	#endregion
	
}
