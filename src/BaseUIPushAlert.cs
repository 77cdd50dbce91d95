/*
 * Loads the push alert prefab, caches its tween panel, layout, icon with tip text, board sprite
 * and content text, then calls the base Initialite. No buttons or events are wired here. All
 * lookups run from this object's transform after the load.
 */
using UnityEngine;

public class BaseUIPushAlert : UIBase, IFix {
	#region Members
	protected UIPanel		mTweenPanel;
	protected UILayout		mLayout;
	protected UIIconBox		mIconBox;
	protected UIRichText	mTxtTip;
	protected UISprite		mSprBoard;
	protected UIRichText	mTxtContent;
	#endregion

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var rootTransform = this.transform;

		UIBase.LoadUIPrefab("UI/UIPrefabs/UIPushAlert", rootTransform, false);

		mTweenPanel = ObjectUtil.Find( "TweenPanel", rootTransform).GetComponent<UIPanel>();

		mLayout = ObjectUtil.Find( "TweenPanel/Layout", rootTransform).GetComponent<UILayout>();

		mIconBox = ObjectUtil.Find( "TweenPanel/Layout/IconBox", rootTransform).GetComponent<UIIconBox>();

		mTxtTip = ObjectUtil.Find( "TweenPanel/Layout/IconBox/txtTip", rootTransform).GetComponent<UIRichText>();

		mSprBoard = ObjectUtil.Find( "TweenPanel/Layout/SprBoard", rootTransform).GetComponent<UISprite>();

		// txtContent sits directly under TweenPanel, outside Layout.
		mTxtContent = ObjectUtil.Find( "TweenPanel/txtContent", rootTransform).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
	}
}
