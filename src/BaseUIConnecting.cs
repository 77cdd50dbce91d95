/*
 * Builds the connecting overlay from the UIConnecting prefab and caches its mask and label. It
 * sets the label to a fixed "Connecting..." text before base initialisation runs.
 */
using UnityEngine;

public class BaseUIConnecting : UIBase, IFix {
	protected UnityEngine.Transform mMask;
	protected UILabel mTxtLabel;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null) {
		UnityEngine.Transform parentTransform = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIConnecting", parentTransform, false);
		mMask = ObjectUtil.Find("mask", parentTransform).GetComponent<UnityEngine.Transform>();
		mTxtLabel = ObjectUtil.Find("txtLabel", parentTransform).GetComponent<UILabel>();
		mTxtLabel.text = "Connecting...";
		base.Initialite(buttonType, tips);
	}
}
