/*
 * Builds the totem info tip: loads its prefab, routes the OK button to ButtonClickHandler, and
 * binds a UITotemInfo component and a title text. The base step runs only once these fields are
 * set.
 */
using UnityEngine;


public class BaseUITipsTotemInfo : UIBase, IFix
{
    protected UIZoomButton mOkButton;
    protected UITotemInfo mTempTotemInfo;
    protected UIRichText mTitleLabel;

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform view = transform;

        UIBase.LoadUIPrefab("UI/UIPrefabs/UITipsTotemInfo", view);

        mOkButton = ObjectUtil.Find("OkButton", view).GetComponent<UIZoomButton>();
        UIEventListener.Get(mOkButton.gameObject).onClick = ButtonClickHandler;
        mTempTotemInfo = ObjectUtil.Find("TempTotemInfo", view).GetComponent<UITotemInfo>();
        mTitleLabel = ObjectUtil.Find("TitleLabel", view).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
    }

}
