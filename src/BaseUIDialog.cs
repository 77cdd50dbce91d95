/// <summary>
/// ui对话框代码
/// </summary>
public class BaseUIDialog : UIBase, IFix
{
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnCancel;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnOk;
    protected UIRichText mTxtContent;
    protected UIRichText mTxtTitle;
    /// <summary>
    /// Loads the UIDialog prefab under this transform and finds its two buttons and two text labels
    /// by direct child name. Both buttons are pointed at the shared ButtonClickHandler before
    /// control passes to the base initialisation.
    /// </summary>
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform curTransform = transform;
        LoadUIPrefab("UI/UIPrefabs/UIDialog", curTransform, false);
        mBtnCancel = ObjectUtil.Find("btnCancel", curTransform).GetComponent<UIZoomButton>();
        // btnCancel and btnOk share one handler, so that handler has to tell them apart by the
        // clicked object.
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        mBtnOk = ObjectUtil.Find("btnOk", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mTxtContent = ObjectUtil.Find("txtContent", curTransform).GetComponent<UIRichText>();
        mTxtTitle = ObjectUtil.Find("txtTitle", curTransform).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }
}
