/*
 * Builds the login screen from the UILogin prefab, keeping a tips label and three state roots,
 * State0, State1 and State2. State0 holds the username and password inputs and the login button.
 * State1 holds the start, logout and change buttons, with the server label nested inside the
 * change button, and State2 is kept only as a root. All four buttons share ButtonClickHandler.
 */
using UnityEngine;

public class BaseUILogin : UIBase , IFix{
    protected UIRichText mTipsLabel;
    protected Transform mState0;
    protected UIZoomButton mLoginButton;
    protected UIInput mUsernameInput;
    protected UIInput mPasswordInput;
    protected Transform mState1;
    protected UIZoomButton mStartButton;
    protected UIZoomButton mLogoutButton;
    protected UIZoomButton mChangeButton;
    protected UIRichText mServerLabel;
    protected Transform mState2;



	
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UILogin", t, false);
		this.mTipsLabel = ObjectUtil.Find("TipsLabel", t).GetComponent<UIRichText>();
		this.mState0 = ObjectUtil.Find("State0", t).GetComponent<Transform>();
		this.mLoginButton = ObjectUtil.Find("State0/LoginButton", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mLoginButton.gameObject).onClick = ButtonClickHandler;
		// The two inputs are stored without any event wiring; only the buttons get click handlers
		// here.
		this.mUsernameInput = ObjectUtil.Find("State0/UsernameInput", t).GetComponent<UIInput>();
		this.mPasswordInput = ObjectUtil.Find("State0/PasswordInput", t).GetComponent<UIInput>();
		this.mState1 = ObjectUtil.Find("State1", t).GetComponent<Transform>();
		this.mStartButton = ObjectUtil.Find("State1/StartButton", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mStartButton.gameObject).onClick = ButtonClickHandler;
		this.mLogoutButton = ObjectUtil.Find("State1/LogoutButton", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mLogoutButton.gameObject).onClick = ButtonClickHandler;
		this.mChangeButton = ObjectUtil.Find("State1/ChangeButton", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mChangeButton.gameObject).onClick = ButtonClickHandler;
		// The server label is found under ChangeButton, so it is a child of that button in the
		// hierarchy.
		this.mServerLabel = ObjectUtil.Find("State1/ChangeButton/ServerLabel", t).GetComponent<UIRichText>();
		this.mState2 = ObjectUtil.Find("State2", t).GetComponent<Transform>();
		base.Initialite(buttonType, tips);
	}
}
