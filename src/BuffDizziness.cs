/*
 * A timed buff that alters no battle stats: enable and disable only flip isValueEnable, and on
 * taking effect it reads its duration from parameter[0] into limitTime and selects
 * LOGIC_TYPE_TIME.
 */
using UnityEngine;

public class BuffDizziness : Buff
{
    public BuffDizziness(BuffData buffData) : base(buffData)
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

	public override void BuffBecomeInvalid ()
	{
		base.BuffBecomeInvalid ();
	}
}
