/*
 * Builds the totem tip view from one prefab with two parallel layouts: "Mutiply", whose content
 * sits inside a scroll panel, and "Single", whose content sits directly under it. Each layout has
 * an OK button routed to ButtonClickHandler and an icon box with tip text. Each also has five name
 * and value text pairs indexed 0 to 4 under a totemInfo node, plus an effect text, a name text and
 * a title. Unlike the equipment tip, no title text is set here.
 */
using UnityEngine;

public class BaseUITipsTotem : UIBase, IFix
{
	protected Transform mMutiply;
	protected UIZoomButton mBtnOk;
	protected UIPanel mScrollView;
	protected Transform mTipsMain;
	protected UIIconBox mIconBox;
	protected UIRichText mTxtTip;
	protected Transform mTotemInfo;
	protected UIRichText mTxtName0;
	protected UIRichText mTxtName1;
	protected UIRichText mTxtName2;
	protected UIRichText mTxtName3;
	protected UIRichText mTxtName4;
	protected UIRichText mTxtValue0;
	protected UIRichText mTxtValue1;
	protected UIRichText mTxtValue2;
	protected UIRichText mTxtValue3;
	protected UIRichText mTxtValue4;
	protected UIRichText mTxtEffect;
	protected UIRichText mTxtName;
	protected UIRichText mTxtTitle;
	protected Transform mSingle;
	protected UIZoomButton mBtnOk2;
	protected UIIconBox mIconBox2;
	protected UIRichText mTxtTip1;
	protected Transform mTotemInfo2;
	protected UIRichText mTxtName01;
	protected UIRichText mTxtName11;
	protected UIRichText mTxtName21;
	protected UIRichText mTxtName31;
	protected UIRichText mTxtName41;
	protected UIRichText mTxtValue01;
	protected UIRichText mTxtValue11;
	protected UIRichText mTxtValue21;
	protected UIRichText mTxtValue31;
	protected UIRichText mTxtValue41;
	protected UIRichText mTxtEffect2;
	protected UIRichText mTxtName22;
	protected UIRichText mTxtTitle2;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		Transform view = this.transform;
		
		// Loading must come first, because every Find below resolves a path relative to view
		// inside this prefab.
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITipsTotem", view);
		
		mMutiply = ObjectUtil.Find("Mutiply", view).GetComponent<Transform>();
		mBtnOk = ObjectUtil.Find("Mutiply/btnOk", view).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
		mScrollView = ObjectUtil.Find("Mutiply/ScrollView", view).GetComponent<UIPanel>();
		mTipsMain = ObjectUtil.Find("Mutiply/ScrollView/TipsMain", view).GetComponent<Transform>();
		mIconBox = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/IconBox", view).GetComponent<UIIconBox>();
		mTxtTip = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/IconBox/txtTip", view).GetComponent<UIRichText>();
		mTotemInfo = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo", view).GetComponent<Transform>();
		// The Mutiply names map index for index, txtName0 to mTxtName0 through txtName4 to
		// mTxtName4, and the values follow the same pattern below.
		mTxtName0 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtName0", view).GetComponent<UIRichText>();
		mTxtName1 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtName1", view).GetComponent<UIRichText>();
		mTxtName2 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtName2", view).GetComponent<UIRichText>();
		mTxtName3 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtName3", view).GetComponent<UIRichText>();
		mTxtName4 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtName4", view).GetComponent<UIRichText>();
		mTxtValue0 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtValue0", view).GetComponent<UIRichText>();
		mTxtValue1 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtValue1", view).GetComponent<UIRichText>();
		mTxtValue2 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtValue2", view).GetComponent<UIRichText>();
		mTxtValue3 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtValue3", view).GetComponent<UIRichText>();
		mTxtValue4 = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/totemInfo/txtValue4", view).GetComponent<UIRichText>();
		mTxtEffect = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/txtEffect", view).GetComponent<UIRichText>();
		mTxtName = ObjectUtil.Find("Mutiply/ScrollView/TipsMain/txtName", view).GetComponent<UIRichText>();
		mTxtTitle = ObjectUtil.Find("Mutiply/txtTitle", view).GetComponent<UIRichText>();
		// Single has no scroll panel or TipsMain node, so its icon box and totemInfo2 hang
		// directly under it.
		mSingle = ObjectUtil.Find("Single", view).GetComponent<Transform>();
		mBtnOk2 = ObjectUtil.Find("Single/btnOk2", view).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk2.gameObject).onClick = ButtonClickHandler;
		mIconBox2 = ObjectUtil.Find("Single/IconBox2", view).GetComponent<UIIconBox>();
		mTxtTip1 = ObjectUtil.Find("Single/IconBox2/txtTip", view).GetComponent<UIRichText>();
		mTotemInfo2 = ObjectUtil.Find("Single/totemInfo2", view).GetComponent<Transform>();
		// Single pair fields add a trailing 1 to the index: txtName0 becomes mTxtName01, txtName2
		// becomes mTxtName21, and the values follow the same pattern.
		mTxtName01 = ObjectUtil.Find("Single/totemInfo2/txtName0", view).GetComponent<UIRichText>();
		mTxtName11 = ObjectUtil.Find("Single/totemInfo2/txtName1", view).GetComponent<UIRichText>();
		mTxtName21 = ObjectUtil.Find("Single/totemInfo2/txtName2", view).GetComponent<UIRichText>();
		mTxtName31 = ObjectUtil.Find("Single/totemInfo2/txtName3", view).GetComponent<UIRichText>();
		mTxtName41 = ObjectUtil.Find("Single/totemInfo2/txtName4", view).GetComponent<UIRichText>();
		mTxtValue01 = ObjectUtil.Find("Single/totemInfo2/txtValue0", view).GetComponent<UIRichText>();
		mTxtValue11 = ObjectUtil.Find("Single/totemInfo2/txtValue1", view).GetComponent<UIRichText>();
		mTxtValue21 = ObjectUtil.Find("Single/totemInfo2/txtValue2", view).GetComponent<UIRichText>();
		mTxtValue31 = ObjectUtil.Find("Single/totemInfo2/txtValue3", view).GetComponent<UIRichText>();
		mTxtValue41 = ObjectUtil.Find("Single/totemInfo2/txtValue4", view).GetComponent<UIRichText>();
		mTxtEffect2 = ObjectUtil.Find("Single/txtEffect2", view).GetComponent<UIRichText>();
		// mTxtName22 is the layout-level txtName2 node under Single. It is distinct from
		// mTxtName21 (totemInfo2/txtName2) and from mTxtName2, which is totemInfo/txtName2 in the
		// Mutiply layout.
		mTxtName22 = ObjectUtil.Find("Single/txtName2", view).GetComponent<UIRichText>();
		mTxtTitle2 = ObjectUtil.Find("Single/txtTitle2", view).GetComponent<UIRichText>();
		
		// The base step runs last, after every field above has been bound.
		base.Initialite(buttonType, tips);
	}
}
