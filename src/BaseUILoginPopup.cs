/*
 * Prepares a login popup by loading the UILoginPopup prefab and caching its icon box, the tip text
 * nested inside that icon box, a message label and the message background sprite; it registers no
 * click handlers.
 */
using UnityEngine;

public class BaseUILoginPopup : UIBase
{
    protected UIIconBox mIconBox = null;
    protected UIRichText mTxtTip = null;
    protected UIRichText mMessageLabel = null;
    protected UISprite mMessageBackground = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UILoginPopup", root, false);

        mIconBox = ObjectUtil.Find("IconBox", root).GetComponent<UIIconBox>();
        mTxtTip = ObjectUtil.Find("IconBox/txtTip", root).GetComponent<UIRichText>();

        mMessageLabel = ObjectUtil.Find("MessageLabel", root).GetComponent<UIRichText>();

        mMessageBackground = ObjectUtil.Find("MessageBackground", root).GetComponent<UISprite>();

        base.Initialite(buttonType, tips);
    }
}
