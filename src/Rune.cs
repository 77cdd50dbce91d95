/*
 * Models a rune item whose base stats come from a "Rune" table row and whose effect list either
 * starts with the table's base effect or is replaced by server data. The int constructor loads the
 * row and seeds the list. The Hashtable constructor defers to Update, which reloads the row only
 * when runeId is present and swaps the effects only when an effects key exists. FightPower and
 * EffectStr both read the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Rune : AbstractItem{

	public int HeroId;
	public int BaseOdds;

	private string[] info;

	public PropertyEffect BaseEffect;
	public float BasePropertyGrow;
	public float AddPropertyGrow;
	public List<PropertyEffect> effectList = new List<PropertyEffect>();

	/// <summary>
	/// Initializes a new instance of the <see cref="Rune"/> class.
	/// 计算符文属性加成
	/// </summary>
	/// <param name="EntryId">Entry identifier.</param>
	public Rune(int EntryId)
	{
		Amount =1;
		this.EntryId = EntryId;
		InitBase(EntryId);
		effectList.Add(BaseEffect);
	}

	public Rune(Hashtable data)
	{
		Amount = 1;
		Update(data);
	}


	private void InitBase(int EntryId)
	{
		info = DataBase.SelectWhere("Rune", EntryId);
		Name = info[1];
		Quality = int.Parse(info[3]);
		Icon = info[2];
		BaseOdds = int.Parse(info[4]);
		BasePropertyGrow = float.Parse(info[7]);
		AddPropertyGrow = float.Parse(info[10]);
		BaseEffect = new PropertyEffect(int.Parse(info[5]), int.Parse(info[6]));
	}

	#region 更新

	/// <summary>
	/// 更新
	/// </summary>
	/// <param name="data">Data.</param>
	public void Update(Hashtable data)
	{
		HashUtil.TryGetValue(data, "id", ref Id);
		HashUtil.TryGetValue(data, "heroId", ref HeroId);
		if(HashUtil.TryGetValue(data, "runeId", ref EntryId))
		{
			InitBase(EntryId);
		}
		HashUtil.TryGetValue(data, "level", ref Level);
		HashUtil.TryGetValue(data, "sailPrice", ref Price);

		if(data.Contains("effects"))
		{
			// The list is cleared whenever the key exists, so a value that is not an ArrayList
			// leaves the rune with no effects.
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
	/// 计算符文战力
	/// </summary>
	public int FightPower
	{
		get
		{
			float fPower = 0;
			foreach(PropertyEffect pe in effectList)
			{
				// Each effect adds its value times column 3 of its "Fighting" row, and the sum is
				// floored once, e.g. 100×0.5 + 50×1.2 gives 110.
				fPower += pe.value * System.Convert.ToSingle(DataBase.SelectWhere("Fighting", pe.type)[3]);
			}
			return Mathf.FloorToInt(fPower);
		}
	}

	/// <summary>
	/// 效果描述
	/// </summary>
	/// <value>The effect string.</value>
	public string EffectStr
	{
		get
		{
			string retStr = string.Empty;
			// Only the first two effects are shown, with their raw values rather than valueStr; an
			// empty list throws when effectList[0] is read.
			if(effectList.Count > 1)
			{
				retStr = string.Format("{0} <font color='#00ff00'>+{1}</font>\t附加：{2} <font color='#00ff00'>+{3}</font>", 
				                       effectList[0].name, effectList[0].value, 
				                       effectList[1].name, effectList[1].value);
			}
			else
			{
				retStr = string.Format("{0} <font color='#00ff00'>+{1}</font>", effectList[0].name, effectList[0].value);
			}
			return retStr;
		}
	}

	#endregion
	
}
