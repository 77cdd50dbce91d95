/*
 * Builds the adventure-seller screen by loading its prefab and caching its widgets in two groups.
 * State0 holds a count label, get and double-get buttons and a get icon box. State1 holds a buy
 * button, a buy icon box, and countdown, message and two price labels. The back, double-get, get
 * and buy buttons send their clicks to ButtonClickHandler.
 */
using UnityEngine;

public class BaseUIAdventureSeller : UIBase
{
	protected UIZoomButton mBackButton;

	protected UISprite mImage;

	protected UIRichText mNameLabel;

	protected Transform mState0;

	protected UIRichText mCountLabel;

	protected UIZoomButton mDoubleGetButton;

	protected UIZoomButton mGetButton;

	protected UIIconBox mGetIconBox;

	/// <summary>
	/// Found at State0/GetIconBox/txtTip; mTxtTip1 uses the same child name under
	/// State1/BuyIconBox, so the full paths tell the two apart.
	/// </summary>
	protected UIRichText mTxtTip;

	protected Transform mState1;

	protected UIZoomButton mBuyButton;

	protected UIIconBox mBuyIconBox;

	protected UIRichText mTxtTip1;

	protected UIRichText mCountdownLabel;

	protected UIRichText mMessageLabel;

	protected UIRichText mPriceLabelStrike;

	protected UIRichText mPriceLabel;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform transform = base.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIAdventureSeller", transform, false);
		// Uses the same BackgroundTemplate/BackButton header paths as the hero, invite and login
		// screens.
		mBackButton = ObjectUtil.Find("BackgroundTemplate/BackButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage = ObjectUtil.Find("BackgroundTemplate/BackButton/Image", transform).GetComponent<UISprite>();
		mNameLabel = ObjectUtil.Find("BackgroundTemplate/BackButton/NameLabel", transform).GetComponent<UIRichText>();
		mState0 = ObjectUtil.Find("State0", transform).GetComponent<Transform>();
		mCountLabel = ObjectUtil.Find("State0/CountLabel", transform).GetComponent<UIRichText>();
		mDoubleGetButton = ObjectUtil.Find("State0/DoubleGetButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mDoubleGetButton.gameObject).onClick = ButtonClickHandler;
		mGetButton = ObjectUtil.Find("State0/GetButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mGetButton.gameObject).onClick = ButtonClickHandler;
		mGetIconBox = ObjectUtil.Find("State0/GetIconBox", transform).GetComponent<UIIconBox>();
		mTxtTip = ObjectUtil.Find("State0/GetIconBox/txtTip", transform).GetComponent<UIRichText>();
		mState1 = ObjectUtil.Find("State1", transform).GetComponent<Transform>();
		mBuyButton = ObjectUtil.Find("State1/BuyButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBuyButton.gameObject).onClick = ButtonClickHandler;
		mBuyIconBox = ObjectUtil.Find("State1/BuyIconBox", transform).GetComponent<UIIconBox>();
		mTxtTip1 = ObjectUtil.Find("State1/BuyIconBox/txtTip", transform).GetComponent<UIRichText>();
		mCountdownLabel = ObjectUtil.Find("State1/CountdownLabel", transform).GetComponent<UIRichText>();
		mMessageLabel = ObjectUtil.Find("State1/MessageLabel", transform).GetComponent<UIRichText>();
		// A separate label from mPriceLabel; both sit directly under State1.
		mPriceLabelStrike = ObjectUtil.Find("State1/PriceLabelStrike", transform).GetComponent<UIRichText>();
		mPriceLabel = ObjectUtil.Find("State1/PriceLabel", transform).GetComponent<UIRichText>();
		// Called after all lookups, so every field is assigned when the base initialisation runs.
		base.Initialite(buttonType, tips);
	}
}
