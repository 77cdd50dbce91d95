/// <summary>
/// A single flat modifier whose target rate depends on buffId: attack, overall defence, physical
/// defence or magic defence. Any other id changes nothing.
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
            // Enable and disable must switch on the same ids with the same amount, so a change to
            // one branch must be made in the other too.
            switch (buffId)
            {
                case (int)EnumBuffId.攻击:
                    applyBattleData.iDamageAttRate += GetOverlyingValue(damageMultiple);

                    break;
                case (int)EnumBuffId.防御:
                    applyBattleData.iDamageDefRate += GetOverlyingValue(damageMultiple);
                    break;
                case (int)EnumBuffId.物防:
                    applyBattleData.iPhyDamageDefRate += GetOverlyingValue(damageMultiple);
                    break;
                case (int)EnumBuffId.魔防:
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
                case (int)EnumBuffId.攻击:
                    applyBattleData.iDamageAttRate -= GetOverlyingValue(damageMultiple);

                    break;
                case (int)EnumBuffId.防御:
                    applyBattleData.iDamageDefRate -= GetOverlyingValue(damageMultiple);
                    break;
                case (int)EnumBuffId.物防:
                    applyBattleData.iPhyDamageDefRate -= GetOverlyingValue(damageMultiple);
                    break;
                case (int)EnumBuffId.魔防:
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

        // The parameters are the rate, then the duration.
        damageMultiple = parameter[0];
        limitTime = parameter[1];

        logicType = (int)EnumBuffLogicType.属性修正;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }
}
