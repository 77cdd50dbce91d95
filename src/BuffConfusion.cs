/*
 * Applies a timed state whose length is parameter 0 and which changes no stats. In the reality run
 * it plays the target's animation named by skillNameData[7] at speed 3, until BuffBecomeInvalid
 * sets it back to 1 and then runs the base cleanup.
 */
using UnityEngine;

public class BuffConfusion : Buff
{
    public BuffConfusion(BuffData buffData)
        : base(buffData)
    {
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
        logicType = LOGIC_TYPE_TIME;
        if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
        {
            applyBattleData.actorBattle._animation[applyBattleData.actorBattle.skillNameData[7]].speed = 3;
        }
    }

    public override void BuffBecomeInvalid()
    {
        if (BattleGlobe.RunTimeType == EnumRunTimeType.REALITY)
        {
            applyBattleData.actorBattle._animation[applyBattleData.actorBattle.skillNameData[7]].speed = 1;
        }
        base.BuffBecomeInvalid();
    }
}
