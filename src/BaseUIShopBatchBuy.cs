/*
 * Loads the batch-buy dialog prefab and binds its parts. These are the cancel, max and OK buttons,
 * the counter's minus and plus buttons with the number text between them, the gem sprite and
 * count, and the item icon, name, content and title texts. All five buttons share
 * ButtonClickHandler from UIBase, and the base initialisation runs last.
 */
using UnityEngine;

public class BaseUIShopBatchBuy : UIBase, IFix
{
   protected UIZoomButton mBtnCancel;
   protected UIZoomButton mBtnMax;
   protected UIZoomButton mBtnOk;
   protected UIRichText mTxtNum;
   protected UIZoomButton mBtnMinus;
   protected UIZoomButton mBtnPlus;
   protected UISprite mSGem;
   protected UIRichText mTxtCount;
   protected UIIconBox mIconBox;
   protected UIRichText mTxtName;
   protected UIRichText mTxtContent;
   protected UIRichText mTxtTitle;
    
	protected override void Initialite(UIBase.HomeButtonType buttonType , string tips = null)
	{
		Transform trans = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIShopBatchBuy", trans, false);
		
        mBtnCancel = ObjectUtil.Find("btnCancel", trans).GetComponent<UIZoomButton>();
        // Assigning onClick replaces any earlier handler on the button, so ButtonClickHandler is
        // its only click target.
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        mBtnMax = ObjectUtil.Find("btnMax", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnMax.gameObject).onClick = ButtonClickHandler;
        mBtnOk = ObjectUtil.Find("btnOk", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        // Counter/ groups the number text with its minus and plus buttons. The text itself gets no
        // click handler.
        mTxtNum = ObjectUtil.Find("Counter/txtNum", trans).GetComponent<UIRichText>();
        mBtnMinus = ObjectUtil.Find("Counter/btnMinus", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnMinus.gameObject).onClick = ButtonClickHandler;
        mBtnPlus = ObjectUtil.Find("Counter/btnPlus", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnPlus.gameObject).onClick = ButtonClickHandler;
        // The gem sprite and count are found under gem/, a node that has no field of its own.
        mSGem = ObjectUtil.Find("gem/sGem", trans).GetComponent<UISprite>();
        mTxtCount = ObjectUtil.Find("gem/txtCount", trans).GetComponent<UIRichText>();
        mIconBox = ObjectUtil.Find("IconBox", trans).GetComponent<UIIconBox>();
        mTxtName = ObjectUtil.Find("txtName", trans).GetComponent<UIRichText>();
        mTxtContent = ObjectUtil.Find("txtContent", trans).GetComponent<UIRichText>();
        mTxtTitle = ObjectUtil.Find("txtTitle", trans).GetComponent<UIRichText>();
        base.Initialite(buttonType , tips);
    }
    
}
