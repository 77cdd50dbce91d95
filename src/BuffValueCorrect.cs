/// <summary>
/// Time-limited buff that adds parameter[0] to one damage rate on the bearer, chosen by buffId. The
/// target is the overall attack rate, the overall defence rate, or the physical or magic defence
/// rate. ValueEnable and ValueDisable run the same switch with opposite signs, and the
/// isValueEnable guard applies each change once. Any other buffId changes no rate but still flips
/// the flag.
/// </summary>
public class BuffValueCorrect : Buff
{
    /// <summary>攻击加血伤害</summary>
    private float damageMultiple;

    public BuffValueCorrect(BuffData buffData)
        : base(buffData)
    {
    }

    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(damageMultiple);
    }

    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            // Every case here needs a matching case in ValueDisable, or the added rate would
            // remain after the buff ends.
            switch (buffId)
            {
                case DB.SKILLBUFF_SHIJIANJIANGONG:
                    applyBattleData.iDamageAttRate += GetOverlyingValue(damageMultiple);

                    break;
                case DB.SKILLBUFF_SHIJIANJIANSHANG:
                    applyBattleData.iDamageDefRate += GetOverlyingValue(damageMultiple);
                    break;
                case DB.SKILLBUFF_WUSHANGZENGJIA:
                    applyBattleData.iPhyDamageDefRate += GetOverlyingValue(damageMultiple);
                    break;
                case DB.SKILLBUFF_FASHANGZENGJIA:
                    applyBattleData.iMagDamageDefRate += GetOverlyingValue(damageMultiple);
                    break;
                default:
                    break;
            }

            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            switch (buffId)
            {
                case DB.SKILLBUFF_SHIJIANJIANGONG:
                    applyBattleData.iDamageAttRate -= GetOverlyingValue(damageMultiple);

                    break;
                case DB.SKILLBUFF_SHIJIANJIANSHANG:
                    applyBattleData.iDamageDefRate -= GetOverlyingValue(damageMultiple);
                    break;
                case DB.SKILLBUFF_WUSHANGZENGJIA:
                    applyBattleData.iPhyDamageDefRate -= GetOverlyingValue(damageMultiple);
                    break;
                case DB.SKILLBUFF_FASHANGZENGJIA:
                    applyBattleData.iMagDamageDefRate -= GetOverlyingValue(damageMultiple);
                    break;
                default:
                    break;
            }

            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        damageMultiple = parameter[0];
        limitTime = parameter[1];

        logicType = LOGIC_TYPE_TIME;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }
}
