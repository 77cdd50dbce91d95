/*
 * Models a shared boss that one player creates and friends attack, along with the role data of a
 * friend. FriendBoss is filled from a server hashtable, either through the constructor or through
 * Born, and from the FriendBoss, Monster and Hero table rows. It replays the attack list to find
 * when the boss was aroused and killed, and sums damage per user. Stars, rank and rewards are all
 * derived from those results. Global.Player holds the shared state: Id, HelperList and Friends.
 * InitStarLowArea must run before ResultStar or GetBossAward. FriendRole keeps its Team slots in
 * step with each hero's Position.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class FriendBoss : System.IComparable<FriendBoss>
{
	public struct Detail
	{
		public int HP;
		public int UserId;
		public int IconId;
		public int Time;
		public string Name;
	}

	public enum StatusType
	{
		Attackable = 1,
		Dead = 2,
		Earned = 3,
		Flee = 4
	}

	public int Id;
	public int MonsterEntryId;
	public int BossEntryId;
	public int CreatorId;
	public int CreatedTime;
	public int Expire;
	private int mAttackedCount;
	public StatusType Status;
	public ObscuredBool Arousal;
	public int ArousalTime;
	public ObscuredInt mHp;
	public ObscuredInt HpMax;
	public int KilledTime;
	public List<Detail> AttackerList;
	public Dictionary<int, Detail> DamageRankDict = new Dictionary<int, Detail>();
	private string[] mBossInfo;
	private string[] mMonsterInfo;
	public string BossName;
	public string Model;
	public int Level;
	public int CreatorLevel;
	public int CreatorQuality;
	public int CreatorIconId;
	public string CreatorName;
	public string CreatorIcon;
	private string[] mCreatorInfo;
	public string BossIcon;
	private bool mIsNew;
	/// <summary>
	/// Per-player attack allowance that CurAtkCount counts down from.
	/// </summary>
	private static int BOSS_ATKCOUNT_MAX = 10;
	public bool OwnerIsPlayer
	{
		get
		{
			return Global.Player.Id == CreatorId;
		}
	}
	public int AttackedCount
	{
		get
		{
			return mAttackedCount;
		}
		set
		{
			// Negative counts from the server are clamped to zero.
			mAttackedCount = UnityEngine.Mathf.Max(0, value);
		}
	}
	public bool IsNew
	{
		get
		{
			return mIsNew;
		}
		set
		{
			mIsNew = value;
			// Setting IsNew by hand stops InitAttacker from deriving it later.
			mSetted = false;
		}
	}

	public bool IsFlee
	{
		get
		{
			// Expire is already pulled two minutes earlier than the server value by the
			// constructor, so this reports fleeing before the server does.
			return Expire <= Now.Seconds;
		}
	}

	public int Hp
	{
		get
		{
			return mHp;
		}
		set
		{
			mHp = value;
			// Only a boss that is still Attackable becomes Dead, so a Fled or Earned status is not
			// overwritten when HP drops.
			if (mHp <= 0 && Status == StatusType.Attackable)
			{
				Status = StatusType.Dead;
			}
		}
	}
    public FriendBoss(Hashtable data = null)
    {
        if (data != null)
        {
            Status = (StatusType)data["status"];
            Id = (int)data["bossId"];
            BossEntryId = (int)data["dId"];
            CreatorId = (int)data["createId"];            			
			// Stored 120 seconds before the server's expiry, so the client treats the boss as gone
			// early.
			Expire = (int)data["expire"] - 120;
			AttackedCount = (int)data["num"];
			// Arousal must be read before BossName and HpMax, which choose between phase-one and
			// phase-two columns.
			HashUtil.TryGetValue(data, "update", ref Arousal);
			// Needs both Status and Expire set first.
			CheckFlee();
            mBossInfo = DataBase.SelectWhere("FriendBoss", BossEntryId);
			InitStarLowArea();
            BossName = Arousal ? mBossInfo[2] : mBossInfo[1];
            BossIcon = mBossInfo[12];
			// Writes mHp directly, so the Dead transition in the Hp setter does not fire here.
			HashUtil.TryGetValue(data, "HP", ref mHp);
            HpMax = Arousal ? int.Parse(mBossInfo[10]) : int.Parse(mBossInfo[7]);
            MonsterEntryId = int.Parse(mBossInfo[3]);
            mMonsterInfo = DataBase.SelectWhere("Monster", MonsterEntryId);
            Model = mMonsterInfo[32];
            Level = int.Parse(mMonsterInfo[5]);
			if (data.ContainsKey("detail") && data["detail"] != null)
			{
				InitAttacker((ArrayList)data["detail"]);
			}else
			{
				AttackerList = new List<Detail>();
			}
		}
	}

	public void Dead()
	{
		Hp = 0;
	}
	
	private void CheckFlee()
	{
		if (Status == StatusType.Attackable && Expire <= Now.Seconds)
		{
			Status = StatusType.Flee;
		}
	}
    private List<int> mStarLowArea = new List<int>();
    /// <summary>
    /// Collects column 1 of every FriendBossRewards row whose column 3 matches BossEntryId,
    /// appending to the list. If fewer than five thresholds are found, the whole list is replaced
    /// by the default five.
    /// </summary>
    private void InitStarLowArea()
    {
        List<string[]> tmp = DataBase.GetTabList("FriendBossRewards", 3, BossEntryId.ToString());
        foreach (var item in tmp)
        {
            mStarLowArea.Add(int.Parse(item[1]));
        }
        if (mStarLowArea.Count < 5)
        {
            mStarLowArea = new List<int>() { 1, 60, 80, 100, 120 };
        }
    }
	/// <summary>
	/// Resets this object to a freshly spawned boss at full HP. Expiry is set to now plus column 4
	/// of the boss row. It also empties the player's helper list and loads the creator's quality
	/// and icon from the Hero table.
	/// </summary>
	public void Born(Hashtable data)
	{
		Status = StatusType.Attackable;
		Id = (int)data["bossId"];
		BossEntryId = (int)data["dId"];
		CreatorId = (int)data["createId"];        
		AttackedCount = 0;
		Arousal = System.Convert.ToBoolean((int)data["update"]);
        mBossInfo = DataBase.SelectWhere("FriendBoss", BossEntryId);
        InitStarLowArea();        
		Expire = Now.Seconds + int.Parse(mBossInfo[4]);
        BossName = mBossInfo[1];
        BossIcon = mBossInfo[12];
		HpMax = Arousal ? int.Parse(mBossInfo[10]) : int.Parse(mBossInfo[7]);
		mHp = HpMax;
        MonsterEntryId = int.Parse(mBossInfo[3]);
        mMonsterInfo = DataBase.SelectWhere("Monster", MonsterEntryId);
        Model = mMonsterInfo[32];
        Level = int.Parse(mMonsterInfo[5]);
		AttackerList = new List<Detail>();
        Global.Player.HelperList.Clear();
		CreatorIconId = (int)data["icon"];
        CreatorLevel = (int)data["level"];
        CreatorName = (string)data["name"];        
        mCreatorInfo = DataBase.SelectWhere("Hero", CreatorIconId);
        CreatorQuality = int.Parse(mCreatorInfo[6]);
        CreatorIcon = mCreatorInfo[3];
	}

	/// <summary>
	/// Orders the player's own bosses first. Among the rest, Dead bosses come before any other
	/// status, then later expiry comes first. Two bosses whose statuses differ but are neither Dead
	/// fall through to the expiry comparison.
	/// </summary>
	public int CompareTo(FriendBoss other)
	{
		if (CreatorId != other.CreatorId)
		{
			if (CreatorId == Global.Player.Id)
			{
				return -1;
			}
			else if (other.CreatorId == Global.Player.Id)
			{
				return 1;
			}
		}

		if (Status != other.Status)
		{
			if (Status == StatusType.Dead)
			{
				return -1;
			}
			else if (other.Status == StatusType.Dead)
			{
				return 1;
			}
		}

		if (Expire != other.Expire)
		{
			return Expire > other.Expire ? -1 : 1;
		}

		return 0;
	}

	/// <summary>
	/// Replaces the helper list with the userId of each entry.
	/// </summary>
	public static void InitHelper(ArrayList data)
	{
        Global.Player.HelperList.Clear();
		for (int i = 0; i < data.Count; ++i)
		{
			Hashtable item = data[i] as System.Collections.Hashtable;
			Global.Player.HelperList.Add((int)item["userId"]);
		}
	}

	/// <summary>
	/// Adds each id once, but a friend's HelpCount rises on every occurrence, duplicates included.
	/// </summary>
	public static void UpdateHelper(ArrayList data)
	{
		for (int i = 0; i < data.Count; ++i)
		{
			int playerId = (int)data[i];
            if (Global.Player.HelperList.IndexOf(playerId) < 0)
			{
                Global.Player.HelperList.Add(playerId);
			}
			if (Global.Player.Friends.ContainsKey(playerId))
			{
				Global.Player.Friends[playerId].HelpCount++;
			}
		}
	}

	/// <summary>
	/// Entry 0 of data is a header carrying current HP and creation time; every later entry is one
	/// attack in order. The attacks are replayed to locate the arousal and kill hits. For example,
	/// with phase HPs of 1000 and 2000 and hits of 600, 500, 1500 and 400, bossHp goes 1000→400,
	/// then 500 crosses it and ArousalTime is the second hit. totalHp goes 3000→2400→1900→400, and
	/// the 400 hit leaves 0, so KilledTime is the fourth hit.
	/// </summary>
	public void InitAttacker(ArrayList data)
	{
		if (AttackerList == null)
		{
			AttackerList = new List<Detail>();
		}
		else
		{
			AttackerList.Clear();
		}

		bool finded = false;
		bool everAroused = false;
		bool everKilled = false;
		int bossHp = int.Parse(mBossInfo[7]); // 第一阶段Boss血量
		int totalHp = Arousal ? int.Parse(mBossInfo[10]) + bossHp : bossHp;
		for (int i = 0; i < data.Count; ++i)
		{
			Detail atker;
			atker = new Detail();

			Hashtable item = data[i] as Hashtable;
			if (i != 0)
			{
				atker.HP = (int)item["HP"];
				atker.UserId = (int)item["userId"];
				atker.Time = (int)item["time"];
				HashUtil.TryGetValue(item, "icon", ref atker.IconId);
				HashUtil.TryGetValue(item, "name", ref atker.Name);
				AttackerList.Add(atker);

				if (!finded && atker.UserId == Global.Player.Id)
				{
					finded = true;
				}

				if (Arousal && !everAroused)
				{
					// The hit that brings the remaining HP to zero or below is not subtracted; the
					// loop stops tracking after it.
					if (bossHp - atker.HP > 0)
					{
						bossHp -= atker.HP;
					}
					else
					{
						ArousalTime = atker.Time;
						everAroused = true;
					}
				}

				if (!everKilled)
				{
					if (totalHp - atker.HP > 0)
					{
						totalHp -= atker.HP;
					}
					else
					{
						KilledTime = atker.Time;
						everKilled = true;
					}
				}
			}
			else 
			{
                // Goes through the Hp setter, so a zero header marks an Attackable boss Dead.
                Hp = (int)item["HP"];
				HashUtil.TryGetValue(item, "time", ref CreatedTime);
			}
		}
		
		// mSetted starts true, so only the first call derives IsNew: it is true when the player
		// has not attacked.
		if (mSetted)
		{
			mIsNew = !finded;
			mSetted = false;
		}

		// Rank totals must be rebuilt after every attack list rebuild.
		CaclRank();
	}

	public void UpdateAttacker(ArrayList data)
	{
		if (AttackerList == null)
		{
			return;
		}

		// data includes the header entry, so a server list with the same number of attacks as
		// AttackerList still triggers a rebuild.
		if (AttackerList.Count < data.Count)
		{
			InitAttacker(data);
		}
	}

	/// <summary>
	/// Appends the player's own attack locally. HP is taken from head only for attacks after
	/// ArousalTime, and is written straight to mHp without the Dead transition. DamageRankDict is
	/// not recomputed here.
	/// </summary>
	public void UpdateAttacker(Hashtable head, Hashtable add)
	{
		if ((int)add["time"] > ArousalTime) 
		{
			mHp = (int)head["HP"];
		}
		
		Detail atker;
		atker = new Detail();
		atker.HP = (int)add["HP"];
		atker.UserId = (int)add["userId"];
		atker.Time = (int)add["time"];
		atker.Name = Global.Player.Name;
		HashUtil.TryGetValue(add, "iconId", ref atker.IconId);
		
		AttackerList.Add(atker);
	}

	public void UpdateDetail(ArrayList datas)
	{
		for (int i = 0; i < datas.Count; ++i)
		{
			Hashtable item = datas[i] as Hashtable;
			// Only the entry whose id matches CreatorId is used.
			if (CreatorId == (int)item["id"])
			{
				CreatorIconId = (int)item["icon"];
				CreatorLevel = (int)item["level"];
				CreatorName = (string)item["name"];                				
                mCreatorInfo = DataBase.SelectWhere("Hero", CreatorIconId);
                CreatorQuality = int.Parse(mCreatorInfo[6]);
                CreatorIcon = mCreatorInfo[3];
			}
		}
	}

	public void PlayerCreator()
	{
		CreatorIconId = Global.Player.IconId;
		CreatorLevel = Global.Player.Level;
		CreatorName = Global.Player.Name;
		
        mCreatorInfo = DataBase.SelectWhere("Hero", CreatorIconId);
        CreatorQuality = int.Parse(mCreatorInfo[6]);
        CreatorIcon = mCreatorInfo[3];
        Global.Player.HelperList.Clear();
	}

	/// <summary>
	/// Switches to phase two. HP and HpMax both come from column 10, and expiry restarts from
	/// serverTime plus column 4.
	/// </summary>
	public void UpdateArousal(int serverTime)
	{
		Arousal = true;
		ArousalTime = serverTime;
		mHp = int.Parse(mBossInfo[10]);
		HpMax = int.Parse(mBossInfo[10]);

		Expire = serverTime + int.Parse(mBossInfo[4]);
	}

    /// <summary>
    /// The creator can always claim; anyone else only if they appear in AttackerList.
    /// </summary>
    public bool CheckCanGetReward()
    {
        if (CreatorId == Global.Player.Id)
        {
            return true;
        }

        foreach (var item in AttackerList)
        {
            if (item.UserId == Global.Player.Id)
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// With include false, only attacks after ArousalTime count once the boss is aroused, and the
	/// total is capped at 10. For example, 12 attacks, 4 of them before arousal, gives 8. With
	/// include true, every attack counts and there is no cap.
	/// </summary>
	public int GetAttackNum(int pId,bool include = false)
	{
		int num = 0;
		foreach (var item in AttackerList)
		{
			if (item.UserId == pId)
			{
				if (!include)
				{
					if (!Arousal)
					{
						++num;
					}
					else if (item.Time > ArousalTime)
					{
						++num;
					}
				}
				else
				{
					++num;
		        }
			}
		}
		
		return !include ? UnityEngine.Mathf.Min(10, num) : num;
	}

    public int ResultStar()
    {
        int result = ResultRealAtkCount;
        // Fewer real attacks earn more stars. Below element 3 gives 5, [3,2) gives 4, [2,1) gives
        // 3, [1,0) gives 2, and anything else gives 1.
        if (result < mStarLowArea[3])
        {
            return 5;
        }else if (result >= mStarLowArea[3] && result < mStarLowArea[2])
        {
            return 4;
        }else if (result >=  mStarLowArea[2] && result < mStarLowArea[1])
        {
            return 3;
        }else if (result >= mStarLowArea[1] && result < mStarLowArea[0])
        {
            return 2;
        }

        return 1;
    }

	public int ResultRealAtkCount
	{
		get
		{
			// Aroused bosses count half, by integer division: 7 attacks give 3.
			return 	Arousal ? AttackerList.Count / 2 : AttackerList.Count;
		}
	}

    /// <summary>
    /// Maps star n to threshold element n-1; GetBossAward uses that value as the column 1 key of
    /// the reward row.
    /// </summary>
    public int ResultStarIndex()
    {
        switch (ResultStar())
        {
            case 1:
                return mStarLowArea[0];
            case 2:
                return mStarLowArea[1];
            case 3:
                return mStarLowArea[2];
            case 4:
                return mStarLowArea[3];
            case 5:
                return mStarLowArea[4];
            default:
                return mStarLowArea[0];
        }
    }

	public int CurAtkCount
	{
		get
		{
			// Cannot go negative because GetAttackNum caps its result at 10.
			return BOSS_ATKCOUNT_MAX - GetAttackNum(Global.Player.Id);
		}
	}

	/// <summary>
	/// Returns the first attack with this exact time, with IconId left at zero. When nothing
	/// matches, the result is an empty Detail with zero fields and a null Name.
	/// </summary>
	public Detail FindDetailByTime(int time)
	{
		Detail detail;
		detail = new Detail();

		foreach (var item in AttackerList)
		{
			if (item.Time == time)
			{
				detail.HP = item.HP;
				detail.Name = item.Name;
				detail.Time = item.Time;
				detail.UserId = item.UserId;
				return detail;
			}
		}

		return detail;
	}

	/// <summary>
	/// Sums HP per user. A merged entry takes the later attack's time and name, and an IconId of
	/// zero or less becomes 101. A user with a single attack keeps that record unchanged.
	/// </summary>
	private void CaclRank()
	{
		DamageRankDict.Clear();
		foreach (var item in AttackerList)
		{
			if (DamageRankDict.ContainsKey(item.UserId))
			{
                Detail v;
                v = new Detail();
                v.UserId = item.UserId;
                v.Time = item.Time;
                v.Name = item.Name;
                if (item.IconId <= 0)
                {
                    v.IconId = 101;
                }
                else
                {
                    v.IconId = item.IconId;
                }
                                
                v.HP = item.HP + DamageRankDict[item.UserId].HP;
				DamageRankDict[item.UserId] = v;
			}
			else
			{
				DamageRankDict[item.UserId] = item;
			}
		}
	}

	public int MyRank
	{
		get
		{
            int rank = 0;
            if (DamageRankDict.ContainsKey(Global.Player.Id))
			{
				if (DamageRankDict[Global.Player.Id].HP != 0)
				{
                    rank = 1;
					Detail selfDetail = DamageRankDict[Global.Player.Id];
                    foreach (var item in DamageRankDict.Values)
                    {
                        // Rank is one plus the number of users with strictly more damage, so tied
                        // users share a rank.
                        if (item.UserId != Global.Player.Id && selfDetail.HP < item.HP)
                        {
                            ++rank;
                        }
                    }
                }else
                {
                    // A player with zero damage, or with no entry at all, is reported as -1.
                    rank = -1;
                }               
            }else
            {
                rank = -1;
            }

            return rank;
		}
	}

	public Detail CreatorDetail
	{
		get
		{
			// HP and IconId are left at zero.
			return new Detail(){Name = CreatorName, Time = CreatedTime, UserId = CreatorId};
		}
	}

    /// <summary>
    /// Looks up the reward row by star threshold and boss id. The rank bonus is 5, 3, 2 or 1 for
    /// rank 1, 2, 3 or lower, and 0 when unranked. For example, with gold 30000, column 4 equal to
    /// 2, rank 1, three attacks and ownership, atkNum is 8 and the multiplier 9. That gives floor(3
    /// × 2 × 9) = 54 coins.
    /// </summary>
    public List<Reward> GetBossAward()
    {
        string[] tmp = DataBase.SelectWhere("FriendBossRewards",new int[]{1,3},new string[]{ResultStarIndex().ToString(),BossEntryId.ToString()});
        int rankCoe = 0;
        int rank = MyRank;
        if (rank != -1)
        {
            switch (rank)
            {
                case 1:
                    rankCoe = 5;
                    break;
                case 2:
                    rankCoe = 3;
                    break;
                case 3:
                    rankCoe = 2;
                    break;
                default:
                    rankCoe = 1;
                    break;
            }
        }

        List<Reward> r = new List<Reward>();
        int atkNum = GetAttackNum(Global.Player.Id, true) + rankCoe;
        // The owner's extra point affects gold only; the item count uses atkNum.
        int isOwner = OwnerIsPlayer ? atkNum + 1 : atkNum;
        int gold = Arousal ? int.Parse(tmp[2]) + 20000 : int.Parse(tmp[2]);                

        int coinnum = UnityEngine.Mathf.FloorToInt(gold * 1f / 10000 * int.Parse(tmp[4]) * 1f * isOwner * 1f);
        Reward coin = new Reward(ItemType.Gold, 0, coinnum);
        // The item field is split on underscores into type, id and base count; the base count is
        // then multiplied by atkNum.
        ArrayList items = Function.Split(Arousal ? tmp[6] : tmp[5], "_");
        int itemType = int.Parse(items[0] as string);
        Reward item = new Reward((ItemType)itemType, int.Parse(items[1] as string), int.Parse(items[2] as string) * atkNum);
        r.Add(coin);
        r.Add(item);
        return r;
    }

	public static List<FriendBoss> GetBossList()
	{
        List<FriendBoss> bosses = new List<FriendBoss>();
        foreach (var item in Global.Player.FriendBosses.Values)
        {
            // Status is refreshed first, so expired bosses drop out as Flee.
            item.CheckFlee();
            if (item.Status == StatusType.Attackable ||
                 (item.Status == StatusType.Dead && item.CheckCanGetReward()))
            {
                bosses.Add(item);
            }
        }			
		return bosses;
	}

	/// <summary>
	/// True until the first InitAttacker consumes it or IsNew is assigned.
	/// </summary>
	private bool mSetted = true;
	public int TotalHpMax
	{
		get
		{
			int b1Hp = int.Parse(mBossInfo[7]);
			// The same combined HP that InitAttacker uses to find the kill hit.
			return Arousal ? int.Parse(mBossInfo[10]) + b1Hp : b1Hp;
		}
	}
}

/// <summary>
/// A friend's profile, heroes, team, totem and transformer, each filled by a separate Init call
/// from its own hashtable.
/// </summary>
public class FriendRole : Role
{
	public int VipLevel;
	public int Level;
	public Dictionary<int, Hero> Heros;
	public int Power;
	public Totem UsingTotem;
	public Transformer BattleTrans; 

	public FriendRole()
	{
		Heros = new Dictionary<int, Hero>();
	}

	internal void InitAccount(Hashtable data)
	{
		HashUtil.TryGetValue(data, "vip", ref VipLevel);
	}

	internal void InitUserInfo(Hashtable userInfo)
	{
		Id		 = (int)userInfo["id"];
		AccountId = (int)userInfo["accountId"];
		Level     = (int)userInfo["level"];
		IconId    = (int)userInfo["icon"];
		Name      = (string)userInfo["name"];
		Power     = (int)userInfo["power"];
	}
	
	internal void InitHeroList(ArrayList heroDatas)
	{
		if(null != heroDatas)
		{
			for(int i = 0; i < heroDatas.Count; i++)
			{
				AddHero((Hashtable)heroDatas[i]);
			}
		}
	}

    internal void InitTransformer(Hashtable transDatas)
    {
        if (null != transDatas)
        {
            Transformer trans = new Transformer(transDatas);
            // The transformer is kept only when it is in the team; otherwise BattleTrans stays
            // unchanged.
            if (trans.InTeam)
            {
                BattleTrans = trans;
            }
        }
    }

    internal void InitTotem(Hashtable totemDatas)
    {
        if (null != totemDatas)
        {
            Totem totem = new Totem(totemDatas);
            UsingTotem = totem;
        }
    }

	/// <summary>
	/// Position is 1-based, with 0 meaning not in the team. A known id is routed to UpdateHero
	/// instead of creating a duplicate.
	/// </summary>
	public Hero AddHero(Hashtable heroData)
	{
		Hero heroInst = null;

		if(null != heroData)
		{
			int heroId = System.Convert.ToInt32(heroData["id"]);

			if(Heros.TryGetValue(heroId, out heroInst))
			{
				UpdateHero(heroId, heroData);
			}
			else
			{
				heroInst = new Hero(heroData);
				Heros[heroInst.Id] = heroInst;

				if(0 != heroInst.Position)
				{
					Team[heroInst.Position - 1] = heroInst;
				}
			}
		}

		return heroInst;
	}
	
	public void UpdateHero(int heroId, Hashtable heroData)
	{
		// The indexer throws KeyNotFoundException for an unknown id, so callers must pass ids
		// already in Heros.
		Hero heroInst = Heros[heroId];

		if(null != heroInst)
		{
			int oldPos = heroInst.Position;

			heroInst.Update(heroData);

			int curPos = heroInst.Position;

			// When the position changes, the old slot is emptied. Any hero already in the new slot
			// is given Position 0 before being displaced.
			if(oldPos != curPos)
			{
				if(0 != oldPos)
				{
					Team[oldPos - 1] = null;
				}

				if(0 != curPos)
				{
					Hero replacedHero = Team[curPos - 1];
					if(null != replacedHero)
					{
						replacedHero.Position = 0;
					}
					Team[curPos - 1] = heroInst;
				}
			}
		}
	}

	public void UpdateHero(Hashtable heroData)
	{
		UpdateHero((int)heroData["id"], heroData);
	}
}
