/*
 * A timed buff that alters no battle stats: enable and disable only flip isValueEnable, and on
 * taking effect limitTime comes from parameter[0] with LOGIC_TYPE_TIME selected.
 */
using UnityEngine;

public class BuffFreeze : Buff
{
    public BuffFreeze(BuffData buffData)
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

	public override void BuffBecomeInvalid ()
	{
		base.BuffBecomeInvalid ();
	}
}
