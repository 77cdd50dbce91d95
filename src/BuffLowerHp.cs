/*
 * A timed buff that raises the bearer's iCureDefRate by reduceCure, passed through
 * GetOverlyingValue, while enabled, and takes the same amount back on disable. parameter[0] is the
 * amount and parameter[1] the duration.
 */
using UnityEngine;

public class BuffLowerHp : Buff
{
    private float reduceCure;

    public BuffLowerHp(BuffData buffData)
        : base(buffData)
    {
    }

    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(reduceCure);
    }

    public override void ValueEnable()
    {
        // The flag guard makes repeated enable calls add the amount only once, which keeps it
        // balanced with the subtraction in ValueDisable.
        if (!isValueEnable)
        {
            applyBattleData.iCureDefRate = (float)(applyBattleData.iCureDefRate + GetOverlyingValue(reduceCure));
            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            applyBattleData.iCureDefRate = (float)(applyBattleData.iCureDefRate - GetOverlyingValue(reduceCure));
            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        reduceCure = parameter[0];
        limitTime = parameter[1];
        logicType = LOGIC_TYPE_TIME;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }
}
