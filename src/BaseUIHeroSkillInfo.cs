/// <summary>
/// Binds a screen's cancel button, scroll view panel and title text. Initialite passes the prefab
/// path to LoadUIPrefab, finds the three children under this transform, routes the button's clicks
/// to ButtonClickHandler, then calls the base.
/// </summary>
public class BaseUIHeroSkillInfo : UIBase, IFix
{
    protected UIZoomButton mBtnCancel;
    protected UIPanel mScrollView;
    protected UIRichText mTxtTitle;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var trans = this.transform;
        LoadUIPrefab(@"UI/UIPrefabs/UIHeroSkillInfo", trans);
        mBtnCancel = ObjectUtil.Find(@"btnCancel", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        mScrollView = ObjectUtil.Find(@"scrollView", trans).GetComponent<UIPanel>();
        mTxtTitle = ObjectUtil.Find(@"txtTitle", trans).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }
}
