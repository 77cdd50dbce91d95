/*
 * Models a mechanical pet card built from its "MachinePet" row and its level and star rows in
 * "MachinePetLevel". Update copies server fields, parses the current and saved property strings,
 * and reruns Init when EntryId is positive, so level, star and experience are in place before Init
 * reads them. Init turns cumulative thresholds into progress within the current level and star,
 * loads three skills and computes the price. The remaining methods map star values to ranges in
 * "MachineIntenseName" to pick models, names and limits, and gate levelling, starring and
 * evolution.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Transformer : Card 
{
	public int EntryId;
	public int Exp;
	public int ClearExp;
	public int ExpMax;
	public int ClearExpMax;
	public int Star; //星星等级，即强化等级
	public int StarRequiredUpgradeLV; //进化所需等级
	public int StarExp;
	public int ClearStarExp;
	public int StarExpMax;
	public int ClearStarExpMax;
	public int StarAddAtk;
	public int StarAddHp;
	public bool InTeam;

	public int Quality; //绿白蓝紫红 1 2 3 4 5

	public int Price; 
	public string IconHead;
	public int Model;
	public int SkillId1;
	public int SkillId2;
	public int SkillId3;
	public int StarItemId;

	public string[] SkillName = new string[3];
	public string[] SkillDesc = new string[3];
	public string[] SkillIcon = new string[3];

	private string[] transInfo;
	public Transformer(Hashtable data){
		Update(data);
	}

	/// <summary>
	/// The pet starts at level 1 and star 0; attack and hp are the sums of columns 4 and 5 across
	/// the level row, the star row and the pet row.
	/// </summary>
	public Transformer(int id){
		Level = 1;
		Init (id);
		Attack = (int32)(int.Parse(LevelInfo[4]) + int.Parse(StarInfo[4]) + int.Parse(transInfo[4]));
		Hp = (int32)(int.Parse(LevelInfo[5]) + int.Parse(StarInfo[5]) + int.Parse(transInfo[5]));
	}

	public string[] TransInfo
	{
		get
		{
			return transInfo;
		}
	}

	public List<TProperty> CurProps = new List<TProperty>();	//当前属性
	public List<TProperty> SavedProps = new List<TProperty>();	//锁定的属性

	public string[] LevelInfo;
	public int LevelAddAtk;
	public int LevelAddHp;

	public string[] StarInfo;

	public string[] Skill1Info;
	public string[] Skill2Info;
	public string[] Skill3Info;
	public int PropertyLV;

	/// <summary>
	/// One entry parsed from a "job,type,value,level" segment of a server property string.
	/// </summary>
	public class TProperty
	{
		public int Job;
		public string Type;
		public int Value;
		public bool IsNull; //是否为空属性
		public int Level;

		public TProperty(){}

		public void SetNull(){
			IsNull = true;
		}
	}

	/// <summary>
	/// The last range containing Star is used, and range ids 1, 2 and 3 select model columns 10, 11
	/// and 12 of the pet row; any other id, or no match, falls back to column 10.
	/// </summary>
	public int GetModelByStarLv(){
		int modelIndex = 0;
		List<string[]> arrays = DataBase.GetTabList("MachineIntenseName");
		foreach (string[] arr in arrays) {
			int s = int.Parse(arr[1]);
			int e = int.Parse(arr[2]);
			if(Star >=s && Star <= e){
				modelIndex = int.Parse(arr[0]);
			}
		}
		int modelId = 0;
		switch(modelIndex){
		case 1:
			modelId = int.Parse(transInfo[10]);
			break;
		case 2:
			modelId = int.Parse(transInfo[11]);
			break;
		case 3:
			modelId = int.Parse(transInfo[12]);
			break;
		default:
			modelId = int.Parse(transInfo[10]);
			break;
		}

		return modelId;
	}

	public string GetIdleAnimation(int modelId){
		string[] arr = DataBase.SelectWhere("Heromovement", modelId);
		return arr[7];
	}

	private void Init(int id){
		EntryId = id;
		transInfo = DataBase.SelectWhere("MachinePet", EntryId);
		Quality = int.Parse (transInfo [2]);
		IconHead = transInfo [3];
		Model = int.Parse(transInfo[10]);
		Name = transInfo[1];
		PropertyLV = int.Parse(transInfo[19]);
		SkillId1 = int.Parse(transInfo[6]);
		SkillId2 = int.Parse(transInfo[7]);
		SkillId3 = int.Parse(transInfo[8]);

		// The star row is matched on three columns with the values "2", Quality and Star; level
		// rows use "1" in place of "2".
		StarInfo = DataBase.SelectWhere("MachinePetLevel", new int[]{1, 2, 3}, new string[]{"2", Quality.ToString(), Star.ToString ()});
		StarAddAtk = int.Parse(StarInfo[4]);
		StarAddHp = int.Parse(StarInfo[5]);
		StarExpMax = int.Parse(StarInfo[6]);

		LevelInfo = DataBase.SelectWhere("MachinePetLevel", new int[]{1, 2, 3}, new string[]{"1", Quality.ToString(), Level.ToString()});
		LevelAddAtk = int.Parse(LevelInfo[4]);
		LevelAddHp = int.Parse(LevelInfo[5]);
		ExpMax = int.Parse(LevelInfo[6]);

		// Column 6 is treated as cumulative, so above level 1 the previous row is subtracted. For
		// example, thresholds 100 and 250 with Exp 180 at level 2 give 80 of 150.
		if(Level == 1){
			ClearExpMax = ExpMax;
			ClearExp = Exp;
		}else{
			string[] prevInfo = DataBase.SelectWhere("MachinePetLevel", new int[]{1, 2, 3}, new string[]{"1", Quality.ToString(), (Level-1).ToString()});
			int prevValue = int.Parse(prevInfo[6]);
			ClearExpMax = ExpMax - prevValue;
			ClearExp = Exp - prevValue;
		}

		if(Star == 0){
			ClearStarExpMax = StarExpMax;
			ClearStarExp = StarExp;
		}else{
			string[] prevInfo = DataBase.SelectWhere("MachinePetLevel", new int[]{1, 2, 3}, new string[]{"2", Quality.ToString(), (Star-1).ToString()});
			int prevValue = int.Parse(prevInfo[6]);
			ClearStarExpMax = StarExpMax - prevValue;
			ClearStarExp = StarExp - prevValue;
		}

		Skill1Info = DataBase.SelectWhere("Skill", SkillId1);
		Skill2Info = DataBase.SelectWhere("Skill", SkillId2);
		Skill3Info = DataBase.SelectWhere("Skill", SkillId3);

		SkillName[0] = Skill1Info[5];
		SkillIcon[0] = Skill1Info[8];
		SkillName[1] = Skill2Info[5];
		SkillIcon[1] = Skill2Info[8];
		SkillName[2] = Skill3Info[5];
		SkillIcon[2] = Skill3Info[8];

		StarItemId = int.Parse(transInfo[13]);

		// Price is column 14 plus 30 per point of level squared plus star, e.g. 500 + (9+2)×30 =
		// 830.
		Price = int.Parse(transInfo[14]) + (Level * Level + Star)*30;
	}

	/// <summary>
	/// Sets clear to value when field is 1 and to value minus last otherwise, matching the
	/// subtraction done in Init.
	/// </summary>
	public static void ClearValue(ref int clear, int value, int last, int field){
		if(field == 1){
			clear = value;
		}else{
			clear = value - last;
		}
	}

	public static string[] GetLevelInfo(int quality, int level)
	{
		return DataBase.SelectWhere("MachinePetLevel", new int[]{1, 2, 3}, new string[]{"1", quality.ToString(), level.ToString()});
	}

	public static int GetLevelExpMax(int quality, int level, string[] info)
	{
		return int.Parse(info[6]);
	}

	/// <summary>
	/// Looks up the level row for this quality and level and returns its column 6 threshold.
	/// </summary>
	public static int GetLevelExpMax(int quality, int level)
	{
		return GetLevelExpMax(quality, level, GetLevelInfo(quality, level));
	}

	#region 更新

	/// <summary>
	/// Fields missing from data keep their current values. Init runs only when EntryId is positive
	/// and rebuilds every table-derived field from the new level and star.
	/// </summary>
	public void Update(Hashtable data){
		HashUtil.TryGetValue(data, "id", ref Id);
		HashUtil.TryGetValue(data, "level", ref Level);
		HashUtil.TryGetValue(data, "exp", ref Exp);
		HashUtil.TryGetValue(data, "star", ref Star);
		HashUtil.TryGetValue(data, "starExp", ref StarExp);
		HashUtil.TryGetValue(data, "status", ref InTeam);
		HashUtil.TryGetValue(data, "attack", ref Attack);
		HashUtil.TryGetValue(data, "hp", ref Hp);
		HashUtil.TryGetValue(data, "mbId", ref EntryId);
		HandleProps(data, "propertys", CurProps);
		HandleProps(data, "prepropertys", SavedProps);

		if(EntryId > 0)
			Init(EntryId);
	}

	/// <summary>
	/// The list is replaced only when the key holds a non-null value other than string.Empty. Each
	/// "|" segment is split on "," into four parts, and the first, third and fourth must be
	/// numeric.
	/// </summary>
	private void HandleProps(Hashtable data, string key, List<TProperty> list){
		string str =string.Empty;
		HashUtil.TryGetValue(data, key, ref str);
		if(data.ContainsKey(key) && data[key]!=null && data[key] != (object)string.Empty)
		{
			list.Clear();
			str= System.Convert.ToString(data[key]);
			ArrayList props = Function.Split(str, "|", new string[]{@","});
			for(int j=0; j<props.Count; j++)
			{
				TProperty prop = new TProperty();
				ArrayList one = props[j] as ArrayList;
				prop.Job = System.Convert.ToInt32((string)one[0]);
				prop.Type = (string)one[1];
				prop.Value = System.Convert.ToInt32((string)one[2]);
				prop.Level = System.Convert.ToInt32((string)one[3]);
				list.Add(prop);
			}
		}
	}

	#endregion

	public void ClearSavedProps(){
		SavedProps.Clear();
	}

	public bool CheckCanStar(){
		// The star-row count minus one is taken as the top star, and the pet must reach it first;
		// after that, at least one "MachinePetReform" row must have this Quality in column 2.
		int max = DataBase.GetTabList("MachinePetLevel", new int[]{1,2}, new string[]{"2",Quality.ToString()}).Count - 1; 
		if(Star < max){
			UIManager.Message(string.Format("改造的机械兽内核等级必须达到{0}!", UpgradeName(max)), 3000);
			return false;
		}
		List<string[]> arrList = DataBase.GetTabList("MachinePetReform");
		int count = 0;
		foreach(string[] arr in arrList){
			int to = int.Parse(arr[2]);
			ArrayList al = Function.Split(arr[4],"|", new string[0]);
			if(Quality == to){
				count++;
			}
		}
		if(count == 0){
			UIManager.Message(string.Format("该机械兽已经无法进行改造!"), 3000);
			return false;
		}
		return true;
	}

	public int StarLimit{
		get{
			return DataBase.GetTabList("MachinePetLevel", new int[]{1,2}, new string[]{"2",Quality.ToString()}).Count - 1;
		}
	}

	/**
	 *  检查是否可以进化（进化等级到达上限）
	 * */
	public bool CheckCanEvolution(Action callback){
		// The check fails at or above StarLimit, running the callback instead of the default
		// message when one is given.
		int max = StarLimit;
		if(Star >= max){
			if(callback!=null){
				callback();
			}else{
				UIManager.Message("", 3000);
			}
			return false;
		}

		// EndLevel 0 means no range contains the value after the current range's end, as happens
		// past the last range.
		if(NextStarLvArea.EndLevel == 0){
			UIManager.Message("", 3000);
			return false;
		}

		return true;
	}

	public bool CheckCanEvolution(){
		return CheckCanEvolution(null);
	}

	/**
	 *  检查是否可以升级（升级等级到达上限）
	 * */
	public bool CheckCanLevelUp(){
		// Levelling is allowed only while Level is below the level-row count for this quality,
		// below 100 and below the player's MAX_OTHER_UPGRADE_LEVEL.
		int max = DataBase.GetTabList("MachinePetLevel", new int[]{1,2}, new string[]{"1",Quality.ToString()}).Count;
		if(Level >= max || Level >= 100){
			UIManager.Message("", 3000);
			return false;
		}

		if(Level >= Global.Player.MAX_OTHER_UPGRADE_LEVEL)
		{
			UIManager.Message("", 3000);
			return false;
		}
		
		return true;
	}

	public struct StarLvArea{
		public int StartLevel;
		public int EndLevel;
	}

	/// <summary>
	/// Returns the bounds of the last range containing val, or 0 and 0 when no range does.
	/// </summary>
	public StarLvArea GetStarLvArea(int val){
		StarLvArea area;
		area.EndLevel = 0;
		area.StartLevel = 0;

		List<string[]> arrays = DataBase.GetTabList("MachineIntenseName");
		foreach(string[] arr in arrays)
		{
			int s = int.Parse(arr[1]);
			int e = int.Parse(arr[2]);
			if(val >= s && val <= e)
			{
				area.StartLevel = s;
				area.EndLevel = e;
			}
		}

		return area;
	}

	public int GetStarMaxTransformCount()
	{
		return GetStarMaxTransformCount (Star);
	}

	/// <summary>
	/// Returns column 4 of the first range containing val, or 0 when no range does.
	/// </summary>
	public int GetStarMaxTransformCount(int val)
	{
		List<string[]> arrays = DataBase.GetTabList("MachineIntenseName");
		foreach(string[] arr in arrays)
		{
			int s = int.Parse(arr[1]);
			int e = int.Parse(arr[2]);
			if(val >= s && val <= e)
			{
				return  int.Parse(arr[4]);
			}
		}
		return 0;
	}

	/// <summary>
	/// Looks up the range holding the current range's end plus one, so ranges 0-4 and 5-9 with Star
	/// 3 give 5-9.
	/// </summary>
	public StarLvArea NextStarLvArea{
		get{
			StarLvArea currentArea = GetStarLvArea(Star);
			return GetStarLvArea(currentArea.EndLevel+1);
		}
	}

	/// <summary>
	/// Returns the given column of the first range containing val, or "----" when no range does.
	/// </summary>
	public static string DescName(int val, int field){
		string name = "----";
		List<string[]> arrays = DataBase.GetTabList("MachineIntenseName");
		foreach(string[] arr in arrays)
		{
			int s = int.Parse(arr[1]);
			int e = int.Parse(arr[2]);
			if(val >= s && val <= e)
			{
				name = arr[field];
				break;
			}
		}
		return name;
	}

	/// <summary>
	/// Returns column 3 of the range holding val, followed by the offset into that range when the
	/// offset is not zero. For example, range 5-9 with val 7 adds "-2". When no range matches, the
	/// result is an empty string.
	/// </summary>
	public static string UpgradeName(int val){
		int index = 0;
		string name = string.Empty;
		List<string[]> arrays = DataBase.GetTabList("MachineIntenseName");
		foreach(string[] arr in arrays)
		{
			int s = int.Parse(arr[1]);
			int e = int.Parse(arr[2]);
			if(val >= s && val <= e)
			{
				name = arr[3];
				index = val - s;
				break;
			}
		}
		if(index != 0)
		{
			name += "-" + index.ToString();
		}
		return name;
	}

	/// <summary>
	/// Reads column 5 of the matching range; EvolutionSkillDesc reads column 6.
	/// </summary>
	public static string EvolutionTransformDesc(int val){
		return DescName (val, 5);
	}

	public static string EvolutionSkillDesc(int val){
		return DescName (val, 6);
	}
}
