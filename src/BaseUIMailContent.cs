/*
 * Binds the mail detail view from the UIMailContent prefab: title, sender, content and attachment
 * labels, an attachment icon box, and back and get buttons, all kept in protected fields for
 * derived classes.
 */
using UnityEngine;

public class BaseUIMailContent : UIBase, IFix
{
    protected UIRichText mAttachLabel = null;
    protected UIZoomButton mBackButton = null;
    protected UIZoomButton mGetButton = null;
    protected UIIconBox mAttachIconBox = null;
    protected UIRichText mSenderLabel = null;
    protected UIRichText mContentLabel = null;
    protected UIRichText mTitleLabel = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UIMailContent", root, false);

        mAttachLabel = ObjectUtil.Find("AttachLabel", root).GetComponent<UIRichText>();

        mBackButton = ObjectUtil.Find("BackButton", root).GetComponent<UIZoomButton>();
        // Back and get both send clicks to ButtonClickHandler; the labels and icon box receive no
        // listener and are only bound here.
        UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;

        mGetButton = ObjectUtil.Find("GetButton", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mGetButton.gameObject).onClick = ButtonClickHandler;

        mAttachIconBox = ObjectUtil.Find("AttachIconBox", root).GetComponent<UIIconBox>();

        mSenderLabel = ObjectUtil.Find("SenderLabel", root).GetComponent<UIRichText>();

        mContentLabel = ObjectUtil.Find("ContentLabel", root).GetComponent<UIRichText>();

        mTitleLabel = ObjectUtil.Find("TitleLabel", root).GetComponent<UIRichText>();

        // Base initialisation is called after every field is set, so anything it triggers finds
        // them assigned.
        base.Initialite(buttonType, tips);
    }
}
