/// <summary>
/// Time-limited buff that raises one attack rate and the overall defence rate together. One buffId
/// adds parameter[0] to the physical attack rate and the other adds it to the magic attack rate;
/// both add parameter[1] to iDamageDefRate. parameter[2] is the time limit. ValueDisable reverses
/// exactly the same additions, and isValueEnable keeps each applied at most once. Other buffIds
/// change no rates. The operator value reports only the attack multiple.
/// </summary>
public class BuffWild : Buff
{
    /// <summary>增加多少倍伤害</summary>
    private float attDamageMultiple;
    /// <summary>减免多少倍伤害</summary>
    private float defDamageMultiple;

    public BuffWild(BuffData buffData)
        : base(buffData)
    {
    }

    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(attDamageMultiple);
    }

    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            // The defence part is the same in both cases; only the attack rate differs by buffId.
            switch (buffId)
            {
                case DB.SKILLBUFF_WUKUANGBAO:
                    applyBattleData.iPhyDamageAttRate += GetOverlyingValue(attDamageMultiple);
                    applyBattleData.iDamageDefRate += GetOverlyingValue(defDamageMultiple);
                    break;
                case DB.SKILLBUFF_FAKUANGBAO:
                    applyBattleData.iMagDamageAttRate += GetOverlyingValue(attDamageMultiple);
                    applyBattleData.iDamageDefRate += GetOverlyingValue(defDamageMultiple);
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
                case DB.SKILLBUFF_WUKUANGBAO:
                    applyBattleData.iPhyDamageAttRate -= GetOverlyingValue(attDamageMultiple);
                    applyBattleData.iDamageDefRate -= GetOverlyingValue(defDamageMultiple);
                    break;
                case DB.SKILLBUFF_FAKUANGBAO:
                    applyBattleData.iMagDamageAttRate -= GetOverlyingValue(attDamageMultiple);
                    applyBattleData.iDamageDefRate -= GetOverlyingValue(defDamageMultiple);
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

        attDamageMultiple = parameter[0];
        defDamageMultiple = parameter[1];
        limitTime = parameter[2];

        logicType = LOGIC_TYPE_TIME; 
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }
}
