/*
 * Builds the transformer skill info popup by loading its prefab under root and wiring the cancel
 * button to ButtonClickHandler. The scroll view panel and title text are kept in protected fields,
 * and the base setup runs after they are set.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using UnityEngine;


public class BaseUITransformerSkillInfo : UIBase, IFix
{
	protected UIZoomButton mBtnCancel;
	protected UIPanel mScrollView;
	protected UIRichText mTxtTitle;
	
	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		var root = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITransformerSkillInfo", root, false);
		this.mBtnCancel = ObjectUtil.Find("btnCancel", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnCancel.gameObject).onClick = ButtonClickHandler;
		this.mScrollView = ObjectUtil.Find("scrollView", root).GetComponent<UIPanel>();
		this.mTxtTitle = ObjectUtil.Find("txtTitle", root).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
}
