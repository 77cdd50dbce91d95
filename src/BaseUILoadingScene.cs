/*
 * Loads the UILoadingScene prefab with true as the third argument. It keeps the progress bar
 * sprite, the progress label and the jianshen model for subclasses, then runs the base
 * initialisation.
 */
using UnityEngine;

public class BaseUILoadingScene : UIBase {
    protected UISprite mProgressBar;
    protected UIRichText mProgressLabel;
    protected UIModel mJianshen;



	
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UILoadingScene", t, true);
		this.mProgressBar = ObjectUtil.Find("ProgressBar", t).GetComponent<UISprite>();
		this.mProgressLabel = ObjectUtil.Find("ProgressLabel", t).GetComponent<UIRichText>();
		this.mJianshen = ObjectUtil.Find("jianshen", t).GetComponent<UIModel>();
		base.Initialite(buttonType, tips);
	}
}
