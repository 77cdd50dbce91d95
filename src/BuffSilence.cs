/// <summary>
/// Time-limited buff with no stat effect of its own: enabling and disabling only toggle
/// isValueEnable, parameter[0] sets limitTime, and the buff uses time logic only.
/// </summary>
public class BuffSilence : Buff
{
    public BuffSilence(BuffData buffData)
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
    }

    public override void BuffBecomeInvalid()
    {
        base.BuffBecomeInvalid();
    }
}
