/// <summary>
/// Cancels a fixed number of hits within a time limit. parameter[0] is the hit count, truncated to
/// int, and parameter[1] is the time. While a count remains, each CalcAimData or CalcBuffDotAimData
/// call zeroes the incoming damage and spends one. Every call reports the trigger, the onlyId and
/// the remaining count, then calls InvalidTypeCount. With no count left, the damage passes through
/// but is still reported. The operator value is the remaining count.
/// </summary>
public class BuffTime : Buff
{
    public BuffTime(BuffData buffData)
        : base(buffData)
    {
    }

    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(limitCount);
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

        //有多少次伤害免疫 根据此免疫次数计算造成多少伤害
        limitCount = (int)parameter[0];
        limitTime = parameter[1];

        logicType = LOGIC_TYPE_COUNT | LOGIC_TYPE_TIME;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }

    /// <summary>
    /// 触发Dot Aim Data逻辑
    /// </summary>
    public void CalcBuffDotAimData(BuffDotAimData buffDotAimData)
    {
        //有次数限制
        if (limitCount > 0)
        {
            buffDotAimData.dotHp = 0;
            limitCount--;//次数减一
        }

        buffDotAimData.isTriggerBuffTime = true;
        buffDotAimData.buffTimeOnlyId = onlyId;
        buffDotAimData.buffTimeLastCount = limitCount;

        InvalidTypeCount();
    }

    /// <summary>
    /// 触发技能逻辑
    /// </summary>
    public void CalcAimData(AimData aimData)
    {
        //有次数限制
        if (limitCount > 0)
        {
            aimData.AttackHp = 0;
            limitCount--;//次数减一
        }

        aimData.isTriggerBuffTime = true;
        aimData.buffTimeOnlyId = onlyId;
        aimData.buffTimeLastCount = limitCount;

        InvalidTypeCount();
    }
}
