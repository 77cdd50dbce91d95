/*
 * Loads the UILoadingMessage prefab, keeps its content label and mask, and gives the label fixed
 * text before the base initialisation runs.
 */
using UnityEngine;

public class BaseUILoadingMessage : UIBase , IFix{
    protected UILabel mContentLabel;
    protected UISprite mMask;

	
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UILoadingMessage", t, false);
		this.mContentLabel = ObjectUtil.Find("ContentLabel", t).GetComponent<UILabel>();
			this.mContentLabel.text = "Connecting...";
		this.mMask = ObjectUtil.Find("Mask", t).GetComponent<UISprite>();
		base.Initialite(buttonType, tips);
	}
}
