/*
 * Wires the new-account login form. After loading the UILoginNew prefab, it caches the username
 * and password inputs and the login and create buttons in protected fields for derived classes.
 */
using UnityEngine;

public class BaseUILoginNew : UIBase
{
    protected UIZoomButton mLoginButton = null;
    protected UIInput mUsernameInput = null;
    protected UIInput mPasswordInput = null;
    protected UIZoomButton mCreateButton = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UILoginNew", root, false);

        mLoginButton = ObjectUtil.Find("LoginButton", root).GetComponent<UIZoomButton>();
        // Both buttons send clicks to the one ButtonClickHandler, so telling them apart has to
        // happen inside that handler.
        UIEventListener.Get(mLoginButton.gameObject).onClick = ButtonClickHandler;

        mUsernameInput = ObjectUtil.Find("UsernameInput", root).GetComponent<UIInput>();

        mPasswordInput = ObjectUtil.Find("PasswordInput", root).GetComponent<UIInput>();

        mCreateButton = ObjectUtil.Find("CreateButton", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCreateButton.gameObject).onClick = ButtonClickHandler;

        base.Initialite(buttonType, tips);
    }
}
