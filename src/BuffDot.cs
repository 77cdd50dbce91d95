/*
 * A periodic buff whose amount is worked out per interval, with the formula chosen by buffId:
 * DANTIDU uses the cure formulas, HUIFUDUN the damage formula with a table-driven hurt type.
 * BuffBecomeEffective unpacks the interval, multiplier and duration from parameter. Callers then
 * use CalcHotData or CalcDotData, and both go through GetDotTotal, which bills every interval
 * elapsed since the previous call, including a fractional part. CalcDotData also lets one enabled
 * protective buff on the bearer adjust the result. Once the battle clock reaches EffectiveTime
 * plus limitTime, the record is flagged for removal.
 */
using UnityEngine;
using System;

public class BuffDot : Buff
{//持续伤害
	/// <summary>
	/// Amount for one full interval, recomputed on every GetDotTotal call from the attacker's
	/// current stats.
	/// </summary>
	private float dotNumber;
	private float lastActionTime;
    private int effectiveCount;
    private float damageMultiple;
    private float fixValue;
    private bool removeBuff;

    private EnumBattleHurtType dotHurtType;		//持续伤害的战斗类型
    /// <summary>
    /// Battle time up to which intervals have already been billed; 0 means no call has happened
    /// yet, so the first GetDotTotal starts from EffectiveTime.
    /// </summary>
    private float lastEffectiveTime;

    public BuffDot(BuffData buffData) : base(buffData)
    {
    }

    /// <summary>
    /// Value given to GetOverlyingValue: one interval's raw amount for DANTIDU, or the number of
    /// intervals in the whole duration times the multiplier for HUIFUDUN, e.g. limitTime 10 and
    /// intervalTime 2 give 5 * damageMultiple.
    /// </summary>
    protected override void SetOperatorValue()
    {
        if (buffId == DB.SKILLBUFF_DANTIDU)
        {
            mOperatorValue = GetOverlyingValue(attackerBattleData.iAtt * Function.ConvertToPercentage(damageMultiple) + fixValue);
        }
        else if (buffId == DB.SKILLBUFF_HUIFUDUN)
        {
            mOperatorValue = GetOverlyingValue((limitTime / intervalTime) * damageMultiple);
        }
    }

    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        // parameter[0] is the interval for both ids; the other slots differ per id as unpacked
        // below, and any other id leaves damageMultiple and fixValue at their defaults.
        logicType = LOGIC_TYPE_WAIT_TIME;
        intervalTime = parameter[0];

        if (buffId == DB.SKILLBUFF_DANTIDU)
        {
            damageMultiple = parameter[1];
            fixValue = parameter[2];
            limitTime = parameter[3];
        }
        else if (buffId == DB.SKILLBUFF_HUIFUDUN)
        {
            damageMultiple = parameter[1];
            limitTime = parameter[2];
            // The fourth slot holds a table value; Convert.ToInt32 rounds the float to the nearest
            // integer before it is mapped to a hurt type.
            dotHurtType = BattleGlobe.GetInstance().GetBattleHurtTypeByTableValue(Convert.ToInt32(parameter[3]));          
        }
    }

	public override void BuffBecomeInvalid ()
	{
		base.BuffBecomeInvalid ();
	}

    /// <summary>
    /// Fills a heal record for the bearer's camp and slot. The removal test runs after GetDotTotal,
    /// so on the final call the record carries the last partial amount and isNeedRemove together.
    /// </summary>
    public BuffHotData CalcHotData(BuffHotData buffHotData)
    {
        buffHotData.aimCamp = this.applyCamp;
        buffHotData.aimIndex = this.applyIndex;
        buffHotData.hotHp = GetDotTotal(ref buffHotData.isCrit);
        if (BattleGlobe.GetInstance().BattleDurationTime - EffectiveTime >= limitTime)
        {
            buffHotData.isNeedRemove = true;
        }
        return buffHotData;
    }

    /// <summary>
    /// Uses the same billing as CalcHotData and tags the record with this buff's onlyId and hurt
    /// type. It then hands the record to at most one enabled protective buff on the bearer.
    /// </summary>
    public BuffDotAimData CalcDotData(BuffDotAimData buffDotAimData)
    {
        buffDotAimData.buffOnlyId = onlyId;
        buffDotAimData.dotHp = GetDotTotal(ref buffDotAimData.isCrit);
        buffDotAimData.dotBuffHurtType = dotHurtType;
        if (BattleGlobe.GetInstance().BattleDurationTime - EffectiveTime >= limitTime)
        {
            buffDotAimData.isNeedRemove = true;
        }

        Buff[] buffs = applyBattleData.buffList.ToArray();
        if (buffs != null && buffs.Length > 0)
        {
            BuffReturnDamage reutrnDamageBuff = null;
            BuffValueShield valueShieldBuff = null;
            BuffTime timeBuff = null;
            BuffEscort escortBuff = null;
            // When several enabled buffs of one type are present, the last one in the list is
            // kept.
            for (int i = 0; i < buffs.Length; i++)
            {
                Buff item = buffs[i];
                if (item is BuffReturnDamage && item.IsValueEnable)
                {
                    reutrnDamageBuff = item as BuffReturnDamage;
                }
                else if (item is BuffValueShield && item.IsValueEnable)
                {
                    valueShieldBuff = item as BuffValueShield;
                }
                else if (item is BuffTime && item.IsValueEnable)
                {
                    timeBuff = item as BuffTime;
                }
                else if (item is BuffEscort && item.IsValueEnable)
                {
                    escortBuff = item as BuffEscort;
                }
            }
            // Priority is return-damage, then value shield, then time, then escort; only the first
            // one present adjusts the record.
            if (reutrnDamageBuff != null)
            {
                reutrnDamageBuff.CalcBuffDotAimData(buffDotAimData);
                return buffDotAimData;
            }
            else if (valueShieldBuff != null)
            {
                valueShieldBuff.CalcBuffDotAimData(buffDotAimData);
                return buffDotAimData;
            }
            else if (timeBuff != null)
            {
                timeBuff.CalcBuffDotAimData(buffDotAimData);
                return buffDotAimData;
            }
            else if (escortBuff != null)
            {
                escortBuff.CalcBuffDotAimData(buffDotAimData);
                return buffDotAimData;
            }
        }

        return buffDotAimData;
    }

    /// <summary>
    /// Bills every interval between lastEffectiveTime and now. Example: intervalTime 2,
    /// lastEffectiveTime 10 and battle time 15 give nowTime 5, count 2 and surplusTimeMultiple 0.5,
    /// so dotHp = 2.5 * dotNumber. lastEffectiveTime then moves to 15, so the half interval is paid
    /// now and not again later. intervalTime must be positive for these divisions.
    /// </summary>
    private int GetDotTotal(ref bool isCrit)
    {
        if (lastEffectiveTime == 0)
        {
            lastEffectiveTime = EffectiveTime;
        }
        float nowTime = 0;
        bool isLastAction = false;
        // Past the end of the duration, elapsed time is clamped to EffectiveTime + limitTime so
        // nothing is billed beyond it; lastEffectiveTime is not advanced here because the buff
        // ends below through InvalidTypeWaitTime.
        if (BattleGlobe.GetInstance().BattleDurationTime - EffectiveTime >= limitTime)
        {
            isLastAction = true;
            nowTime = EffectiveTime + limitTime - lastEffectiveTime;
        }
        else
        {
            nowTime = BattleGlobe.GetInstance().BattleDurationTime - lastEffectiveTime;
            lastEffectiveTime = BattleGlobe.GetInstance().BattleDurationTime;
        }
        int count = Mathf.FloorToInt(nowTime / intervalTime);                         //生效次数
        // Kept as a float so intervals that are not whole seconds leave the correct leftover
        // fraction.
        float effectiveTotalTime = count * intervalTime;                              //生效次数的总时间
        float surplusTime = nowTime - effectiveTotalTime;                             //剩余时间  
        float surplusTimeMultiple = surplusTime / intervalTime;

        // One crit roll per call, applied to the whole batch of intervals.
        bool isCritLocal = false;
        if (buffId == DB.SKILLBUFF_DANTIDU)
        {
            isCritLocal = BattleRecordCreator.GetInstance().CalcCureCrit(attackerBattleData);

            float num = attackerBattleData.iAtt * Function.ConvertToPercentage(damageMultiple) + fixValue;
            dotNumber = BattleRecordCreator.GetInstance().CalcCure(attackerBattleData, applyBattleData, num);
            dotNumber = BattleRecordCreator.GetInstance().ReviseCritValue(isCritLocal, dotNumber, EnumBattleHurtType.NONE);
        }
        else if (buffId == DB.SKILLBUFF_HUIFUDUN)
        {
            isCritLocal = BattleRecordCreator.GetInstance().CalcCrit(attackerBattleData, applyBattleData, -1);

            dotNumber = BattleRecordCreator.GetInstance().CalcDamage(attackerBattleData, applyBattleData, dotHurtType, isCritLocal, false, 10000) * (Function.ConvertToPercentage(damageMultiple));
        }
        // Only ever sets the caller's flag to true and never clears it.
        if (isCritLocal)
        {
            isCrit = isCritLocal;
        }
        
        float dotHp = 0;
        dotHp = dotNumber * count + dotNumber * surplusTimeMultiple;
        
		if(isLastAction){
			InvalidTypeWaitTime();
		}

        return Function.RoundToInt(dotHp);
    }
}
