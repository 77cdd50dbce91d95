/*
 * Models a partner hero on top of Card: fixed data comes from the Hero table row for HeroId, and
 * combat stats are either computed locally from level and quality or taken from server hashtables.
 * The level-based constructor derives stats and a power score from table rows. The hashtable
 * constructor loads the same row through InitBaseInfo and then passes the payload to Update, which
 * recomputes only the values whose keys it finds. Equipment and rune queries scan the player's
 * global collections for items whose HeroId matches this hero's Id. Upgrade checks compare Level,
 * Star and Quality against table and config limits, and the Check variants report the failure
 * reason through UIManager.
 */
using System;
using System.Collections;

using UnityEngine;
using System.Collections.Generic;

public class Hero : Card
{
    /// <summary>
    /// The Hero table row for HeroId, filled by InitBaseInfo; the level-based constructor, Price
    /// and ExpEating index straight into it, so it must be loaded before any of them run.
    /// </summary>
    private string[] heroInfo;

    public int HeroId;      //策划Id
    public int Job;         //职业
    public int Quality;     //品质
    public int Star;        //星级
    public int StarMax;     //最大星级
    public int ExpTotal;    //总经验
    public int Exp;	        //经验
    public int ExpMax;      //经验上限

    // 原始值
    public int32 HpValue;
    public int32 AttackValue;
    public int32 DefenseValue;
    public int32 BrokenValue;
    public int32 SpeedValue;
    public int32 HitValue;
    public int32 EvadeValue;
    public int32 CritValue;
    public int32 CritDefenseValue;
    public int32 ParryValue;
    public int32 PierceValue;
    /// <summary>
    /// The Odds fields are only stored here, but receiving any of them in Update still triggers the
    /// matching stat to be recomputed.
    /// </summary>
    public int32 HitOdds;
    public int32 EvadeOdds;
    public int32 CritOdds;
    public int32 CritDefenseOdds;
    public int32 ParryOdds;
    public int32 PierceOdds;

    /// <summary>
    /// Combat power score: summed from weighted stats in the level-based constructor, or taken
    /// as-is from the server's power key in Update.
    /// </summary>
    public int32 Power;
    /// <summary>
    /// Team slot; zero, the default, means not in the team, as InTeam reads it.
    /// </summary>
    public int Position = 0;
    public int Model;
    public int Sex;

    /// <summary>
    /// Base and growth figures from the Hero row, used by CalcPropertyValue through the Get*Add
    /// methods.
    /// </summary>
    public float BaseAttack;
    public float BaseDefense;
    public float BaseHp;
    public float BaseBroken;
    public float GrowAttack;
    public float GrowDefense;
    public float GrowHp;
    public float GrowBroken;
    public string IconHead;

    /// <summary>
    /// Server ratios in ten-thousandths: Update turns a stat into floor(value * (1 + ratio /
    /// 10000)). DamageRatio and HurtRatio are only stored by this class.
    /// </summary>
    public float32 HpRatio = 0;
    public float32 AttackRatio = 0;
    public float32 DefenseRatio = 0;
    public float32 BrokenRatio = 0;
    public float32 SpeedRatio = 0;
    public float32 HitRatio = 0;
    public float32 EvadeRatio = 0;
    public float32 CritRatio = 0;
    public float32 CritDefenseRatio = 0;
    public float32 ParryRatio = 0;
    public float32 PierceRatio = 0;
    public float32 DamageRatio = 0;
    public float32 HurtRatio = 0;

    /// <summary>
    /// Keys come from column 31 of the Hero row and all start false; Update sets them from the
    /// server's fates list.
    /// </summary>
    public Dictionary<int, bool> FateDict;   // 命玉<命玉id， 是否激活>

    public static readonly int Baby = 703;
    public static readonly int Prince = 704;
    /// <summary>
    /// Indexed by job id with index 0 empty, so jobs 1 to 8 have names and GetJobName throws for
    /// any index outside 0 to 8.
    /// </summary>
    private static string[] jobNames = { string.Empty, "血战士", "防战士", "狂战士", "圣战士", "血法师", "盾法师", "大法师", "自然法师" };

    /// <summary>
    /// Builds a hero from table data alone for a given level and star, with no server record. Each
    /// growing stat is base + floor(grow * Level * ratio), with ratio from column 2 of the
    /// HeroColor row for Quality; for example base 100, grow 1.5, level 10 and ratio 1.2 give 100 +
    /// 18 = 118.
    /// </summary>
    public Hero( int id, int level = 1, int star = 1 )
    {
        HeroId = id;
        Level = level;

        // InitBaseInfo must run first: it loads heroInfo, which every later line indexes.
        InitBaseInfo( id );

        Quality = int.Parse( heroInfo[6] );
        Star = star;

        string[] tmp = DataBase.SelectWhere( "HeroColor", Quality );
        float ratio = float.Parse( tmp[2] );

        HpMax = (int32)( int.Parse( heroInfo[19] ) + ( Mathf.FloorToInt( float.Parse( heroInfo[15] ) * Level * ratio ) ) );
        Attack = (int32)( int.Parse( heroInfo[17] ) + ( Mathf.FloorToInt( float.Parse( heroInfo[13] ) * Level * ratio ) ) );
        Defense = (int32)( int.Parse( heroInfo[18] ) + ( Mathf.FloorToInt( float.Parse( heroInfo[14] ) * Level * ratio ) ) );
        // Speed and the stats below come straight from the row with no level growth.
        Speed = (int32)( int.Parse( heroInfo[21] ) );
        Broken = (int32)( int.Parse( heroInfo[20] ) + ( Mathf.FloorToInt( float.Parse( heroInfo[16] ) * Level * ratio ) ) );
        Hit = (int32)( int.Parse( heroInfo[22] ) );
        Evade = (int32)( int.Parse( heroInfo[23] ) );
        Crit = (int32)( int.Parse( heroInfo[24] ) );
        CritDefense = (int32)( int.Parse( heroInfo[25] ) );
        Parry = (int32)( int.Parse( heroInfo[26] ) );
        Pierce = (int32)( int.Parse( heroInfo[27] ) );

        // Power is a sum of separately rounded weight * stat terms, each weight read from column 3
        // of a Fighting row. Attack and Broken are also scaled by 1 + 0.16 times column 3 of row
        // 11, and Defense by 1 + 0.5 times that of row 12; for example a weight of 2, a row-11
        // value of 1 and Attack 100 add round(2 * 1.16 * 100) = 232.
        Power = 0;
        tmp = DataBase.SelectWhere( "Fighting", 101 );
        string[] extend = DataBase.SelectWhere( "Fighting", 11 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * ( 1 + 0.16f * float.Parse( extend[3] ) ) * Attack );

        tmp = DataBase.SelectWhere( "Fighting", 100 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * HpMax );

        tmp = DataBase.SelectWhere( "Fighting", 102 );
        extend = DataBase.SelectWhere( "Fighting", 12 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * ( 1 + 0.5f * float.Parse( extend[3] ) ) * Defense );

        tmp = DataBase.SelectWhere( "Fighting", 104 );
        extend = DataBase.SelectWhere( "Fighting", 11 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * ( 1 + 0.16f * float.Parse( extend[3] ) ) * Broken );

        tmp = DataBase.SelectWhere( "Fighting", 202 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * Crit );

        tmp = DataBase.SelectWhere( "Fighting", 203 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * CritDefense );

        tmp = DataBase.SelectWhere( "Fighting", 204 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * Parry );

        tmp = DataBase.SelectWhere( "Fighting", 205 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * Pierce );

        tmp = DataBase.SelectWhere( "Fighting", 201 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * Evade );

        tmp = DataBase.SelectWhere( "Fighting", 200 );
        Power += Mathf.RoundToInt( float.Parse( tmp[3] ) * Hit );

        // Id gets int.MaxValue rather than a server id; GetEquipList, GetEquipArray and
        // GetRuneList compare items' HeroId against this Id.
        Id = int.MaxValue;
    }

    /// <summary>
    /// Builds a hero from a server record: id, heroId and color are cast directly, so they must be
    /// present as ints, and the server's color sets Quality instead of the table's column 6.
    /// </summary>
    public Hero( Hashtable heroData )
    {
        Id = (int)heroData[ "id" ];
        HeroId = (int)heroData[ "heroId" ];
        Quality = (int)heroData[ "color" ];

        // HeroId is assigned above because InitBaseInfo looks the row up by the HeroId field, and
        // InitBaseInfo must precede Update, which walks FateDict's keys when a fates entry
        // arrives.
        InitBaseInfo( HeroId );
        Update( heroData );
    }

    public bool InTeam
    {
        get { return Position > 0; }
    }

    public bool JobIsTank
    {
        // Jobs 1, 2, 5 and 6 count as tanks; every other id, including 0, does not.
        get { return Job == 1 || Job == 2 || Job == 5 || Job == 6; }
    }

    public static string GetJobName( int job )
    {
        return jobNames[ job ];
    }

    /// <summary>
    /// Loads the Hero row for the HeroId field and copies its fixed columns: name, job, icon, star
    /// cap, model, skills, defence type and the base and growth figures. Sex comes from column 24
    /// of the Heromovement row chosen by Model.
    /// </summary>
    private void InitBaseInfo( int entryId )
    {
        heroInfo = DataBase.SelectWhere( "Hero", HeroId );
        Name = heroInfo[ 2 ];
        Job = int.Parse( heroInfo[ 5 ] );
        IconHead = heroInfo[ 3 ];

        StarMax = int.Parse( heroInfo[ 7 ] );
        Model = int.Parse( heroInfo[ 29 ] );
        Sex = int.Parse( DataBase.SelectWhere( "Heromovement", 24, Model ) );

        BaseAttack = float.Parse( heroInfo[ 17 ] );
        BaseDefense = float.Parse( heroInfo[ 18 ] );
        BaseHp = float.Parse( heroInfo[ 19 ] );
        BaseBroken = float.Parse( heroInfo[ 20 ] );
        GrowAttack = float.Parse( heroInfo[ 13 ] );
        GrowDefense = float.Parse( heroInfo[ 14 ] );
        GrowHp = float.Parse( heroInfo[ 15 ] );
        GrowBroken = float.Parse( heroInfo[ 16 ] );
        AttackSkillId = int.Parse( heroInfo[ 11 ] );
        NormalSkillId = int.Parse( heroInfo[ 10 ] );
        UnionSkillId = int.Parse( heroInfo[ 12 ] );

        DefenceType = int.Parse( heroInfo[ 32 ] );
        FateDict = new Dictionary<int, bool>();
        // Column 31 holds fate ids separated by semicolons; an empty or "0" value means the hero
        // has none, and a repeated id just overwrites its own key.
        string value = heroInfo[ 31 ].Trim();
        if( !string.IsNullOrEmpty( value ) && value != "0" )
        {
            ArrayList fateIdList = Function.Split( value, ";" );
            for( int i = 0; i < fateIdList.Count; ++i )
            {
                FateDict[ int.Parse( (string)fateIdList[ i ] ) ] = false;
            }
        }
    }

    /// <summary>
    /// Applies a server payload; each recomputation runs only when one of its keys is found. The
    /// conditions join TryGetValue calls with the non-short-circuit | so every key in a group is
    /// read even after an earlier one matched; with || a ratio arriving together with its value
    /// would be skipped.
    /// </summary>
    public void Update( Hashtable data )
    {
        HashUtil.TryGetValue( data, "star", ref Star );

        if( HashUtil.TryGetValue( data, "exp", ref ExpTotal ) |
           HashUtil.TryGetValue( data, "level", ref Level ) )
        {
            // Column 1 of HeroLevel holds cumulative experience, so the bar for this level is this
            // level's total minus the previous one. For example at level 3, with totals 300 and
            // 600 for levels 2 and 3 and ExpTotal 450, Exp is 150 and ExpMax is 300; an exp-only
            // payload uses the Level already held.
            int temp = DataBase.SelectWhereInt( "HeroLevel", 1, Level );
            // Level 1 has no previous row, so the total is used as is.
            if( Level == 1 )
            {
                Exp = ExpTotal;
                ExpMax = temp;
            }
            else
            {
                int before = DataBase.SelectWhereInt( "HeroLevel", 1, Level - 1 );
                Exp = ExpTotal - before;
                ExpMax = temp - before;
            }
        }

        HashUtil.TryGetValue( data, "power", ref Power );
        HashUtil.TryGetValue( data, "position", ref Position );

        if( HashUtil.TryGetValue( data, "hp", ref HpValue )|
            HashUtil.TryGetValue( data, "hpRatio", ref HpRatio ) )
        {
            // Either the value or the ratio alone triggers this, combined with the stored other
            // half: value 1000 with ratio 2500 gives floor(1000 * 1.25) = 1250.
            HpMax = (int32)Mathf.FloorToInt( HpValue * ( 1 + HpRatio / 10000 ) );
        }

        if( HashUtil.TryGetValue( data, "att", ref AttackValue ) |
            HashUtil.TryGetValue( data, "attRatio", ref AttackRatio ) )
        {
            Attack = (int32)Mathf.FloorToInt( AttackValue * ( 1 + AttackRatio / 10000 ) );
        }

        if( HashUtil.TryGetValue( data, "def", ref DefenseValue ) |
            HashUtil.TryGetValue( data, "defRatio", ref DefenseRatio ) )
        {
            Defense = (int32)Mathf.FloorToInt( DefenseValue * ( 1 + DefenseRatio / 10000 ) );
        }

        if( HashUtil.TryGetValue( data, "speed", ref SpeedValue ) |
            HashUtil.TryGetValue( data, "speedRatio", ref SpeedRatio ) )
        {
            Speed = (int32)Mathf.FloorToInt( SpeedValue * ( 1 + SpeedRatio / 10000 ) );
        }

        if( HashUtil.TryGetValue( data, "broken", ref BrokenValue ) |
            HashUtil.TryGetValue( data, "brokenRatio", ref BrokenRatio ) )
        {
            Broken = (int32)Mathf.FloorToInt( BrokenValue * ( 1 + BrokenRatio / 10000 ) );
        }

        // From here the odds key also triggers the recompute, though the odds value does not enter
        // the formula.
        if( HashUtil.TryGetValue( data, "hit", ref HitValue ) |
            HashUtil.TryGetValue( data, "hitRatio", ref HitRatio )|
            HashUtil.TryGetValue( data, "hitOdds", ref HitOdds ) )
        {
            Hit = (int32)Mathf.FloorToInt( HitValue * ( 1 + HitRatio / 10000 ) );
        }

        // Evade is fed by the dodge keys.
        if( HashUtil.TryGetValue( data, "dodge", ref EvadeValue ) |
            HashUtil.TryGetValue( data, "dodgeRatio", ref EvadeRatio ) |
            HashUtil.TryGetValue( data, "dodgeOdds", ref EvadeOdds ) )
        {
            Evade = (int32)Mathf.FloorToInt( EvadeValue * ( 1 + EvadeRatio / 10000 ) );
        }

        if( HashUtil.TryGetValue( data, "crit", ref CritValue ) |
            HashUtil.TryGetValue( data, "critRatio", ref CritRatio ) |
            HashUtil.TryGetValue( data, "critOdds", ref CritOdds ) )
        {
            Crit = (int32)Mathf.FloorToInt( CritValue * ( 1 + CritRatio / 10000 ) );
        }

        if( HashUtil.TryGetValue( data, "critDef", ref CritDefenseValue ) |
            HashUtil.TryGetValue( data, "critDefRatio", ref CritDefenseRatio ) |
            HashUtil.TryGetValue( data, "critDefOdds", ref CritDefenseOdds ) )
        {
            CritDefense = (int32)Mathf.FloorToInt( CritDefenseValue * ( 1 + CritDefenseRatio / 10000 ) );
        }

        // Parry is fed by the withstand keys, and Pierce below by the accurate keys.
        if( HashUtil.TryGetValue( data, "withstand", ref ParryValue ) |
            HashUtil.TryGetValue( data, "withstandRatio", ref ParryRatio ) |
            HashUtil.TryGetValue( data, "withstandOdds", ref ParryOdds ) )
        {
            Parry = (int32)Mathf.FloorToInt( ParryValue * ( 1 + ParryRatio / 10000 ) );
        }

        if( HashUtil.TryGetValue( data, "accurate", ref PierceValue ) |
            HashUtil.TryGetValue( data, "accurateRatio", ref PierceRatio ) |
            HashUtil.TryGetValue( data, "accurateOdds", ref PierceOdds ) )
        {
            Pierce = (int32)Mathf.FloorToInt( PierceValue * ( 1 + PierceRatio / 10000 ) );
        }

        HashUtil.TryGetValue( data, "damageRatio", ref DamageRatio );
        HashUtil.TryGetValue( data, "hurtRatio", ref HurtRatio );

        // Only ids already in FateDict are touched: each becomes true when the fates list contains
        // it, and all become false if fates is not an ArrayList. Ids in fates that the hero lacks
        // are ignored.
        if (data.Contains("fates"))     // 命玉的激活信息
        {
            ArrayList atiFates = data["fates"] as ArrayList;
            // Keys are copied to a list first so the loop does not enumerate the dictionary while
            // writing to it.
            var keys = new List<int>(FateDict.Keys);
            foreach( var key in keys )
            {
                FateDict[key] = atiFates != null ? atiFates.Contains( key ) : false;
            }
        }
    }

    /// <summary>
    /// Scans every equip the player holds and keeps those whose HeroId equals this hero's Id; the
    /// list is empty when none match.
    /// </summary>
    public List<Equip> GetEquipList()
    {
        var rt = new List<Equip>();
        foreach (Equip equip in Global.Player.Equips.Values)
        {
            if (equip.HeroId == Id)
            {
                rt.Add(equip);
            }
        }

        return rt;
    }

    /// <summary>
    /// Returns six slots indexed by equip Position minus 1, so positions 1 to 6 map to indexes 0 to
    /// 5; unfilled slots stay null, and a later equip with the same Position replaces an earlier
    /// one.
    /// </summary>
    public Equip[] GetEquipArray()
    {
        Equip[] rt = new Equip[6];
        foreach (Equip equip in Global.Player.Equips.Values)
        {
            if (equip.HeroId == Id)
            {
                rt[ equip.Position - 1 ] = equip;
            }
        }

        return rt;
    }

    /// <summary>
    /// Same scan as GetEquipList, over the player's runes.
    /// </summary>
    public List<Rune> GetRuneList()
    {
        var rt = new List<Rune>();
        foreach (Rune rune in Global.Player.Runes.Values)
        {
            if (rune.HeroId == Id)
            {
                rt.Add(rune);
            }
        }

        return rt;
    }

    /// <summary>
    /// Needs Star below StarMax and Level at least the value in column 3 of the HeroColor row for
    /// Quality; with that value at 30, a level 29 hero cannot rise a star.
    /// </summary>
    public bool CanUpgradeStar()
    {
        // 判断伙伴是否可以升星
        if ( Star >= StarMax )
            return false;

        // 判断人物等级是否满足升星等级 品质对应升星等级 HeroColor = 3
        int qualityInvoke = DataBase.SelectWhereInt( "HeroColor", 3, Quality );
        if( Level < qualityInvoke )
            return false;
        
        return true;
    }

    /// <summary>
    /// Same tests as CanUpgradeStar, but on failure it tells the player why. With message true it
    /// shows a 3000 message and runs callback at once; otherwise it hands the reason and callback
    /// to UIManager.Alert. It returns false in both cases, and true with no UI when the hero can
    /// rise.
    /// </summary>
    public bool CheckCanUpgradeStar( Action callback = null, bool message = false )
    {
        string reason = string.Empty;
        if( Star >= StarMax )
        {
            reason = "伙伴星级已满，请升级其他伙伴";
        }
        else
        {
            int qualityInvoke = DataBase.SelectWhereInt( "HeroColor", 3, Quality );
            if( Level < qualityInvoke )
            {
                // The quality name is wrapped in a font tag coloured with
                // Global.GetQualityHexColor.
                reason = string.Format( "{0}的伙伴等级到达{1}级后方可升星", "<font color='#" + Global.GetQualityHexColor( Quality ) + "'>" + Global.GetQualityString( Quality ) + "</font>", qualityInvoke );
            }
        }
        
        if( !string.IsNullOrEmpty( reason ) )
        {
            if( message )
            {
                UIManager.Message( reason, 3000 );
                if( callback != null )
                    callback();
            }
            else
            {
                UIManager.Alert( reason, callback );
            }
            return false;
        } 

        return true;
    }

    /// <summary>
    /// Three caps apply: the player's MAX_HERO_UPGRADE_LEVEL, the HERO_MAX_LEVEL config value, and
    /// the presence of a HeroLevel row for the next level; failing any one returns false.
    /// </summary>
    public bool CanUpgrade()
    {
        // 判断伙伴是否可以升级
        if( Level >= Global.Player.MAX_HERO_UPGRADE_LEVEL )
            return false;

        var heroLevel = DataBase.SelectWhere( "HeroLevel", Level + 1 );
        if( Level >= Global.Config[ "HERO_MAX_LEVEL" ] || heroLevel == null )
            return false;

        return true;
    }

    /// <summary>
    /// Mirrors CanUpgrade and reports the reason the same way as CheckCanUpgradeStar; the player's
    /// cap gets its own message, while the config cap and a missing next-level row share one.
    /// </summary>
    public bool CheckCanUpgrade( Action callback = null, bool message = false )
    {
        string reason = string.Empty;
        if( Level >= Global.Player.MAX_HERO_UPGRADE_LEVEL )
        {
            reason = "伙伴当前已达到等级上限，请先升级人物等级。";
        }
        else
        {
            var heroLevel = DataBase.SelectWhere( "HeroLevel", Level + 1 );
            if( Level >= Global.Config[ "HERO_MAX_LEVEL" ] || heroLevel == null )
            {
                reason = "伙伴等级已达到上限，请培养其他伙伴。";
            }
        }

        if( !string.IsNullOrEmpty( reason ) )
        {
            if( message )
            {
                UIManager.Message( reason, 3000 );
                if( callback != null )
                    callback();
            }
            else
            {
                UIManager.Alert( reason, callback );
            }
            return false;
        } 

        return true;
    }

    public int Price
    {
        get
        {
            // Column 28 plus (Star * Star + Level) * 100: star 3 and level 20 add (9 + 20) * 100 =
            // 2900.
            return Mathf.FloorToInt( int.Parse( heroInfo[ 28 ] ) + ( Star * Star + Level ) * 100 );
        }
    }
    public int ExpEating
    {
        get
        {
            // Column 9 plus a fifth of the cumulative experience held before this level, floored;
            // a level 1 hero adds nothing. For example column 9 of 50 with 600 before gives 50 +
            // 120 = 170.
            int before = Level == 1 ? 0 : DataBase.SelectWhereInt( "HeroLevel", 1, Level - 1 );
            return Mathf.FloorToInt( int.Parse( heroInfo[ 9 ] ) + before / 5f );
        }
    }

    /// <summary>
    /// 获取英雄生命属性提升值 from current to target
    /// </summary>
    public int GetHpAdd( int targetLevel, int targetQuality, int targetStar )
    {
        // Both sides use the same formula, so the result is target minus current and is negative
        // when the target is lower.
        return CalcPropertyValue( BaseHp, GrowHp, targetLevel, targetQuality, targetStar ) - CalcPropertyValue( BaseHp, GrowHp, Level, Quality, Star );
    }

    /// <summary>
    /// 获取英雄攻击属性提升值 from current to target
    /// </summary>
    public int GetAttackAdd( int targetLevel, int targetQuality, int targetStar )
    {
        return CalcPropertyValue( BaseAttack, GrowAttack, targetLevel, targetQuality, targetStar ) - CalcPropertyValue( BaseAttack, GrowAttack, Level, Quality, Star );
    }

    /// <summary>
    /// 获取英雄防御属性提升值 from current to target
    /// </summary>
    public int GetDefenseAdd( int targetLevel, int targetQuality, int targetStar )
    {
        return CalcPropertyValue( BaseDefense, GrowDefense, targetLevel, targetQuality, targetStar ) - CalcPropertyValue( BaseDefense, GrowDefense, Level, Quality, Star );
    }

    /// <summary>
    /// 获取英雄破击属性提升值 from current to target
    /// </summary>
    public int GetBrokenAdd( int targetLevel, int targetQuality, int targetStar )
    {
        return CalcPropertyValue( BaseBroken, GrowBroken, targetLevel, targetQuality, targetStar ) - CalcPropertyValue( BaseBroken, GrowBroken, Level, Quality, Star );
    }

    /// <summary>
    /// Computes floor(base + grow * level * (gRatio + bRatio * (star - 1))), with bRatio and gRatio
    /// from columns 1 and 2 of the HeroColor row for quality. For example base 100, grow 2, level
    /// 10, gRatio 1, bRatio 0.1 and star 3 give 100 + 20 * 1.2 = 124; at star 1 only gRatio counts.
    /// </summary>
    private static int CalcPropertyValue( float baseValue, float growValue, int level, int quality, int star )
    {
        var info = DataBase.SelectWhere( "HeroColor", quality );
        float bRatio = float.Parse( info[ 1 ] );
        float gRatio = float.Parse( info[ 2 ] );
        
        return Mathf.FloorToInt( baseValue + growValue * level * ( gRatio + bRatio * ( star - 1 ) ) );
    }

    /// <summary>
    /// Pairs a hero that carries a fate with that fate's skill name and property effect, as built
    /// by GetAllFate.
    /// </summary>
    public class Fate
    {
        public int HeroId;
        public string HeroName;
        public string SkillName;
        public int Quality;
        public PropertyEffect Effect;

        public Fate( int HeroId, string HeroName, int HeroQuality, string SkillName, PropertyEffect Effect )
        {
            this.HeroId = HeroId;
            this.HeroName = HeroName;
            this.Quality = HeroQuality;
            this.SkillName = SkillName;
            this.Effect = Effect;
        }
    }

    /// <summary>
    /// Takes the FateSkill rows that DataBase.GetTabList returns for column 2 and the type as text,
    /// and keeps those whose column 3 equals entryId. For each, it scans every Hero row's column 31
    /// fate list, and each hero listing the fate id yields a Fate with that hero's id, name and
    /// quality and the skill row's column 1 name.
    /// </summary>
    public static List<Fate> GetAllFate( int type, int entryId )
    {
        var fateList = new List<Fate>();
        string typeStr = type.ToString();
        List<string[]> fateSkillTab = DataBase.GetTabList( "FateSkill", 2 , typeStr);
        foreach( var item in fateSkillTab )
        {
            int fateType = int.Parse( item[ 3 ] );
            int fateId = int.Parse( item[ 0 ] );

            //伙伴属性忽略“星级”、“等级”  处理数据为天赋技能与属性
            if( fateType == entryId )
            {
                List<string[]> heroDataTab = DataBase.GetTabList( "Hero" );
                foreach( var hero in heroDataTab )
                {
                    string value = hero[ 31 ].Trim();
                    if( !string.IsNullOrEmpty( value ) && value != "0" )
                    {
                        ArrayList fateIdList = Function.Split( value, ";" );
                        for( int i = 0; i < fateIdList.Count; ++i )
                        {
                            int temp = int.Parse( (string)fateIdList[ i ] );
                            if( temp == fateId )
                            {
                                // Column 4 must hold at least two integers separated by |, the
                                // first two becoming the PropertyEffect arguments; a hero listing
                                // the same id twice yields two entries.
                                string[] effect = item[ 4 ].Split( new char[] { '|' } );
                                Fate f = new Fate( int.Parse( hero[ 0 ] ), hero[ 2 ], int.Parse( hero[ 6 ] ), item[ 1 ], new PropertyEffect( int.Parse( effect[ 0 ] ), int.Parse( effect[ 1 ] ) ) );
                                fateList.Add( f );
                            }
                        }
                    }
                }
            }
        }

        return fateList;
    }
}
