/*
 * Sets up an adventure energy screen with a hero model, an item block, a speech panel and a back
 * button. Initialite loads the prefab and binds each widget by its path under this transform. The
 * eat button and the back button both route clicks to ButtonClickHandler. The screen has no list,
 * so it keeps no cell cache and does not override Terminate.
 */
using UnityEngine;

public class BaseUIAdventureEnergy : UIBase
{
	protected UIModel mHeroModel;
	protected UIIconBox mIconBox;
	protected UIRichText mTxtTip;
	protected UIRichText mNameLabel;
	protected UIRichText mLunchLabel;
	protected UIRichText mDinnerLabel;
	protected UIZoomButton mEatButton;
	protected UIPanel mSpeak;
	protected UIZoomButton mBackButton;
	protected UISprite mImage;
	/// <summary>
	/// A NameLabel sits under both Item and BackButton, so this second one takes the 1 suffix to
	/// keep the fields apart.
	/// </summary>
	protected UIRichText mNameLabel1;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform trans = transform;
		LoadUIPrefab("UI/UIPrefabs/UIAdventureEnergy", trans, false);
		mHeroModel =  ObjectUtil.Find( "heroModel",trans).GetComponent<UIModel>();
		mIconBox =  ObjectUtil.Find( "Item/IconBox",trans).GetComponent<UIIconBox>();
		// The tip text is a child of the item's icon box, two levels below Item.
		mTxtTip =  ObjectUtil.Find( "Item/IconBox/txtTip",trans).GetComponent<UIRichText>();
		mNameLabel =  ObjectUtil.Find( "Item/NameLabel",trans).GetComponent<UIRichText>();
		mLunchLabel =  ObjectUtil.Find( "Item/LunchLabel",trans).GetComponent<UIRichText>();
		mDinnerLabel =  ObjectUtil.Find( "Item/DinnerLabel",trans).GetComponent<UIRichText>();
		mEatButton =  ObjectUtil.Find( "Item/EatButton",trans).GetComponent<UIZoomButton>();
		// The = replaces any earlier handler on the eat button's listener.
		UIEventListener.Get(mEatButton.gameObject).onClick = ButtonClickHandler;
		mSpeak =  ObjectUtil.Find( "speak",trans).GetComponent<UIPanel>();
		mBackButton =  ObjectUtil.Find( "BackgroundTemplate/BackButton",trans).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage =  ObjectUtil.Find( "BackgroundTemplate/BackButton/Image",trans).GetComponent<UISprite>();
		mNameLabel1 =  ObjectUtil.Find( "BackgroundTemplate/BackButton/NameLabel",trans).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
}
