/// <summary>
/// ui兑换代码界面代码
/// </summary>
public class BaseUIExchangeCode : UIBase, IFix
{
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnCancel;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBtnOk;
    protected UIInput mInput;
    protected UIRichText mTxtContent;
    protected UIRichText mTxtTitle;
    /// <summary>
    /// Loads the UIExchangeCode prefab and finds two buttons, a text input and two labels by direct
    /// child name; btnCancel and btnOk both get ButtonClickHandler.
    /// </summary>
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform curTransform = transform;
        LoadUIPrefab("UI/UIPrefabs/UIExchangeCode", curTransform, false);
        mBtnCancel = ObjectUtil.Find("btnCancel", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        mBtnOk = ObjectUtil.Find("btnOk", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        // The input is only found here; its text is neither read nor checked in this class, so
        // this class puts no limit on the entered code.
        mInput = ObjectUtil.Find("Input", curTransform).GetComponent<UIInput>();
        mTxtContent = ObjectUtil.Find("txtContent", curTransform).GetComponent<UIRichText>();
        mTxtTitle = ObjectUtil.Find("txtTitle", curTransform).GetComponent<UIRichText>();
        // Base initialisation follows the lookups.
        base.Initialite(buttonType, tips);
    }
}
