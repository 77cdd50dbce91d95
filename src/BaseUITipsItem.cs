/*
 * Builds a plain item tip: loads one prefab under this object's transform and routes its OK button
 * to ButtonClickHandler. It then looks up the icon box, its tip text, and the effect, title and
 * name texts, running the base step last.
 */
using UnityEngine;

public class BaseUITipsItem : UIBase, IFix
{
	protected UIZoomButton mBtnOk;
	protected UIIconBox mIconBox;
	protected UIRichText mTxtTip;
	protected UIRichText mTxtEffect;
	protected UIRichText mTxtTitle;
	protected UIRichText mTxtName;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		Transform view = this.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITipsItem", view);
		
		mBtnOk = ObjectUtil.Find("btnOk", view).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
		mIconBox = ObjectUtil.Find("IconBox", view).GetComponent<UIIconBox>();
		mTxtTip = ObjectUtil.Find("IconBox/txtTip", view).GetComponent<UIRichText>();
		mTxtEffect = ObjectUtil.Find("txtEffect", view).GetComponent<UIRichText>();
		mTxtTitle = ObjectUtil.Find("txtTitle", view).GetComponent<UIRichText>();
		mTxtName = ObjectUtil.Find("txtName", view).GetComponent<UIRichText>();
		
		base.Initialite(buttonType, tips);
	}
	
}
