/*
 * Loads the UIMonthCard prefab and binds its back button, a layout component and three text
 * labels, using the lowercase-prefixed child names the prefab uses; only the back button gets a
 * click handler.
 */
using UnityEngine;

public class BaseUIMonthCard : UIBase, IFix
{
    protected UIZoomButton mBtnBack = null;
    protected UILayout mLayout = null;
    protected UIRichText mTxtContent1 = null;
    protected UIRichText mTxtContent2 = null;
    protected UIRichText mTxtTitle = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UIMonthCard", root, false);

        mBtnBack = ObjectUtil.Find("btnBack", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnBack.gameObject).onClick = ButtonClickHandler;

        // mLayout is only looked up here; nothing in this class arranges it.
        mLayout = ObjectUtil.Find("Layout", root).GetComponent<UILayout>();

        mTxtContent1 = ObjectUtil.Find("txtContent1", root).GetComponent<UIRichText>();

        mTxtContent2 = ObjectUtil.Find("txtContent2", root).GetComponent<UIRichText>();

        mTxtTitle = ObjectUtil.Find("txtTitle", root).GetComponent<UIRichText>();

        base.Initialite(buttonType, tips);
    }
}
