/*
 * Loads the UIAdventureHeroInfo prefab under this object, caches its UIHeroInfo, OK button and
 * title label, and sends the OK button's click to ButtonClickHandler before the base
 * initialisation runs.
 */
using UnityEngine;

public class BaseUIAdventureHeroInfo : UIBase, IFix
{
	protected UIHeroInfo mTempHeroInfo;

	protected UIZoomButton mOkButton;

	protected UIRichText mTitleLabel;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform transform = base.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIAdventureHeroInfo", transform, false);
		mTempHeroInfo = ObjectUtil.Find("TempHeroInfo", transform).GetComponent<UIHeroInfo>();
		mOkButton = ObjectUtil.Find("OkButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mOkButton.gameObject).onClick = ButtonClickHandler;
		mTitleLabel = ObjectUtil.Find("TitleLabel", transform).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
}
