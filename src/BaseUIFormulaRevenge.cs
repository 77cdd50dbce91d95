/*
 * Loads the UIFormulaRevenge prefab under this object's transform and binds the cancel and ok
 * buttons to ButtonClickHandler. It keeps the icon box, content text, name label and title for
 * subclasses to fill, then runs the base setup.
 */
using UnityEngine;
using System;

public class BaseUIFormulaRevenge : UIBase, IFix
{
	protected UIZoomButton mBtnCancel;
	protected UIZoomButton mBtnOk;
	protected UIIconBox mIconBox;
	protected UIRichText mTxtContent;
	protected UILabel mTxtName;
	protected UIRichText mTxtTitle;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{		
		Transform parent = this.transform;
		LoadUIPrefab("UI/UIPrefabs/UIFormulaRevenge", parent);
		
		mBtnCancel = ObjectUtil.Find("btnCancel", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
		
		mBtnOk = ObjectUtil.Find("btnOk", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
		
		mIconBox = ObjectUtil.Find("IconBox", parent).GetComponent<UIIconBox>();
		
		mTxtContent = ObjectUtil.Find("txtContent", parent).GetComponent<UIRichText>();
		
		mTxtName = ObjectUtil.Find("txtName", parent).GetComponent<UILabel>();
		// The name label is blanked so the prefab's text does not show before a subclass sets it.
		mTxtName.text = String.Empty;
		
		mTxtTitle = ObjectUtil.Find("txtTitle", parent).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
	}
}
