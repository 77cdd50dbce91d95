/*
 * A buff lasting by rounds that, while enabled, adds damageMultiple through GetOverlyingValue to
 * the bearer's iDamageAttRate. CalcSkillData marks a skill as triggered by it and ends the buff
 * through InvalidTypeWaitRound, so one skill uses it up.
 */
using UnityEngine;

public class BuffFly : Buff
{
    private float damageMultiple;

    public BuffFly(BuffData buffData) : base(buffData)
    {
    }

    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            applyBattleData.iDamageAttRate = applyBattleData.iDamageAttRate + GetOverlyingValue(damageMultiple);
            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            // Removes the same amount ValueEnable added; the isValueEnable guard keeps it from
            // being added or removed twice.
            applyBattleData.iDamageAttRate = applyBattleData.iDamageAttRate - GetOverlyingValue(damageMultiple);
            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        damageMultiple = parameter[0];
        logicType = LOGIC_TYPE_WAIT_ROUND;
    }

	public override void BuffBecomeInvalid ()
	{
		base.BuffBecomeInvalid ();
	}

    public void CalcSkillData(SkillData skillData)
    {
        skillData.isTriggerBuffFly = true;
        InvalidTypeWaitRound();
    }
}
