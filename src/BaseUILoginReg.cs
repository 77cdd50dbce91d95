/*
 * Builds the registration form from the UILoginReg prefab. Username, password and
 * repeated-password inputs plus create and cancel buttons are found by child name and stored for
 * derived classes, and the base initialisation runs last.
 */
using UnityEngine;

public class BaseUILoginReg : UIBase
{
    protected UIZoomButton mCreateButton = null;
    protected UIInput mPasswordInput = null;
    protected UIInput mPassword2Input = null;
    protected UIZoomButton mCancelButton = null;
    protected UIInput mUsernameInput = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UILoginReg", root, false);

        mCreateButton = ObjectUtil.Find("CreateButton", root).GetComponent<UIZoomButton>();
        // Create and cancel share ButtonClickHandler; the three inputs get no listener here.
        UIEventListener.Get(mCreateButton.gameObject).onClick = ButtonClickHandler;

        mPasswordInput = ObjectUtil.Find("PasswordInput", root).GetComponent<UIInput>();

        mPassword2Input = ObjectUtil.Find("Password2Input", root).GetComponent<UIInput>();

        mCancelButton = ObjectUtil.Find("CancelButton", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCancelButton.gameObject).onClick = ButtonClickHandler;

        mUsernameInput = ObjectUtil.Find("UsernameInput", root).GetComponent<UIInput>();

        base.Initialite(buttonType, tips);
    }
}
