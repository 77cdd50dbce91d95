using UnityEngine;

/// <summary>
/// Flat or rate stat changes chosen by buffId; disable must undo exactly what enable applied.
/// </summary>
public class BuffPropertyCorrect : Buff
{
    private float addValue;

    public BuffPropertyCorrect(BuffData buffData)
        : base(buffData)
    {
    }

    /// <summary>
    /// The operator value stacks addValue the same way the stat change does.
    /// </summary>
    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(addValue);
    }

    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            // Flat stats are cut to int after stacking, so fractions are dropped; an unlisted id
            // changes nothing but still marks the buff enabled.
            switch (buffId)
            {
                case (int)EnumBattleBuffID.ATTACK_VALUE_INCREASE:
                    // Enable and disable both call GetOverlyingValue, so the stack must stay the
                    // same between them or the stat will drift.
                    applyBattleData.iAttValue += (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.ATTACK_VALUE_DYSTROPHIC:
                    applyBattleData.iAttValue -= (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DEF_VALUE_INCREASE:
                    applyBattleData.iDefValue += (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DEF_VALUE_DYSTROPHIC:
                    applyBattleData.iDefValue -= (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HP_VALUE_INCREASE:
                    applyBattleData.hpMaxValue += (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HP_VALUE_DYSTROPHIC:
                    applyBattleData.hpMaxValue -= (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.BROKEN_VALUE_INCREASE:
                    applyBattleData.iBrokenValue += (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.BROKEN_VALUE_DYSTROPHIC:
                    applyBattleData.iBrokenValue -= (int)GetOverlyingValue(addValue);
                    break; 
                case (int)EnumBattleBuffID.ATTACK_RADIO_INCREASE:
                    applyBattleData.iAttRadio += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.ATTACK_RADIO_DYSTROPHIC:
                    applyBattleData.iAttRadio -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DEF_RADIO_INCREASE:
                    applyBattleData.iDefRadio += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DEF_RADIO_DYSTROPHIC:
                    applyBattleData.iDefRadio -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRIT_RADIO_INCREASE:
                    // The CRIT_RADIO ids change iBrokenRadio.
                    applyBattleData.iBrokenRadio += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRIT_RADIO_DYSTROPHIC:
                    applyBattleData.iBrokenRadio -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HP_RADIO_INCREASE:
                    applyBattleData.hpMaxRadio += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HP_RADIO_DYSTROPHIC:
                    applyBattleData.hpMaxRadio -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRIT_VALUE_INCREASE:
                    applyBattleData.iCritCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRIT_VALUE_DYSTROPHIC:
                    applyBattleData.iCritCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRITDEF_VALUE_INCREASE:
                    applyBattleData.iCritDefCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRITDEF_VALUE_DYSTROPHIC:
                    applyBattleData.iCritDefCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HIT_VALUE_INCREASE:
                    applyBattleData.iHitCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HIT_VALUE_DYSTROPHIC:
                    applyBattleData.iHitCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DODGE_VALUE_INCREASE:
                    applyBattleData.iDodgeCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DODGE_VALUE_DYSTROPHIC:
                    applyBattleData.iDodgeCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.RESIST_VALUE_INCREASE:
                    applyBattleData.iWithstandCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.RESIST_VALUE_DYSTROPHIC:
                    applyBattleData.iWithstandCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.SURE_VALUE_INCREASE:
                    applyBattleData.iAccurateCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.SURE_VALUE_DYSTROPHIC:
                    applyBattleData.iAccurateCoefficient -= GetOverlyingValue(addValue);
                    break;
            }
            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            // Each case reverses its matching case in ValueEnable.
            switch (buffId)
            {
                case (int)EnumBattleBuffID.ATTACK_VALUE_INCREASE:
                    applyBattleData.iAttValue -= (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.ATTACK_VALUE_DYSTROPHIC:
                    applyBattleData.iAttValue += (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DEF_VALUE_INCREASE:
                    applyBattleData.iDefValue -= (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DEF_VALUE_DYSTROPHIC:
                    applyBattleData.iDefValue += (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HP_VALUE_INCREASE:
                    applyBattleData.hpMaxValue -= (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HP_VALUE_DYSTROPHIC:
                    applyBattleData.hpMaxValue += (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.BROKEN_VALUE_INCREASE:
                    applyBattleData.iBrokenValue -= (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.BROKEN_VALUE_DYSTROPHIC:
                    applyBattleData.iBrokenValue += (int)GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.ATTACK_RADIO_INCREASE:
                    applyBattleData.iAttRadio -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.ATTACK_RADIO_DYSTROPHIC:
                    applyBattleData.iAttRadio += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DEF_RADIO_INCREASE:
                    applyBattleData.iDefRadio -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DEF_RADIO_DYSTROPHIC:
                    applyBattleData.iDefRadio += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRIT_RADIO_INCREASE:
                    applyBattleData.iBrokenRadio -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRIT_RADIO_DYSTROPHIC:
                    applyBattleData.iBrokenRadio += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HP_RADIO_INCREASE:
                    applyBattleData.hpMaxRadio -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HP_RADIO_DYSTROPHIC:
                    applyBattleData.hpMaxRadio += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRIT_VALUE_INCREASE:
                    applyBattleData.iCritCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRIT_VALUE_DYSTROPHIC:
                    applyBattleData.iCritCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRITDEF_VALUE_INCREASE:
                    applyBattleData.iCritDefCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.CRITDEF_VALUE_DYSTROPHIC:
                    applyBattleData.iCritDefCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HIT_VALUE_INCREASE:
                    applyBattleData.iHitCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.HIT_VALUE_DYSTROPHIC:
                    applyBattleData.iHitCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DODGE_VALUE_INCREASE:
                    applyBattleData.iDodgeCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.DODGE_VALUE_DYSTROPHIC:
                    applyBattleData.iDodgeCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.RESIST_VALUE_INCREASE:
                    applyBattleData.iWithstandCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.RESIST_VALUE_DYSTROPHIC:
                    applyBattleData.iWithstandCoefficient += GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.SURE_VALUE_INCREASE:
                    applyBattleData.iAccurateCoefficient -= GetOverlyingValue(addValue);
                    break;
                case (int)EnumBattleBuffID.SURE_VALUE_DYSTROPHIC:
                    applyBattleData.iAccurateCoefficient += GetOverlyingValue(addValue);
                    break;
            }
            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        // Row layout: parameter[0] is the amount and parameter[1] the duration.
        addValue = parameter[0];
        limitTime = parameter[1];
        logicType = (int)EnumBuffLogicDef.CONTROL;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }
}
