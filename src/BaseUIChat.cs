/*
 * Builds the chat window from the UIChat prefab and caches its one child component, the chat box,
 * before base initialisation runs.
 */
using UnityEngine;

public class BaseUIChat : UIBase {
	protected UIChatBox mUIChatBox;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null) {
		UnityEngine.Transform parentTransform = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIChat", parentTransform, false);
		mUIChatBox = ObjectUtil.Find("UIChatBox", parentTransform).GetComponent<UIChatBox>();
		base.Initialite(buttonType, tips);
	}
}
