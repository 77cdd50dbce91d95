/*
 * Holds one world boss's state, rebuilt from server hashtables. Update reads the boss id and
 * level, pulls the WorldBoss and Monster table rows for name, model, attack interval, revive cost
 * and kill rewards, then reads HP, the time window, the ranking and the last hitter. Player
 * entries for both the ranking and the local player are built through CreateDetail. Properties
 * format damage as a share of HpMax, build the kill reward text and test the time window, and
 * static helpers give the per-rank rewards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System;

/// <summary>
/// 世界Boss数据类
/// </summary>
public class WorldBoss{
	
	public int32 BossId = 0; //boss编号
	public string[] Info;
	public string[] MonsterInfo;
	public int  BossModel;
	/// <summary>
	/// Boss名字
	/// </summary>
	public string BossName;

	/// <summary>
	/// Boss攻击间隔时间
	/// </summary>
	public int BossAtkCD;

	/// <summary>
	/// Boss复活花费
	/// </summary>
	public int BossPay;

	/// <summary>
	/// 累计参与人数
	/// </summary>
	public int UserNum;

	/// <summary>
	/// 今日最后一击者
	/// </summary>
	public string LastUserName;
	public int LastUserId;
	public int LastUserIcon;


	/// <summary>
	/// Boss血量
	/// </summary>
	int32 mHp = 1;

	/// <summary>
	/// Boss当前血量 到0 死亡
	/// </summary>
	public int Hp{ get {return (int)mHp; } }

	/// <summary>
	/// Boss最大血量
	/// </summary>
	int32 mHpMax = 0;

	/// <summary>
	/// Boss最大血量
	/// </summary>
	public int HpMax{ get{return Mathf.Max(1,  (int)mHpMax); } }

	/// <summary>
	/// Boss固定血量等级 决定每日最大血量
	/// </summary>
	public int32 Level = 0; 

	/// <summary>
	/// Boss开始时间点
	/// </summary>
	public int32 StartTime = 0; 

	/// <summary>
	/// Boss结束时间点
	/// </summary>
	public int32 EndTime = 0; 


	/// <summary>
	/// 击杀奖励
	/// </summary>
	public List<Reward> KillReward = new List<Reward>();

	/// <summary>
	/// 本人数据
	/// </summary>
	public UserWBossDetail LocalDetial = new UserWBossDetail(0); //local owner

	/// <summary>
	/// 击杀排行 仅表现
	/// </summary>
	public List<UserWBossDetail> DetailList = new List<UserWBossDetail>();




	public WorldBoss(Hashtable data = null) {
		Update(data);
	}
	


	public void Update(Hashtable data = null) {

		if (data != null) {
			HashUtil.TryGetValue(data, "bossId", ref BossId);
			HashUtil.TryGetValue(data, "level", ref Level);
			// Columns of this row used below: [2] keys the Monster row, [3] name, [5] duration
			// added to the start time, [6] attack interval, [7] revive cost, [8] the kill reward
			// string.
			Info = DataBase.SelectWhere("WorldBoss", (int)Level);
			
			//怪物
			MonsterInfo = DataBase.SelectWhere("Monster",Convert.ToInt32(Info[2]));
			BossModel = Convert.ToInt32(MonsterInfo[32]);
			BossName = Info[3];
			BossAtkCD = Convert.ToInt32( Info[6] );
			BossPay = Convert.ToInt32( Info[7] );

			//最后击杀奖励
			KillReward.Clear();
			// The string is split on ";" into entries and each entry on "_" into three integers
			// passed in order to Reward; an entry that is not an ArrayList is skipped.
			ArrayList rewards = Function.Split(Info[8], ";",new string[]{"_"});
			for (int i = 0; i < rewards.Count ; i++) {
				ArrayList reward = rewards[i] as ArrayList;

				if(null != reward) {
					Reward r = new Reward((ItemType)Convert.ToInt32(reward[0]), Convert.ToInt32( reward[1] ), Convert.ToInt32( reward[2] ), null);
					KillReward.Add (r);
				}
			}

			HashUtil.TryGetValue(data, "HP", ref mHp);
			HashUtil.TryGetValue(data, "MHP", ref mHpMax);
			// EndTime changes only when startTime is present, e.g. start 1000 plus duration 3600
			// gives 4600.
			if (HashUtil.TryGetValue(data, "startTime", ref StartTime)) {
				EndTime = (int)StartTime + Convert.ToInt32( Info[5] );
			}
			// Replaces the whole ranking; entries get their list position from 1 as rank unless
			// they carry their own "rank".
			if (data.ContainsKey("rank")) {
				UpdateTop(data["rank"] as ArrayList);
			}
			
			if (data.ContainsKey("lastUser")) {
				Hashtable lastUser = data["lastUser"] as Hashtable;
				if( null != lastUser )
				{
					LastUserId = Convert.ToInt32(lastUser["userId"]);
					LastUserName = lastUser["userName"].ToString();
					LastUserIcon = Convert.ToInt32(lastUser["userIcon"]);
				}
			}

			//用于检验本人值是否是前一天的数据
			if (LocalDetial != null && LocalDetial.LastAtkTime < (int)StartTime) {
				LocalDetial = new UserWBossDetail(0);
			}
		}
	}

	public void UpdateDetail(int rank, Hashtable data = null) {
		LocalDetial = CreateDetail(rank, data);
	}

	/// <summary>
	/// A null list just empties the ranking; null entries are dropped, so later entries keep their
	/// original positions as ranks.
	/// </summary>
	public void UpdateTop(ArrayList datas = null) {
		DetailList.Clear();
		if (datas != null) {
			for (int i = 0; i < datas.Count ; i++) {
				Hashtable data = datas[i] as Hashtable;
				UserWBossDetail detail = CreateDetail(i+1, data);
				if (detail != null) {
					DetailList.Add(detail);
				}
			}
		}
	}

	/// <summary>
	/// Null data gives null, so UpdateDetail with no data sets LocalDetial to null, which
	/// LocalDmgPercentStr and SelfRank allow.
	/// </summary>
	public UserWBossDetail CreateDetail(int rank, Hashtable data = null) {
		if (data != null) {
			return new UserWBossDetail(rank, data);
		}
		return null;
	}






	/// <summary>
	/// 是否不在时间范围中
	/// </summary>
	public bool IsOutOfDate {
		// Both bounds are exclusive, so this is true before the start, at or after the end, and
		// while both times are still 0.
		get { return !(Now.Seconds > (int)StartTime && Now.Seconds < (int)EndTime); }
	}


	public string LocalDmgPercentStr
	{
		get{ 
			return percentStr(LocalDetial != null ? (int)LocalDetial.Dmg : 0);
		}
	}

	public string percentStr(int dmg) {

		// HpMax is at least 1, so this never divides by zero; 5 of 100000 gives 0.00005 and
		// "<0.01%", 250 gives "0.25%".
		float p = dmg*1.0f / (HpMax*1.0f);
		if(p<0.0001f){
			return "<0.01%";
		}
		else return (p*100.0f).ToString("F2")+"%" ;
		

	}
	
	public string percentStr2(int dmg) {
		
		// Whole-percent form: 500 of 100000 is 0.5% and shows "<1%", 12600 rounds to "13%".
		float p = dmg*1.0f / (HpMax*1.0f);
		if(p<0.01f){
			return "<1%";
		}
		else return Mathf.RoundToInt(p*100.0f)+"%";
		
		
	}


	public string KillRewardStr
	{
		get{
			StringBuilder sb = new StringBuilder();
			foreach (Reward r in KillReward) {
				// Only Item rewards are listed, each named by column 2 of its Props row and always
				// in the colour for quality 4.
				if( r.type == ItemType.Item )
				{
					string[] info_p = DataBase.SelectWhere("Props", (int)r.entryId);

					string quality =  "'#"+Global.GetQualityHexColor(4)+"'" ;
					sb.Append(string.Format("<font color={0}> {1}</font><font color='#693421'>x{2}</font>", quality, info_p[2], r.amount));
					
				}
				
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// 本人排名
	/// </summary>
	public int SelfRank {
		// Write-only; it does nothing when LocalDetial is null.
		set {
			if (LocalDetial != null) {
				LocalDetial.Rank = value;
			}
		}
	}

	/// <summary>
	/// 排名货币
	/// </summary>
	/// <param name="Rank"></param>
	/// <returns></returns>
	public static int RewardGold(int Rank)
	{
		// The division is between integers, e.g. Rank 50 gives 50000000 / 100 = 500000, plus
		// 100000 is 600000.
		return Mathf.CeilToInt(50000000 / ( Rank + 50) ) + 100000;
	}
	
	/// <summary>
	/// 排名钻石
	/// </summary>
	/// <param name="Rank"></param>
	/// <returns></returns>
	public static int RewardMoney(int Rank)
	{
		// Column 1 of the rank's row is split on "_", and its third part is the amount; with fewer
		// parts the result is 0.
		string[]_Info= DataBase.SelectWhere("WorldBossReward", Rank);
		ArrayList Information = Function.Split(_Info[1], "_", new string[0]);
		if(Information.Count >= 3)
		{
			return Convert.ToInt32(Information[2]);
		}

		return 0;
	}


	/// <summary>
	/// 单个BossDetail  打boss排行 用户战况
	/// </summary>
	public class UserWBossDetail
	{
		public string UserName;
		public int UserIcon;
		public bool IsKiller;
		public int32 AtkCount = 0;
		public int32 Dmg = 0;
		public int Rank; //位置,有可能不从0开始
		public int LastAtkTime;
		int32 mStatus = 0; //0囤积 1攻打

		/// <summary>
		/// Rank comes from the "rank" key if present, else from the argument unless it is -1; Dmg
		/// is read from the "HP" key, and null data zeroes every field.
		/// </summary>
		public UserWBossDetail(int rank, Hashtable data = null) {
			if (data != null) {

				HashUtil.TryGetValue(data, "icon", ref UserIcon);
				HashUtil.TryGetValue(data, "userName", ref UserName);
				HashUtil.TryGetValue(data, "HP", ref Dmg);
				HashUtil.TryGetValue(data, "num", ref AtkCount);
				HashUtil.TryGetValue(data, "isLastFight", ref IsKiller);
				HashUtil.TryGetValue(data, "status", ref mStatus);
				HashUtil.TryGetValue(data, "lastTime", ref LastAtkTime);
				if (!HashUtil.TryGetValue(data, "rank", ref Rank) && rank != -1) {
					Rank = rank;
				}
			}
			else {
				Rank = (int)(Dmg = AtkCount = mStatus = (int32)(LastAtkTime = 0));
				UserName = string.Empty;
				IsKiller = false;
			}
		}

		public int Status {
			get { return (int)mStatus; }
		}
	}
}
