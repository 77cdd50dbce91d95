/*
 * A timed buff that cuts incoming damage on records passed to it. When the hit is aimed at a slot
 * other than the bearer's, it also moves part of the reduced damage into buffEscortHp. The
 * duration, reduction and share come from parameter[0] to parameter[2].
 */
using UnityEngine;

public class BuffEscort : Buff
{
    private float reduceDamageMultiple;
    private float apportionDamageMultiple;

    public BuffEscort(BuffData buffData)
        : base(buffData)
    {

    }

    protected override void SetOperatorValue()
    {
        mOperatorValue = GetOverlyingValue(reduceDamageMultiple);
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

        limitTime = parameter[0];
        reduceDamageMultiple = parameter[1];
        apportionDamageMultiple = parameter[2];

        logicType = LOGIC_TYPE_TIME;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }

    public void CalcBuffDotAimData(BuffDotAimData buffDotAimData)
    {
        buffDotAimData.isTriggerBuffEscort = true;
        // reduceDamageMultiple is subtracted from 10000, so it is on the same 10000-based scale as
        // the full amount; the result is floored.
        buffDotAimData.dotHp = (int)Mathf.Floor(buffDotAimData.dotHp * Function.ConvertToPercentage(10000 - reduceDamageMultiple));
    }

    /// <summary>
    /// 计算护送
    /// </summary>
    /// <param name="aimData"></param>
    public void CalcAimData(AimData aimData)
    {
        aimData.isTriggerBuffEscort = true;
        aimData.buffEscortIndex = applyIndex;
        aimData.AttackHp = (int)Mathf.Floor(aimData.AttackHp * Function.ConvertToPercentage(10000 - reduceDamageMultiple));  //-减伤百分比
        // When the bearer is itself the target, nothing is split off. Otherwise the share is taken
        // from the already reduced AttackHp and then subtracted from it.
        if (aimData.aim_index == applyIndex)
        {
            aimData.buffEscortHp = 0;                       
        }
        else
        {
            aimData.buffEscortHp = (int)Mathf.Floor(aimData.AttackHp * Function.ConvertToPercentage(apportionDamageMultiple));     //缓冲血
            aimData.AttackHp = aimData.AttackHp - aimData.buffEscortHp;
        }
    }
}
