/*
 * Builds the loading screen by loading the UILoading prefab with true as the third argument,
 * unlike the menu screens. It keeps the Blink, ContentLabel, Snail and Progress widgets for
 * subclasses, then calls the base initialisation.
 */
using UnityEngine;
using System;

public class BaseUILoading : UIBase , IFix{
    protected UISprite mBlink;
    protected UIRichText mContentLabel;
    protected UISprite mSnail;
    protected UISprite mProgress;



	
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UILoading", t, true);
		this.mBlink = ObjectUtil.Find("Blink", t).GetComponent<UISprite>();
		this.mContentLabel = ObjectUtil.Find("ContentLabel", t).GetComponent<UIRichText>();
		this.mSnail = ObjectUtil.Find("Snail", t).GetComponent<UISprite>();
		this.mProgress = ObjectUtil.Find("Progress", t).GetComponent<UISprite>();
		base.Initialite(buttonType, tips);
	}
}
