/// <summary>
/// Time-limited buff with no stat effect of its own, with parameter[0] as its time limit. Unlike
/// BuffSilence, its logic type combines time logic with damage logic.
/// </summary>
public class BuffSleeping : Buff
{
    public BuffSleeping(BuffData buffData)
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

        logicType = LOGIC_TYPE_TIME | LOGIC_TYPE_DAMAGE;
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }
}
