/// <summary>
/// ui简单提示对话框
/// </summary>
public class BaseUIDialogMessage : UIBase, IFix
{
    protected UIRichText mTxtContent;
    protected UISprite mBg;
    /// <summary>
    /// Loads the UIDialogMessage prefab and finds only a text label and a background sprite; no
    /// click listeners are attached, so nothing in this class reacts to input.
    /// </summary>
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform curTransform = transform;
        LoadUIPrefab("UI/UIPrefabs/UIDialogMessage", curTransform, false);
        mTxtContent = ObjectUtil.Find("txtContent", curTransform).GetComponent<UIRichText>();
        mBg = ObjectUtil.Find("bg", curTransform).GetComponent<UISprite>();
        base.Initialite(buttonType, tips);
    }
}
