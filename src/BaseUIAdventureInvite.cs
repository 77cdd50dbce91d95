/*
 * Builds the adventure-invite screen by loading its prefab and caching its widgets: the
 * back-button header, a copy button with invite-count and copy labels, two message-box nodes, two
 * state nodes and a coin label. The back, copy, message-box and confirm buttons all send clicks to
 * ButtonClickHandler. State0 also holds the invite-ID input field.
 */
using UnityEngine;

public class BaseUIAdventureInvite : UIBase
{
	protected UIZoomButton mBackButton;

	protected UISprite mImage;

	protected UIRichText mNameLabel;

	protected UIZoomButton mCopyButton;

	protected UIRichText mInviteCountLabel;

	protected Transform mMessageBoxState0;

	protected UIZoomButton mMessageBoxButton;

	protected UIRichText mMoneyLabel;

	/// <summary>
	/// Suffixed with 1 because its node is also named NameLabel, but it sits under MessageBoxState0
	/// rather than under the back button.
	/// </summary>
	protected UIRichText mNameLabel1;

	/// <summary>
	/// No child of this node or of State1 is looked up; both are cached only as group handles,
	/// unlike MessageBoxState0 and State0.
	/// </summary>
	protected Transform mMessageBoxState1;

	protected UIRichText mCopyLabel;

	protected Transform mState1;

	protected Transform mState0;

	protected UIZoomButton mConfirmButton;

	protected UIInput mInviteIdInput;

	protected UIRichText mGotCoinLabel;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform transform = base.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIAdventureInvite", transform, false);
		mBackButton = ObjectUtil.Find("BackgroundTemplate/BackButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage = ObjectUtil.Find("BackgroundTemplate/BackButton/Image", transform).GetComponent<UISprite>();
		mNameLabel = ObjectUtil.Find("BackgroundTemplate/BackButton/NameLabel", transform).GetComponent<UIRichText>();
		mCopyButton = ObjectUtil.Find("CopyButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mCopyButton.gameObject).onClick = ButtonClickHandler;
		mInviteCountLabel = ObjectUtil.Find("InviteCountLabel", transform).GetComponent<UIRichText>();
		mMessageBoxState0 = ObjectUtil.Find("MessageBoxState0", transform).GetComponent<Transform>();
		mMessageBoxButton = ObjectUtil.Find("MessageBoxState0/MessageBoxButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mMessageBoxButton.gameObject).onClick = ButtonClickHandler;
		mMoneyLabel = ObjectUtil.Find("MessageBoxState0/MoneyLabel", transform).GetComponent<UIRichText>();
		mNameLabel1 = ObjectUtil.Find("MessageBoxState0/NameLabel", transform).GetComponent<UIRichText>();
		mMessageBoxState1 = ObjectUtil.Find("MessageBoxState1", transform).GetComponent<Transform>();
		// Looked up at the root, not under any state node, like CopyButton, InviteCountLabel and
		// GotCoinLabel.
		mCopyLabel = ObjectUtil.Find("CopyLabel", transform).GetComponent<UIRichText>();
		mState1 = ObjectUtil.Find("State1", transform).GetComponent<Transform>();
		mState0 = ObjectUtil.Find("State0", transform).GetComponent<Transform>();
		mConfirmButton = ObjectUtil.Find("State0/ConfirmButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mConfirmButton.gameObject).onClick = ButtonClickHandler;
		mInviteIdInput = ObjectUtil.Find("State0/InviteIdInput", transform).GetComponent<UIInput>();
		mGotCoinLabel = ObjectUtil.Find("GotCoinLabel", transform).GetComponent<UIRichText>();
		// Runs after every lookup, so all fields are set by then.
		base.Initialite(buttonType, tips);
	}
}
