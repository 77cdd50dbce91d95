/// <summary>
/// Raises the bearer's iDamageAttRate by parameter[0] while enabled and uses wait-round logic. In
/// REALITY run-time mode the actor fades to 0.3 alpha on activation and returns to full alpha when
/// the buff becomes invalid. CalcSkillData marks the skill data as stealth-triggered and then calls
/// InvalidTypeWaitRound.
/// </summary>
public class BuffStealth : Buff
{
    /// <summary>增加攻击多少倍伤害</summary>
    private float damageMultiple;

    public BuffStealth(BuffData buffData)
        : base(buffData)
    {
    }

    public override void ValueEnable()
    {
        if (!isValueEnable)
        {
            applyBattleData.iDamageAttRate += GetOverlyingValue(damageMultiple);

            isValueEnable = true;
        }
    }

    public override void ValueDisable()
    {
        if (isValueEnable)
        {
            applyBattleData.iDamageAttRate -= GetOverlyingValue(damageMultiple);

            isValueEnable = false;
        }
    }

    protected override void BuffBecomeEffective()
    {
        base.BuffBecomeEffective();

        damageMultiple = parameter[0];

        logicType = LOGIC_TYPE_WAIT_ROUND;

        if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
        {
            applyBattleData.actorBattle.SetAlphaf(0.3f);
        }
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();

        if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
        {
            applyBattleData.actorBattle.SetAlphaf(1f);
        }
    }

    /// <summary>
    /// 触发Skill Data逻辑
    /// </summary>
    public void CalcSkillData(SkillData skillData)
    {
        skillData.isTriggerBuffStealth = true;
        InvalidTypeWaitRound();
    }
}
