/*
 * Builds the battle-skip overlay from the UIBattleSkip prefab and caches its mask and label. It
 * sets the label to a fixed Chinese prompt before base initialisation runs.
 */
using UnityEngine;

public class BaseUIBattleSkip : UIBase, IFix {
	protected UnityEngine.Transform mMask;
	protected UILabel mTxtLabel;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null) {
		UnityEngine.Transform parentTransform = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIBattleSkip", parentTransform, false);
		mMask = ObjectUtil.Find("mask", parentTransform).GetComponent<UnityEngine.Transform>();
		mTxtLabel = ObjectUtil.Find("txtLabel", parentTransform).GetComponent<UILabel>();
		mTxtLabel.text = "系统正在扔硬币，猜谁会赢？";
		base.Initialite(buttonType, tips);
	}
}
