/*
 * Sets up the returning-player login screen. The UILoginOld prefab is loaded under this transform,
 * then the server label and the login, logout and change buttons are found by child name and kept
 * in protected fields.
 */
using UnityEngine;

public class BaseUILoginOld : UIBase
{
    protected UIRichText mServerLabel = null;
    protected UIZoomButton mLoginButton = null;
    protected UIZoomButton mLogoutButton = null;
    protected UIZoomButton mChangeButton = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UILoginOld", root, false);

        mServerLabel = ObjectUtil.Find("ServerLabel", root).GetComponent<UIRichText>();

        mLoginButton = ObjectUtil.Find("LoginButton", root).GetComponent<UIZoomButton>();
        // Assigning onClick with = replaces any earlier delegate on that listener, and all three
        // buttons share ButtonClickHandler.
        UIEventListener.Get(mLoginButton.gameObject).onClick = ButtonClickHandler;

        mLogoutButton = ObjectUtil.Find("LogoutButton", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mLogoutButton.gameObject).onClick = ButtonClickHandler;

        mChangeButton = ObjectUtil.Find("ChangeButton", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mChangeButton.gameObject).onClick = ButtonClickHandler;

        base.Initialite(buttonType, tips);
    }
}
