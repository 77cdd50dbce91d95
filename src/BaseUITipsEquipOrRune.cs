/*
 * Builds the view for an equipment or rune tip. It loads one prefab under this object's transform,
 * then binds two parallel layouts from it: a scrolling one under "Mutiply" and a fixed one under
 * "Single". Each layout has its own OK button, icon box with tip text, board sprite, name, Fp and
 * effect texts, and title. Both OK buttons go to the same ButtonClickHandler, and both titles get
 * the same fixed text. Which layout is shown is not decided here.
 */
using UnityEngine;

public class BaseUITipsEquipOrRune : UIBase, IFix
{
	protected Transform mMutiply;
	protected UIZoomButton mBtnOk;
	protected UIPanel mScrollView;
	protected Transform mTipsMain;
	protected UIIconBox mIconBox;
	protected UIRichText mTxtTip;
	protected UISprite mSprBoard;
	protected UIRichText mTxtEffect;
	protected UIRichText mTxtFp;
	protected UIRichText mTxtName;
	protected UILabel mTxtTitle;
	protected Transform mSingle;
	protected UIZoomButton mBtnOk2;
	protected Transform mTipsMain2;
	protected UIIconBox mIconBox2;
	protected UIRichText mTxtTip1;
	protected UISprite mSprBoard2;
	protected UIRichText mTxtEffect2;
	protected UIRichText mTxtFp2;
	protected UIRichText mTxtName2;
	protected UILabel mTxtTitle2;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		Transform view = this.transform;

		// Loading must come first, because every Find below resolves a path relative to view
		// inside the prefab placed under it.
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITipsEquipOrRune", view);

		mMutiply = ObjectUtil.Find("Mutiply", view).GetComponent<Transform>();
		mBtnOk = ObjectUtil.Find("Mutiply/btnOk", view).GetComponent<UIZoomButton>();
		// The click handler is assigned with =, so it replaces any handler already on this button
		// rather than adding one.
		UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
		mScrollView = ObjectUtil.Find("Mutiply/ScrollView", view).GetComponent<UIPanel>();
		mTipsMain = ObjectUtil.Find("Mutiply/ScrollView/TipsMain", view).GetComponent<Transform>();
		mIconBox = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/IconBox", view).GetComponent<UIIconBox>();
		mTxtTip = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/IconBox/txtTip", view).GetComponent<UIRichText>();
		mSprBoard = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/SprBoard", view).GetComponent<UISprite>();
		mTxtEffect = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/txtEffect", view).GetComponent<UIRichText>();
		mTxtFp = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/txtFp", view).GetComponent<UIRichText>();
		mTxtName = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/txtName", view).GetComponent<UIRichText>();
		mTxtTitle = ObjectUtil.Find("Mutiply/txtTitle", view).GetComponent<UILabel>();
		
		// The title is set in code rather than taken from the prefab, and the Single title below
		// gets the identical string.
		mTxtTitle.text = "装备详情";
		// The Single layout repeats the Mutiply bindings without a scroll panel, so its TipsMain2
		// sits directly under Single.
		mSingle = ObjectUtil.Find("Single", view).GetComponent<Transform>();
		mBtnOk2 = ObjectUtil.Find("Single/btnOk2", view).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk2.gameObject).onClick = ButtonClickHandler;
		mTipsMain2 = ObjectUtil.Find("Single/TipsMain2", view).GetComponent<Transform>();
		mIconBox2 = ObjectUtil.Find("Single/TipsMain2/IconBox2", view).GetComponent<UIIconBox>();
		// Named mTxtTip1, though it is the txtTip under IconBox2, the Single counterpart of
		// mTxtTip.
		mTxtTip1 = ObjectUtil.Find("Single/TipsMain2/IconBox2/txtTip", view).GetComponent<UIRichText>();
		mSprBoard2 = ObjectUtil.Find("Single/TipsMain2/SprBoard2", view).GetComponent<UISprite>();
		mTxtEffect2 = ObjectUtil.Find("Single/TipsMain2/txtEffect2", view).GetComponent<UIRichText>();
		mTxtFp2 = ObjectUtil.Find("Single/TipsMain2/txtFp2", view).GetComponent<UIRichText>();
		mTxtName2 = ObjectUtil.Find("Single/TipsMain2/txtName2", view).GetComponent<UIRichText>();
		mTxtTitle2 = ObjectUtil.Find("Single/txtTitle2", view).GetComponent<UILabel>();

		mTxtTitle2.text = "装备详情";
		
		// The base step runs last, after every field above has been bound.
		base.Initialite(buttonType, tips);
	}
}
