/*
 * Stores a damage-rate bonus taken from the first skill parameter and, while enabled, adds it to
 * the target's iDamageAttRate scaled by stacks. It lasts until the next skill: CalcSkillData flags
 * the skill data and immediately removes the buff through its wait-round flag.
 */
using UnityEngine;

public class BuffAccumulator : Buff
{
    private float damageMultiple;

    public BuffAccumulator(BuffData buffData)
        : base(buffData)
    {
    }

    /// <summary>
    /// The isValueEnable flag keeps repeated calls from adding the bonus twice.
    /// </summary>
    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            BattleData applyData = applyBattleData;
            applyData.iDamageAttRate += GetOverlyingValue(damageMultiple);
            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            BattleData applyData = applyBattleData;
            applyData.iDamageAttRate -= GetOverlyingValue(damageMultiple);
            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();
        damageMultiple = parameter[0];
        logicType = LOGIC_TYPE_WAIT_ROUND;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }


    public void CalcSkillData(SkillData skillData)
    {
        skillData.isTriggerBuffAccumulator = true;
        InvalidTypeWaitRound();
    }
}
