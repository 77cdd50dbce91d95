/// <summary>
/// Shield that absorbs incoming damage up to a capacity fixed at activation. parameter[2] is its
/// time limit. Each direct hit or damage-over-time tick uses up capacity, and each call reports the
/// absorbed and remaining values, then calls InvalidTypeValue.
/// </summary>
public class BuffValueShield : Buff
{
    /// <summary>
    /// 攻击的百分比
    /// </summary>
    private float limit1;
    /// <summary>
    /// 额外增加的 护盾值
    /// </summary>
    private float limit2;

    public BuffValueShield(BuffData buffData)
        : base(buffData)
    {
    }

    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(limitValue);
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

        limit1 = parameter[0];
        limit2 = parameter[1];
        limitTime = parameter[2];

        // The capacity is iAtt scaled by ConvertToPercentage(limit1), plus limit2, rounded. It is
        // fixed here and does not follow later changes to iAtt.
        limitValue = Function.RoundToInt(applyBattleData.iAtt * Function.ConvertToPercentage(limit1) + limit2);

        logicType = LOGIC_TYPE_VALUE | LOGIC_TYPE_TIME;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }

    public void CalcBuffDotAimData(BuffDotAimData buffDotAimData)
    {
        // With capacity 250, a 400 hit absorbs 250 and leaves 150 damage. A 100 hit absorbs 100,
        // leaves 150 capacity and zero damage. An equal hit takes the else branch and empties the
        // shield exactly.
        if (limitValue < buffDotAimData.dotHp)
        {
            buffDotAimData.dotHp -= limitValue;
            buffDotAimData.buffValueShieldAbsorbValue = limitValue;
            limitValue = 0;
        }
        else
        {
            limitValue -= buffDotAimData.dotHp;
            buffDotAimData.buffValueShieldAbsorbValue = buffDotAimData.dotHp;
            buffDotAimData.dotHp = 0;
        }

        buffDotAimData.isTriggerBuffValueShield = true;
        buffDotAimData.buffValueShieldBuffOnlyId = onlyId;
        buffDotAimData.buffValueShieldLastValue = limitValue;
        InvalidTypeValue();
    }

    public void CalcAimData(AimData aimData)
    {
        // Same split as CalcBuffDotAimData, applied to a direct hit's AttackHp.
        if (limitValue < aimData.AttackHp)
        {
            aimData.AttackHp -= limitValue;
            aimData.buffValueShieldAbsorbValue = limitValue;
            limitValue = 0;
        }
        else
        {
            limitValue -= aimData.AttackHp;
            aimData.buffValueShieldAbsorbValue = aimData.AttackHp;
            aimData.AttackHp = 0;
        }

        aimData.isTriggerBuffValueShield = true;
        aimData.buffValueShieldBuffOnlyId = onlyId;
        aimData.buffValueShieldLastValue = limitValue;
        InvalidTypeValue();
    }
}
