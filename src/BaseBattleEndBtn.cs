/*
 * Sets up a two-button confirm bar: Initialite finds the btnOpreater layout and its btnCancel and
 * btnOk buttons under this transform, and sends both clicks to the same ButtonClickHandler, so
 * that handler must compare the clicked object to tell Cancel from OK.
 */
using UnityEngine;

public class BaseBattleEndBtn : UITemplate
{
    protected UILayout mBtnOpreater;
    protected UIZoomButton mBtnCancel;
    protected UIZoomButton mBtnOk;

    /// <summary>
    /// 初始化界面
    /// </summary>
    protected override void Initialite()
    {
        Transform tsfm = transform;
        mBtnOpreater = ObjectUtil.Find("btnOpreater", tsfm).GetComponent<UILayout>();
        mBtnCancel = ObjectUtil.Find("btnOpreater/btnCancel", tsfm).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        mBtnOk = ObjectUtil.Find("btnOpreater/btnOk", tsfm).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
    }
}
