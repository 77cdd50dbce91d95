/*
 * A timed buff that shifts one of the bearer's stat fields by addValue, passed through
 * GetOverlyingValue, while it is enabled. buffId picks both the field and the sign, and the ids
 * come in pairs that raise or lower the same field. ValueEnable and ValueDisable hold mirror-image
 * switches, so enabling and then disabling returns the field to its starting value. Ids outside
 * both switches only toggle the flag.
 */
using UnityEngine;

public class BuffPropertyCorrect : Buff
{
    /// <summary>
    /// Raw amount from parameter[0]; the field it changes depends on buffId.
    /// </summary>
    private float addValue;

    public BuffPropertyCorrect(BuffData buffData)
        : base(buffData)
    {
    }

    /// <summary>
    /// The same amount the stat switches use, handed to GetOverlyingValue.
    /// </summary>
    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(addValue);
    }

    public override void ValueEnable()
    {
        // Guarded by the flag, so a second enable call applies nothing twice.
        if (!isValueEnable)
        {
            switch (buffId)
            {
                // The first eight cases change integer fields (iAttValue, iDefValue, hpMaxValue,
                // iBrokenValue), so the amount is truncated with an int cast. For example, 12.7
                // becomes 12, and ValueDisable removes the same 12, provided GetOverlyingValue
                // returns the same value at both calls.
                case DB.SKILLBUFF_GUJIAGONGJI:
                    applyBattleData.iAttValue += (int)GetOverlyingValue(addValue);
                    break;
                // Each pair of ids touches one field with opposite signs: GUJIAGONGJI adds to
                // iAttValue and GUJIANGONGJI subtracts from it.
                case DB.SKILLBUFF_GUJIANGONGJI:
                    applyBattleData.iAttValue -= (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUZENGFANGYU:
                    applyBattleData.iDefValue += (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIANFANGYU:
                    applyBattleData.iDefValue -= (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIAXUEXIAN:
                    applyBattleData.hpMaxValue += (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIANXUEXIAN:
                    applyBattleData.hpMaxValue -= (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIAPOFANG:
                    applyBattleData.iBrokenValue += (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIANPOFANG:
                    applyBattleData.iBrokenValue -= (int)GetOverlyingValue(addValue);
                    break; 
                // From here on the fields take the float amount without truncation, starting with
                // the ratio fields iAttRadio, iDefRadio, iBrokenRadio and hpMaxRadio.
                case DB.SKILLBUFF_BIJIAGONGJI:
                    applyBattleData.iAttRadio += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIANGONGJI:
                    applyBattleData.iAttRadio -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIZENGFANGYU:
                    applyBattleData.iDefRadio += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIANFANGYU:
                    applyBattleData.iDefRadio -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIAPOFANG:
                    applyBattleData.iBrokenRadio += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIANPOFANG:
                    applyBattleData.iBrokenRadio -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIAXUEXIAN:
                    applyBattleData.hpMaxRadio += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIANXUEXIAN:
                    applyBattleData.hpMaxRadio -= GetOverlyingValue(addValue);
                    break;
                // The remaining cases adjust the float coefficient fields iCritCoefficient,
                // iCritDefCoefficient, iHitCoefficient, iDodgeCoefficient, iWithstandCoefficient
                // and iAccurateCoefficient.
                case DB.SKILLBUFF_JIABAOJI:
                    applyBattleData.iCritCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANBAOJI:
                    applyBattleData.iCritCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIARENXING:
                    applyBattleData.iCritDefCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANRENXING:
                    applyBattleData.iCritDefCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIAMINGZHONG:
                    applyBattleData.iHitCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANMINGZHONG:
                    applyBattleData.iHitCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIASHANBI:
                    applyBattleData.iDodgeCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANSHANBI:
                    applyBattleData.iDodgeCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIAZHAOJIA:
                    applyBattleData.iWithstandCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANZHAOJIA:
                    applyBattleData.iWithstandCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIACHUANTOU:
                    applyBattleData.iAccurateCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANCHUANTOU:
                    applyBattleData.iAccurateCoefficient -= GetOverlyingValue(addValue);
                    break;
            }
            // Set after the switch, so the flag records that the adjustment has been applied.
            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        // Only undoes an adjustment that ValueEnable actually made.
        if (isValueEnable)
        {
            // Each case reverses the sign that ValueEnable uses for the same id. A new id must go
            // into both switches with opposite signs, or the field keeps a leftover change after
            // the buff ends.
            switch (buffId)
            {
                // Uses the same int truncation as ValueEnable, so the amount removed matches the
                // amount added.
                case DB.SKILLBUFF_GUJIAGONGJI:
                    applyBattleData.iAttValue -= (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIANGONGJI:
                    applyBattleData.iAttValue += (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUZENGFANGYU:
                    applyBattleData.iDefValue -= (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIANFANGYU:
                    applyBattleData.iDefValue += (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIAXUEXIAN:
                    applyBattleData.hpMaxValue -= (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIANXUEXIAN:
                    applyBattleData.hpMaxValue += (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIAPOFANG:
                    applyBattleData.iBrokenValue -= (int)GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_GUJIANPOFANG:
                    applyBattleData.iBrokenValue += (int)GetOverlyingValue(addValue);
                    break;
                // Float fields return to their earlier value only if GetOverlyingValue gives the
                // same result as when the buff was enabled.
                case DB.SKILLBUFF_BIJIAGONGJI:
                    applyBattleData.iAttRadio -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIANGONGJI:
                    applyBattleData.iAttRadio += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIZENGFANGYU:
                    applyBattleData.iDefRadio -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIANFANGYU:
                    applyBattleData.iDefRadio += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIAPOFANG:
                    applyBattleData.iBrokenRadio -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIANPOFANG:
                    applyBattleData.iBrokenRadio += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIAXUEXIAN:
                    applyBattleData.hpMaxRadio -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_BIJIANXUEXIAN:
                    applyBattleData.hpMaxRadio += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIABAOJI:
                    applyBattleData.iCritCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANBAOJI:
                    applyBattleData.iCritCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIARENXING:
                    applyBattleData.iCritDefCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANRENXING:
                    applyBattleData.iCritDefCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIAMINGZHONG:
                    applyBattleData.iHitCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANMINGZHONG:
                    applyBattleData.iHitCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIASHANBI:
                    applyBattleData.iDodgeCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANSHANBI:
                    applyBattleData.iDodgeCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIAZHAOJIA:
                    applyBattleData.iWithstandCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANZHAOJIA:
                    applyBattleData.iWithstandCoefficient += GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIACHUANTOU:
                    applyBattleData.iAccurateCoefficient -= GetOverlyingValue(addValue);
                    break;
                case DB.SKILLBUFF_JIANCHUANTOU:
                    applyBattleData.iAccurateCoefficient += GetOverlyingValue(addValue);
                    break;
            }
            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        // parameter[0] is the amount and parameter[1] the duration read for the LOGIC_TYPE_TIME
        // logic set just below.
        addValue = parameter[0];
        limitTime = parameter[1];
        logicType = LOGIC_TYPE_TIME;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }
}
