/*
 * Keeps the same four widgets and uses the same true load argument as BaseUILoading, but takes
 * them from the UILoadingLogin prefab. This class does not implement IFix, while BaseUILoading
 * does.
 */
using UnityEngine;
using System;

public class BaseUILoadingLogin : UIBase {
    protected UISprite mBlink;
    protected UIRichText mContentLabel;
    protected UISprite mSnail;
    protected UISprite mProgress;



	
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UILoadingLogin", t, true);
		this.mBlink = ObjectUtil.Find("Blink", t).GetComponent<UISprite>();
		this.mContentLabel = ObjectUtil.Find("ContentLabel", t).GetComponent<UIRichText>();
		this.mSnail = ObjectUtil.Find("Snail", t).GetComponent<UISprite>();
		this.mProgress = ObjectUtil.Find("Progress", t).GetComponent<UISprite>();
		base.Initialite(buttonType, tips);
	}
}
