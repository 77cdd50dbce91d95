/*
 * Builds a single-item chest dialog from the UIChestSingle prefab. It caches an OK button, an icon
 * box with its tip, and effect, title and name labels. Only the OK button is wired, to the shared
 * click handler, and base initialisation runs after all fields are set.
 */
using UnityEngine;

public class BaseUIChestSingle : UIBase, IFix {
	protected UIZoomButton mBtnOk;
	protected UIIconBox mIconBox;
	protected UIRichText mTxtTip;
	protected UIRichText mTxtEffect;
	protected UIRichText mTxtTitle;
	protected UIRichText mTxtName;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null) {
		UnityEngine.Transform parentTransform = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIChestSingle", parentTransform, false);
		mBtnOk = ObjectUtil.Find("btnOk", parentTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk.gameObject).onClick = this.ButtonClickHandler;
		mIconBox = ObjectUtil.Find("IconBox", parentTransform).GetComponent<UIIconBox>();
		mTxtTip = ObjectUtil.Find("IconBox/txtTip", parentTransform).GetComponent<UIRichText>();
		mTxtEffect = ObjectUtil.Find("txtEffect", parentTransform).GetComponent<UIRichText>();
		mTxtTitle = ObjectUtil.Find("txtTitle", parentTransform).GetComponent<UIRichText>();
		mTxtName = ObjectUtil.Find("txtName", parentTransform).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
}
