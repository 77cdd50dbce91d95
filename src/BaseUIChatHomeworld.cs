/*
 * Binds a template that shows a message label and a chat button under its own transform, and sends
 * the button's clicks to the shared click handler.
 */
using UnityEngine;

public class BaseUIChatHomeworld : UITemplate {
	protected UIRichText mMessageLabel;
	protected UIZoomButton mChatButton;

	protected override void Initialite() {
		UnityEngine.Transform parentTransform = this.transform;
		mMessageLabel = ObjectUtil.Find("MessageLabel", parentTransform).GetComponent<UIRichText>();
		mChatButton = ObjectUtil.Find("ChatButton", parentTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mChatButton.gameObject).onClick = this.ButtonClickHandler;
	}
}
