/*
 * Builds the transformer tip the same way as the totem info tip: loads its prefab and routes the
 * OK button to ButtonClickHandler. It binds a UITransformerInfo component found at the
 * TempTranformerInfo path and a title text, then runs the base step last.
 */
using UnityEngine;


public class BaseUITipsTransformer : UIBase, IFix
{
    protected UIZoomButton mOkButton;
    protected UITransformerInfo mTempTranformerInfo;
    protected UIRichText mTitleLabel;

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform view = transform;

        UIBase.LoadUIPrefab("UI/UIPrefabs/UITipsTransformer", view);

        mOkButton = ObjectUtil.Find("OkButton", view).GetComponent<UIZoomButton>();
        UIEventListener.Get(mOkButton.gameObject).onClick = ButtonClickHandler;
        mTempTranformerInfo = ObjectUtil.Find("TempTranformerInfo", view).GetComponent<UITransformerInfo>();
        mTitleLabel = ObjectUtil.Find("TitleLabel", view).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
    }
}
