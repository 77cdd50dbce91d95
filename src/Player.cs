/*
 * Holds the signed-in player's client-side state and keeps it in step with the server.
 * InitUserData builds the state from the login payload in a fixed order. It then registers Update
 * to run every frame, routes the listed socket protocols to httpRequestEventHandler, runs the
 * first unlock check and opens the first screen. After login, CommitChanges applies server deltas
 * and the handler applies pushes and responses, while derived lists such as Assistants, Diamonds
 * and the task reward lists are rebuilt and announced through the On* delegates. Many members read
 * Global.Player instead of this, so they assume this object is that shared instance. While
 * CommitChanges runs, Reward.enabled is on, so the Init helpers record gains in Reward and rerun
 * CheckGradOpen when level or VIP level changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Object = System.Object;
using ICSharpCode.SharpZipLib.Zip.Compression;
using UnityObj = UnityEngine.Object;

/// <summary>
/// Id, AccountId, Name, IconId and Team are used but not declared in this class, so they come from
/// Role; Team is indexed by hero Position minus one, and IsTeamPositionRight reads five slots.
/// </summary>
public class Player : Role
{
    /// <summary>
    /// Members without an initializer take the previous value plus one, so FOURHERO is 22, FIVEHERO
    /// 23, TWOHERO 24, THREEHERO 25 and HOMEWORLD 32. Inside Player the bare name GradOpenType
    /// means this nested enum, which is why every other member spells out global::GradOpenType.
    /// </summary>
    public enum GradOpenType
    {
        FOURTEENDUNGEON=14,EQUIPSYSTEM = 15, ARENA = 16,SELLER=17,
        PIECESOFWAR=18, REMARKABLEHERO=19, ACTIVITYOFDUNGEON=20,FRIENDS=21
        ,FOURHERO, FIVEHERO, TWOHERO, THREEHERO, FRIENDBOSS=24, RUNE=26,TOTEMS=31,HOMEWORLD
    }

    private const int DEFAULT_ONEHERO = 1;
    /// <summary>
    /// For each colour, the highest Count found on a compound task of that colour, capped at 20
    /// green, 10 blue and 3 purple. The keys exist only after UpdateCompoundCounts has run, and
    /// GetCompoundCount and AddCompoundCount need them.
    /// </summary>
    public Dictionary<CompoundType, int> CompoundAccomplishedCounts;
    /// <summary>
    /// For each colour, how many compound tasks have reached EARNED. UpdateCompoundCounts sets it,
    /// and GetCompoundCount subtracts it from the accomplished count.
    /// </summary>
    public Dictionary<CompoundType, int> CompoundEarnedCounts;
    /// <summary>
    /// InitUserData rebuilds this from the Sevendays table, one entry per day from 1 to
    /// maxLoginDay, so index i holds day i+1.
    /// </summary>
    public List<SevenDayReward> SevenDayRewards;
    /// <summary>
    /// Pending notification entries. Every add or remove re-sorts the list with Assistant's own
    /// ordering. UpdateTasks drops and re-adds the mission, daily mission and achievement entries
    /// each time it runs.
    /// </summary>
    public List<Assistant> Assistants;
    /// <summary>
    /// Unsorted list of login and achievement entries. UpdateTasks recreates only the ACHIEVEMENT
    /// ones, while LOGIN ones are added once in InitUserData.
    /// </summary>
    public List<Diamond> Diamonds;
    /// <summary>
    /// Stays null unless the login payload's userLoginReward has status 1. When it is set,
    /// InitUserData opens UILoginReward before the home menu.
    /// </summary>
    public Reward[] LoginRewards;
    public List<Seller> Sellers;
    /// <summary>
    /// Guide ids parsed from the comma-separated extend.newGuide value. InitUserData stores 0 for
    /// each, so only membership is meaningful.
    /// </summary>
    public Dictionary<int, int> Guides;
    /// <summary>
    /// Keyed by the hero instance id taken from heroData["id"]. HeroId on each hero is a separate
    /// template id, which HaveHeroType and the sort comparers use.
    /// </summary>
    public Dictionary<int, Hero> Heros;
    /// <summary>
    /// The transformer that AddTransformer last saw with InTeam set. It is cleared only when that
    /// same transformer arrives with InTeam false.
    /// </summary>
    public Transformer BattleTrans;
    public Dictionary<int, Transformer> Transformers;
    public Dictionary<int, Friend> Friends;
    public Dictionary<int, FriendBoss> FriendBosses;
    /// <summary>
    /// Dungeon id to its best result. CheckGradOpen and GetGradOpenDesc treat the mere presence of
    /// a key as having cleared that dungeon.
    /// </summary>
    public Dictionary<int, BattleCheck> InstancesFighted;
    public Dictionary<int, Item> Items;
    public Dictionary<int, Equip> Equips;
    public Dictionary<int, Rune> Runes;
    public Dictionary<int, Totem> Totems;
    public Dictionary<int, MissionEvent> MissionEvents;
    public List<Notice> Notices;
    public List<int> KillBosses;
    public List<Hashtable> PushDatas;
    public List<int> HelperList;
    /// <summary>
    /// Holds the userWBossPrize table from BOSS_GETUSERWBOSS. It is set to null when that key is
    /// absent, when res is missing, or after BOSS_GETWBOSSPRIZE.
    /// </summary>
    public Hashtable WorldBossReward;
    /// <summary>
    /// Either lastTime plus WorldBoss.BossAtkCD from BOSS_GETUSERWBOSS, or the raw res value from
    /// BOSS_SETUSERWBOSSCD. It is reset to 0 when a user world-boss response carries no res.
    /// </summary>
    public int WorldBossAtkCD;
    /// <summary>
    /// Set whenever the user section carries a level, as FloorToInt(Level * 1.5); at level 7 it is
    /// 10.
    /// </summary>
    public int MAX_OTHER_UPGRADE_LEVEL;
    /// <summary>
    /// Set together with the cap above as Level * 2, so level 7 gives 14.
    /// </summary>
    public int MAX_HERO_UPGRADE_LEVEL;
    /// <summary>
    /// Maps each hero-count unlock type to the team size it grants. The constructor fills it, and
    /// InTeamLimit reads it.
    /// </summary>
    private Dictionary<global::GradOpenType, int> heroGradNum;
    public Dictionary<string, RecordData> AreanRecordList;
    public Dictionary<string, RecordData> OreRecordList;
    /// <summary>
    /// This dictionary and the seven below are keyed by taskId and filled by InitTaskInfo, which
    /// never adds or updates from an entry whose status is FINISHED.
    /// </summary>
    public Dictionary<int, Task> Activities;
    public Dictionary<int, Task> Achivements;
    public Dictionary<int, Task> Missions;
    public Dictionary<int, Task> Compounds;
    public Dictionary<int, Task> MissionGrowFund;
    public Dictionary<int, Task> MissionAddCharge;
    public Dictionary<int, Task> MissionAddConsume;
    public Dictionary<int, Task> MissionMaxCharge;
    /// <summary>
    /// This list and the seven below hold only tasks in ACCOMPLISHED status. UpdateTaskReward
    /// clears and refills all eight after every non-null InitTaskInfo call.
    /// </summary>
    public List<Task> ActivitiesReward;
    public List<Task> AchivementsReward;
    public List<Task> MissionsReward;
    public List<Task> CompoundsReward;
    public List<Task> MissionGrowFundReward;
    public List<Task> MissionAddChargeReward;
    public List<Task> MissionAddConsumeReward;
    public List<Task> MissionMaxChargeReward;
    public Dictionary<int, Activity> DungeonActivities;
    public Arean AreanInfo;
    /// <summary>
    /// Keyed by bar type. InitShopBarCD keeps the first entry it sees for a type and ignores later
    /// ones.
    /// </summary>
    public Dictionary<int, SBar> ShopBarCD;
    public int Level;
    public int Exp;
    public int Gold;
    public int Money;
    public int Energy;
    public int EnergyMax;
    public int BossEnergy;
    public int BossEnergyMax;
    public int PKEnergy;
    public int PKEnergyMax;
    /// <summary>
    /// Time in seconds up to which energy regeneration has been credited. Update advances it only
    /// in whole 300-second steps, so a partial step carries over.
    /// </summary>
    public int EnergyModifyTimer;
    public int BossEnergyModifyTimer;
    public int PKEnergyModifyTimer;
    public int LoginTime;
    public int RefreshTime;
    public int VipLevel;
    public int VipExp;
    public int ArenaRank;
    /// <summary>
    /// Filled by InitVipLimit from daily GOODS_BUY limits with limitId 13; BossEnergyPrice and
    /// RestBossEnergyPNum use the same shop id 13.
    /// </summary>
    public int PurchasedBossEnergyNum;
    /// <summary>
    /// Filled from the daily GOODS_BUY limit with limitId 12, the id EnergyPrice and RestEnergyNum
    /// use.
    /// </summary>
    public int PurchasedEnergyNum;
    /// <summary>
    /// Filled from the daily GOODS_BUY limit with limitId 14, the id PKEnergyPrice and
    /// RestPKEnergyNum use.
    /// </summary>
    public int PurchasedPKEnergyNum;
    public int SendGiftNum;
    public int AcceptGiftNum;
    /// <summary>
    /// Number of distinct items, equips, runes and totems held. The Add helpers raise it by one for
    /// each new id, and CommitChanges lowers it by the ids actually removed; heroes and
    /// transformers are not counted.
    /// </summary>
    public int BagSize;
    public int BagSizeMax;
    public int HeroSize;
    public int AchievementPoints;
    public int Power;
    public string inviteCode;
    public string invitedCode;
    /// <summary>
    /// Days already claimed. InitUserData adds one LOGIN diamond for each index from this value up
    /// to loginDay minus one, and IsLoginCompleted compares it with maxLoginDay.
    /// </summary>
    public int loginReward;
    public int loginDay;
    public int maxLoginDay;
    public int grade;
    public int towerId;
    public int towerLevel;
    public int towerReward;
    public int towerAward;
    /// <summary>
    /// InitUserData compares it with 1 and 0 to decide whether an ADVENTURE_HERO assistant is due.
    /// BOX_GETUSERMAPBOX responses overwrite it.
    /// </summary>
    public int mapBox;
    /// <summary>
    /// McExpireIsOutData treats exactly 0 as expired.
    /// </summary>
    public int McExpire;
    public int EffectiveTotemId;
    public int totemOdds;
    public int runeOdds;
    public int ArenaGrade;
    public int ArenaScore;
    /// <summary>
    /// GrowFundIsVaild treats any nonzero value as valid.
    /// </summary>
    public int GrowFundTime;
    /// <summary>
    /// A pending unlock whose GradeOpen row asks for a deferred alert (view mode 2). CheckGradOpen
    /// sets it and CheckGradOpenPopup shows it and resets it to 0.
    /// </summary>
    public global::GradOpenType GradOpenPopup;
    /// <summary>
    /// Reset and refilled by InitUserData. UpdateBattleFighted appends only ids not already
    /// present.
    /// </summary>
    public List<int> nextBattleids;
    /// <summary>
    /// Created by InitLimit, so it is null before login. UpdateLimit and getLimit check for null;
    /// ContainsLiftLimit, ContainsDaliyLimit and InitVipLimit do not.
    /// </summary>
    public List<Limit> lifeLimits;
    public List<Limit> daliyLimits;
    public List<Limit> weekLimits;
    /// <summary>
    /// Assigned in InitUserData just before the socket listeners are added and before the first
    /// direct CheckGradOpen call, which may send requests through it.
    /// </summary>
    private Http Http;
    /// <summary>
    /// Value read from the account's coupon field; Money is this plus mCoin2.
    /// </summary>
    private int mCoin1;
    /// <summary>
    /// Value read from the account's coin field.
    /// </summary>
    private int mCoin2;
    /// <summary>
    /// Set by CommitChanges, the energy steps in Update and the balance response. Update clears it
    /// and raises onPropertyUpdated at most once per frame.
    /// </summary>
    private bool propertyUpdated;
    public Player.OnFriendUpdate onFriendUpdate;
    public Player.OnFriendBossUpdate onFriendBossUpdate;
    public Player.OnVoidUpdate onTaskUpdate;
    public Player.OnWorldBossUpdate onWorldBossUpdate;
    public Dictionary<int, Mail> Mails;
    public Player.OnMailsChange onMailsChange;
    public Player.OnMail onMail;
    public List<ChatMessage> ChatMessages;
    public Player.OnChat onChat;
    public Dictionary<int, InviteReward> InviteRewards;
    public Player.OnChat onInviteReward;
    public Dictionary<string, MapBox> MapBoxes;
    public Player.OnMapBox onMapBox;
    public Player.OnAdventureChange onAdventureChange;
    public Player.OnAssistantChange onAssistantChange;
    public Player.OnDiamondChange onDiamondChange;
    /// <summary>
    /// Passed by reference to TaskManager.Remove in Dispose.
    /// </summary>
    private int mRefreshHandle;
    /// <summary>
    /// Private; other code subscribes through AddGradOpenedHandler and RemoveGradOpenedHandler.
    /// </summary>
    private Player.OnGradOpened onGradOpened;
    private Player.OnPropertyUpdated onPropertyUpdated;

    /// <summary>
    /// Creates every collection empty, so lookups made before InitUserData find no entries. It also
    /// records the team size each hero unlock grants. The limit lists, LoginRewards and the keys of
    /// the compound count dictionaries are not created here.
    /// </summary>
    public Player()
    {
        CompoundAccomplishedCounts = new Dictionary<CompoundType, int>();
        CompoundEarnedCounts = new Dictionary<CompoundType, int>();
        SevenDayRewards = new List<SevenDayReward>();
        Notices = new List<Notice>();
        Diamonds = new List<Diamond>();
        Assistants = new List<Assistant>();
        Guides = new Dictionary<int, int>();
        Heros = new Dictionary<int, Hero>();
        Transformers = new Dictionary<int, Transformer>();
        InstancesFighted = new Dictionary<int, BattleCheck>();
        nextBattleids = new List<int>();
        Items = new Dictionary<int, Item>();
        Equips = new Dictionary<int, Equip>();
        Runes = new Dictionary<int, Rune>();
        Totems = new Dictionary<int, Totem>();
        Friends = new Dictionary<int, Friend>();
        FriendBosses = new Dictionary<int, FriendBoss>();
        InviteRewards = new Dictionary<int, InviteReward>();
        MapBoxes = new Dictionary<string, MapBox>();
        Sellers = new List<Seller>();
        Mails = new Dictionary<int, Mail>();
        ChatMessages = new List<ChatMessage>();
        Activities = new Dictionary<int, Task>();
        Achivements = new Dictionary<int, Task>();
        Missions = new Dictionary<int, Task>();
        Compounds = new Dictionary<int, Task>();
        MissionGrowFund = new Dictionary<int, Task>();
        MissionAddCharge = new Dictionary<int, Task>();
        MissionAddConsume = new Dictionary<int, Task>();
        MissionMaxCharge = new Dictionary<int, Task>();
        AchivementsReward = new List<Task>();
        ActivitiesReward = new List<Task>();
        MissionsReward = new List<Task>();
        CompoundsReward = new List<Task>();
        MissionGrowFundReward = new List<Task>();
        MissionAddChargeReward = new List<Task>();
        MissionAddConsumeReward = new List<Task>();
        MissionMaxChargeReward = new List<Task>();
        DungeonActivities = new Dictionary<int, Activity>();
        AreanRecordList = new Dictionary<string, RecordData>();
        OreRecordList = new Dictionary<string, RecordData>();
        heroGradNum = new Dictionary<global::GradOpenType, int>();
        ShopBarCD = new Dictionary<int, SBar>();
        KillBosses = new List<int>();
        PushDatas = new List<Hashtable>();
        HelperList = new List<int>();
        MissionEvents = new Dictionary<int, MissionEvent>();
        // The values are the team sizes that InTeamLimit returns once the matching unlock is open.
        heroGradNum[global::GradOpenType.TWOHERO] = 2;
        heroGradNum[global::GradOpenType.THREEHERO] = 3;
        heroGradNum[global::GradOpenType.FOURHERO] = 4;
        heroGradNum[global::GradOpenType.FIVEHERO] = 5;
    }

    /// <summary>
    /// Returns the private array itself, not a copy, so writing into it changes the order
    /// InTeamLimit searches.
    /// </summary>
    public global::GradOpenType[] HeroGrads
    {
        get { return heroGrads; }
    }

    /// <summary>
    /// Unclaimed compound rewards: for each colour, the capped accomplished count minus the number
    /// of EARNED tasks, summed. With green 5 and 3, blue 2 and 2, and purple 1 and 0, the result is
    /// 2 + 0 + 1 = 3. It reads Global.Player, and the indexers throw KeyNotFoundException until
    /// UpdateCompoundCounts has created the keys.
    /// </summary>
    public int GetCompoundCount()
    {
        int greenAccomplished = Global.Player.CompoundAccomplishedCounts[CompoundType.GREEN];
        int blueAccomplished = Global.Player.CompoundAccomplishedCounts[CompoundType.BLUE];
        int purpleAccomplished = Global.Player.CompoundAccomplishedCounts[CompoundType.PURPLE];

        int greenEarned = Global.Player.CompoundEarnedCounts[CompoundType.GREEN];
        int blueEarned = Global.Player.CompoundEarnedCounts[CompoundType.BLUE];
        int purpleEarned = Global.Player.CompoundEarnedCounts[CompoundType.PURPLE];

        int greenCount = greenAccomplished - greenEarned;
        int blueCount = blueAccomplished - blueEarned;
        int puprpleCount = purpleAccomplished - purpleEarned;

        int count = greenCount + blueCount + puprpleCount;

        return count;
    }

    /// <summary>
    /// True only when Compounds holds exactly 33 tasks and every one is EARNED. With 32 tasks it
    /// returns false even if all of them are earned.
    /// </summary>
    public bool IsCompoundCompleted()
    {
        if (Global.Player.Compounds.Count != 33)
            return false;

        foreach (Task task in Global.Player.Compounds.Values)
            if (task.Status != TaskStatus.EARNED)
                return false;

        return true;
    }

    /// <summary>
    /// True once the claimed-day counter reaches the length of the login reward series; for example
    /// loginReward 7 with maxLoginDay 7 gives true.
    /// </summary>
    public bool IsLoginCompleted()
    {
        return Global.Player.loginReward >= Global.Player.maxLoginDay;
    }

    /// <summary>
    /// Sums coin over invite rewards whose status is 2. With no such rewards, or none at all, it
    /// returns 0.
    /// </summary>
    public int GetInviteCoin()
    {
        int coin = 0;

        foreach(InviteReward reward in InviteRewards.Values)
        {
            if (reward.status == 2)
                coin += reward.coin;
        }

        return coin;
    }

    /// <summary>
    /// Empty team slots are null, so only filled positions are counted.
    /// </summary>
    public int InTeamNum //阵上英雄数量
    {
        get
        {
            int count = 0;
            foreach (Hero hero in this.Team )
            {
                if (hero != null)
                {
                    count++;
                }
            }
            return count;
        }
    }

	// 队伍排列是否合理
	public bool IsTeamPositionRight
	{
		get
		{
			// Slots 0 and 1 are the front row and slots 2 to 4 the back row, so Team must have at
			// least five slots.
			bool bFront_0 = Team[0] != null;
			bool bFront_1 = Team[1] != null;

			bool bBack_0 = Team[2] != null;
			bool bBack_1 = Team[3] != null;
			bool bBack_2 = Team[4] != null;

			// Only a mixed layout can fail: both rows occupied, some front hero not a tank, and
			// some back hero a tank. An empty team, or a team with only one row filled, returns
			// true.
			if( bFront_0 || bFront_1)
			{
				// 前排存在非坦克职业且后排存在坦克职业，则不合理
				if( bBack_0 || bBack_1 || bBack_2)
				{
					bool bFrontHaveNotTank = false;
					if( (bFront_0 == true && Team[0].JobIsTank == false) ||
						(bFront_1 == true && Team[1].JobIsTank == false) )
					{
						bFrontHaveNotTank = true;
					}

					bool bBackHaveTank = false;
					// && binds tighter than ||, so each back slot is checked for a hero before its
					// JobIsTank is read.
					if( bBack_0 && Team[2].JobIsTank	||
						bBack_1 && Team[3].JobIsTank	||
						bBack_2 && Team[4].JobIsTank	)
					{
						bBackHaveTank = true;
					}

					if( bFrontHaveNotTank == true && bBackHaveTank == true)
					{
						return false;
					}
				}
			}

			return true;
		}
	}

    /// <summary>
    /// Writes to Global.Player.Sellers, adds an ADVENTURE_SELLER assistant, and raises
    /// onAdventureChange before returning. The return value is the new seller's index, so with two
    /// sellers already present it returns 2.
    /// </summary>
    public int AddSeller(Seller seller)
    {
        Global.Player.Sellers.Add(seller);
        AddAssistant(AssistantType.ADVENTURE_SELLER, seller);

        if(Global.Player.onAdventureChange != null)
        {
            Global.Player.onAdventureChange();
        }

        return Global.Player.Sellers.Count - 1;
    }

    /// <summary>
    /// Walks heroGrads from FIVEHERO down to TWOHERO and returns the size of the first unlock that
    /// is open. With TWOHERO and THREEHERO open but not FOURHERO the result is 3; with none open it
    /// stays 1.
    /// </summary>
    public int InTeamLimit
    {
        get
        {
            int limit = 1;
            for (int i = heroGrads.Length - 1; i >= 0; i--)
            {
                if (IsGradOpen(heroGrads[i]))
                {
                    limit = heroGradNum[heroGrads[i]];
                    break;
                }
            }
            return limit;
        }
    }

    /// <summary>
    /// Experience within the current level: Exp minus the value in column 1 of UserLevel row Level
    /// - 1. With Exp 1500 and that value 1200 it returns 300. If that row does not exist, the whole
    /// Exp is returned.
    /// </summary>
    public int LevelExp
    {
        get
        {
            if (DataBase.ContainsKey("UserLevel", Level - 1))
            {
                return Exp - int.Parse(DataBase.SelectWhere("UserLevel", 1, Level - 1));
            }
            else
            {
                return Exp;
            }
        }
    }

    /// <summary>
    /// Adds the general mission rewards and the four funding and charge reward lists. Activity,
    /// achievement and compound rewards are not included.
    /// </summary>
    public int MissionsRewardAllCount
    {
        get
        {
            int count = this.MissionsReward.Count;

            count += this.MissionGrowFundReward.Count;
            count += this.MissionAddChargeReward.Count;
            count += this.MissionAddConsumeReward.Count;
            count += this.MissionMaxChargeReward.Count;

            return count;
        }
    }

    /// <summary>
    /// Returns a new list copied from one of the four funding or charge dictionaries, so the caller
    /// may change it freely. Any other task type returns null, which callers must handle.
    /// </summary>
    public List<Task> GetMissionsByType(TaskType taskType)
    {
        if (taskType == TaskType.GROWFUND)
        {
            return new List<Task>(Global.Player.MissionGrowFund.Values);
        }
        else if (taskType == TaskType.ADDCHARGE)
        {
            return new List<Task>(Global.Player.MissionAddCharge.Values);
        }
        else if (taskType == TaskType.ADDCONSUME)
        {
            return new List<Task>(Global.Player.MissionAddConsume.Values);
        }
        else if (taskType == TaskType.SINGLEMAXCHARGE)
        {
            return new List<Task>(Global.Player.MissionMaxCharge.Values);
        }

        return null;
    }

    /// <summary>
    /// Width of the current level: column 1 of row Level minus column 1 of row Level - 1, for
    /// example 2000 - 1200 = 800. Paired with LevelExp, it gives progress within the level. Without
    /// the previous row, the value for row Level is used as it is.
    /// </summary>
    public int LevelExpMax
    {
        get
        {
            if (DataBase.ContainsKey("UserLevel", Level - 1))
            {
                return int.Parse(DataBase.SelectWhere("UserLevel", 1, Level)) -
                        int.Parse(DataBase.SelectWhere("UserLevel", 1, Level - 1));
            }
            else
            {
                return int.Parse(DataBase.SelectWhere("UserLevel", 1, Level));
            }
        }
    }

    /// <summary>
    /// Price of Shop row 13 through FastConsume.ShopPrice, never below 0.
    /// </summary>
    public int BossEnergyPrice
    {
        get
        {
            return UnityEngine.Mathf.Max(0, FastConsume.ShopPrice(DataBase.SelectWhere("Shop", 13)));
        }
    }
    /// <summary>
    /// VIP daily buy limit for item 13 minus purchases made today, floored at 0. A limit of 5 with
    /// 7 purchases gives 0, not -2.
    /// </summary>
    public int RestBossEnergyPNum
    {
        get
        {
            return (UnityEngine.Mathf.Max(0,(
                Vip.GetVipDBuyLimit(this.VipLevel, ItemType.Item, 13)
                - this.PurchasedBossEnergyNum)));
        }
    }
    /// <summary>
    /// Same pattern as BossEnergyPrice for Shop row 12.
    /// </summary>
    public int EnergyPrice
    {
        get
        {
            return UnityEngine.Mathf.Max(0, FastConsume.ShopPrice(DataBase.SelectWhere("Shop", 12))); 
        }
    }

    /// <summary>
    /// Remaining energy purchases for item 12, floored at 0 like RestBossEnergyPNum.
    /// </summary>
    public int RestEnergyNum
    {
        get
        {
            return (UnityEngine.Mathf.Max(0,(
                Vip.GetVipDBuyLimit(this.VipLevel, ItemType.Item, 12)
                - this.PurchasedEnergyNum)));
        }
    }

    /// <summary>
    /// Same pattern for Shop row 14.
    /// </summary>
    public int PKEnergyPrice
    {
        get
        {
            return UnityEngine.Mathf.Max(0, FastConsume.ShopPrice(DataBase.SelectWhere("Shop", 14))); 
        }
    }

    /// <summary>
    /// Remaining PK energy purchases for item 14, floored at 0.
    /// </summary>
    public int RestPKEnergyNum
    {
        get
        {
            return (UnityEngine.Mathf.Max(0,(
                Vip.GetVipDBuyLimit(this.VipLevel, ItemType.Item, 14)
                - this.PurchasedPKEnergyNum)));
        }
    }

    /// <summary>
    /// VIP send limit minus gifts sent today, never negative; SendGiftNum comes from InitVipLimit.
    /// </summary>
    public int RestSendGiftNum
    {
        get
        {
            return (UnityEngine.Mathf.Max(0,Vip.GetGiftSendLimit(this.VipLevel) - this.SendGiftNum));
        }
    }
    /// <summary>
    /// VIP accept limit minus gifts accepted today, never negative.
    /// </summary>
    public int RestAcceptGiftNum
    {
        get
        {
            return (UnityEngine.Mathf.Max(0,Vip.GetGiftAcceptLimit(this.VipLevel) - this.AcceptGiftNum));
        }
    }
    /// <summary>
    /// Friends also holds pending invites and refused entries, so only CONFIRM status is counted.
    /// </summary>
    public int FriendNum
    {
        get
        {
            int num = 0;
            foreach (Friend f in Friends.Values)
            {
                if (f.Status == FriendStatus.CONFIRM) num++;
            }
            return num;
        }
    }

    /// <summary>
    /// Any nonzero fund value counts as valid; only 0 means invalid.
    /// </summary>
    public bool GrowFundIsVaild
    {
        get { return this.GrowFundTime != 0; }
    }
	/// <summary>
	/// Returns null when EffectiveTotemId is not a key in Totems. CanEquip(Totem) uses this to tell
	/// whether any totem is worn.
	/// </summary>
	public Totem EffectiveTotem //当前穿戴的图腾
    {
        get
		{
			if( Totems.ContainsKey (EffectiveTotemId) )
				return Totems[EffectiveTotemId];
			return null;
		}
    }
	/// <summary>
	/// Only the exact value 0 counts as expired; the field is not compared with the clock here.
	/// </summary>
	public bool McExpireIsOutData
    {
        get
        {
           return  McExpire == 0;
        }
    }

    /// <summary>
    /// Has no body. The per-frame and refresh callbacks are released only by Dispose.
    /// </summary>
    ~Player()
    {

    }

	/// <summary>
	/// Starts as an instance built from null data, so world-boss handlers can call Update and
	/// UpdateDetail on it.
	/// </summary>
	public WorldBoss WorldBoss = new WorldBoss(null);
    /// <summary>
    /// Kept in ascending team-size order, because InTeamLimit scans it from the end to find the
    /// largest open unlock.
    /// </summary>
    private global::GradOpenType[] heroGrads = new global::GradOpenType[] { global::GradOpenType.TWOHERO, global::GradOpenType.THREEHERO, global::GradOpenType.FOURHERO, global::GradOpenType.FIVEHERO };
    public ArrayList SendGifts = new ArrayList();
    public ArrayList GotGifts = new ArrayList();
    /// <summary>
    /// InitVipLimit indexes it by VIP level 1 to VIPMaxLevel (7), so only those slots are written.
    /// It never resets an entry to false.
    /// </summary>
    public bool[] PurchasedVIPChest = new bool[10];
    public const int VIPMaxLevel = 7;
    public ArrayList battleRandoms = new ArrayList();
    /// <summary>
    /// Only true values are stored. Entries come from the login uos list or from CheckGradOpen and
    /// are never removed here, so each feature opens once per session.
    /// </summary>
    private Dictionary<global::GradOpenType, bool> mGradOpenDict = new Dictionary<global::GradOpenType, bool>();

	public const int REFRESH_GIFT_TIME = 4;

	/// <summary>
	/// Undoes the TaskManager.EnterFrame(Update) registration made in InitUserData and releases the
	/// refresh handle.
	/// </summary>
	public void Dispose()
	{
        TaskManager.Remove(Update);
        TaskManager.Remove(ref mRefreshHandle);
	}

    /// <summary>
    /// Credits one point to each of the three energy pools per full 300 seconds elapsed since its
    /// timer, capped at the pool's maximum.
    /// </summary>
    void Update()
    {
        int now = Now.Seconds;

        // Integer division drops the partial step. With the timer at 1000 and now at 1950, add is
        // 3 and the timer moves to 1900, so 50 seconds carry into the next step.
        int add = (now - EnergyModifyTimer) / 300;
        if (add > 0)
        {
            EnergyModifyTimer += add * 300;
            // The timer advances even when the pool is already full, so time spent at the maximum
            // is not banked as extra points.
            Energy = UnityEngine.Mathf.Min(this.Energy + add, this.EnergyMax);
            propertyUpdated = true;
        }

        add = (now - BossEnergyModifyTimer) / 300;
        if (add > 0)
        {
            BossEnergyModifyTimer += add * 300;
            BossEnergy = UnityEngine.Mathf.Min(this.BossEnergy + add, this.BossEnergyMax);
            propertyUpdated = true;
        }

        add = (now - PKEnergyModifyTimer) / 300;
        if (add > 0)
        {
            PKEnergyModifyTimer += add * 300;
            PKEnergy = UnityEngine.Mathf.Min(this.PKEnergy + add, this.PKEnergyMax);
            propertyUpdated = true;
        }

        // One notification covers every change made this frame, including flags set earlier by
        // CommitChanges or the balance response.
        if (propertyUpdated)
        {
            propertyUpdated = false;

            if (onPropertyUpdated != null)
                onPropertyUpdated();
        }
    }

    /// <summary>
    /// Must run once after login with the full user payload. Sections are applied in dependency
    /// order: Level, VipLevel and InstancesFighted must be loaded before CheckGradOpen, Friends
    /// before gifts, invites and friend bosses are scanned, and missions before UpdateTasks.
    /// </summary>
    internal void InitUserData(Hashtable userData)
    {
        // Most helpers ignore a null section. InitBag indexes its table directly, and the extend
        // and arena sections are indexed below, so the payload must contain bag, extend and arena.
        InitMissionEvents((Hashtable)userData["events"]);
        InitAccount((Hashtable)userData["account"]);
        InitUserInfo((Hashtable)userData["user"]);
        InitUserExtendInfo((Hashtable)userData["extend"]);
        InitHeroList((ArrayList)userData["heros"]);
        InitBag((Hashtable)userData["bag"]);
        InitTransformers((ArrayList)userData["mb"]);
        InitLimit((Hashtable)userData["userLimit"]);
        InitTaskInfo((ArrayList)userData["missions"]);
        InitInstances((ArrayList)userData["battles"]);
        InitShopBarCD((ArrayList)userData["bar"]);
        // newGuide is a comma-separated id list: "3,7,12" yields the keys 3, 7 and 12. An empty or
        // missing value leaves Guides untouched, and a non-numeric entry makes int.Parse throw.
        Hashtable userExtend = (Hashtable)userData["extend"];
        if (userExtend.ContainsKey("newGuide"))
        {
            string guideids = userExtend["newGuide"] as string;
            if (!string.IsNullOrEmpty(guideids))
            {
                Guides.Clear();
                string[] strs = guideids.Split(',');
                for (int i = 0; i < strs.Length; i++)
                {
                    Guides[int.Parse(strs[i])] = 0;
                }
            }
        }

        // Bosses must be created first, because the helper and detail updates work on the bosses
        // already in FriendBosses.
        if (userData.ContainsKey("userBoss"))
        {
            Hashtable userBossData = userData["userBoss"] as Hashtable;
            if (userBossData != null)
            {
                InitFriendBosses((ArrayList)userBossData["userBoss"]);
                InitFriendBossesHelper((Hashtable)userBossData["help"]);
                UpdateFriendBossesDetail((ArrayList)userBossData["creates"]);
            }
        }

        // Confirmed friends and pending invites go into the same Friends dictionary; an id present
        // in both keeps the invite entry, which is loaded second.
        if (userData.ContainsKey("userFriends"))
        {
            Hashtable userFriendsData = userData["userFriends"] as Hashtable;
            if (userFriendsData != null)
            {
                InitFriends((ArrayList)userFriendsData["friendDetail"]);
                InitFriends((ArrayList)userFriendsData["invite"]);
                SendGifts = (ArrayList)userFriendsData["sendFriendGifts"];
                // Missing gift lists become empty lists, so the loops below and later Add calls in
                // the handler work.
                if (SendGifts == null) { SendGifts = new ArrayList(); }
                GotGifts = (ArrayList)userFriendsData["friendGifts"];
                if (GotGifts == null) { GotGifts = new ArrayList(); }
                // Runs after Friends is filled, since InitGifts passes the gifts to each friend
                // already loaded.
                InitGifts(GotGifts);
                InitGifts(SendGifts);
            }
        }

        if (userData.ContainsKey("userInvitedReward"))
        {
            ArrayList userInvitedReward = userData["userInvitedReward"] as ArrayList;
            if (userInvitedReward != null)
            {
                // Replaces the whole collection. Dictionary.Add throws if two rewards share an id.
                InviteRewards = new Dictionary<int, InviteReward>();
                foreach (Hashtable t in userInvitedReward)
                {
                    InviteReward r = new InviteReward(t);
                    InviteRewards.Add(r.id, r);
                }
            }
        }

        if (userData.ContainsKey("userMails"))
        {
            Hashtable userMailData = userData["userMails"] as Hashtable;
            if (userMailData != null)
            {
                Mails = new Dictionary<int, Mail>();
                foreach (Hashtable t in userMailData.Values)
                {
                    Mail m = new Mail(t);
                    // Mails with status 4 are left out. As with invite rewards, a repeated id
                    // makes Add throw.
                    if(m.status != 4) Mails.Add(m.id, m);
                }
            }
        }

        if (userData.ContainsKey("sseller"))
        {
            ArrayList userSellerData = userData["sseller"] as ArrayList;
            if (userSellerData != null)
            {
                Sellers = new List<Seller>();
                foreach (Hashtable t in userSellerData)
                {
                    Sellers.Add(new Seller(t));
                }
            }
        }

        if (userData.ContainsKey("userBox"))
        {
            ArrayList userBoxData = userData["userBox"] as ArrayList;
            // Map boxes are accepted only when exactly 9 arrive; otherwise the previous dictionary
            // is kept. The adventure hero check below also needs 9 boxes.
            if (userBoxData != null && userBoxData.Count == 9)
            {
                MapBoxes = new Dictionary<string, MapBox>();
                foreach (Hashtable t in userBoxData)
                {
                    MapBox t_mapBox = new MapBox(t);
                    MapBoxes.Add(t_mapBox.code, t_mapBox);
                }
            }
        }

        if (userData.ContainsKey("notice"))
        {
            ArrayList notices = userData["notice"] as ArrayList;
            if(notices != null)
            {
                Notices = new List<Notice>();
                foreach (Hashtable n in notices)
                {
                    Notices.Add(new Notice(n));
                }
            }
        }

        // Assigned as received and may be null if the payload has no randoms.
        this.battleRandoms = (System.Collections.ArrayList)userData["randoms"];

        nextBattleids = new List<int>();

        if (userData["nextBattles"] != null)
        {
            ArrayList _nextBattleids = (System.Collections.ArrayList)userData["nextBattles"];
            // foreach with an int loop variable unboxes each element, so nextBattles must hold
            // boxed ints.
            foreach (int nid in _nextBattleids)
            {
                nextBattleids.Add(nid);
            }
        }

        // Types listed in uos are marked open directly, without CheckGradOpen's conditions, popups
        // or onGradOpened.
        ArrayList uos = userData["uos"] as ArrayList;
        if (uos != null)
        {
            for (int i = 0; i < uos.Count; i++)
            {
                mGradOpenDict[(global::GradOpenType)((int)uos[i])] = true;
            }
        }

        if(userData.ContainsKey("rankArena") && userData["rankArena"] != null)
        {
            // ArenaRank keeps its previous value when rankArena is absent or null.
            HashUtil.TryGetValue((Hashtable)userData["rankArena"], "rank", ref this.ArenaRank);
        }

        // The arena section and its score and grade fields are required; a missing one throws.
        Hashtable arena = (Hashtable)userData["arena"];
        ArenaScore = (int)arena["score"];
        ArenaGrade = (int)arena["grade"];

        // Starts energy regeneration; Dispose removes it.
        TaskManager.EnterFrame(Update);
        if (userData["userLoginReward"] != null)
        {
            Hashtable o = (Hashtable)userData["userLoginReward"];
            if ((int)o["status"] == 1)
            {
                // Rewards come as "a_b_c" groups separated by commas. For example "3_1001_2" gives
                // ItemType 3 followed by 1001 and 2, passed to Reward in that order.
                string[] arr = ((string)o["rewards"]).Split(',');
                LoginRewards = new Reward[arr.Length];
                for (int i = 0; i < LoginRewards.Length; ++i)
                {
                    string[] vs = arr[i].Split('_');
                    LoginRewards[i] = new Reward((ItemType)(int.Parse(vs[0])), int.Parse(vs[1]), int.Parse(vs[2]), null);
				}
            }
        }
        // Resets the derived lists so a second login does not keep stale entries.
        SevenDayRewards = new List<SevenDayReward>();
        Assistants = new List<Assistant>();
        Diamonds = new List<Diamond>();


        // Makes the handler's task events rebuild assistants and diamonds through UpdateTasks.
        onTaskUpdate += UpdateTasks;
        for (int i = 1; i <= Global.Player.maxLoginDay; i++)
        {
            // Column 2 of each Sevendays row is passed to SevenDayReward, and column 3 holds
            // reward strings separated by ';'.
            string[] r = DataBase.SelectWhere("Sevendays", i);
            List<Reward> rs = new List<Reward>();
            foreach(string r1 in r[3].Split(';'))
            {
                rs.Add(new Reward(r1));
            }
            SevenDayRewards.Add(new SevenDayReward(i, r[2], rs));
        }

        // One LOGIN diamond per earned but unclaimed day: loginReward 2 with loginDay 5 adds the
        // entries at indexes 2, 3 and 4. loginDay must not exceed maxLoginDay, or the index is out
        // of range.
        for (int i = Global.Player.loginReward; i < Global.Player.loginDay; i++)
            AddDiamond(DiamondType.LOGIN, SevenDayRewards[i]);

        foreach (Friend f in Friends.Values)
        {
            if (f.Status == FriendStatus.INVITE)
                AddAssistant(AssistantType.FRIEND_INVITE, f);
        }
        
        // A received gift still in SENT status from a known friend gets a FRIEND_GIFT assistant;
        // gifts from unknown senders are skipped.
        foreach(Hashtable sendtable in this.GotGifts)
        {
            int sendId = (int)sendtable["sendId"];
            GiftStatus status = ((GiftStatus)(int)sendtable["status"]);
            if(this.Friends.ContainsKey(sendId))
            {
                if(status == GiftStatus.SENT)
                {
                    AddAssistant(AssistantType.FRIEND_GIFT,Friends[sendId] );
                }
            }
           
        }

        // A friend boss gets an assistant only when the feature is open, its creator is a friend,
        // it is still attackable, and its Expire time is in the future.
        if (Global.Player.IsGradOpen(global::GradOpenType.FRIENDBOSS))
        {
            foreach (FriendBoss b in FriendBosses.Values)
            {
                if (Friends.ContainsKey(b.CreatorId) &&
                    b.Status == FriendBoss.StatusType.Attackable && b.Expire > Now.Seconds)
                {
                    AddAssistant(AssistantType.FRIEND_BOSS, b);
                }
            }
        }

        for (int i = 0; i < Sellers.Count; i++)
            AddAssistant(AssistantType.ADVENTURE_SELLER, Sellers[i]);

        
        // With mapBox 1, the ADVENTURE_HERO assistant is due only if BOX_S_REWARD has not been
        // claimed and all 9 boxes are loaded. With mapBox 0 it depends only on BOX_A_REWARD.
        if (Global.Player.IsGradOpen(global::GradOpenType.REMARKABLEHERO))
        {
            if (Global.Player.mapBox == 1 && !Global.Player.ContainsLiftLimit(LimitType.BOX_S_REWARD))
            {
                if (Global.Player.MapBoxes.Count == 9)
                {
                    AddAssistant(AssistantType.ADVENTURE_HERO);
                }
            }
            else if(Global.Player.mapBox == 0 && !Global.Player.ContainsLiftLimit(LimitType.BOX_A_REWARD))
            {
                AddAssistant(AssistantType.ADVENTURE_HERO);
            }
        }
        
        ArrayList chipReports = userData["oreReports"] as ArrayList;
        if (chipReports != null)
        {
            foreach (Hashtable t in chipReports)
            {
				AddAssistant(AssistantType.PIECESOFWAR, new ChipReport(t));
            }
        }
		
        // Builds the task assistants, the achievement diamonds and the compound counts from the
        // loaded missions. The null event is never read.
        UpdateTasks(null);

        Http = Global.Http;
        // The socket opens before listeners are added. Every protocol below, plus
        // ORE_REPORTNOTICE, is routed to the same httpRequestEventHandler.
        Http.OpenSocket();
        Http.AddEventListener(Protocol.MISSION_GETFNUM, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_CONFIRM, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_PUSHCONFIRM, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_REFUSE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_PUSHREFUSE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_INVITEFRIEND, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_PUSHINVITE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_SENDGIFT, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_ACCEPTGIFT, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_NEWGIFT, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_DEL, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_PUSHDEL, httpRequestEventHandler);
        Http.AddEventListener(Protocol.FRIEND_GETBOSSRESPONSE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_HELP, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_PUSHHELP, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_PUSHCHANGE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_PUSHKILL, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_GETBOSS, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_GETUSERBOSS, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_FIGHT, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_GETWBOSS, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_FIGHTWBOSS, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_GETWBOSSPRIZE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_GETUSERWBOSS, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOSS_SETUSERWBOSSCD, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BATTLE_FINISH, httpRequestEventHandler);
        Http.AddEventListener(Protocol.MISSION_PUSHACTIVE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.MISSION_PUSHFINISH, httpRequestEventHandler);
        Http.AddEventListener(Protocol.MISSION_GETPRIZE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.CHAT_TELL, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOX_PUSHAREWARD, httpRequestEventHandler);
        Http.AddEventListener(Protocol.MAIL_PUSHNEWMAIL, httpRequestEventHandler);
        Http.AddEventListener(Protocol.MISSION_GETUSERASS, httpRequestEventHandler);
        Http.AddEventListener(Protocol.ACTIVITY_GETLIST, httpRequestEventHandler);
        Http.AddEventListener(Protocol.BOX_GETUSERMAPBOX, httpRequestEventHandler);
        Http.AddEventListener(Protocol.USER_GETUSERBALANCE, httpRequestEventHandler);
        Http.AddEventListener(Protocol.USER_PUSHUSERBALANCE, httpRequestEventHandler);
        // First unlock pass with the full state loaded. It may pop messages, defer an alert in
        // GradOpenPopup, or send requests through Http.
        CheckGradOpen();
        Http.AddEventListener(Protocol.ORE_REPORTNOTICE, httpRequestEventHandler);
        // Registered after the first pass, so an unlock opened by that pass does not reach
        // FriendBossOpen.
        AddGradOpenedHandler(FriendBossOpen);
        

        // With a login reward the notice check waits for the reward window's callback; otherwise
        // it runs at once. The first new notice swaps UIHomeworldMenu for UINotice, and with no
        // new notice the menu opens.
        if(Global.Player.LoginRewards != null)
        {
            UIManager.Open<UILoginReward>().callback = () =>
            {
                bool isNewNotice = false;

                foreach(Notice n in Global.Player.Notices)
                {
                    if (n.IsNew())
                    {
                        isNewNotice = true;
                        UIManager.Replace<UIHomeworldMenu, UINotice>();
                        break;
                    }
                }
                if(!isNewNotice)
                    UIManager.Open<UIHomeworldMenu>();
            };
        }
        else
        {
            bool isNewNotice= false;

            foreach (Notice n in Global.Player.Notices)
            {
                if (n.IsNew())
                {
                    isNewNotice = true;
                    UIManager.Replace<UIHomeworldMenu, UINotice>();
                    break;
                }
            }
            if (!isNewNotice)
                UIManager.Open<UIHomeworldMenu>();
        }
        SDK.TrySetRoleInfo();
    }

	/// <summary>
	/// Raises one colour's count, then clamps all three to 20, 10 and 3 and raises onDiamondChange.
	/// The type's key must already exist, or the increment throws.
	/// </summary>
	public void AddCompoundCount(CompoundType type)
    {
        CompoundAccomplishedCounts[type]++;
        if(CompoundAccomplishedCounts[CompoundType.GREEN] > 20)
        {
            CompoundAccomplishedCounts[CompoundType.GREEN] = 20;
        }
        if(CompoundAccomplishedCounts[CompoundType.BLUE] > 10)
        {
            CompoundAccomplishedCounts[CompoundType.BLUE] = 10;
        }
        if(CompoundAccomplishedCounts[CompoundType.PURPLE] > 3)
        {
            CompoundAccomplishedCounts[CompoundType.PURPLE] = 3;
        }

        if(onDiamondChange != null)
        {
            onDiamondChange();
        }
    }

    /// <summary>
    /// Resets both count dictionaries, which also creates their keys, then scans Compounds. Opcodes
    /// uhcc2, uhcc3 and uhcc4 map to green, blue and purple. The accomplished count is the highest
    /// Count among tasks of that colour, so green tasks with Counts 5, 12 and 25 give 25, clamped
    /// to 20. Every EARNED task adds one to its colour's earned count.
    /// </summary>
    public void UpdateCompoundCounts()
    {
        CompoundAccomplishedCounts[CompoundType.GREEN] = 0;
        CompoundAccomplishedCounts[CompoundType.BLUE] = 0;
        CompoundAccomplishedCounts[CompoundType.PURPLE] = 0;

        CompoundEarnedCounts[CompoundType.GREEN] = 0;
        CompoundEarnedCounts[CompoundType.BLUE] = 0;
        CompoundEarnedCounts[CompoundType.PURPLE] = 0;

        foreach (Task task in Compounds.Values)
        {
            if(task.OpCode == "uhcc2")
            {
                if(CompoundAccomplishedCounts[CompoundType.GREEN] < task.Count)
                {
                    CompoundAccomplishedCounts[CompoundType.GREEN] = task.Count;
                }

                if(task.Status == TaskStatus.EARNED)
                {
                    CompoundEarnedCounts[CompoundType.GREEN]++;
                }
            }
            else if(task.OpCode == "uhcc3")
            {
                if(CompoundAccomplishedCounts[CompoundType.BLUE] < task.Count)
                {
                    CompoundAccomplishedCounts[CompoundType.BLUE] = task.Count;
                }

                if(task.Status == TaskStatus.EARNED)
                {
                    CompoundEarnedCounts[CompoundType.BLUE]++;
                }
            }
            else if(task.OpCode == "uhcc4")
            {
                if(CompoundAccomplishedCounts[CompoundType.PURPLE] < task.Count)
                {
                    CompoundAccomplishedCounts[CompoundType.PURPLE] = task.Count;
                }

                if(task.Status == TaskStatus.EARNED)
                {
                    CompoundEarnedCounts[CompoundType.PURPLE]++;
                }
            }
        }

        if (CompoundAccomplishedCounts[CompoundType.GREEN] > 20)
        {
            CompoundAccomplishedCounts[CompoundType.GREEN] = 20;
        }
        if (CompoundAccomplishedCounts[CompoundType.BLUE] > 10)
        {
            CompoundAccomplishedCounts[CompoundType.BLUE] = 10;
        }
        if (CompoundAccomplishedCounts[CompoundType.PURPLE] > 3)
        {
            CompoundAccomplishedCounts[CompoundType.PURPLE] = 3;
        }
        
        if (onDiamondChange != null)
        {
            onDiamondChange();
        }

    }

    /// <summary>
    /// Rebuilds the task-driven entries from the current dictionaries. The event argument is never
    /// read, so it may be null.
    /// </summary>
    void UpdateTasks(HttpRequestEvent evt)
    {
        int i = Assistants.Count;
        // Walks backwards so RemoveAt does not shift entries the loop has yet to visit.
        while (--i >= 0)
        {
            Assistant o = Assistants[i];
            if (o.type == AssistantType.ACHIEVEMENT
                || o.type == AssistantType.MISSION
                || o.type == AssistantType.DAILYMISSION)
                Assistants.RemoveAt(i);
        }

        foreach (Task t in Missions.Values)
        {
            // Every DAILYMISSION not yet EARNED is considered, but it gets an entry only when its
            // daily kind's feature is open; other daily kinds get no assistant.
            if (t.Type == TaskType.DAILYMISSION && t.Status != TaskStatus.EARNED)
            {
                if(t.DalyType == DalyMissionType.DALY_AREN && Global.Player.IsGradOpen(global::GradOpenType.ARENA))
                {
                    AddAssistant(AssistantType.DAILYMISSION, t);
                }
                else if (t.DalyType == DalyMissionType.DALY_ORE && Global.Player.IsGradOpen(global::GradOpenType.PIECESOFWAR))
                {
                    AddAssistant(AssistantType.DAILYMISSION, t);
                }
                else if(t.DalyType == DalyMissionType.DALY_ACTIVITY && Global.Player.IsGradOpen(global::GradOpenType.ACTIVITYOFDUNGEON))
                {
                    AddAssistant(AssistantType.DAILYMISSION, t);
                }
                else if(t.DalyType == DalyMissionType.DALY_FRIEND_BOSS && Global.Player.IsGradOpen(global::GradOpenType.FRIENDBOSS))
                {
                    AddAssistant(AssistantType.DAILYMISSION, t);
                }
            }
        }

        i = Diamonds.Count;
        while (--i >= 0)
        {
            Diamond t = Diamonds[i];
            if(t.type == DiamondType.ACHIEVEMENT)
                Diamonds.RemoveAt(i);
        }
        // Each AddAssistant call re-sorts the list and raises onAssistantChange. The final Sort
        // and notifications below run once more after the whole rebuild.
        foreach (Task t in AchivementsReward)
            AddAssistant(AssistantType.ACHIEVEMENT, t);
        foreach (Task t in MissionsReward)
        {
            if(t.Type != TaskType.DAILYMISSION)
                AddAssistant(AssistantType.MISSION, t);
            // Reward-ready missions with the opcode "achieve" also get an ACHIEVEMENT diamond,
            // which replaces the ones removed above.
            if (t.OpCode == "achieve")
            {
                AddDiamond(DiamondType.ACHIEVEMENT, t);
            }
        }

        UpdateCompoundCounts();

        Assistants.Sort();

        if (onAssistantChange != null)
            onAssistantChange();
        if (onDiamondChange != null)
            onDiamondChange();
    }

    /// <summary>
    /// Registered in InitUserData. When the friend boss feature opens, it asks the server for the
    /// user's bosses; the answer arrives as BOSS_GETUSERBOSS.
    /// </summary>
    void FriendBossOpen(global::GradOpenType type)
    {
        if (type == global::GradOpenType.FRIENDBOSS)
        {
            Http.Request(Protocol.PackBossGetUserBoss());
        }
    }

    /// <summary>
    /// Applies a server delta. changes reuses the login Init helpers section by section, and
    /// removes deletes ids from the owning dictionaries. Reward.enabled is on throughout, so new
    /// objects and gains are recorded and level or VIP changes rerun CheckGradOpen.
    /// </summary>
    internal void CommitChanges(Hashtable changes, Hashtable removes)
    {
        Reward.enabled = true;
        if (changes != null)
        {
            if (changes.Contains("user"))
            {
                InitUserInfo((Hashtable)changes["user"]);
            }
            if (changes.Contains("account"))
            {
                InitAccount((Hashtable)changes["account"]);
            }
            if (changes.Contains("extend"))
            {
                InitUserExtendInfo((Hashtable)changes["extend"]);
            }
            if (changes.Contains("heros"))
            {
                InitHeroList((ArrayList)changes["heros"]);
            }
            // Deltas use the key mbs for transformers, while the login payload uses mb.
            if (changes.Contains("mbs"))
            {
                InitTransformers((ArrayList)changes["mbs"]);
            }
            if (changes.Contains("items"))
            {
                InitItems((ArrayList)changes["items"]);
            }
            if (changes.Contains("equips"))
            {
                InitEquips((ArrayList)changes["equips"]);
            }
            if (changes.Contains("runes"))
            {
                InitRunes((ArrayList)changes["runes"]);
            }
            if (changes.Contains("totems"))
            {
                InitTotems((ArrayList)changes["totems"]);
            } 
            if (changes.Contains("chips"))
            {
                // Chips are only recorded in Reward; Player keeps no chip collection.
                ArrayList chips = changes["chips"] as ArrayList;
                if (chips != null)
                {
                    for (int i = 0; i < chips.Count; i++)
                    {
                        Hashtable t = (Hashtable)chips[i];
                        Reward.Add(ItemType.Chip, Convert.ToInt32(t["chipId"]), Convert.ToInt32(t["num"]));
                    }
                }
            }
            
            // Each limit entry is merged into its list. InitVipLimit recomputes the purchase
            // counts only when at least one entry arrived.
            bool ischanged = false;
            if (changes.Contains("dailyLimit"))
            {
                ArrayList limits = changes["dailyLimit"] as ArrayList;
                foreach (Hashtable limit in limits)
                {
                    UpdateUserLimit(limit, BuyLimit.DAY);
                    ischanged = true;
                }

            }
            if (changes.Contains("weekLimit"))
            {
                ArrayList limits = changes["weekLimit"] as ArrayList;
                foreach (Hashtable limit in limits)
                {
                    UpdateUserLimit(limit, BuyLimit.WEEK);
                    ischanged = true;
                }

            }
            if (changes.Contains("lifeLimit"))
            {
                ArrayList limits = changes["lifeLimit"] as ArrayList;
                foreach (Hashtable limit in limits)
                {
                    UpdateUserLimit(limit, BuyLimit.LIFEON);
                    ischanged = true;
                }
            }
            if (ischanged) InitVipLimit();
    

            propertyUpdated = true;
        }

        if (removes != null)
        {
            TryRemoveObject(removes, "heros", Heros);
            TryRemoveObject(removes, "mbs", Transformers);
            // Only bag collections lower BagSize, and only by the ids that were actually present.
            // Hero and transformer removals leave it unchanged.
            BagSize -= TryRemoveObject(removes, "items", Items);
            BagSize -= TryRemoveObject(removes, "equips", Equips);
            BagSize -= TryRemoveObject(removes, "runes", Runes);
            BagSize -= TryRemoveObject(removes, "totems", Totems);
        }

        Reward.enabled = false;
    }

    /// <summary>
    /// Offers at most one equip prompt for the rewards just gained. Below level 4 it does nothing;
    /// otherwise it stops at the first reward for which a prompt was opened.
    /// </summary>
    public bool CheckForUse<T>(Action cancelCallback = null) where T : UIBase
    {
        if (Global.Player.Level <= 3)//3开启
        {
            return false;
        }

        for (int i = 0; i < Reward.rewards.Count; i++)
        {
            if (CheckForUse<T>(Reward.rewards[i], cancelCallback))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true only if it opened a confirm or a totem prompt. Each reward kind is skipped
    /// until its feature is open. Accepting releases the battle, closes the win and lose windows
    /// and replaces window T with the matching equip view. Declining runs cancelCallback if one was
    /// given.
    /// </summary>
    public bool CheckForUse<T>(Reward r, Action cancelCallback = null) where T : UIBase
    {
        if (Global.Player.Level <= 3)//3开启
        {
            return false;
        }
        ItemType t = r.type;
        bool result = false;

        switch (t)
        { 
            case ItemType.Equip:
                if (!IsGradOpen(global::GradOpenType.EQUIPSYSTEM)) break;
                Equip newEquip = r.obj as Equip;
                if (newEquip != null)
                {
                    // The first team member for whom CanEquip is true gets the prompt. The break
                    // after it keeps to one dialog per reward.
                    foreach (Hero hero in Team)
                    {
                        if (hero != null && CanEquip(hero, newEquip))
                        {
                            result = true;
                            // The message is rich text: the hero and equip names are coloured by
                            // quality, and the dialog asks whether to go and equip.
                            UIManager.Confirm(string.Format("阵上英雄<font color='#{0}'>{1}</font>可穿戴<font color='#{2}'>{3}</font>，是否前往装备？", Global.GetQualityHexColor(hero.Quality), hero.Name, Global.GetQualityHexColor(newEquip.Quality), newEquip.Name), "提示", (bl) =>
                            {
                                if (bl)
                                {
                                    BattleGlobe.ReleaseBattle();
                                    UIManager.Close<UIBattleWin>();
                                    UIManager.Close<UIBattleLose>();
                                    UIManager.Replace<T, UIHeroEquip>().SetHero(hero, newEquip);
                                }
                                else
                                    if (cancelCallback != null) cancelCallback();
                            }, "前往", "取消", UIRichText.Direction.Left, 30);
                            break;
                        }
                    }
                }
                break;
            case ItemType.Rune:
                if (!IsGradOpen(global::GradOpenType.RUNE)) break;
                Rune newRune = r.obj as Rune;
                if (newRune != null)
                {
                    foreach (Hero h in Team)
                    {
                        if (h != null && CanEquip(h, newRune))
                        {
                            result = true;
                            UIManager.Confirm(string.Format("阵上英雄<font color='#{0}'>{1}</font>可穿戴<font color='#{2}'>{3}</font>，是否前往装备？", Global.GetQualityHexColor(h.Quality), h.Name, Global.GetQualityHexColor(newRune.Quality), newRune.Name), "提示", (bl) =>
                            {
                                if (bl)
                                {
                                    BattleGlobe.ReleaseBattle();
                                    UIManager.Close<UIBattleWin>();
                                    UIManager.Close<UIBattleLose>();
                                    UIManager.Replace<T, UIHeroRune>().SetHero(h, newRune);
                                }
                                else
                                    if (cancelCallback != null) cancelCallback();
                            }, "前往", "取消", UIRichText.Direction.Left, 30);
                            break;
                        }
                    }
                }
                break;
            // CanEquip(Totem) decides both conditions named in the existing note: a totem is worn,
            // and no other active totem has equal or higher quality.
            case ItemType.Totem: //能装备就提示更换 && 获得的图腾比当前的高
                if (!IsGradOpen(global::GradOpenType.TOTEMS)) break;
                Totem newTotem = r.obj as Totem;
                if (newTotem != null && CanEquip(newTotem))
                {
                    result = true;
                    UIManager.Confirm(string.Format("获得更高品质的图腾:\n<font color='#{0}'>{1}</font>\n是否设置出战？", Global.GetQualityHexColor(newTotem.Quality), newTotem.Name), "提示", (bl) =>
                     {
                         if (bl)
                         {
                             BattleGlobe.ReleaseBattle();
                             UIManager.Close<UIBattleWin>();
                             UIManager.Close<UIBattleLose>();
                             UIManager.Replace<T, UIHeroTotem>().LockTotem(newTotem);
                         }
                         else
                             if (cancelCallback != null) cancelCallback();
                     });
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Same as the parameterless overload, but only rewards of the given type are tried.
    /// </summary>
    public bool CheckForUse<T>(ItemType type, Action cancelCallback = null) where T : UIBase
    {
        if (Global.Player.Level <= 3)//3开启
        {
            return false;
        }
        for (int i = 0; i < Reward.rewards.Count; i++)
        {
            Reward r = Reward.rewards[i];
            if (r.type == type && CheckForUse<T>(r, cancelCallback)) return true;
        }
        return false;
    }

    /// <summary>
    /// Removes each listed id present in dict and returns how many were removed. Ids pass through
    /// Convert.ToInt32, so boxed longs or numeric strings match int keys. With ids [5, 9] and only
    /// 5 owned, it returns 1; a missing key returns 0.
    /// </summary>
    int TryRemoveObject(Hashtable table, string key, IDictionary dict)
    {
        int count = 0;

        if (table.Contains(key))
        {
            ArrayList arr = (ArrayList)table[key];
            for(int i = 0; i < arr.Count; i++)
            {
                int id = Convert.ToInt32(arr[i]);
                if (dict.Contains(id))
                {
                    dict.Remove(id);
                    count++;
                }
            }
        }

        return count;
    }

    void InitAccount(Hashtable data)
    {
        int getNum = 0;
        // The non-short-circuit | makes both reads run even when the first succeeds. Money is
        // rebuilt from both parts, for example coupon 50 and coin 30 give 80. Only the coupon read
        // supplies getNum, and a positive value is recorded as a Coin reward.
        if (HashUtil.TryGetValue(data, "coupon", ref mCoin1, ref getNum)
            | HashUtil.TryGetValue(data, "coin", ref mCoin2))
        {
            Money = mCoin1 + mCoin2;
            if (getNum > 0) Reward.Add(ItemType.Coin, 0, getNum);
        }
        if (HashUtil.TryGetValue(data, "vip", ref VipLevel))
        {
            // A VIP change can meet unlock conditions. The check runs only while Reward.enabled is
            // set, which is the case inside CommitChanges.
            if (Reward.enabled) CheckGradOpen();
        }
        HashUtil.TryGetValue(data, "sumRecharge", ref VipExp);
        HashUtil.TryGetValue(data, "loginTime", ref LoginTime);
    }

    void InitUserInfo(Hashtable userInfo)
    {
        int getNum = 0;

		HashUtil.TryGetValue(userInfo, "id", ref Id);
        // Re-applies the saved Fps preference, or App.DefaultFPS, every time a user section is
        // applied.
        UnityEngine.Application.targetFrameRate = UnityEngine.PlayerPrefs.GetInt("Fps",App.DefaultFPS);
        HashUtil.TryGetValue(userInfo, "accountId", ref AccountId);
        HashUtil.TryGetValue(userInfo, "name", ref Name);
        if (HashUtil.TryGetValue(userInfo, "exp", ref Exp, ref getNum)) Reward.Add(ItemType.UserExp, 0, getNum);
        if (HashUtil.TryGetValue(userInfo, "level", ref Level, ref getNum))
        {
            // The upgrade caps are recomputed before CheckGradOpen, so handlers raised by new
            // unlocks see caps for the new level.
            MAX_OTHER_UPGRADE_LEVEL = UnityEngine.Mathf.FloorToInt(Level * 1.5f);
            MAX_HERO_UPGRADE_LEVEL = Level * 2;
            if (Reward.enabled) CheckGradOpen();
            Reward.Add(ItemType.UserLevel, 0, getNum);
        }
        if(HashUtil.TryGetValue(userInfo, "gold", ref Gold, ref getNum)) Reward.Add(ItemType.Gold, 0, getNum);
        if(HashUtil.TryGetValue(userInfo, "achieve", ref AchievementPoints, ref getNum)) Reward.Add(ItemType.AchievePoint, 0, getNum);
        if(HashUtil.TryGetValue(userInfo, "lastEnergy", ref Energy, ref getNum)) Reward.Add(ItemType.Energy, 0, getNum);
        HashUtil.TryGetValue(userInfo, "maxEnergy", ref EnergyMax);
        HashUtil.TryGetValue(userInfo, "lastModify", ref EnergyModifyTimer);
        if(HashUtil.TryGetValue(userInfo, "lastBEnergy", ref BossEnergy, ref getNum)) Reward.Add(ItemType.Magicka, 0, getNum);
        HashUtil.TryGetValue(userInfo, "maxBEnergy", ref BossEnergyMax);
        if(HashUtil.TryGetValue(userInfo, "lastPKEnergy", ref PKEnergy, ref getNum)) Reward.Add(ItemType.PK, 0, getNum);
        HashUtil.TryGetValue(userInfo, "maxPKEnergy", ref PKEnergyMax);
        HashUtil.TryGetValue(userInfo, "lastPKModify", ref PKEnergyModifyTimer);
        HashUtil.TryGetValue(userInfo, "lastBModify", ref BossEnergyModifyTimer);
        HashUtil.TryGetValue(userInfo, "power", ref Power);
        HashUtil.TryGetValue(userInfo, "inviteCode", ref inviteCode);
        HashUtil.TryGetValue(userInfo, "invitedCode", ref invitedCode);
        if (userInfo.Contains("icon"))
        {
            // Convert.ToInt32 accepts whatever numeric type the payload uses for the icon.
            IconId = Convert.ToInt32(userInfo["icon"]);
        }
    }

    void InitUserExtendInfo(Hashtable userInfo)
    {
        int getNum = 0;
        // Growth in bag or hero slots is recorded as a reward only when HashUtil supplies a change
        // amount.
        if (HashUtil.TryGetValue(userInfo, "bagSize", ref BagSizeMax, ref getNum)) Reward.Add(ItemType.BagSlot, 0, getNum);
        if (HashUtil.TryGetValue(userInfo, "heroSize", ref HeroSize, ref getNum)) Reward.Add(ItemType.HeroSlot, 0, getNum);

        HashUtil.TryGetValue(userInfo, "grade", ref grade);
        HashUtil.TryGetValue(userInfo, "towerId", ref towerId);
        HashUtil.TryGetValue(userInfo, "towerLevel", ref towerLevel);
        HashUtil.TryGetValue(userInfo, "towerReward", ref towerReward);
        HashUtil.TryGetValue(userInfo, "towerAward", ref towerAward);
        HashUtil.TryGetValue(userInfo, "mcExpire", ref McExpire);
        HashUtil.TryGetValue(userInfo, "mapBox", ref mapBox);

        HashUtil.TryGetValue(userInfo, "totemOdds", ref totemOdds);
        HashUtil.TryGetValue(userInfo, "runeOdds", ref runeOdds);

        HashUtil.TryGetValue(userInfo, "loginDay", ref loginDay);
        HashUtil.TryGetValue(userInfo, "maxLoginDay", ref maxLoginDay);
        HashUtil.TryGetValue(userInfo, "loginReward", ref loginReward);
        HashUtil.TryGetValue(userInfo, "fund", ref GrowFundTime);
    }

    /// <summary>
    /// New heroes are created and placed in Team; existing ids are updated through UpdateHero.
    /// </summary>
    void InitHeroList(ArrayList heroDatas)
    {
        if (heroDatas != null)
        {
            for (int i = 0; i < heroDatas.Count; i++)
            {
                AddHero((Hashtable)heroDatas[i]);
            }
        }
    }

    void InitTransformers(ArrayList transDatas)
    {
        if (transDatas != null)
        {
            for (int i = 0; i < transDatas.Count; i++)
            {
                AddTransformer((Hashtable)transDatas[i]);
            }
        }
    }

    void InitInstances(ArrayList instances)
    {
        if (instances != null)
        {
            for (int i = 0; i < instances.Count; i++)
            {
                Hashtable t = (Hashtable)instances[i];
                // Replaces any existing record for the same dungeon id with the server's version.
                this.InstancesFighted[(int)t["id"]] = new BattleCheck(t);
            }
        }
    }

    void InitShopBarCD(ArrayList bars)
    {
        if (bars != null)
        {
            foreach (Hashtable t in bars)
            {
                int type = (int)t["type"];
                // The first entry per type wins. sTime stays at SBar's default when the entry has
                // no sTime.
                if (!ShopBarCD.ContainsKey(type))
                {
                    SBar bar = new SBar();
                    bar.type = type;
                    bar.time = (int)t["time"];
                    if (t.ContainsKey("sTime"))
                    {
                        bar.sTime = (int)t["sTime"];
                    }
                    ShopBarCD.Add(type, bar);
                }
            }
        }
    }

    void InitMissionEvents(Hashtable events)
    {
        if(events != null)
        {
            foreach(Hashtable t in events.Values)
            {
                int eventID = (int)t["id"];

                // Adds or replaces by event id, so a later payload overwrites an earlier event
                // with the same id.
                if (!MissionEvents.ContainsKey(eventID))
                {
                    MissionEvents.Add(eventID, new MissionEvent(t));
                }
                else
                {
                    MissionEvents[eventID] = new MissionEvent(t);
                }
            }
        }
    }

    void InitLimit(Hashtable userLimit)
    {
        // All three lists are recreated even when userLimit is null, so later lookups find empty
        // lists rather than null.
        lifeLimits = new List<Limit>();
        daliyLimits = new List<Limit>();
        weekLimits = new List<Limit>();
        if (userLimit != null)
        {
            AddLimits(lifeLimits, (ArrayList)userLimit["life"], BuyLimit.LIFEON);
            AddLimits(daliyLimits, (ArrayList)userLimit["daily"], BuyLimit.DAY);
            AddLimits(weekLimits, (ArrayList)userLimit["week"], BuyLimit.WEEK);
        }
        InitVipLimit();
    }
    /// <summary>
    /// For VIP levels 1 to 7, column 7 of the VIP row is a goods id; any lifetime GOODS_BUY limit
    /// with that id marks the level's chest as bought. The daily scan copies purchase counts for
    /// shop ids 13, 12 and 14. A count with no matching limit keeps its previous value rather than
    /// returning to 0.
    /// </summary>
    void InitVipLimit()
    {

        for (int v = 1; v <= VIPMaxLevel; v++)
        {
            string[] r = DataBase.SelectWhere("VIP", v);
            int id = int.Parse(r[7]);
            foreach (Limit l in lifeLimits)
            {
                if (l.typeId == LimitType.GOODS_BUY)
                {
                    if (l.limitId == id) PurchasedVIPChest[v] = true;
                }
            }

            foreach (Limit l in daliyLimits)
            {
                if (l.typeId == LimitType.GOODS_BUY)
                {
                    if (l.limitId == 13) PurchasedBossEnergyNum = l.limitNum;
                    else if (l.limitId == 12) PurchasedEnergyNum = l.limitNum;
                    else if (l.limitId == 14) PurchasedPKEnergyNum = l.limitNum;
                }
                else if (l.typeId == LimitType.BOX_A_REWARD)
                {
                    // Daily BOX_A_REWARD and BOX_S_REWARD limits feed SendGiftNum and
                    // AcceptGiftNum, which RestSendGiftNum and RestAcceptGiftNum subtract from the
                    // VIP limits.
                    SendGiftNum = l.limitNum;
                }
                else if (l.typeId == LimitType.BOX_S_REWARD)
                {
                    AcceptGiftNum = l.limitNum;
                }
            }
        }
    }
    /// <summary>
    /// Tags each Limit with the period of the list it joins, which the Limit data alone does not
    /// carry.
    /// </summary>
    void AddLimits(List<Limit> list, ArrayList limits, BuyLimit buyLimit)
    {
        if (limits != null)
        {
            for (int i = 0; i < limits.Count; i++)
            {
                Limit o = new Limit((Hashtable)limits[i]);
                o.buyLimit = buyLimit;
                list.Add(o);
            }
        }
    }
    /// <summary>
    /// The bag table must not be null, because it is indexed directly; an individual missing list
    /// is skipped by its helper.
    /// </summary>
    void InitBag(Hashtable bagData)
    {
        InitRunes(bagData["runes"] as ArrayList);
        InitItems(bagData["items"] as ArrayList);
        InitEquips(bagData["equips"] as ArrayList);
        InitTotems(bagData["totems"] as ArrayList);
    }
    void InitEquips(ArrayList equips)
    {
        if (equips != null)
        {
            for (int i = 0; i < equips.Count; i++)
            {
                AddEquip((Hashtable)equips[i]);
            }
        }
    }
    void InitItems(ArrayList items)
    {
        if (items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                AddItem((Hashtable)items[i]);
            }
        }
    }
    void InitRunes(ArrayList runes)
    {
        if (runes != null)
        {
            for (int i = 0; i < runes.Count; i++)
            {
                AddRune((Hashtable)runes[i]);
            }
        }
    }
    void InitTotems(ArrayList totems)
    {
        if (totems != null)
        {
            for (int i = 0; i < totems.Count; i++)
            {
                AddTotem((Hashtable)totems[i]);
            }
        }
    }

    /// <summary>
    /// Single dispatcher for every protocol registered in InitUserData. Most branches cast evt.data
    /// and its fields directly, so a response missing an expected field throws. Each branch updates
    /// state first and then raises the matching delegate, so subscribers see the new state.
    /// </summary>
    void httpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent evt = (HttpRequestEvent)e;
        if (e.Type == Protocol.CHAT_TELL)
        {
            // Chat messages are appended without limit and passed to onChat one by one.
            ChatMessage item = new ChatMessage(((HttpRequestEvent)e).data as Hashtable);
            this.ChatMessages.Add(item);
            if (onChat != null) onChat(item);
        }
        else if (evt.Type == Protocol.BOX_PUSHAREWARD)
        {
            Hashtable t1 = (Hashtable)evt.data;
            if (t1.ContainsKey("code") && t1.ContainsKey("userId"))
            {
                string code = t1["code"] as string;
                // The code from the push must already be a key in MapBoxes, or the indexer throws.
                // Acceptance time is the local clock, not a server value.
                MapBox mapBox = MapBoxes[code];
                if (mapBox != null)
                {
                    mapBox.acceptId = (int)t1["userId"];
                    mapBox.acceptTime = Now.Seconds;
                    if (onMapBox != null) onMapBox(mapBox);
                }
            }
        }
        else if (evt.Type == Protocol.MAIL_PUSHNEWMAIL)
        {
            Hashtable t = (Hashtable)evt.data;
            if (t.ContainsKey("userMail"))
            {
                Mail mail = new Mail((Hashtable)t["userMail"]);
                // A mail id already held is ignored, and no event is raised for it.
                if (!Mails.ContainsKey(mail.id))
                {
                    Mails.Add(mail.id, mail);
                    if (onMail != null) onMail(mail);
                    if (onMailsChange != null) onMailsChange();
                }
            }
        }
        else if(evt.Type == Protocol.MISSION_GETPRIZE)
        {
            Hashtable t = (Hashtable)evt.data;
            if(t.Contains("userMissions"))
            {
                // Reward claims send back updated missions. They are merged before onTaskUpdate,
                // which includes UpdateTasks, rebuilds assistants.
                InitTaskInfo((ArrayList)t["userMissions"]);
            }
            if (onTaskUpdate != null)
            {
                onTaskUpdate(evt);
            }
        }
        else if (evt.Type == Protocol.MISSION_GETFNUM)
        {
        }
        else if (evt.Type == Protocol.FRIEND_CONFIRM)
        {
            // Each confirmed id becomes CONFIRM, and onFriendUpdate runs once per id. An unknown
            // id makes UpdateFriend return null, and params wraps that null into a one-element
            // array.
            ArrayList ids = (ArrayList)((Hashtable)evt.data)["userDetail"];
            foreach (int id in ids)
            {
                if (onFriendUpdate != null)
                {
                    onFriendUpdate(evt, UpdateFriend(id, FriendStatus.CONFIRM));
                }
            }
        }
        else if (evt.Type == Protocol.FRIEND_GETBOSSRESPONSE)
        {
            Hashtable t = (Hashtable)evt.data;
            if (t != null)
            {
                // Only friends already known get their help and response counts updated. One
                // notification follows, even when res is empty.
                ArrayList arr = (ArrayList)t["res"];
                if (arr != null)
                {
                    for (int i = 0; i < arr.Count; i++)
                    {
                        Hashtable h = arr[i] as Hashtable;
                        if (h != null)
                        {
                            int id = Convert.ToInt32(h["friendId"]);
                            if (Friends.ContainsKey(id))
                            {
                                Friend f = this.Friends[id];
                                f.HelpCount = Convert.ToInt32(h["help"]);
                                f.ResponseCount = Convert.ToInt32(h["response"]);
                            }
                        }
                    }
                }
            }
            if (onFriendUpdate != null)
            {
                onFriendUpdate(evt);
            }
        }
        else if (evt.Type == Protocol.FRIEND_PUSHCONFIRM)
        {
            Hashtable t = (Hashtable)evt.data;
            if (t != null)
            {
                Hashtable f = (Hashtable)t["userDetail"];
                if (f != null)
                {
                    Friend friend = new Friend(f);
                    // A friend already in Friends is left unchanged and raises no event.
                    if (!Friends.ContainsKey(friend.Id))
                    {
                        Friends[friend.Id] = friend;
                        if (onFriendUpdate != null)
                        {
                            onFriendUpdate(evt);
                        }
                    }
                }
            }
        }
        else if (evt.Type == Protocol.FRIEND_REFUSE)
        {
            ArrayList ids = (ArrayList)((Hashtable)evt.data)["refuse"];
            foreach (int id in ids)
            {
                if (onFriendUpdate != null)
                {
                    onFriendUpdate(evt, UpdateFriend(id, FriendStatus.REFUSE));
                }
            }
        }
        else if (evt.Type == Protocol.FRIEND_PUSHREFUSE) { }
        else if (evt.Type == Protocol.FRIEND_INVITEFRIEND)
        {
            UIManager.Message("已发送好友申请！", 3000);
        }
        else if (evt.Type == Protocol.FRIEND_PUSHINVITE)
        {
            Hashtable friend = (Hashtable)((Hashtable)evt.data)["invite"];
            int fId = (int)friend["friendId"];
            if (!Friends.ContainsKey(fId))
            {
                // The invite payload lacks the id, status and loginTime fields, so they are filled
                // in before the Friend is built: id from friendId, status set to 1, and loginTime
                // from the push's serverTime.
                friend["id"] = friend["friendId"];
                friend["status"] = 1;
                friend["loginTime"] = ((Hashtable)evt.data)["serverTime"];
                InitFriend(friend);
                if (onFriendUpdate != null)
                {
                    onFriendUpdate(evt);
                }
                AddAssistant(AssistantType.FRIEND_INVITE, Friends[fId]);
            }
        }
        else if (evt.Type == Protocol.FRIEND_DEL)
        {
            // Deletes every listed id, then raises one notification for the whole batch.
            ArrayList ids = (ArrayList)((Hashtable)evt.data)["delFriend"];
            foreach (int id in ids)
            {
                DeleteFriend(id);
            }
            if (onFriendUpdate != null)
            {
                onFriendUpdate(evt);
            }
        }
        else if (evt.Type == Protocol.FRIEND_PUSHDEL)
        {
            Hashtable t = (Hashtable)evt.data;
            if (t != null)
            {
                Hashtable f = (Hashtable)t["delFriend"];
                if (f != null)
                {
                    int fId = 0;
                    // fId stays 0 when friendId is missing, and that case is skipped.
                    HashUtil.TryGetValue(f, "friendId", ref fId);
                    if (fId != 0)
                    {
                        DeleteFriend(fId);
                        if (onFriendUpdate != null)
                        {
                            onFriendUpdate(evt);
                        }
                    }
                }
            }
        }
        else if (evt.Type == Protocol.FRIEND_SENDGIFT)
        {
            if (evt.data != null)
            {
                // newGift is an array here, and only its first element is used. The same gift goes
                // into SendGifts and to every friend's InitGift.
                Hashtable gift = (Hashtable)((ArrayList)((Hashtable)evt.data)["newGift"])[0];
                if (gift != null)
                {
                    SendGifts.Add(gift);
                    InitGifts(gift);
                    if (onFriendUpdate != null)
                    {
                        onFriendUpdate(evt);
                    }
                }
            }
        }
        else if (evt.Type == Protocol.FRIEND_ACCEPTGIFT)
        {
            if (onFriendUpdate != null)
            {
                onFriendUpdate(evt);
            }
        }
        else if (evt.Type == Protocol.FRIEND_NEWGIFT)
        {
            // Here newGift is a single table. A gift from a known friend also gets a FRIEND_GIFT
            // assistant, added after subscribers are notified.
            Hashtable gift = (Hashtable)((Hashtable)evt.data)["newGift"];
            GotGifts.Add(gift);
            InitGifts(gift);
            if (onFriendUpdate != null)
            {
                onFriendUpdate(evt);
            }

            int sendId = (int)gift["sendId"];
            if (Friends.ContainsKey(sendId))
            {
                AddAssistant(AssistantType.FRIEND_GIFT, Friends[sendId]);
            }
        }
        else if (evt.Type == Protocol.BOSS_HELP)
        {
            Hashtable t = (Hashtable)evt.data;
            if (t.ContainsKey("friendIds"))
            {
                UpdateFriendBossesHelper(t["friendIds"] as ArrayList);
            }
            if (onFriendBossUpdate != null)
            {
                onFriendBossUpdate(evt);
            }
        }
        else if (evt.Type == Protocol.BOSS_PUSHHELP)
        {
            // Ignored until the friend boss feature is open, and only bosses not yet known are
            // added. When UIFriendBoss is open it is notified and the boss details are requested;
            // otherwise UIFriendBoss.NeedRefresh makes the window reload later.
            if (Global.Player.IsGradOpen(global::GradOpenType.FRIENDBOSS))
            {
                Hashtable t = (Hashtable)evt.data;
                if (!FriendBosses.ContainsKey((int)t["bossId"]))
                {
                    FriendBoss boss = new FriendBoss(null);
                    boss.Born(t);
                    FriendBosses[boss.Id] = boss;
                    UIPushAlert.Init(UIPushAlert.PushType.FRIENDBOSSHELP, t);
                    if (UIManager.Exist<UIFriendBoss>())
                    {
                        if (onFriendBossUpdate != null)
                        {
                            onFriendBossUpdate(evt);
                        }
                        Http.Request(Protocol.PackBossGetBoss((int)t["bossId"]));
                    }
                    else
                    {
                        UIFriendBoss.NeedRefresh = true;
                        if (onFriendBossUpdate != null)
                        {
                            onFriendBossUpdate(evt);
                        }
                    }

                    // The assistant follows the same rule as login: only bosses created by a
                    // friend.
                    if (Friends.ContainsKey(boss.CreatorId))
                    {
                        AddAssistant(AssistantType.FRIEND_BOSS, boss);
                    }
                }
            }

        }
        else if (evt.Type == Protocol.BOSS_PUSHCHANGE)
        {
            if (Global.Player.IsGradOpen(global::GradOpenType.FRIENDBOSS))
            {
                Hashtable t = (Hashtable)evt.data;
                int bossId = (int)t["bossId"];
                if (FriendBosses.ContainsKey(bossId))
                {
                    // The push's serverTime is passed to UpdateArousal. Bosses not already known
                    // are ignored without an alert.
                    FriendBosses[bossId].UpdateArousal((int)t["serverTime"]);
                    UIPushAlert.Init(UIPushAlert.PushType.FRIENDBOSSAROUSAL, t);
                    if (UIManager.Exist<UIFriendBoss>())
                    {
                        if (onFriendBossUpdate != null)
                        {
                            onFriendBossUpdate(evt);
                        }
                        Http.Request(Protocol.PackBossGetBoss(bossId));
                    }
                    else
                    {
                        UIFriendBoss.NeedRefresh = true;
                        if (onFriendBossUpdate != null)
                        {
                            onFriendBossUpdate(evt);
                        }
                    }
                }
            }
        }
        else if (evt.Type == Protocol.BOSS_PUSHKILL)
        {
            if (Global.Player.IsGradOpen(global::GradOpenType.FRIENDBOSS))
            {
                Hashtable t = (Hashtable)evt.data;
                int bossId = (int)t["bossId"];
                if (FriendBosses.ContainsKey(bossId))
                {
                    // The assistant is removed before Dead is called. The alert and refresh run
                    // even when the boss id is unknown.
                    RemoveAssistant(AssistantType.FRIEND_BOSS, FriendBosses[bossId]);
                    FriendBosses[bossId].Dead();
                }
                UIPushAlert.Init(UIPushAlert.PushType.FRIENDBOSSDEADED, t);
                if (UIManager.Exist<UIFriendBoss>())
                {
                    if (onFriendBossUpdate != null)
                    {
                        onFriendBossUpdate(evt);
                    }
                    Http.Request(Protocol.PackBossGetBoss(bossId));
                }
                else
                {
                    UIFriendBoss.NeedRefresh = true;
                    if (onFriendBossUpdate != null)
                    {
                        onFriendBossUpdate(evt);
                    }
                }
            }
        }
        else if (evt.Type == Protocol.BOSS_GETUSERBOSS)
        {
            Hashtable t = evt.data as Hashtable;
            if (t != null)
            {
                InitFriendBosses((ArrayList)t["userBoss"]);
                InitFriendBossesHelper((Hashtable)t["help"]);
                UpdateFriendBossesDetail((ArrayList)t["creates"]);
                if (onFriendBossUpdate != null)
                {
                    onFriendBossUpdate(evt);
                }
            }
        }
        else if (evt.Type == Protocol.BOSS_GETBOSS)
        {
            FriendBoss boss = UpdateFriendBossesAttacker((ArrayList)((Hashtable)evt.data)["boss"]);
            if (onFriendBossUpdate != null)
            {
                onFriendBossUpdate(evt, boss);
            }
        }
        else if (evt.Type == Protocol.BOSS_FIGHT)
        {
            Hashtable t = (Hashtable)evt.data;
            Hashtable st = (Hashtable)t["header"];
            int update = 0;
            HashUtil.TryGetValue(t, "update", ref update);
            int id = (int)st["bossId"];
            if (FriendBosses.ContainsKey(id))
            {
                FriendBoss boss = FriendBosses[id];
                Hashtable attacker = (Hashtable)t["addEntity"];
                // Every fight counts one attack and updates the attacker from the header and
                // addEntity. UpdateArousal runs only when the server flags update and the attacker
                // carries a positive time.
                boss.AttackedCount++;
                boss.UpdateAttacker(st, attacker);
                if (update > 0)
                {
                    int time = 0;
                    HashUtil.TryGetValue(attacker, "time", ref time);
                    if (time > 0)
                    {
                        boss.UpdateArousal(time);
                    }
                }
            }
            if (onFriendBossUpdate != null)
            {
                onFriendBossUpdate(evt);
            }
        }
        else if(evt.Type == Protocol.BOSS_GETWBOSS)
        {
            Hashtable t1 = evt.data as Hashtable;
            if(t1 != null)
            {
                Hashtable t2 = t1["res"] as Hashtable;
                if(t2 != null)
                {
                    Hashtable t3 = t2["swboss"] as Hashtable;
                    // Builds WorldBoss from the data if none exists, otherwise updates it in
                    // place. selfRank is optional, while userNum is read through HashUtil.
                    if (this.WorldBoss == null) this.WorldBoss = new WorldBoss(t3);
                    else this.WorldBoss.Update(t3);
                    HashUtil.TryGetValue(t2, "userNum", ref this.WorldBoss.UserNum);
                    if (t2.ContainsKey("selfRank"))
                        this.WorldBoss.SelfRank = Convert.ToInt32(t2["selfRank"]);

                    if (onWorldBossUpdate != null)
                    {
                        onWorldBossUpdate(evt);
                    }
                }
            }
        }
        else if(evt.Type == Protocol.BOSS_FIGHTWBOSS)
        {
            Hashtable evtData1 = evt.data as Hashtable;
            if(evtData1 != null)
            {
                Hashtable t2 = evtData1["res"] as Hashtable;
                if(t2 != null)
                {
                    // selfRank is converted without a presence check and handed to UpdateDetail
                    // with the userWBoss data.
                    int rank = Convert.ToInt32(t2["selfRank"]);
                    Hashtable t3 = t2["swboss"] as Hashtable;
                    if (this.WorldBoss == null) this.WorldBoss = new WorldBoss(t3);
                    this.WorldBoss.Update(t3);
                    Hashtable t4 = t2["userWBoss"] as Hashtable;
                    this.WorldBoss.UpdateDetail(rank, t4);

                     if (onWorldBossUpdate != null)
                     {
                         onWorldBossUpdate(evt);
                     }
                }
            }
        }
        else if(evt.Type == Protocol.BOSS_GETWBOSSPRIZE)
        {
            this.WorldBossReward = null;
            if (onWorldBossUpdate != null)
            {
                onWorldBossUpdate(evt);
            }
        }
        else if(evt.Type == Protocol.BOSS_GETUSERWBOSS)
        {
            Hashtable evtData = evt.data as Hashtable;
            if(evtData != null)
            {
                Hashtable res = evtData["res"] as Hashtable;
                if(res != null)
                {
                    if(res.ContainsKey("userWBossPrize"))
                        this.WorldBossReward = res["userWBossPrize"] as Hashtable;
                    else
                        this.WorldBossReward = null;
                    if (res.ContainsKey("userWBoss"))
                    {
                        Hashtable ts = res["userWBoss"] as Hashtable;
                        if(ts != null)
                        {
                            this.WorldBoss.UpdateDetail(-1, ts);
                            HashUtil.TryGetValue(ts, "lastTime", ref WorldBossAtkCD);
                            // Next allowed attack time: with lastTime 1000 and BossAtkCD 60,
                            // WorldBossAtkCD becomes 1060.
                            WorldBossAtkCD += WorldBoss.BossAtkCD;
                        }
                    }
                }
                else
                {
                    // A response without res clears both the pending prize and the cooldown.
                    // Subscribers are notified in every case.
                    this.WorldBossReward = null;
                    this.WorldBossAtkCD = 0;
                }
            }
            if (onWorldBossUpdate != null)
            {
                onWorldBossUpdate(evt);
            }
        }
        else if(evt.Type == Protocol.BOSS_SETUSERWBOSSCD)
        {
            Hashtable t = evt.data as Hashtable;
            if(t != null && t.ContainsKey("res"))
            {
                HashUtil.TryGetValue(t, "res", ref WorldBossAtkCD);
                if (onWorldBossUpdate != null)
                {
                    onWorldBossUpdate(evt);
                }
            }
        }
        else if (evt.Type == Protocol.BATTLE_FINISH)
        {
            Hashtable t = (Hashtable)evt.data;
            if (t.ContainsKey("boss"))
            {
                if ((Hashtable)t["boss"] != null)
                {
                    // The boss in a battle result replaces any stored boss with the same id and is
                    // marked as created by this player.
                    InitFriendBoss((Hashtable)t["boss"]).PlayerCreator();
                    if (onFriendBossUpdate != null)
                    {
                        onFriendBossUpdate(evt);
                    }
                }
            }
        }
        else if (evt.Type == Protocol.MISSION_PUSHACTIVE || evt.Type == Protocol.MISSION_PUSHFINISH)
        {

            Hashtable t = evt.data as Hashtable;
            if (t != null)
            {
                // Active and finished pushes merge the same way. For finish pushes, each returned
                // task shows a three-second popup with its name and plays a sound.
                List<Task> updateTasks = InitTaskInfo((ArrayList)t["res"]);
                if (evt.Type == Protocol.MISSION_PUSHFINISH)
                {
                    foreach (Task task in updateTasks)
                    {
						UIManager.Popup("<font color='0x00ff00'>"+task.Name+"</font>已完成!", 3000);
                        AudioManager.PlaySound("UI_SoundNormal1004");
                    }
                }
                if (onTaskUpdate != null)
                {
                    onTaskUpdate(evt);
                }
            }
        }
        else if (evt.Type == Protocol.MISSION_GETUSERASS) //获取成就任务
        {
            Hashtable t = (Hashtable)evt.data;
            if (t.ContainsKey("res"))
            {
                if (t["res"] != null)
                {
                    t = (Hashtable)t["res"];
                    // res maps opcodes to progress values, and the same map is applied to all
                    // eight task dictionaries.
                    UpdateTaskProgress(t, this.Activities);
                    UpdateTaskProgress(t, this.Achivements);
                    UpdateTaskProgress(t, this.Missions);
                    UpdateTaskProgress(t, this.Compounds);

                    UpdateTaskProgress(t, this.MissionGrowFund);
                    UpdateTaskProgress(t, this.MissionAddCharge);
                    UpdateTaskProgress(t, this.MissionAddConsume);
                    UpdateTaskProgress(t, this.MissionMaxCharge);
                }
            }
            if (onTaskUpdate != null)
            {
                onTaskUpdate(evt);
            }
        }
        else if (evt.Type == Protocol.BOX_GETUSERMAPBOX)
        {
            Hashtable t = (Hashtable)evt.data;
            if (t.ContainsKey("res"))
            {
                if (t["res"] != null)
                {
                    ArrayList boxs = t["res"] as ArrayList;
                    // As at login, the boxes are replaced only when exactly 9 arrive. mapBox is
                    // updated independently of that check.
                    if (boxs != null && boxs.Count == 9)
                    {
                        MapBoxes = new Dictionary<string, MapBox>();
                        foreach (Hashtable item in boxs)
                        {
                            MapBox mapBox = new MapBox(item);
                            MapBoxes.Add(mapBox.code, mapBox);
                        }
                    }
                }
            }
            if (t.ContainsKey("mapBox"))
            {
                this.mapBox = (int)t["mapBox"];
            }
        }
        else if (e.Type == Protocol.USER_PUSHUSERBALANCE)
        {
            // A balance push triggers a balance request. Its answer, USER_GETUSERBALANCE, reloads
            // the account, marks properties changed and shows a top-up success popup.
            this.Http.Request(Protocol.PackUserGetUserBalance());
        }
        else if (e.Type == Protocol.USER_GETUSERBALANCE)
        {
            this.InitAccount((Hashtable)evt.data);
            this.propertyUpdated = true;
            UIManager.Popup("充值成功，请检查钻石数量", 3000);
        }
        else if (evt.Type == Protocol.ORE_REPORTNOTICE)
        {
            Hashtable t = (Hashtable)evt.data;
			// Each ore report notice adds one PIECESOFWAR assistant.
			AddAssistant(AssistantType.PIECESOFWAR, new ChipReport((Hashtable)t ["report"]));
        }
    }

    /// <summary>
    /// Only OPENED or ACCOMPLISHED tasks are updated, and several tasks can share one opcode, so
    /// one value may advance many tasks.
    /// </summary>
    void UpdateTaskProgress(Hashtable updateDatas, Dictionary<int, Task> taskDatas)
    {
        foreach (Task task in taskDatas.Values)
        {
            if (task.Status == TaskStatus.ACCOMPLISHED || task.Status == TaskStatus.OPENED)
            {
                if (updateDatas.ContainsKey(task.OpCode))
                {
                    task.CalcCount(updateDatas[task.OpCode]);
                }
            }
        }
    }

    /// <summary>
    /// 等级开放更新
    /// </summary>
    void CheckGradOpen()
    {
        // Row columns used: 0 type, 3 required level, 4 required VIP level, 5 required dungeon id,
        // 9 view mode, 10 popup text. A type already in mGradOpenDict is skipped, so each unlock
        // happens once. For example, a row needing level 10, VIP 0 and dungeon 0 opens as soon as
        // Level reaches 10.
        Dictionary<string, string[]> table = DB.getTab("GradeOpen");
        foreach (string[] row in table.Values)
        {
            global::GradOpenType type = (global::GradOpenType)int.Parse(row[0]);
            if (mGradOpenDict.ContainsKey(type)) continue;
            
            int levelLimit = int.Parse(row[3]);
            if (Level < levelLimit) continue;

            int vipLevelLimit = int.Parse(row[4]);
            if (VipLevel < vipLevelLimit) continue;

            int dungeonId = int.Parse(row[5]);
            // A dungeon id of 0 or less means no dungeon is required; otherwise that id must be in
            // InstancesFighted.
            if(dungeonId > 0)
                if (!InstancesFighted.ContainsKey(dungeonId)) continue; 

            mGradOpenDict[type] = true;

            int openView = int.Parse(row[9]);
            // View mode 1 pops the text at once, and mode 2 defers a modal alert. If several
            // deferred unlocks open in one pass, only the last is kept.
            if (openView == 1)
            {
                UIManager.Popup(row[10], 3000);
            }
            else if (openView == 2)
            {
                this.GradOpenPopup = type;
            }

            if (onGradOpened != null)
            {
                onGradOpened(type);
            }

            if (type == global::GradOpenType.REMARKABLEHERO)
            {
                // Loads the map boxes and adds the hero assistant, which needs Http to be
                // assigned.
                this.Http.Request(Protocol.PackBoxGetUserMapBox());
                AddAssistant(AssistantType.ADVENTURE_HERO);
            }
            // Daily mission assistants depend on these four features, so opening any of them
            // rebuilds the task entries.
            if(type == global::GradOpenType.ARENA || type == global::GradOpenType.PIECESOFWAR
                || type == global::GradOpenType.ACTIVITYOFDUNGEON || type == global::GradOpenType.FRIENDBOSS )
            {
                UpdateTasks(null);
            }
        }
    }

    /// <summary>
    /// Shows the pending unlock alert and runs callback when it is closed. With nothing pending the
    /// callback runs at once. Returns true only if an alert was shown, and the pending type is
    /// cleared so it shows once. 0 is not a member of global::GradOpenType and means none pending.
    /// </summary>
    public bool CheckGradOpenPopup(Action callback)
    {
        if (this.GradOpenPopup != 0)
        {
            // Column 10 of GradeOpen, the same text CheckGradOpen pops for mode 1, is shown as a
            // titled alert.
            UIManager.Alert(DataBase.SelectWhere("GradeOpen", 10, (int)this.GradOpenPopup), "重要提示", callback, "知道了");
            this.GradOpenPopup = 0;
            return true;
        }
        else
        {
            if (callback != null) callback();
        }
        return false;
    }


    /// <summary>
    /// Keeps Team in step with Position, which is 1-based, with 0 meaning not placed. Moving a hero
    /// from 2 to 4 clears Team[1]; any hero in Team[3] gets Position 0 and is overwritten by the
    /// moved hero. heroId must be a key, since the indexer throws otherwise; AddHero calls this
    /// only after TryGetValue succeeds.
    /// </summary>
    void UpdateHero(int heroId, Hashtable heroData)
    {
        Hero hero = Heros[heroId];
        if (hero != null)
        {
            int oldPos = hero.Position;
            hero.Update(heroData);
            int newPos = hero.Position;
            if (oldPos != newPos)
            {
                if (oldPos != 0)
                {
                    Team[oldPos - 1] = null;
                }
                if (newPos != 0)
                {
                    Hero oldHero = Team[newPos - 1];
                    if (oldHero != null)
                    {
                        oldHero.Position = 0;
                    }

                    Team[newPos - 1] = hero;
                }
            }
        }
    }

    void UpdateHero(Hashtable heroData)
    {
        // The (int) cast needs the id to be a boxed int, unlike AddHero, which uses
        // Convert.ToInt32.
        UpdateHero((int)heroData["id"], heroData);
    }

    /// <summary>
    /// Existing ids are updated silently. A new hero is stored, placed in Team when its Position is
    /// nonzero, and recorded as a Hero reward.
    /// </summary>
    Hero AddHero(Hashtable heroData)
    {
        int id = Convert.ToInt32(heroData["id"]);
        Hero hero;  
        if (Heros.TryGetValue(id, out hero))
        {
            UpdateHero(id, heroData);
        }
        else
        {
            hero = new Hero(heroData);
            this.Heros[hero.Id] = hero;

            if (hero.Position != 0)
            {
                Team[hero.Position - 1] = hero;
            }
            Reward.Add(ItemType.Hero, hero.HeroId, 1, hero);
        }
        return hero;
    }

    /// <summary>
    /// Looks up by instance id and returns null when absent.
    /// </summary>
    public Hero GetHero (int HeroId)
    {
        Hero hero;
        Heros.TryGetValue(HeroId,out hero);
        return hero;
    }

    /// <summary>
    /// Matches the template id, not the instance id, and reads Global.Player.
    /// </summary>
    public bool HaveHeroType(int HeroEntryId)
    {
        foreach (Hero hero in Global.Player.Heros.Values)
        {
            if (hero.HeroId == HeroEntryId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sums the amounts of every stack with this entry id; none gives 0.
    /// </summary>
    public int GetItemCount(int entryId)
    {
        int result = 0;
        foreach (Item i in Items.Values)
        {
            if (i.EntryId == entryId) result += i.Amount;
        }
        return result;
    }

    public bool HasEmptySlot()
    {
        return BagSize < BagSizeMax;
    }

    /// <summary>
    /// Estimates whether count more units fit. The first stack of entryId in Items that is not full is used.
    /// If the whole amount fits there, true. Otherwise its free room is taken off and its maximum
    /// becomes the stack size. Without such a stack the size comes from column 8 of Props. With a
    /// stack at 95 of 99 and count 10, 4 remain, which need CeilToInt(4 / 99) = 1 free slot.
    /// </summary>
    public bool CanAddItem(int entryId, int count)
    {
        int maxAmount = 0;
        foreach (Item i in Items.Values)
        {
            if (i.EntryId == entryId && i.Amount < i.AmountMax)
            {
                if (i.Amount + count <= i.AmountMax)
                {
                    return true;
                }
                else
                {
                    maxAmount = i.AmountMax;
                    count -= i.AmountMax - i.Amount;
                    break;
                }
            }
        }
        if (maxAmount == 0)
        {
            maxAmount = DataBase.SelectWhereInt("Props",8, entryId);
        }
        // Remaining units are divided by the stack size and rounded up, then compared with the
        // free slots. With no partial stack and count 0, nothing is needed, so the result is true
        // even with a full bag.
        return UnityEngine.Mathf.CeilToInt((float)count / maxAmount) <= (BagSizeMax - BagSize);
    }

    /// <summary>
    /// Each new rune id adds a Rune reward and one bag slot; an existing id is only updated.
    /// </summary>
    Rune AddRune(Hashtable itemData)
    {
        int id = Convert.ToInt32(itemData["id"]);
        Rune rune;
        if (Runes.TryGetValue(id, out rune))
        {
            rune.Update(itemData);
        }
        else
        {
            Runes[id] = rune = new Rune(itemData);
            Reward.Add(ItemType.Rune, rune.EntryId, 1, rune);
            BagSize++;
        }
        return rune;
    }

    /// <summary>
    /// Same pattern as AddRune for totems.
    /// </summary>
    Totem AddTotem(Hashtable itemData)
    {
        int id = Convert.ToInt32(itemData["id"]);
        Totem totem;
        if (Totems.TryGetValue(id, out totem))
        {
            totem.Update(itemData);
        }
        else
        {
            Totems[id] = totem = new Totem(itemData);
            Reward.Add(ItemType.Totem, totem.EntryId, 1, totem);
            BagSize++;
        }
        return totem;
    }

    /// <summary>
    /// Same pattern, except that new items are not recorded in Reward.
    /// </summary>
    Item AddItem(Hashtable itemData)
    {
        int id = Convert.ToInt32(itemData["id"]);
        Item item;
        if (Items.TryGetValue(id, out item))
        {
            item.Update(itemData);
        }
        else
        {
            Items[id] = item = new Item(itemData);
            BagSize++;
        }
        return item;
    }

    /// <summary>
    /// Same pattern for equips, which are recorded as Equip rewards.
    /// </summary>
    Equip AddEquip(Hashtable equipData)
    {
        int id = Convert.ToInt32(equipData["id"]);
        Equip equip;
        if (Equips.TryGetValue(id, out equip))
        {
            equip.Update(equipData);
        }
        else
        {
            Equips[id] = equip = new Equip(equipData);
            Reward.Add(ItemType.Equip, equip.EntryId, 1, equip);
            BagSize++;
        }
        return equip;
    }

    /// <summary>
    /// True when the hero wears nothing else in the new equip's position, or wears this same equip
    /// there. CheckForUse prompts only in that case.
    /// </summary>
    public bool CanEquip(Hero hero, Equip newEquip)
    {
        List<Equip> eqs = hero.GetEquipList();
        foreach (Equip oldEquip in eqs)
        {
            if (oldEquip != newEquip && oldEquip.Position == newEquip.Position) return false;
        }
        return true;
    }

    /// <summary>
    /// With fewer than 6 runes, false if the hero already has a different rune of the same EntryId.
    /// With 6 or more runes it returns true without checking.
    /// </summary>
    public bool CanEquip(Hero hero, Rune newRune)
    {
        List<Rune> heroRunes = hero.GetRuneList();
        if (heroRunes.Count < 6)
        {
            foreach (Rune r in heroRunes)
            {
                if (r != newRune && r.EntryId == newRune.EntryId) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// With no totem worn it is always true. Otherwise it is false when another totem with Status 1
    /// has equal or higher quality: a worn quality 3 blocks a new 3 but not a new 4.
    /// </summary>
    public bool CanEquip(Totem newTotem)
    {
        if (this.EffectiveTotem != null)
        {
            foreach (Totem t in Totems.Values)
            {
                if (t != newTotem && t.Status == 1 && t.Quality >= newTotem.Quality) return false;
            }
        }
        return true;
    }

    /// <summary>
    /// New transformers are recorded as rewards. BattleTrans then follows this transformer's InTeam
    /// flag, and is cleared only if this was the one in battle.
    /// </summary>
    void AddTransformer(Hashtable transData)
    {
        int id = Convert.ToInt32(transData["id"]);
        Transformer trans;
        if (Transformers.TryGetValue(id,out trans))
        {
            trans.Update(transData);
        }
        else
        {
            trans = new Transformer(transData);
            Transformers[trans.Id] = trans;
            Reward.Add(ItemType.Transformer, trans.EntryId);
        }
        if (trans.InTeam)
        {
            BattleTrans = trans;
        }
        else if (BattleTrans == trans)
        {
            BattleTrans = null;
        }
    }

    /// <summary>
    /// Returns null for an unknown id.
    /// </summary>
    public Transformer GetTransformer(int id)
    {
        if (Transformers.ContainsKey(id))
        {
            return Transformers[id];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns a new list. Every sort puts other heroes first, then Prince, then Baby, and puts
    /// team members before benched heroes. Modes: 0 quality, star, experience; 1 star, quality,
    /// experience; 2 experience only; 3 job ascending, then quality, star, experience. Higher
    /// values come first, and ties fall back to HeroId ascending. Any other sortType returns the
    /// list unsorted.
    /// </summary>
    public List<Hero> GetSortedHeroList(int sortType)
    {
        List<Hero> list = new List<Hero>(this.Heros.Values);
        switch (sortType)
        {
            case 0:
                {
                    list.Sort((x, y) =>
                    {
                        // Baby compared with anything else returns 1, so it sorts last. Prince
                        // sorts after normal heroes but before Baby. Two heroes of the same
                        // special id compare by ExpTotal, highest first.
                        if (x.HeroId == Hero.Baby)
                        {
                            if (y.HeroId != Hero.Baby) return 1;
                            else return y.ExpTotal.CompareTo(x.ExpTotal);
                        }
                        else if (x.HeroId == Hero.Prince)
                        {
                            if (y.HeroId == Hero.Baby) return -1;
                            else if (y.HeroId != Hero.Prince) return 1;
                            else return y.ExpTotal.CompareTo(x.ExpTotal);
                        }
                        else if (y.HeroId == Hero.Baby || y.HeroId == Hero.Prince) return -1;
                        else if (x.InTeam && !y.InTeam) return -1;
                        else if (!x.InTeam && y.InTeam) return 1;
                        else
                        {
                            if (x.Quality == y.Quality)
                            {
                                if (x.Star == y.Star)
                                {
                                    if (x.ExpTotal == y.ExpTotal)
                                    {
                                        return x.HeroId.CompareTo(y.HeroId);
                                    }
                                    else
                                    {
                                        return y.ExpTotal.CompareTo(x.ExpTotal);
                                    }
                                }
                                else
                                {
                                    return y.Star.CompareTo(x.Star);
                                }
                            }
                            else
                            {
                                return y.Quality.CompareTo(x.Quality);
                            }
                        }
                    });
                }
                break;
            case 1:
                {
                    list.Sort((x, y) =>
                    {
                        if (x.HeroId == Hero.Baby)
                        {
                            if (y.HeroId != Hero.Baby) return 1;
                            else return y.ExpTotal.CompareTo(x.ExpTotal);
                        }
                        else if (x.HeroId == Hero.Prince)
                        {
                            if (y.HeroId == Hero.Baby) return -1;
                            else if (y.HeroId != Hero.Prince) return 1;
                            else return y.ExpTotal.CompareTo(x.ExpTotal);
                        }
                        else if (y.HeroId == Hero.Baby || y.HeroId == Hero.Prince) return -1;
                        else if (x.InTeam && !y.InTeam) return -1;
                        else if (!x.InTeam && y.InTeam) return 1;
                        else
                        {
                            if (x.Star == y.Star)
                            {
                                if (x.Quality == y.Quality)
                                {
                                    if (x.ExpTotal == y.ExpTotal)
                                    {
                                        return x.HeroId.CompareTo(y.HeroId);
                                    }
                                    else
                                    {
                                        return y.ExpTotal.CompareTo(x.ExpTotal);
                                    }
                                }
                                else
                                {
                                    return y.Quality.CompareTo(x.Quality);
                                }
                            }
                            else
                            {
                                return y.Star.CompareTo(x.Star);
                            }
                        }
                    });
                }
                break;
            case 2:
                {
                    list.Sort((x, y) =>
                    {
                        if (x.HeroId == Hero.Baby)
                        {
                            if (y.HeroId != Hero.Baby) return 1;
                        }
                        else if (x.HeroId == Hero.Prince)
                        {
                            if (y.HeroId == Hero.Baby) return -1;
                            else if (y.HeroId != Hero.Prince) return 1;
                        }
                        else if (y.HeroId == Hero.Baby || y.HeroId == Hero.Prince) return -1;
                        // Unlike the other modes, two Baby or two Prince heroes fall through to
                        // the team and experience checks here.
                        if (x.InTeam && !y.InTeam) return -1;
                        if (!x.InTeam && y.InTeam) return 1;
                        if (x.ExpTotal == y.ExpTotal)
                        {
                            return x.HeroId.CompareTo(y.HeroId);
                        }
                        else
                        {
                            return y.ExpTotal.CompareTo(x.ExpTotal);
                        }
                    });
                }
                break;
            case 3:
                {
                    list.Sort((x, y) =>
                    {
                        if (x.HeroId == Hero.Baby)
                        {
                            if (y.HeroId != Hero.Baby) return 1;
                            else return y.ExpTotal.CompareTo(x.ExpTotal);
                        }
                        else if (x.HeroId == Hero.Prince)
                        {
                            if (y.HeroId == Hero.Baby) return -1;
                            else if (y.HeroId != Hero.Prince) return 1;
                            else return y.ExpTotal.CompareTo(x.ExpTotal);
                        }
                        else if (y.HeroId == Hero.Baby || y.HeroId == Hero.Prince) return -1;
                        if (x.InTeam && !y.InTeam) return -1;
                        if (!x.InTeam && y.InTeam) return 1;
                        if (x.Job == y.Job)
                        {
                            if (x.Quality == y.Quality)
                            {
                                if (x.Star == y.Star)
                                {
                                    if (x.ExpTotal == y.ExpTotal)
                                    {
                                        return x.HeroId.CompareTo(y.HeroId);
                                    }
                                    else
                                    {
                                        return y.ExpTotal.CompareTo(x.ExpTotal);
                                    }
                                }
                                else
                                {
                                    return y.Star.CompareTo(x.Star);
                                }
                            }
                            else
                            {
                                return y.Quality.CompareTo(x.Quality);
                            }
                        }
                        else
                        {
                            return x.Job.CompareTo(y.Job);
                        }
                    });
                }
                break;
        }
        return list;
    }

    // 添加拥有英雄权限   
    public bool CanAddHero
    {
        // HeroSize, from the extend section, caps how many heroes may be held.
        get { return Heros.Count < HeroSize; }
    }

    public void InitFriends(ArrayList friends)
    {
        if (friends != null)
        {
            for (int i = 0; i < friends.Count; i++)
            {
                InitFriend((Hashtable)friends[i]);
            }
        }
    }

    public void InitFriend(Hashtable friend)
    {
        if (friend != null)
        {
            Friend f = new Friend(friend);
            // A repeated id replaces the stored friend.
            Friends[f.Id] = f;
        }
    }

    /// <summary>
    /// Returns the updated friend, or null when the id is unknown.
    /// </summary>
    public Friend UpdateFriend(int fId, FriendStatus fStatus)
    {
        if (Friends.ContainsKey(fId))
        {
            Friends[fId].Status = fStatus;
            return Friends[fId];
        }
        return null;
    }

    public void DeleteFriend(int fId)
    {
        if (Friends.ContainsKey(fId))
        {
            Friends.Remove(fId);
        }
    }

    /// <summary>
    /// Passes the whole gift list to every friend; each Friend's InitGift handles the list.
    /// </summary>
    public void InitGifts(ArrayList gifts)
    {
        foreach (Friend f in Friends.Values)
        {
            f.InitGift(gifts);
        }
    }

    public void InitGifts(Hashtable gift)
    {
        foreach (Friend f in Friends.Values)
        {
            f.InitGift(gift);
        }
    }

    public void AcceptGift(int fId)
    {
        if (Friends.ContainsKey(fId))
        {
            Friends[fId].UpdateGift();
        }
    }

    /// <summary>
    /// Each boss is rebuilt from its data, replacing any stored boss with the same id.
    /// </summary>
    public void InitFriendBosses(ArrayList bosses)
    {
        if (bosses != null)
        {
            for (int i = 0; i < bosses.Count; i++)
            {
                InitFriendBoss((Hashtable)bosses[i]);
            }
        }
    }

    private FriendBoss InitFriendBoss(Hashtable t)
    {
        FriendBoss boss = new FriendBoss(t);
        FriendBosses[boss.Id] = boss;
        return boss;
    }

    /// <summary>
    /// Acts only when data has helpFriendIds and its bossId is a known boss. The helper list goes
    /// to the static FriendBoss.InitHelper, not to one boss object.
    /// </summary>
    public void InitFriendBossesHelper(Hashtable data)
    {
        if (data != null && data.Contains("helpFriendIds"))
        {
            for (int i = 0; i < FriendBosses.Count; i++)
            {
                int bossId = (int)data["bossId"];
                if (FriendBosses.ContainsKey(bossId))
                {
                    ArrayList helps = (ArrayList)data["helpFriendIds"];
                    if (helps != null)
                    {
                        FriendBoss.InitHelper((ArrayList)data["helpFriendIds"]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Forwards to the static FriendBoss.UpdateHelper; a null list is ignored.
    /// </summary>
    public void UpdateFriendBossesHelper(ArrayList friendIds)
    {
        if (friendIds != null)
        {
            FriendBoss.UpdateHelper(friendIds);
        }
    }

    /// <summary>
    /// The first element is a header carrying bossId, and the whole list goes to that boss. It
    /// returns null when the boss is unknown; an empty list throws.
    /// </summary>
    public FriendBoss UpdateFriendBossesAttacker(ArrayList datas)
    {
        Hashtable header = (Hashtable)datas[0];
        int bossId = (int)header["bossId"];
        foreach (FriendBoss boss in FriendBosses.Values)
        {
            if (boss.Id == bossId)
            {
                boss.UpdateAttacker(datas);
                return boss;
            }
        }
        return null;
    }

    /// <summary>
    /// Every stored boss receives the same list.
    /// </summary>
    public void UpdateFriendBossesDetail(ArrayList datas)
    {
        foreach (FriendBoss boss in FriendBosses.Values)
        {
            boss.UpdateDetail(datas);
        }
    }

    /// <summary>
    /// Routes a single limit entry to the list for its period; an unknown period is ignored.
    /// </summary>
    public void UpdateUserLimit(Hashtable data, BuyLimit buyType)
    {
        switch (buyType)
        {
            case BuyLimit.DAY:
                UpdateLimit(daliyLimits ,data);
                break;
            case BuyLimit.LIFEON:
                UpdateLimit(lifeLimits, data);
                break;
            case BuyLimit.WEEK:
                UpdateLimit(weekLimits, data);
                break;

        }

    }

	/// <summary>
	/// True if any lifetime limit has this type, whatever its limitId. It reads Global.Player and
	/// needs InitLimit to have run.
	/// </summary>
	public bool ContainsLiftLimit(LimitType type)
	{
		bool isContained = false;
		foreach(Limit tempLimit in Global.Player.lifeLimits)
		{
			if(tempLimit.typeId == type)
			{
				isContained = true;
				break;
			}
		}
		return isContained;
	}

    public bool ContainsDaliyLimit(DailyLimitType type)
    {
        foreach (Limit tempLimit in Global.Player.daliyLimits)
        {
            // The cast converts DailyLimitType to LimitType by numeric value.
            if(tempLimit.typeId == (LimitType)type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first limit matching both type and limitId in the chosen period's list, or null.
    /// </summary>
    public Limit GetLimit(LimitType type, BuyLimit buyLimit, int limitId)
    {
        if (buyLimit == BuyLimit.DAY)
        {
            return this.getLimit(this.daliyLimits, type, limitId);
        }
        else if (buyLimit == BuyLimit.LIFEON)
        {
            return this.getLimit(this.lifeLimits, type, limitId);
        }
        else if(buyLimit == BuyLimit.WEEK)
        {
            return this.getLimit(this.weekLimits, type, limitId);
        }

        return null;
    }

    void UpdateLimit(List<Limit> limitList, Hashtable data)
    {
        if (limitList != null)
        {
            int id = 0;
            int limitNum = 0;
            // Both id and limitNum must be present. A limit with the same Id gets the new count;
            // otherwise a new Limit is appended only when Limit.IsNewLimitData accepts the data.
            if(HashUtil.TryGetValue(data, "id", ref id) 
                && HashUtil.TryGetValue(data, "limitNum", ref limitNum))
            {
                for (int i = 0; i < limitList.Count; i++)
                {
                    if (limitList[i].Id == id)
                    {
                        limitList[i].limitNum = limitNum;
                        return;
                    }
                }
                if (Limit.IsNewLimitData(data))
                {
                    Limit limit = new Limit(data);
                    limitList.Add(limit);
                }
            }
        }
    }

	private Limit getLimit(List<Limit> limitList, LimitType type, int limitId)
	{
		if (limitList != null)
		{
			foreach(Limit l in limitList)
			{
				if(l.typeId == type && l.limitId == limitId)
				{
                    return l;
				}
			}
		}
		return null;
	}

    /// <summary>
    /// Routes each task to its dictionary by type. FINISHED entries and unlisted types are skipped.
    /// It returns the tasks created or updated, in payload order; a null list returns an empty list
    /// without rebuilding rewards.
    /// </summary>
    List<Task> InitTaskInfo(ArrayList taskDatas)
    {
        List<Task> updateTasks = new List<Task>();
        if (taskDatas != null)
        {
            for (int i = 0; i < taskDatas.Count; i++)
            {
                Hashtable taskData = (Hashtable)taskDatas[i];
                int id = (int)((Hashtable)taskDatas[i])["taskId"];
                TaskType t = (TaskType)((int)taskData["type"]);
                TaskStatus status = (TaskStatus)(int)taskData["status"];
                if (status == TaskStatus.FINISHED)
                {
                    continue;
                }
                else
                {
                    if (t == TaskType.DAILYMISSION || t == TaskType.NORMALMISSION)
                    {
                        updateTasks.Add(UpdateTask(id, taskData, Missions));
                    }
                    else if (t == TaskType.ACHIEVEMENT)
                    {
                        updateTasks.Add(UpdateTask(id, taskData, Achivements));
                    }
                    else if (t == TaskType.DAILYACTIVITY || t == TaskType.NORMALACTIVITY)
                    {
                        updateTasks.Add(UpdateTask(id, taskData, Activities));
                    }
                    else if (t == TaskType.COMPOUND)
                    {
                        updateTasks.Add(UpdateTask(id, taskData, Compounds));
                    }
                    else if(t == TaskType.GROWFUND)
                    {
                        updateTasks.Add(UpdateTask(id, taskData, MissionGrowFund));
                    }
                    else if (t == TaskType.ADDCHARGE)
                    {
                        updateTasks.Add(UpdateTask(id, taskData, MissionAddCharge));
                    }
                    else if (t == TaskType.ADDCONSUME)
                    {
                        updateTasks.Add(UpdateTask(id, taskData, MissionAddConsume));
                    }
                    else if (t == TaskType.SINGLEMAXCHARGE)
                    {
                        updateTasks.Add(UpdateTask(id, taskData, MissionMaxCharge));
                    }
                }
            }
            UpdateTaskReward();
        }
        return updateTasks;
    }

    /// <summary>
    /// An existing task is updated in place, so references held in Assistants and Diamonds stay
    /// valid; otherwise a new task is stored.
    /// </summary>
    private Task UpdateTask(int taskId, Hashtable taskData, Dictionary<int, Task> tasks)
    {
        if (tasks.ContainsKey(taskId))
        {
            Task t = tasks[taskId];
            t.Update(taskData);
            return t;
        }
        else
        {
            Task t = new Task(taskData);
            tasks[taskId] = t;
            return t;
        }
    }

    /// <summary>
    /// Refills all eight reward lists from Global.Player with only the tasks in ACCOMPLISHED
    /// status.
    /// </summary>
    public void UpdateTaskReward()
    {
        AchivementsReward.Clear();
        foreach (Task t in Global.Player.Achivements.Values)
        {
            if (t.Status == TaskStatus.ACCOMPLISHED)
            {
                AchivementsReward.Add(t);
            }
        }
        ActivitiesReward.Clear();
        foreach (Task t in Global.Player.Activities.Values)
        {
            if (t.Status == TaskStatus.ACCOMPLISHED)
            {
                ActivitiesReward.Add(t);
            }
        }
        MissionsReward.Clear();
        foreach (Task t in Global.Player.Missions.Values)
        {
            if (t.Status == TaskStatus.ACCOMPLISHED)
            {
                MissionsReward.Add(t);
            }
        }
        CompoundsReward.Clear();
        foreach (Task t in Global.Player.Compounds.Values)
        {
            if (t.Status == TaskStatus.ACCOMPLISHED)
            {
                CompoundsReward.Add(t);
            }
        }
        MissionGrowFundReward.Clear();
        foreach(Task t in Global.Player.MissionGrowFund.Values)
        {
            if(t.Status == TaskStatus.ACCOMPLISHED)
            {
                MissionGrowFundReward.Add(t);
            }
        }
        MissionAddChargeReward.Clear();
        foreach(Task t in Global.Player.MissionAddCharge.Values)
        {
            if(t.Status == TaskStatus.ACCOMPLISHED)
            {
                MissionAddChargeReward.Add(t);
            }
        }
        MissionAddConsumeReward.Clear();
        foreach(Task t in Global.Player.MissionAddConsume.Values)
        {
            if(t.Status == TaskStatus.ACCOMPLISHED)
            {
                MissionAddConsumeReward.Add(t);
            }
        }
        MissionMaxChargeReward.Clear();
        foreach(Task t in Global.Player.MissionMaxCharge.Values)
        {
            if(t.Status == TaskStatus.ACCOMPLISHED)
            {
                MissionMaxChargeReward.Add(t);
            }
        }


    }

    /// <summary>
    /// Records a dungeon result. The best star count is kept, and the times value is replaced. With
    /// a stored 2 stars, a new 3 becomes 3 while a new 1 leaves 2. New next-battle ids are appended
    /// without duplicates, and unlocks are rechecked because a cleared dungeon can meet a GradeOpen
    /// condition.
    /// </summary>
    public void UpdateBattleFighted(int dungeonid, Hashtable data)
    {
        if (data["battle"] != null)
        {
            Hashtable battletable = (Hashtable)data["battle"];
            BattleCheck battlecheck = null;
            if (!this.InstancesFighted.ContainsKey(dungeonid))
            {
                battlecheck = new BattleCheck(dungeonid);
                battlecheck.start = (int)battletable["star"];
                battlecheck.time = (int)battletable["times"];
            }
            else
            {
                battlecheck = this.InstancesFighted[dungeonid];
                int s = (int)battletable["star"];
                if (s > battlecheck.start) battlecheck.start = s;
                battlecheck.time = (int)battletable["times"];
            }
            this.InstancesFighted[dungeonid] = battlecheck;
        }
        if (data["nextBattles"] != null)
        {
            ArrayList nextBattles = (System.Collections.ArrayList)data["nextBattles"];
            foreach (int nextItem in nextBattles)
            {
                if (!nextBattleids.Contains(nextItem))
                    nextBattleids.Add(nextItem);
            }
        }
        CheckGradOpen();
    }

    public void AddGradOpenedHandler(Player.OnGradOpened handler)
    {
        this.onGradOpened += handler;
    }
    public void RemoveGradOpenedHandler(Player.OnGradOpened handler)
    {
        this.onGradOpened -= handler;
    }
    /// <summary>
    /// A feature is open only if its key is present and true.
    /// </summary>
    public bool IsGradOpen(global::GradOpenType type)
    {
        return (mGradOpenDict.ContainsKey(type) && mGradOpenDict[type]);
    }
    /// <summary>
    /// Column 2 of the GradeOpen row is shown in red, followed by the conditions still unmet.
    /// </summary>
    public string GradOpenNotOpenTips(global::GradOpenType type)
    {
        string[] row = DataBase.SelectWhere("GradeOpen", (int)type);
        return string.Format("<font color='ff0000'>{0}</font>开放条件:\n{1}", row[2], GetGradOpenDesc(row));
    }
    /// <summary>
    /// Lists only the conditions not yet met: level, VIP level, dungeon cleared. They are joined
    /// with the Chinese list comma. Needing level 15 at level 12, with the other conditions met,
    /// gives a single phrase; all met gives an empty string.
    /// </summary>
    public string GetGradOpenDesc(string[] info)
    {
        List<string> arr = new List<string>();

        int levelLimit = int.Parse(info[3]);
        if (Level < levelLimit)
        {
            arr.Add(string.Format("角色等级达到'{0}'级", levelLimit));
        }

        int vipLevelLimit = int.Parse(info[4]);
        if (VipLevel < vipLevelLimit)
        {
            arr.Add(string.Format("VIP等级达到'{0}'级", vipLevelLimit));
        }

        int dungeonId = int.Parse(info[5]);
        if (dungeonId > 0)
        {
            if (!InstancesFighted.ContainsKey(dungeonId))
            {
                // Dungeon column 1 is the dungeon name and column 3 its group id, whose name comes
                // from DungeonGroup column 1.
                string name = DataBase.SelectWhere("Dungeon", 1, dungeonId);
                int groupId = DataBase.SelectWhereInt("Dungeon", 3, dungeonId);
                string groupName = DataBase.SelectWhere("DungeonGroup", 1, groupId);
                arr.Add(string.Format("通关{0}'{1}'副本", groupName, name));
            }
        }

        return string.Join("、", arr.ToArray());
    }
    public string GetGradOpenDesc(global::GradOpenType type)
    {
        string[] row = DataBase.SelectWhere("GradeOpen", (int)type);
        return GetGradOpenDesc(row);
    }

    public void AddPropertyUpdatedHandler(Player.OnPropertyUpdated handler)
    {
        this.onPropertyUpdated += handler;
    }

    public void RemovePropertyUpdatedHandler(Player.OnPropertyUpdated handler)
    {
        this.onPropertyUpdated -= handler;
    }

    //adv
    public void AddAssistant(AssistantType type)
    {
        Assistant assistant = new Assistant(type);
        this.Assistants.Add(assistant);
        this.Assistants.Sort();
        if (onAssistantChange != null) onAssistantChange();
    }
    public void AddAssistant(AssistantType type, ChipReport chipReport)
    {
        Assistant assistant = new Assistant(type);
        assistant.chipReport = chipReport;
        this.Assistants.Add(assistant);
        this.Assistants.Sort();
        if (onAssistantChange != null) onAssistantChange();
    }

    public void AddAssistant(AssistantType type, Friend friend)
    {
        Assistant assistant = new Assistant(type);
        assistant.friend = friend;
        this.Assistants.Add(assistant);
        this.Assistants.Sort();
        if (onAssistantChange != null) onAssistantChange();
    }
    public void AddAssistant(AssistantType type, FriendBoss boss)
    {
        Assistant assistant = new Assistant(type);
        assistant.boss = boss;
        this.Assistants.Add(assistant);
        this.Assistants.Sort();
        if (onAssistantChange != null) onAssistantChange();
    }

    public void AddAssistant(AssistantType type, Task mission)
    {
        Assistant assistant = new Assistant(type);
        assistant.mission = mission;
        this.Assistants.Add(assistant);
        this.Assistants.Sort();
        if (onAssistantChange != null) onAssistantChange();
    }
    public void AddAssistant(AssistantType type, Seller seller)
    {
        Assistant assistant = new Assistant(type);
        assistant.seller = seller;
        this.Assistants.Add(assistant);
        this.Assistants.Sort();
        if (onAssistantChange != null) onAssistantChange();
    }

    /// <summary>
    /// Removes every entry of the type, walking backwards so removals do not skip entries, and
    /// notifies only when something was removed.
    /// </summary>
    public void RemoveAssistant(AssistantType type)
    {
        bool isChanged = false;
        int i = this.Assistants.Count;
        while (--i >= 0)
        {
            Assistant assistant = this.Assistants[i];
            if (assistant.type == type)
            {
                this.Assistants.Remove(assistant);
                isChanged = true;
            }
        }
        if (isChanged)
        {
            this.Assistants.Sort();
            if (onAssistantChange != null) onAssistantChange();
        }

    }

    public void RemoveAssistant(AssistantType type, ChipReport chipReport)
    {
        // Removes only the first match. The break right after Remove ends the foreach before the
        // changed list is enumerated again, which would throw InvalidOperationException. The type
        // test comes first, so the payload is read only on entries of that type.
        foreach (Assistant assistant in this.Assistants)
        {
            if (assistant.type == type && assistant.chipReport.id == chipReport.id)
            {
                this.Assistants.Remove(assistant);
                this.Assistants.Sort();
                if (onAssistantChange != null) onAssistantChange();
                break;
            }
        }
    }
    /// <summary>
    /// Matches by friend Id and removes only the first match.
    /// </summary>
    public void RemoveAssistant(AssistantType type, Friend friend)
    {
        foreach (Assistant assistant in this.Assistants)
        {
            if (assistant.type == type && assistant.friend.Id == friend.Id)
            {
                this.Assistants.Remove(assistant);
                this.Assistants.Sort();
                if (onAssistantChange != null) onAssistantChange();
                break;
            }
        }
    }
    /// <summary>
    /// Matches by boss Id; BOSS_PUSHKILL uses this before marking the boss dead.
    /// </summary>
    public void RemoveAssistant(AssistantType type, FriendBoss boss)
    {
        foreach (Assistant assistant in this.Assistants)
        {
            if (assistant.type == type && assistant.boss.Id == boss.Id)
            {
                this.Assistants.Remove(assistant);
                this.Assistants.Sort();
                if (onAssistantChange != null) onAssistantChange();
                break;
            }
        }
    }
    /// <summary>
    /// Matches by task Id.
    /// </summary>
    public void RemoveAssistant(AssistantType type, Task mission)
    {
        foreach (Assistant assistant in this.Assistants)
        {
            if (assistant.type == type && assistant.mission.Id == mission.Id)
            {
                this.Assistants.Remove(assistant);
                this.Assistants.Sort();
                if (onAssistantChange != null) onAssistantChange();
                break;
            }
        }
    }
    /// <summary>
    /// Matches the seller object by reference, not by any id.
    /// </summary>
    public void RemoveAssistant(AssistantType type, Seller seller)
    {
        foreach (Assistant assistant in this.Assistants)
        {
            if (assistant.type == type && assistant.seller == seller)
            {
                this.Assistants.Remove(assistant);
                this.Assistants.Sort();
                if (onAssistantChange != null) onAssistantChange();
                break;
            }
        }
    }


    //diamond
	public void AddDiamond(DiamondType type)
    {
        // Diamonds are not sorted; each change raises onDiamondChange.
        Diamond assistant = new Diamond(type);
        this.Diamonds.Add(assistant);
        if (onDiamondChange != null) onDiamondChange();
    }
    public void RemoveDiamond(DiamondType type)
    {
        // Removes only the first diamond of this type and stops before the loop continues over the
        // changed list.
        foreach (Diamond diamond in this.Diamonds)
        {
            if (diamond.type == type )
            {
                this.Diamonds.Remove(diamond);
                if (onDiamondChange != null) onDiamondChange();
                break;
            }
        }
    }
    public void AddDiamond(DiamondType type, Task mission)
    {
        Diamond assistant = new Diamond(type);
        assistant.mission = mission;
        this.Diamonds.Add(assistant);
        if (onDiamondChange != null) onDiamondChange();
    }
    /// <summary>
    /// Matches by mission Id; only diamonds of the given type are checked, so the mission is read
    /// only on them.
    /// </summary>
    public void RemoveDiamond(DiamondType type, Task mission)
    {
        foreach (Diamond diamond in this.Diamonds)
        {
            if (diamond.type == type && diamond.mission.Id == mission.Id)
            {
                this.Diamonds.Remove(diamond);
                if (onDiamondChange != null) onDiamondChange();
                break;
            }
        }
    }

    public void AddDiamond(DiamondType type,SevenDayReward reward)
    {
        Diamond diamond = new Diamond(type);
        diamond.reward = reward;
        this.Diamonds.Add(diamond);
        if (onDiamondChange != null) onDiamondChange();
    }
    /// <summary>
    /// Matches by SevenDayReward id, which identifies the login day.
    /// </summary>
    public void RemoveDiamond(DiamondType type, SevenDayReward reward)
    {
        foreach (Diamond diamond in this.Diamonds)
        {
            if (diamond.type == type && diamond.reward.id == reward.id)
            {
                this.Diamonds.Remove(diamond);
                if (onDiamondChange != null) onDiamondChange();
                break;
            }
        }
    }

    public delegate void OnAdventureChange();
    public delegate void OnAssistantChange();
    public delegate void OnChat(ChatMessage chatMessage);
    public delegate void OnDiamondChange();
    /// <summary>
    /// params lets handlers be raised with no bosses, as most branches do, or with one;
    /// BOSS_GETBOSS may pass a null boss.
    /// </summary>
    public delegate void OnFriendBossUpdate(HttpRequestEvent evt, params FriendBoss[] friendBosses);
    /// <summary>
    /// Raised with no friends for batch changes, or with the single result of UpdateFriend, which
    /// may be null.
    /// </summary>
    public delegate void OnFriendUpdate(HttpRequestEvent evt, params Friend[] friends);
    public delegate void OnGradOpened(global::GradOpenType type);
    public delegate void OnInviteReward(InviteReward inviteReward);
    public delegate void OnMail(Mail mail);
    public delegate void OnMailsChange();
    public delegate void OnMapBox(MapBox mapBox);
    public delegate void OnPropertyUpdated();
    public delegate void OnVoidUpdate(HttpRequestEvent evt);
    public delegate void OnWorldBossUpdate(HttpRequestEvent evt);
}
