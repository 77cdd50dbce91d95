/*
 * Holds one combatant's battle state for heroes, monsters and machine pets: base stats, bonus
 * ratios, chance modifiers, current hp, skills and the list of active buffs. Encode and Decode
 * turn it into an ArrayList and back in one fixed order, and monster stats are loaded from the
 * Monster table instead of carried in the list. Derived stats and chances are computed from these
 * fields on each read. AddBuff, RemoveBuff and RemoveAllBuff keep buffList, the cached
 * control-flag mask and each buff's enabled value in step. In REALITY mode outside skip they also
 * refresh the actor's animation and the battle UI.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BattleData : ICodeRecord
{
    public EnumBattleDataType battleDataType;

    /// <summary>
    /// Each flag is a single bit of ownerControlBuffType, so several can be set at once; the lowest
    /// bit, 0x1, is not used by any constant.
    /// </summary>
    private const int OWNER_CONTROL_BUFF_SLEEPING = 0x00000002; //昏睡
    private const int OWNER_CONTROL_BUFF_DIZZINESS = 0x00000004; //眩晕
    private const int OWNER_CONTROL_BUFF_STEALTH = 0x00000008; //隐身
    private const int OWNER_CONTROL_BUFF_FREEZE = 0x00000010; //冰冻
    private const int OWNER_CONTROL_BUFF_SILENCE = 0x00000020; //沉默
    private const int OWNER_CONTROL_BUFF_FLY = 0x00000040; //飞行
    private const int OWNER_CONTROL_BUFF_CONFUSION = 0x00000080; //混乱
    private const int OWNER_DOT_BUFF = 0x00000100; //中毒

    /// <summary>
    /// Cached bit mask rebuilt only by ResetOwnerControlBuffType; the flag properties read it, so
    /// it is stale until that runs after buffList changes.
    /// </summary>
    private int ownerControlBuffType; //玩家受到的可以控制类型的Buff; 方便获取
    /// <summary>
    /// Starts true even though hp defaults to 100; setting IsEmpty is what zeroes the stats.
    /// </summary>
    private bool isEmpty = true;
    public System.Int32 machineLevel = 0;
    public System.Int32 hp = 100; //hp值
    public System.Int32 level = 0; //战斗角色的等级
    public System.Int32 playerLevel = 0; //玩家等级
    public System.Int32 machineMaxDeformCount = 0; //宝宝最大变身次数
    public System.Single levelPress = 0.0f; // 等级鄙视

    //战斗属性数值---------------------------
    public System.Int32 hpMaxValue = 0; // 最大生命值
    public System.Int32 iAttValue = 0; // 攻击力值
    public System.Int32 iDefValue = 0; // 防御力值
    public System.Int32 iSpeedValue = 0; // 速度值
    public System.Int32 iBrokenValue = 0; // 破击值

    //战斗属性加成-------------------------
    public System.Single hpMaxRadio = 0.0f; // 最大生命值加成(%)
    /// <summary>
    /// Ratios are not applied directly: each derived stat multiplies its base value by
    /// Function.ConvertToPercentage(10000 + ratio), so a ratio of 0 passes 10000.
    /// </summary>
    public System.Single iAttRadio = 0.0f; // 攻击力加成(%)
    public System.Single iDefRadio = 0.0f; // 防御力加成(%)
    public System.Single iSpeedRadio = 0.0f; // 速度加成(%)
    public System.Single iBrokenRadio = 0.0f; // 破击加成(%)

    //战斗抵抗等级-------------------------
    //物理
    public System.Int32 iHitValue = 0; // 命中等级
    public System.Int32 iDodgeValue = 0; // 闪避等级
    public System.Int32 iCritValue = 0; // 暴击等级
    public System.Int32 iCritDefValue = 0; // 防暴等级
    public System.Int32 iWithstandValue = 0; // 格挡等级
    public System.Int32 iAccurateValue = 0; // 穿透等级

    //战斗抵抗加成-------------------------
    //物理
    public System.Single iHitRadio = 0.0f; // 命中等级加成(%)
    public System.Single iDodgeRadio = 0.0f; // 闪避等级加成(%)
    public System.Single iCritRadio = 0.0f; // 暴击等级加成(%)
    public System.Single iCritDefRadio = 0.0f; // 防爆等级加成(%)
    public System.Single iWithstandRadio = 0.0f; // 格挡等级加成(%)
    public System.Single iAccurateRadio = 0.0f; // 穿透等级加成(%)

    //战斗几率修正点--------------------
    public System.Single iHitCoefficient = 0.0f;                // 命中修正
    /// <summary>
    /// Each coefficient is added as-is to the matching Rate result after the rating curve, in the
    /// same units as that result; within this class only the IsEmpty reset zeroes them.
    /// </summary>
    public System.Single iDodgeCoefficient = 0.0f;              // 闪避修正
    public System.Single iCritCoefficient = 0.0f;               // 暴击修正
    public System.Single iCritDefCoefficient = 0.0f;            // 防暴修正
    public System.Single iWithstandCoefficient = 0.0f;          // 格挡修正
    public System.Single iAccurateCoefficient = 0.0f;           // 破击修正

    //状态参数------------------------
	public System.Single iCureAttRate = 0.0f;                   // 协同治疗转换攻击治疗量百分比（相乘叠加）
    public System.Single iCureDefRate = 0.0f;                   // 协同治疗转换防御治疗量百分比（相乘叠加）
    public System.Single iDamageAttRate = 0.0f;                 // 转换攻击伤害的百分比（相乘叠加）
    public System.Single iPhyDamageAttRate = 0.0f;              // 转换物理攻击伤害的百分比（相乘叠加）
    public System.Single iMagDamageAttRate = 0.0f;              // 转换魔法攻击伤害的百分比（相乘叠加）
    public System.Single iDamageDefRate = 0.0f;                 // 转换防御伤害的百分比（相乘叠加）
    public System.Single iPhyDamageDefRate = 0.0f;              // 转换物理防御伤害的百分比（相乘叠加）
    public System.Single iMagDamageDefRate = 0.0f;              // 转换魔法防御伤害的百分比（相乘叠加）

    /// <summary>
    /// Kept in insertion order, and AddBuff treats the first matching entry as the oldest when it
    /// must drop one. Change it only through AddBuff, RemoveBuff or RemoveAllBuff so the flag mask
    /// and value enabling stay in step.
    /// </summary>
    public List<Buff> buffList = new List<Buff>();

    public BattleData()
    {

    }

    /// <summary>
    /// Besides Decode, this is the only place that sets camp and id, which have no setters. It also
    /// gives skill and fitSkill empty Skill objects, which the parameterless constructor leaves
    /// null.
    /// </summary>
    public BattleData(int camp, int id)
    {
        _camp = camp;
        _id = id;
        skill = new Skill();
        fitSkill = new Skill();
    }

    /// <summary>
    /// Layout: camp, id, heroId, the type as a decimal string, then type-specific fields. A HERO
    /// adds 18 entries (22 in all). A MONSTER adds none, since Decode rebuilds its stats from
    /// heroId. A MACHINE adds only attack value and attack ratio, both as floats. Coefficients, hp,
    /// level fields, skills and buffs are not written.
    /// </summary>
    public ArrayList Encode()
    {
        ArrayList args = new ArrayList();
        args.Add(this.camp);
        args.Add(this.id);
        args.Add(this.heroId);
        // Enum.Format with "d" yields the numeric value as a string, which Enum.Parse in Decode
        // accepts back.
        args.Add(Enum.Format(typeof(EnumBattleDataType), this.battleDataType, "d"));
        switch (this.battleDataType)
        {
            case EnumBattleDataType.HERO:
                args.Add((int)(System.Int32.Parse(this.hpMaxValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iAttValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iDefValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iSpeedValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iBrokenValue.ToString())));
                args.Add((float)(System.Single.Parse(this.hpMaxRadio.ToString())));
                args.Add((float)(System.Single.Parse(this.iAttRadio.ToString())));
                args.Add((float)(System.Single.Parse(this.iDefRadio.ToString())));
                args.Add((float)(System.Single.Parse(this.iSpeedRadio.ToString())));
                args.Add((float)(System.Single.Parse(this.iBrokenRadio.ToString())));
                args.Add((int)(System.Int32.Parse(this.iHitValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iDodgeValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iCritValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iCritDefValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iWithstandValue.ToString())));
                args.Add((int)(System.Int32.Parse(this.iAccurateValue.ToString())));
                args.Add((float)(System.Single.Parse(this.iDamageAttRate.ToString())));
                args.Add((float)(System.Single.Parse(this.iDamageDefRate.ToString())));
                break;
            case EnumBattleDataType.MONSTER:
                break;
            case EnumBattleDataType.MACHINE:
                args.Add((float)(System.Single.Parse(this.iAttValue.ToString())));
                args.Add((float)(System.Single.Parse(this.iAttRadio.ToString())));
                break;
        }
        return args;
    }

    public void Decode(ArrayList code)
    {
        int tmpIndex = 0;
        this._camp = (int)code[tmpIndex++];
        this._id = (int)code[tmpIndex++];
        this.heroId = (int)code[tmpIndex++];
        this.battleDataType = (EnumBattleDataType)Enum.Parse(typeof(EnumBattleDataType), (string)code[tmpIndex++]);
        switch (this.battleDataType)
        {
            case EnumBattleDataType.HERO:
                {
                    // hp starts at the raw hpMaxValue, before hpMaxRadio is applied through hpMax.
                    this.hp = this.hpMaxValue = (int)code[tmpIndex++];
                    this.iAttValue = (int)code[tmpIndex++];
                    this.iDefValue = (int)code[tmpIndex++];
                    this.iSpeedValue = (int)code[tmpIndex++];
                    this.iBrokenValue = (int)code[tmpIndex++];
                    this.hpMaxRadio = (float)Convert.ToDouble(code[tmpIndex++]);
                    this.iAttRadio = (float)Convert.ToDouble(code[tmpIndex++]);
                    this.iDefRadio = (float)Convert.ToDouble(code[tmpIndex++]);
                    this.iSpeedRadio = (float)Convert.ToDouble(code[tmpIndex++]);
                    this.iBrokenRadio = (float)Convert.ToDouble(code[tmpIndex++]);
                    this.iHitValue = (int)code[tmpIndex++];
                    this.iDodgeValue = (int)code[tmpIndex++];
                    this.iCritValue = (int)code[tmpIndex++];
                    this.iCritDefValue = (int)code[tmpIndex++];
                    this.iWithstandValue = (int)code[tmpIndex++];
                    this.iAccurateValue = (int)code[tmpIndex++];
                    this.iDamageAttRate = (float)Convert.ToDouble(code[tmpIndex++]);
                    this.iDamageDefRate = (float)Convert.ToDouble(code[tmpIndex++]);
                    break;
                }
            case EnumBattleDataType.MONSTER:
                {
                    // Monster stats come from the table row for heroId; the ratio fields keep
                    // whatever values they already had.
                    Monster monster = new Monster(this.heroId);
                    this.hp = this.hpMaxValue = monster.HpMax;
                    this.iAttValue = monster.Attack;
                    this.iDefValue = monster.Defense;
                    this.iSpeedValue = monster.Speed;
                    this.iBrokenValue = monster.Broken;
                    this.iHitValue = monster.Hit;
                    this.iDodgeValue = monster.Evade;
                    this.iCritValue = monster.Crit;
                    this.iCritDefValue = monster.CritDefense;
                    this.iWithstandValue = monster.Parry;
                    this.iAccurateValue = monster.Pierce;
                    break;
                }
            case EnumBattleDataType.MACHINE:
                {
                    // Encode wrote the attack value as a float; the cast back to int truncates any
                    // fraction. hp is not set for a machine and keeps its prior value.
                    this.iAttValue = (int)Convert.ToDouble(code[tmpIndex++]);
                    this.iAttRadio = (float)Convert.ToDouble(code[tmpIndex++]);
                    break;
                }
        }
    }

    /// <summary>
    /// Setting true wipes the slot: stats, ratios, coefficients, heroId, levels and hp go to zero
    /// and the type goes to HERO. In REALITY the model is released, and every buff is removed.
    /// camp, id, skill and fitSkill are kept. Setting false only restores hp to 100 and leaves the
    /// zeroed stats as they are.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            return this.isEmpty;
        }
        set
        {
            this.isEmpty = value;
            if (this.isEmpty == true)
            {
                this.hpMaxValue = 0;
                this.hpMaxRadio = 0.0f;
                this.iAttValue = 0;
                this.iAttRadio = 0.0f;
                this.iDefValue = 0;
                this.iDefRadio = 0.0f;
                this.iSpeedValue = 0;
                this.iSpeedRadio = 0.0f;
                this.iBrokenValue = 0;
                this.iBrokenRadio = 0.0f;
                this.iHitValue = 0;
                this.iHitRadio = this.iHitCoefficient = 0.0f;
                this.iDodgeValue = 0;
                this.iDodgeRadio = this.iDodgeCoefficient = 0.0f;
                this.iCritValue = 0;
                this.iCritRadio = this.iCritCoefficient = 0.0f;
                this.iCritDefValue = 0;
                this.iCritDefRadio = this.iCritDefCoefficient = 0.0f;
                this.iWithstandValue = 0;
                this.iWithstandRadio = this.iWithstandCoefficient = 0.0f;
                this.iAccurateValue = 0;
                this.iAccurateRadio = this.iAccurateCoefficient = 0.0f;
                this.iDamageAttRate = 0.0f;
                this.iDamageDefRate = 0.0f;
                this.iPhyDamageAttRate = 0.0f;
                this.iPhyDamageDefRate = 0.0f;
                this.iMagDamageAttRate = 0.0f;
                this.iMagDamageDefRate = 0.0f;
                this.iCureAttRate = 0.0f;
                this.iCureDefRate = 0.0f;
                this.heroId = 0;
                this.level = 0;
                this.playerLevel = 0;
                this.machineMaxDeformCount = 0;
                this.levelPress = 0.0f;
                this.defenderType = 0;
                this.machineLevel = 0;
				this.hp = 0;
				this.battleDataType = EnumBattleDataType.HERO;
				if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY) {
					if (actorBattle != null) {
						actorBattle.ReleaseModel ();
						actorBattle.StopAllThings ();
					}
				}

                // Invalidates and drops every buff and clears the flag mask; in REALITY outside
                // skip it also resets buff animation and icons.
                this.RemoveAllBuff();
            }
            else
                this.hp = 100;
        }
    }

    private int _id;
    public int id
    {
        get { return _id; }
    }
    private int _camp;
    public int camp
    {
        get { return _camp; }
    }

    public int heroId; //hero的基础ID(热表中的ID)
    public Skill skill; //英雄选择的技能
    public Skill fitSkill; //英雄选择的组合技
    public int defenderType; //防守机制


    /// <summary>
    /// Reads a quality column whose index differs per table; a type outside the three cases gets 1.
    /// </summary>
    public int heroQuality //英雄品质
    {
        get
        {
            switch (this.battleDataType)
            {
                case EnumBattleDataType.HERO:
                    return DataBase.SelectWhereInt("Hero", 6, this.heroId);
                case EnumBattleDataType.MONSTER:
                    return DataBase.SelectWhereInt("Monster", 36, this.heroId);
                case EnumBattleDataType.MACHINE:
                    return DataBase.SelectWhereInt("MachinePet", 2, this.heroId);
            }
            return 1;
        }
    }

    /// <summary>
    /// Talk lines are looked up by the movement id, so they follow the same table and machineLevel
    /// choice as GetHeroMovementId.
    /// </summary>
    public string[] GetSkillTalkList
    {
        get
        {
            return Function.GetSkillTalkList(GetHeroMovementId());
        }
    }

    /// <summary>
    /// Only heroes and monsters have a job column here; a MACHINE, or any other type, reports 1.
    /// </summary>
    public int heroJob //英雄职业(1 战士 2 坦克 3 医师 4 射手)
    {
        get
        {
            switch (this.battleDataType)
            {
                case EnumBattleDataType.HERO:
                    return DataBase.SelectWhereInt("Hero", 5, this.heroId);
                case EnumBattleDataType.MONSTER:
                    return DataBase.SelectWhereInt("Monster", 6, this.heroId);
            }
            return 1;
        }
    }

    public bool IsBoss
    {
        get
        {
            if (this.battleDataType != EnumBattleDataType.MONSTER)
                return false;

            // A monster is a boss when column 2 of its row parses to 3; int.Parse throws if that
            // cell is not a number.
            return int.Parse(DataBase.SelectWhere("Monster", 2, this.heroId)) == 3 ? true : false;
        }
    }
    /// <summary>
    /// Fetched from the current dungeon by this slot's id on every read; nothing is cached here.
    /// </summary>
    public List<Drop> dropList
    {
        get
        {
            return BattleGlobe.GetInstance().dungeon.GetEnemyDrop(this.id);
        }
    }
    /// <summary>
    /// Table cells are parsed with int.Parse, so a non-numeric cell throws; machines and other
    /// types return 0. skillid and fitSkillid follow the same pattern.
    /// </summary>
    public int attackid
    {
        get
        {
            switch (this.battleDataType)
            {
                case EnumBattleDataType.HERO:
                    return int.Parse(DataBase.SelectWhere("Hero", 10, this.heroId));
                case EnumBattleDataType.MONSTER:
                    return int.Parse(DataBase.SelectWhere("Monster", 26, this.heroId));
            }
            return 0;
        }
    }
    public int skillid
    {
        get
        {
            switch (this.battleDataType)
            {
                case EnumBattleDataType.HERO:
                    return int.Parse(DataBase.SelectWhere("Hero", 11, this.heroId));
                case EnumBattleDataType.MONSTER:
                    return int.Parse(DataBase.SelectWhere("Monster", 27, this.heroId));
            }
            return 0;
        }
    }

    public int fitSkillid
    {
        get
        {
            switch (this.battleDataType)
            {
                case EnumBattleDataType.HERO:
                    return int.Parse(DataBase.SelectWhere("Hero", 12, this.heroId));
                case EnumBattleDataType.MONSTER:
                    return int.Parse(DataBase.SelectWhere("Monster", 28, this.heroId));
            }
            return 0;
        }
    }

    public string iconName
    {
        get
        {
            switch (this.battleDataType)
            {
                case EnumBattleDataType.HERO:
                    return DataBase.SelectWhere("Hero", 3, this.heroId);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Divides current hp by the boosted hpMax, so 250 hp of 1000 gives 0.25. With hpMax 0, float
    /// division gives NaN or infinity rather than throwing.
    /// </summary>
    public System.Single hpLossPercentage // 生命值消耗百分比
    {
        get { return (float)this.hp / (float)this.hpMax; }
    }

    public System.Int32 hpMax
    {
        // Floors the scaled value, so the cap used by BeGain is a whole number.
        get { return Mathf.FloorToInt((float)this.hpMaxValue * Function.ConvertToPercentage(10000f + this.hpMaxRadio)); }
    }
    public System.Single iAtt
    {
        get { return (float)this.iAttValue * Function.ConvertToPercentage(10000f + this.iAttRadio); }
    }
    public System.Single iDef
    {
        get { return (float)this.iDefValue * Function.ConvertToPercentage(10000f + this.iDefRadio); }
    }
    public System.Single iBroken
    {
        get { return (float)this.iBrokenValue * Function.ConvertToPercentage(10000f + this.iBrokenRadio); }
    }
    public System.Single iSpeed
    {
        get { return (float)this.iSpeedValue * Function.ConvertToPercentage(10000f + this.iSpeedRadio); }
    }
    public System.Single iHitRate //命中几率
    {
        // Diminishing curve: chance = rating / (rating / 2.5 + 2842) * 10000, plus the
        // coefficient. A rating of 2842 gives 2842 / 3978.8 ≈ 0.714, about 7143. As the rating
        // grows the result approaches 25000, and a rating of 0 leaves only the coefficient.
        get { return this.iHit / (this.iHit / 2.5f + 2842) * 10000f + this.iHitCoefficient; }
    }
    public System.Single iDodgeRate //闪避几率
    {
        // Same curve, but the denominator is divided by a per-stat factor, which multiplies the
        // result by that factor. At a rating of 2842, dodge gives 0.714 × 0.91 ≈ 0.65, about 6500,
        // and its ceiling is 22750.
        get { return this.iDodge / ((this.iDodge / 2.5f + 2842) / 0.91f) * 10000f + this.iDodgeCoefficient; }
    }
    public System.Single iCritRate //暴击几率
    {
        get { return this.iCrit / ((this.iCrit / 2.5f + 2842) / 2.22f) * 10000f + this.iCritCoefficient; }
    }
    public System.Single iCritDefRate //防暴几率
    {
        get { return this.iCritDef / ((this.iCritDef / 2.5f + 2842) / 2.44f) * 10000f + this.iCritDefCoefficient; }
    }
    public System.Single iWithstandRate //格挡几率
    {
        get { return this.iWithstand / ((this.iWithstand / 2.5f + 2842) / 1.92f) * 10000f + this.iWithstandCoefficient; }
    }
    public System.Single iAccurateRate //破击几率
    {
        get { return this.iAccurate / ((this.iAccurate / 2.5f + 2842) / 2.11f) * 10000f + this.iAccurateCoefficient; }
    }
    /// <summary>
    /// Ratings used by the chance curves, scaled by their ratios the same way as attack and
    /// defence.
    /// </summary>
    private System.Single iHit
    {
        get { return this.iHitValue * Function.ConvertToPercentage(10000f + this.iHitRadio); }
    }
    private System.Single iDodge
    {
        get { return this.iDodgeValue * Function.ConvertToPercentage(10000f + this.iDodgeRadio); }
    }
    private System.Single iCrit
    {
        get { return this.iCritValue * Function.ConvertToPercentage(10000f + this.iCritRadio); }
    }
    private System.Single iCritDef
    {
        get { return this.iCritDefValue * Function.ConvertToPercentage(10000f + this.iCritDefRadio); }
    }
    private System.Single iWithstand
    {
        get { return this.iWithstandValue * Function.ConvertToPercentage(10000f + this.iWithstandRadio); }
    }
    private System.Single iAccurate
    {
        get { return this.iAccurateValue * Function.ConvertToPercentage(10000f + this.iAccurateRadio); }
    }

    /// <summary>
    /// Death is purely hp-based: any hp of 0 or less.
    /// </summary>
    private bool isDeath { get { return this.hp <= 0; } }

    /// <summary>
    /// Works only on a dead actor and changes no hp, so the actor still counts as dead afterwards
    /// until hp rises above 0. In REALITY it re-activates the existing model or builds one from the
    /// movement id, then reloads the actor's battle UI if that UI is open. In VIRTUAL it does
    /// nothing.
    /// </summary>
    public void ActorRebirth()
    {
        if (this.isActorDeath == false)
            return;

		if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY) {
			if (actorBattle.Model != null)
				actorBattle.SetActive (true);
			else
				actorBattle.ChangeModel (GetHeroMovementId (), false);
			if (UIManager.Get<UIBattle> () != null)
				UIManager.Get<UIBattle> ().LoadActorUI (this.camp, this.id);
		} 
    }

    public bool isActorDeath { get { return this.isDeath; } }

    /// <summary>
    /// An empty skill counts as not ready, whatever its cooldown.
    /// </summary>
    public bool isSkillCDComplete
    {
        get
        {
            if (this.skill.IsEmpty == true)
                return false;

            return this.skill.isCDComplete;
        } 
    }

    public bool isFitSkillCDComplete
    {
        get
        {
            if (this.fitSkill.IsEmpty == true)
                return false;

            return this.fitSkill.isCDComplete;
        }
    }

    /// <summary>
    /// Resolves the scene actor for this slot each time it is read: null in VIRTUAL mode, the
    /// camp's machine for id 5, otherwise the camp's hero at this id.
    /// </summary>
    public ActorBattle actorBattle
    {
        get
        {
            if (BattleGlobe.RunTimeType == EnumRunTimeType.VIRTUAL)
                return null;

            if (this.id == 5) // 宝宝位置固定5
                return BattleGlobe.GetInstance().GetCampMachineActorBattle(this.camp);

            return BattleGlobe.GetInstance().GetCampHeroActorBattle(this.camp, this.id);
        }
    }

    private bool isOwnerControlBuffSleeping
    {
        get { return (this.ownerControlBuffType & OWNER_CONTROL_BUFF_SLEEPING) > 0; }
    }
    public bool isOwnerControlBuffDizziness
    {
        get { return (this.ownerControlBuffType & OWNER_CONTROL_BUFF_DIZZINESS) > 0; }
    }
    public bool isOwnerControlBuffStealth
    {
        get { return (this.ownerControlBuffType & OWNER_CONTROL_BUFF_STEALTH) > 0; }
    }
    public bool isOwnerControlBuffFreeze
    {
        get { return (this.ownerControlBuffType & OWNER_CONTROL_BUFF_FREEZE) > 0; }
    }
    public bool isOwnerControlBuffSilence
    {
        get { return (this.ownerControlBuffType & OWNER_CONTROL_BUFF_SILENCE) > 0; }
    }
    private bool isOwnerControlBuffFly
    {
        get { return (this.ownerControlBuffType & OWNER_CONTROL_BUFF_FLY) > 0; }
    }
    public bool isOwnerControlBuffConfusion
    {
        get { return (this.ownerControlBuffType & OWNER_CONTROL_BUFF_CONFUSION) > 0; }
    }
    public bool isOwnerDotBuff
    {
        get { return (this.ownerControlBuffType & OWNER_DOT_BUFF) > 0; }
    }
    /// <summary>
    /// Public entry to the mask rebuild; the flag properties reflect buffList only after this or
    /// one of the buff methods has run.
    /// </summary>
    public void RefreshOwnerControlBuffType()
    {
        this.ResetOwnerControlBuffType();
    }

    /// <summary>
    /// Rebuilds the mask from scratch over buffList, so flags of removed buffs drop out. Each buff
    /// sets at most one flag, because the type checks are an else-if chain tested in a fixed order.
    /// A list holding a BuffFreeze and a BuffDot gives 0x10 | 0x100 = 0x110.
    /// </summary>
    private void ResetOwnerControlBuffType()
    {
        bool isSleeping = false;
        bool isDizziness = false;
        bool isStealth = false;
        bool isFreeze = false;
        bool isSilence = false;
        bool isFly = false;
        bool isConfusion = false;
        bool isDot = false;

        Buff[] tmpBuffArray = this.buffList.ToArray();
        foreach (Buff tmpBuff in tmpBuffArray)
        {
            if (tmpBuff is BuffSleeping)
            {
                isSleeping = true;
            }
            else if (tmpBuff is BuffDizziness)
            {
                isDizziness = true;
            }
            else if (tmpBuff is BuffStealth)
            {
                isStealth = true;
            }
            else if (tmpBuff is BuffFreeze)
            {
                isFreeze = true;
            }
            else if (tmpBuff is BuffSilence)
            {
                isSilence = true;
            }
            else if (tmpBuff is BuffFly)
            {
                isFly = true;
            }
            else if (tmpBuff is BuffConfusion)
            {
                isConfusion = true;
            }
            else if (tmpBuff is BuffDot)
            {
                isDot = true;
            }
        }
        this.ownerControlBuffType = (isSleeping ? BattleData.OWNER_CONTROL_BUFF_SLEEPING : 0)
                               | (isDizziness ? BattleData.OWNER_CONTROL_BUFF_DIZZINESS : 0)
                               | (isStealth ? BattleData.OWNER_CONTROL_BUFF_STEALTH : 0)
                               | (isFreeze ? BattleData.OWNER_CONTROL_BUFF_FREEZE : 0)
                               | (isSilence ? BattleData.OWNER_CONTROL_BUFF_SILENCE : 0)
                               | (isFly ? BattleData.OWNER_CONTROL_BUFF_FLY : 0)
                               | (isConfusion ? BattleData.OWNER_CONTROL_BUFF_CONFUSION : 0)
                               | (isDot ? BattleData.OWNER_DOT_BUFF : 0);
    }

    /// <summary>
    /// Dead, sleeping, dizzy or frozen actors cannot act; stealth, silence and confusion do not
    /// block action here.
    /// </summary>
    public bool IsCanAction
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffSleeping == true
                || this.isOwnerControlBuffDizziness == true
                || this.isOwnerControlBuffFreeze == true
                )
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Frozen or stealthed actors are excluded as damage targets, as are dead ones.
    /// </summary>
    public bool IsCanBeHurtAim
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffFreeze == true
                || this.isOwnerControlBuffStealth == true
                )
            {
                return false;
            }

            return true;
        }
    }

    public bool IsCanDodge
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffSleeping == true
                || this.isOwnerControlBuffFreeze == true
                || this.isOwnerControlBuffStealth == true
                )
            {
                return false;
            }

            return true;
        }
    }

    public bool IsCanBeBuffAim
    {
        get
        {
            if (this.isDeath == true)
            {
                return false;
            }

            return true;
        }
    }

    public bool IsCanBeDebuffAim
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffStealth == true
                || this.isOwnerControlBuffFreeze == true
                )
            {
                return false;
            }

            return true;
        }
    }

    public bool IsCanCastNormal
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffSleeping == true
                || this.isOwnerControlBuffDizziness == true
                || this.isOwnerControlBuffFreeze == true
                )
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Like IsCanCastNormal, but silence also blocks skills.
    /// </summary>
    public bool IsCanCastSkill
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffSleeping == true
                || this.isOwnerControlBuffDizziness == true
                || this.isOwnerControlBuffFreeze == true
                || this.isOwnerControlBuffSilence == true
                )
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Returns true in every state, including death.
    /// </summary>
    public bool IsCanAssistFitSkill //可辅助
    {
        get
        {
			return true;
        }
    }

    /// <summary>
    /// Uses the same conditions as IsCanCastSkill.
    /// </summary>
    public bool IsCanShowInFitSkill
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffSleeping == true
                || this.isOwnerControlBuffDizziness == true
                || this.isOwnerControlBuffFreeze == true
                || this.isOwnerControlBuffSilence == true
                )
            {
                return false;
            }

            return true;
        }
    }

    public bool IsCanBeAffectBuffReturnDamage
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffFreeze == true
                )
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Adds stealth to the conditions that block IsCanAction.
    /// </summary>
    public bool IsCanCastEscort
    {
        get
        {
            if (this.isDeath == true
                || this.isOwnerControlBuffSleeping == true
                || this.isOwnerControlBuffDizziness == true
                || this.isOwnerControlBuffFreeze == true
                || this.isOwnerControlBuffStealth == true
                )
            {
                return false;
            }

            return true;
        }
    }

    public bool IsCanBeAffectBuffDot
    {
        get
        {
            if (this.isDeath == true
                )
            {
                return false;
            }

            return true;
        }
    }

    public bool IsCanBeAffectBuffHot
    {
        get
        {
            if (this.isDeath == true
                )
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Decides whether the new buff is added, replaces another or is dropped. With no buff of the
    /// same skillId, it competes with the first buff of the same skillGroupId by skillLevel.
    /// Otherwise the skill table's stacking columns decide. The value refresh, flag rebuild and
    /// REALITY UI refresh run on every call, even when the buff is dropped.
    /// </summary>
    public void AddBuff(Buff buff)
    {
        // Read up front but used only in the same-skillId branch; columns 26 and 25 hold the
        // stacking limits parsed below.
        string[] tmpSkillArray = DataBase.SelectWhere("Skill", buff.skillId);
        Buff[] tmpBuffArray = this.buffList.ToArray();

        List<Buff> sameSkillIdBuffList = new List<Buff>();
        foreach (Buff tmpBuff in tmpBuffArray)
        {
            if (tmpBuff.skillId == buff.skillId)
            {
                sameSkillIdBuffList.Add(tmpBuff);
            }
        }
        if(sameSkillIdBuffList.Count == 0)
        {
            ///刷新skillId没有buff的情况下，刷新重叠的buff
            Buff tmpBuff = null;
            foreach (Buff tmpLoopBuff in tmpBuffArray)
            {
                if (tmpLoopBuff.skillGroupId == buff.skillGroupId)
                {
                    tmpBuff = tmpLoopBuff;
                    break;
                }
            }

            // A higher skillLevel replaces every buff in that group at the old buff's level; an
            // equal or lower level drops the new buff. With a group buff at level 2, a new level-3
            // buff replaces it, while a new level-2 buff changes nothing.
            if (tmpBuff != null)
            {
                if (buff.skillLevel > tmpBuff.skillLevel)
                {
                    this.removeBuffWithSkillGroupAndSkillLevel(tmpBuff.skillGroupId, tmpBuff.skillLevel);
                    this.addBuffToList(buff);
                }
            }
            else 
            {
                this.addBuffToList(buff);
            }
        }
        //skillId中存在重复情况下
        else
        {
            // Both limits positive: the new buff is ignored. Both zero: a single old instance is
            // replaced, and more than one blocks the new buff. Only maxOverlay positive: separate
            // instances up to that count. Only overlyingCount positive: one instance carrying a
            // stack counter. If neither is positive and they are not both zero, nothing is added.
            int overlyingCount = int.Parse(tmpSkillArray[26]); //buff叠加最大次数
            int maxOverlay = int.Parse(tmpSkillArray[25]);// 最大叠加层数
            if (overlyingCount > 0 && maxOverlay > 0)
            {
                return;
            }
            else if (maxOverlay == 0 && overlyingCount == 0)
            {
                if (sameSkillIdBuffList.Count > 1)
                {
                    return;
                }
                else if (sameSkillIdBuffList.Count == 1)
                {
                    this.removeBuffInList(sameSkillIdBuffList[0]);
                    this.addBuffToList(buff);
                }
            }
            else if (maxOverlay > 0)
            {
                // With maxOverlay 3 and three present, the first-listed (oldest) is removed and
                // the new one appended, keeping three.
                if (sameSkillIdBuffList.Count < maxOverlay)
                {
                    this.addBuffToList(buff);
                }
                else
                {
                    this.removeBuffInList(sameSkillIdBuffList[0]);
                    this.addBuffToList(buff);
                }
            }
            else if (overlyingCount > 0)
            {
                if (sameSkillIdBuffList.Count > 1)
                {
                    return;
                }
                else if (sameSkillIdBuffList.Count == 1)
                {
                    // The new buff inherits the old count plus one, up to the cap. With
                    // overlyingCount 3, an old overlying of 1 gives 2, and an old overlying of 3
                    // stays 3. Either way the old instance is swapped for the new one.
                    if (sameSkillIdBuffList[0].overlying < overlyingCount)
                    {
                        buff.overlying = sameSkillIdBuffList[0].overlying + 1;
                        this.removeBuffInList(sameSkillIdBuffList[0]);
                        this.addBuffToList(buff);
                    }
                    else
                    {
                        buff.overlying = sameSkillIdBuffList[0].overlying;
                        this.removeBuffInList(sameSkillIdBuffList[0]);
                        this.addBuffToList(buff);
                    }
                }
            }
        }

        // Runs before the mask rebuild so that only the strongest buff with this buffId applies
        // its value.
        this.SetBuffListMaxValueEnable(buff.buffId);
        this.ResetOwnerControlBuffType();

        // Skipped in VIRTUAL runs and in skipped battles, where only the data changes.
        if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY && BattleGlobe.BattleSkipType != EnumBattleSkipType.SKIP)
        {
            this.actorBattle.ResetPlayerBuffAnim();
            this.actorBattle.ResetActorStatus();
            UIManager.Get<UIBattle>().ResetBuffIcon(this.camp,this.id);
        }
    }

    /// <summary>
    /// Removes the given instance, then re-picks the strongest remaining buff with the same buffId
    /// so its value takes over, and rebuilds the flag mask.
    /// </summary>
    public void RemoveBuff(Buff buff)
    {
        this.removeBuffInList(buff);
        this.SetBuffListMaxValueEnable(buff.buffId);
            
        this.ResetOwnerControlBuffType();

        if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY && BattleGlobe.BattleSkipType != EnumBattleSkipType.SKIP)
        {
            this.actorBattle.ResetPlayerBuffAnim();
            this.actorBattle.ResetActorStatus();
            UIManager.Get<UIBattle>().ResetBuffIcon(this.camp,this.id);
        }
    }
    public void RemoveAllBuff()
    {
        // Iterates a copy because removeBuffInList removes from buffList; changing a List during
        // its own foreach throws InvalidOperationException.
        Buff[] tmpBuffArray = this.buffList.ToArray();
        foreach (Buff tmpBuff in tmpBuffArray)
        {
            this.removeBuffInList(tmpBuff);
        }
        this.buffList.Clear();
        this.ResetOwnerControlBuffType();

        if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY && BattleGlobe.BattleSkipType != EnumBattleSkipType.SKIP)
        {
            this.actorBattle.ResetPlayerBuffAnim();
			if (UIManager.Get<UIBattle> () != null)
				UIManager.Get<UIBattle> ().ResetBuffIcon (this.camp, this.id);
        }
    }

    /// <summary>
    /// Removes every buff that matches both group and level, not only the first.
    /// </summary>
    private void removeBuffWithSkillGroupAndSkillLevel(int skillGroupId, int skillLevel)
    {
        Buff[] tmpBuffArray = this.buffList.ToArray();
        foreach (Buff tmpBuff in tmpBuffArray)
        {
            if (tmpBuff.skillGroupId == skillGroupId && tmpBuff.skillLevel == skillLevel)
            {
                this.removeBuffInList(tmpBuff);
            }
        }
    }

    private void removeBuffInList(Buff buff)
    {
        // Single-buff removals pass through here, so each buff is invalidated as it leaves the
        // list.
        buff.BuffBecomeInvalid();
        this.buffList.Remove(buff);
    }

    private void addBuffToList(Buff buff)
    {
        // Every add goes through here, so each buff gets SetApplyActor before it joins the list.
        buff.SetApplyActor();
        this.buffList.Add(buff);
    }

    /// <summary>
    /// Disables the value of every buff with this buffId, then enables only the greatest by Buff's
    /// &gt; operator. On a tie the earliest in the list keeps it, since only a strictly greater
    /// buff replaces the current pick. With no matching buff, nothing is enabled.
    /// </summary>
    private void SetBuffListMaxValueEnable(int buffId)
    {
        Buff tmpMaxValueBuff = null;
        Buff[] sameBuffIdBuffArray = this.buffList.ToArray();
        foreach (Buff tmpBuff in sameBuffIdBuffArray)
        {
            if(tmpBuff.buffId == buffId)
            {
                tmpBuff.ValueDisable();
                if (tmpMaxValueBuff == null)
                {
                    tmpMaxValueBuff = tmpBuff;
                }
                else if (tmpBuff > tmpMaxValueBuff)
                {
                    tmpMaxValueBuff = tmpBuff;
                }
            }
        }
        if(tmpMaxValueBuff != null)
        {
            tmpMaxValueBuff.ValueEnable();
        }
    }

    /// <summary>
    /// hp is clamped at 0, so 120 hp taking 150 ends at 0 and the actor is dead. A death in REALITY
    /// outside skip hands off to the actor's ActorToBeDead; otherwise all buffs are removed here. A
    /// survivor plays animation 6 unless frozen.
    /// </summary>
    public void BeDamage(EnumDamageType damageType, int mhp)
    {
        this.hp -= mhp;
        if (this.hp < 0)
            this.hp = 0;

        if (this.isActorDeath == true)
        {
            if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY && BattleGlobe.BattleSkipType != EnumBattleSkipType.SKIP)
            {
                this.actorBattle.ActorToBeDead();
            }
            else
            {
                this.RemoveAllBuff();
            }
        }
        else
        {
            if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY && BattleGlobe.BattleSkipType != EnumBattleSkipType.SKIP && this.isOwnerControlBuffFreeze == false)
            {
                this.actorBattle.PlayActorAnimation(6, 1f);
            }
        }

        // Checked after the death branch: if RemoveAllBuff ran, the mask is already cleared and no
        // sleep buff is told of the damage. Otherwise only the first sleep buff receives
        // InvalidTypeDamage.
        if (this.isOwnerControlBuffSleeping == true)
        {
            Buff[] tmpBuffArray = this.buffList.ToArray();
            foreach (Buff tmpBuff in tmpBuffArray)
            {
                if (tmpBuff is BuffSleeping)
                {
                    tmpBuff.InvalidTypeDamage();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Clamps at the boosted hpMax, not hpMaxValue: with hpMax 1000, 900 hp healed by 300 ends at
    /// 1000. There is no death check, so healing an actor at 0 hp makes isActorDeath false.
    /// </summary>
    public void BeGain(EnumGainType gainType, int mhp)
    {
        this.hp += mhp;
        if (this.hp > this.hpMax)
            this.hp = this.hpMax;
    }

    /// <summary>
    /// Picks the movement column per table. It is fixed for heroes and monsters; for machine pets
    /// it depends on machineLevel: 0 gives column 10, 1 gives 11, and 2 or more gives 12. A
    /// negative machineLevel leaves column 0.
    /// </summary>
    public int GetHeroMovementId()
    {
        string fileName = string.Empty;
        int heroMovementId = 0;
        switch (this.battleDataType)
        {
            case EnumBattleDataType.MONSTER:
                fileName = "Monster";
                heroMovementId = 32;
                break;
            case EnumBattleDataType.HERO:
                fileName = "Hero";
                heroMovementId = 29;
                break;
            case EnumBattleDataType.MACHINE:
                fileName = "MachinePet";
                if (0 == machineLevel)
                {
                    heroMovementId = 10;
                }
                else if (1 == machineLevel)
                {
                    heroMovementId = 11;
                }
                else if (2 <= machineLevel)
                {
                    heroMovementId = 12;
                }
                break;
        }
        return DataBase.SelectWhereInt(fileName, heroMovementId, this.heroId);
        
    }

    /// <summary>
    /// Uses the same level tiers as GetHeroMovementId, columns 6, 7 and 8 of the MachinePet table,
    /// and reads that table whatever battleDataType is.
    /// </summary>
    public int GetMachineSkillId()
    {
        int machineSkillId = 0;
        if (0 == machineLevel)
        {
            machineSkillId = 6;
        }
        else if (1 == machineLevel)
        {
            machineSkillId = 7;
        }
        else if (2 <= machineLevel)
        {
            machineSkillId = 8;
        }
        return DataBase.SelectWhereInt("MachinePet", machineSkillId, this.heroId);
    }

    /// <summary>
    /// Reads a model scale from the hero or monster row; machines use 1.0 and any other type 0.0.
    /// </summary>
    public float GetModeScale()
    {
        switch (this.battleDataType)
        {
            case EnumBattleDataType.HERO:
                return float.Parse(DataBase.SelectWhere("Hero", 1, this.heroId));
            case EnumBattleDataType.MONSTER:
                return float.Parse(DataBase.SelectWhere("Monster", 29, this.heroId));
            case EnumBattleDataType.MACHINE:
                return 1.0f;
        }
        return 0.0f;
    }

    /// <summary>
    /// MemberwiseClone is shallow: the clone shares buffList, skill and fitSkill with the original,
    /// so buff changes through either show in both.
    /// </summary>
    public BattleData Clone()
    {
        return this.MemberwiseClone() as BattleData;
    }
}
