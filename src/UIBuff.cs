/*
 * Shows one buff icon with a cooldown mask. InitBuff must run first to bind the buff and find the
 * icon and mask children, and Update then shrinks the mask each frame for timed buffs.
 */
using UnityEngine;

public class UIBuff : MonoBehaviour
{
	private Buff buff;

	private UISprite iconSprite;

	private UISprite maskSprite;

	public void InitBuff(Buff tBuff)
	{
		buff = tBuff;
		iconSprite = base.transform.FindChild("icon").GetComponent<UISprite>();
		maskSprite = base.transform.FindChild("mask").GetComponent<UISprite>();
		iconSprite.gameObject.SetActive(true);
		if (buff.iconName != "0")
		{
			base.gameObject.name = buff.iconName;
			iconSprite.atlas = buff.iconAtlas;
			iconSprite.spriteName = buff.iconName;
		}
		if (buff.isLogicTypeTime || buff.isLogicTypeWaitTime)
		{
			maskSprite.gameObject.SetActive(true);
		}
		else
		{
			maskSprite.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// A zero limitTime is skipped, which keeps the division below away from zero.
		if (buff != null && buff.limitTime != 0f && (buff.isLogicTypeTime || buff.isLogicTypeWaitTime))
		{
			// Fill is the remaining fraction: with limitTime 10 and 4 s elapsed since
			// EffectiveTime, fill is 0.6.
			maskSprite.fillAmount = 1f - (BattleGlobe.GetInstance().BattleDurationTime - buff.EffectiveTime) / buff.limitTime;
		}
	}
}
