/*
 * Holds one buff applied to a battle actor. The constructor reads the skill row named by the
 * BuffData's skill id and splits its parameter field into floats. A subclass's
 * BuffBecomeEffective, reached through SetApplyActor, then fills limitTime, limitCount or
 * limitValue and sets logicType bit flags. Each InvalidType* method tests one flag (and, for time,
 * count and value, its limit) and asks the target's BattleData to remove the buff. The target
 * BattleData is looked up on every access from the virtual or reality tables, according to
 * BattleGlobe.RunTimeType. onlyId, built from skill id, buff id and start time, is how battle
 * records point back at one buff instance.
 */
using System;
using UnityEngine;

public class Buff
{
	/// <summary>
	/// Single-bit flags combined into logicType. Each isLogicType* property tests one bit, so the
	/// end conditions are checked independently of each other.
	/// </summary>
	protected const int LOGIC_TYPE_TIME = (1 << 1);
	protected const int LOGIC_TYPE_COUNT = (1 << 2);
	protected const int LOGIC_TYPE_WAIT_ROUND = (1 << 3);
	protected const int LOGIC_TYPE_VALUE = (1 << 4);
	protected const int LOGIC_TYPE_DAMAGE = (1 << 5);
	protected const int LOGIC_TYPE_WAIT_TIME = (1 << 6);
	protected int logicType;

    /// <summary>
    /// Duration in battle seconds for LOGIC_TYPE_TIME; together with effectiveTime it gives
    /// DisappearTime.
    /// </summary>
    public float limitTime;
    /// <summary>
    /// Remaining count and remaining value. The matching InvalidType method removes the buff once
    /// these are zero or below, and BattleSkip writes them from battle records before calling it.
    /// </summary>
    public int limitCount;
    public int limitValue;

    protected BattleData attackerBattleData;
    protected GameObject continued;
    /// <summary>
    /// Floats from the skill row's field at index 30, split on ';'. Subclasses read them by
    /// position.
    /// </summary>
    protected float[] parameter;
    protected float intervalTime;
    private BuffData buffData;

    private string[] skillTab;
    /// <summary>
    /// Battle time at which the buff started. The constructor copies it from BuffData.BuffTime
    /// without the rounding that the EffectiveTime setter applies.
    /// </summary>
    private float effectiveTime;
    /// <summary>
    /// Extra stacks. GetOverlyingValue scales a value by (1 + overlying).
    /// </summary>
    public int overlying;
    /// <summary>
    /// Guards ValueEnable and ValueDisable so that a stat change is applied at most once and undone
    /// at most once.
    /// </summary>
    protected bool isValueEnable;
    protected float mOperatorValue;

    public Buff(BuffData buffData)
    {
        this.buffData = buffData;

        // skillTab is the whole skill row. Several properties below parse fixed indexes of it on
        // every access.
        skillTab = DataBase.SelectWhere("Skill", skillId);
        parameter = Function.StringArrayToFloatArray(skillTab[30].Split(';'));
        effectiveTime = this.buffData.BuffTime;

        // Only dot buffs get a BattleData of their own, filled by SyncBattleData from the
        // attacker's reality entry.
        if (this is BuffDot)
        {
            attackerBattleData = new BattleData();
            BattleGlobe.SyncBattleData(attackerBattleData, BattleGlobe.GetInstance().GetRealityCampHeroBattleData(attackCamp, attackIndex));
        }
    }

    public bool isLogicTypeTime
    {
        get
        {
            return (this.logicType & LOGIC_TYPE_TIME) > 0;
        }
    }

    public bool isLogicTypeCount
    {
        get
        {
            return (this.logicType & LOGIC_TYPE_COUNT) > 0;
        }
    }

    public bool isLogicTypeWaitRound
    {
        get
        {
            return (this.logicType & LOGIC_TYPE_WAIT_ROUND) > 0;
        }
    }

    public bool isLogicTypeValue
    {
        get
        {
            return (this.logicType & LOGIC_TYPE_VALUE) > 0;
        }
    }

	public bool isLogicTypeDamage
	{
		get
		{
			return (this.logicType & LOGIC_TYPE_DAMAGE) > 0;
		}
	}

	public bool isLogicTypeWaitTime
	{
		get
		{
			return (this.logicType & LOGIC_TYPE_WAIT_TIME) > 0;
		}
	}

    public virtual void UpdateTime()
    {
        InvalidTypeTime();
    }

    /// <summary>
    /// Elapsed time is measured from effectiveTime. For example, effectiveTime 10, limitTime 3 and
    /// battle time 13 give 3 &gt;= 3, so the buff is removed. Buffs without the time flag are left
    /// alone.
    /// </summary>
    public void InvalidTypeTime()
    {
        float duration = BattleGlobe.GetInstance().BattleDurationTime - effectiveTime;
        if (isLogicTypeTime && duration >= limitTime)
        {
            applyBattleData.RemoveBuff(this);
        }
    }

    public void InvalidTypeCount()
    {
        if (isLogicTypeCount && limitCount <= 0)
        {
            applyBattleData.RemoveBuff(this);
        }
    }

    public void InvalidTypeValue()
    {
        if (isLogicTypeValue && limitValue <= 0)
        {
            applyBattleData.RemoveBuff(this);
        }
    }

    /// <summary>
    /// Unlike the count and value checks, the wait-round, damage and wait-time variants have no
    /// limit to test. If the flag is set, the buff is removed on the first call, so the call itself
    /// is the trigger.
    /// </summary>
    public void InvalidTypeWaitRound()
    {
        if (isLogicTypeWaitRound)
        {
            applyBattleData.RemoveBuff(this);
        }
    }

	public void InvalidTypeDamage()
	{
		if (isLogicTypeDamage)
		{
			applyBattleData.RemoveBuff(this);
		}
	}

	public void InvalidTypeWaitTime()
	{
		if (isLogicTypeWaitTime)
		{
			applyBattleData.RemoveBuff(this);
		}
	}

	/// <summary>
	/// True for sleeping, dizziness, freeze and silence buffs. IsRoundLimitBuff below is true only
	/// for stealth.
	/// </summary>
	public bool IsLimitBuff
    {
        get
        {
            if (this is BuffSleeping)
            {
                return true;
            }
            else if (this is BuffDizziness)
            {
                return true;
            }
            else if (this is BuffFreeze)
            {
                return true;
            }
            else if (this is BuffSilence)
            {
                return true;
            }
            return false;
        }
    }

    public bool IsRoundLimitBuff
    {
        get
        {
            if (this is BuffStealth)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Battle time at which a time-limited buff ends. BattleSkip.AddBuff schedules its expiry check
    /// just after this.
    /// </summary>
    public float DisappearTime
    {
        get
        {
            return effectiveTime + limitTime;
        }
    }

    public int skillGroupId
    {
        get
        {
            return int.Parse(skillTab[3]);
        }
    }

    public int skillLevel
    {
        get
        {
            return int.Parse(skillTab[4]);
        }
    }

    public int effectPurifyGroupId
    {
        get
        {
            return int.Parse(skillTab[27]);
        }
    }

    /// <summary>
    /// Fetched fresh on each access by applyCamp and applyIndex from the table matching
    /// RunTimeType. It returns null for any other run-time type.
    /// </summary>
    protected BattleData applyBattleData
    {
        get
        {
            if (BattleGlobe.RunTimeType == EnumRunTimeType.VIRTUAL)
            {
                return BattleGlobe.GetInstance().GetVirtualCampHeroBattleData(applyCamp, applyIndex);
            }
            else if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
            {
                return BattleGlobe.GetInstance().GetRealityCampHeroBattleData(applyCamp, applyIndex);
            }
            return null;
        }
    }

    public UIAtlas iconAtlas
    {
        get
        {
            // The atlas name is the icon name's text before its first '_', appended to the atlas
            // path. iconName below reads the same column 8.
            string iconName = DataBase.SelectWhere("Skill", 8, skillId);
            return Assets.Load("UI/Common/IconItemAtlas" + iconName.Split('_')[0], typeof(UIAtlas), Global.AssetBundleUI) as UIAtlas;
        }
    }

    public string iconName
    {
        get
        {
            return DataBase.SelectWhere("Skill", 8, skillId);
        }
    }

    public float EffectiveTime
    {
        set
        {
            // Rounds to two decimals, so 12.3456 is stored as 12.35.
            effectiveTime = (float)Math.Round(value, 2);
        }
        get
        {
            return effectiveTime;
        }
    }

    public int skillId
    {
        get
        {
            return buffData.skillId;
        }
    }

    public int buffId
    {
        get
        {
            return int.Parse(skillTab[29]);
        }
    }

    protected int attackCamp
    {
        get
        {
            return buffData.attackCamp;
        }
    }

    protected int attackIndex
    {
        get
        {
            return buffData.attackIndex;
        }
    }

    protected EnumBattleHurtType battleHurtType
    {
        get
        {
            return buffData.battleHurtType;
        }
    }

    protected int applyIndex
    {
        get
        {
            return buffData.aimIndex;
        }
    }

    protected int applyCamp
    {
        get
        {
            return buffData.aimCamp;
        }
    }

    /// <summary>
    /// Makes the buff take effect by running the subclass BuffBecomeEffective, which sets the
    /// limits and logicType. The isLogicType* checks are only meaningful after this call.
    /// </summary>
    public void SetApplyActor()
    {
        BuffBecomeEffective();
    }

    public bool IsValueEnable
    {
        get
        {
            return isValueEnable;
        }
    }

    public string onlyId
    {
        get
        {
            // Identifies one buff instance. For example, skill 1001, buff 46 and effectiveTime
            // 12.35 give "1001_46_12.35". Battle records and purify lists match buffs by this
            // string.
            return skillId + "_" + buffId + "_" + effectiveTime;
        }
    }

    public float OperatorValue
    {
        get
        {
            return mOperatorValue;
        }
    }

    /// <summary>
    /// Value used by the &gt; and &lt; operators. The base sets it to 0, and BuffAwake overrides
    /// it.
    /// </summary>
    protected virtual void SetOperatorValue()
    {
        mOperatorValue = 0;
    }


    public virtual void ValueEnable() { }

    public virtual void ValueDisable() { }

    /// <summary>
    /// Scales by stack count: num 0.2 with overlying 2 gives 0.2 + 2 * 0.2 = 0.6.
    /// </summary>
    protected float GetOverlyingValue(float num)
    {
        return num + overlying * num;
    }

    protected virtual void BuffBecomeEffective() { }

    /// <summary>
    /// The base cleanup only undoes the stat change through ValueDisable. Subclasses add their own
    /// visual teardown around it.
    /// </summary>
    public virtual void BuffBecomeInvalid()
    {
        ValueDisable();
    }

    /// <summary>
    /// Does nothing in the virtual run. Otherwise it reads the BuffEffect row referenced by the
    /// skill row's index 31, where an effect name of "0" or empty means there is no effect to show.
    /// </summary>
    public void PlayBuffEffectiveAnim()
    {
        if (BattleGlobe.RunTimeType == EnumRunTimeType.VIRTUAL)
        {
            return;
        }
        int buffEffectId = int.Parse(skillTab[31]);
        string[] buffEffectTab = DataBase.SelectWhere("BuffEffect", buffEffectId);
        string effectName = buffEffectTab[5];
        if (effectName != "0" && effectName != string.Empty)
        {
            // Types 1 to 4 pick the head, body, foot or center child of the target's model as the
            // parent of the effect instance.
            int type = int.Parse(buffEffectTab[6]);
            int boneId = int.Parse(buffEffectTab[7]);

            GameObject effectPrefab = Assets.Load("Effect/" + effectName, typeof(GameObject), Global.AssetBundleEffect) as GameObject;
            GameObject effectInstantiatePrefab = null;
            if (type == 1)
            {
                effectInstantiatePrefab = Function.InstantiateChindrenPerfab(effectPrefab, Function.GetChindrenTransform("head", applyBattleData.actorBattle.Model.transform));
            }
            else if (type == 2)
            {
                effectInstantiatePrefab = Function.InstantiateChindrenPerfab(effectPrefab, Function.GetChindrenTransform("body", applyBattleData.actorBattle.Model.transform));
            }
            else if (type == 3)
            {
                effectInstantiatePrefab = Function.InstantiateChindrenPerfab(effectPrefab, Function.GetChindrenTransform("foot", applyBattleData.actorBattle.Model.transform));
            }
            else if (type == 4)
            {
                effectInstantiatePrefab = Function.InstantiateChindrenPerfab(effectPrefab, Function.GetChindrenTransform("center", applyBattleData.actorBattle.Model.transform));
            }
            Function.SetParticlePlay(effectInstantiatePrefab.transform);
            // The effect instance is destroyed 0.6 seconds after it starts playing.
            GameObject.Destroy(effectInstantiatePrefab, 0.6f);
        }
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy. skillTab, parameter, buffData and attackerBattleData
    /// are shared with the original, while numbers such as effectiveTime and the limits are copied.
    /// </summary>
    public Buff Clone()
    {
        return this.MemberwiseClone() as Buff;
    }

    /// <summary>
    /// Checks whether the buff would have expired if time were advanced by the given amount, and
    /// removes it if so, without changing effectiveTime. For example, battle time 11, time 2,
    /// effectiveTime 10 and limitTime 3 give 3 &gt;= 3, so the buff is removed. Non-time buffs
    /// return unchanged.
    /// </summary>
    public void VirtualTimeExtend(float time)
    {
        if (isLogicTypeTime)
        {
            if (BattleGlobe.GetInstance().BattleDurationTime + time - effectiveTime >= limitTime)
            {
                applyBattleData.RemoveBuff(this);
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Moves the start earlier by time and then runs UpdateTime, so the expiry check sees the extra
    /// elapsed time. For example, effectiveTime 10 and time 3 give 7, and at battle time 12 a
    /// limitTime of 5 is reached.
    /// </summary>
    public void RealityForwardEffectiveTime(float time)
    {
        if (isLogicTypeTime)
        {
            effectiveTime -= time;
            UpdateTime();
        }
    }

    /// <summary>
    /// Compares by OperatorValue, which is read from both operands.
    /// </summary>
    public static bool operator >(Buff a, Buff b)
    {
        return a.OperatorValue > b.OperatorValue;
    }

    public static bool operator <(Buff a, Buff b)
    {
        return a.OperatorValue < b.OperatorValue;
    }
}
