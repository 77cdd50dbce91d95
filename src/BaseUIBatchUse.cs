/*
 * Binds the batch use dialog. Initialite loads the UIBatchUse prefab and stores the icon, title,
 * content and count texts. Clicks from the cancel, OK, max, minus and plus buttons all go to the
 * one ButtonClickHandler, which tells them apart by the clicked object.
 */
using UnityEngine;

// gen by uiprefab2cs
public class BaseUIBatchUse : UIBase, IFix
{
    protected UIZoomButton mBtnCancel;
    protected UIZoomButton mBtnOk;
    protected UICounter mCounter;
    protected UIZoomButton mBtnMax;
    protected UIRichText mTxtCount;
    protected UIZoomButton mBtnMinus;
    protected UIZoomButton mBtnPlus;
    protected UIIconBox mIconBox;
    protected UIRichText mTxtTitle;
    protected UIRichText mTxtContent;
    override protected void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform thisTransform = transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIBatchUse", thisTransform, false);
        mBtnCancel = ObjectUtil.Find("btnCancel", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        mBtnOk = ObjectUtil.Find("btnOk", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mCounter = ObjectUtil.Find("Counter", thisTransform).GetComponent<UICounter>();
        // Max, minus, plus and txtCount all live under Counter, so their paths start with that
        // name.
        mBtnMax = ObjectUtil.Find("Counter/btnMax", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnMax.gameObject).onClick = ButtonClickHandler;
        mTxtCount = ObjectUtil.Find("Counter/txtCount", thisTransform).GetComponent<UIRichText>();
        mBtnMinus = ObjectUtil.Find("Counter/btnMinus", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnMinus.gameObject).onClick = ButtonClickHandler;
        mBtnPlus = ObjectUtil.Find("Counter/btnPlus", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnPlus.gameObject).onClick = ButtonClickHandler;
        mIconBox = ObjectUtil.Find("IconBox", thisTransform).GetComponent<UIIconBox>();
        mTxtTitle = ObjectUtil.Find("txtTitle", thisTransform).GetComponent<UIRichText>();
        mTxtContent = ObjectUtil.Find("txtContent", thisTransform).GetComponent<UIRichText>();
        // Runs last, so every field is already bound when the base initialisation starts.
        base.Initialite(buttonType, tips);
    }
}
