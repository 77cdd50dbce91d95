/*
 * Loads the UIFriendAdd prefab under this object's transform and sends cancel and ok clicks to
 * ButtonClickHandler. It keeps the input field and the title for subclasses, and base.Initialite
 * runs only after all four are found.
 */
using UnityEngine;

public class BaseUIFriendAdd : UIBase, IFix
{
	protected UIZoomButton mBtnCancel;
	protected UIZoomButton mBtnOk;
	protected UIInput mInput;
	protected UIRichText mTxtTitle;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{		
		Transform parent = this.transform;
		LoadUIPrefab("UI/UIPrefabs/UIFriendAdd", parent);
		
		mBtnCancel = ObjectUtil.Find("btnCancel", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
		
		mBtnOk = ObjectUtil.Find("btnOk", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
		
		mInput = ObjectUtil.Find("Input", parent).GetComponent<UIInput>();
		
		mTxtTitle = ObjectUtil.Find("txtTitle", parent).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
	}
}
