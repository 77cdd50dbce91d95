/*
 * Shows the invitation screen: the player's own invite code set inside a randomly chosen text
 * template, the invite coin total shown out of 10000, how many invite rewards have status 2, and a
 * field for entering a referrer's code. Which of the two state panels is shown depends on whether
 * Global.Player already holds an invitedCode. An entered code is checked locally, confirmed in a
 * dialog, then sent as USER_ACCEPTINVITE. The success reply stores the code and switches to the
 * bound state. The listeners added in Initialite are removed again in Terminate.
 */
using UnityEngine;
using System;

public class UIAdventureInvite : BaseUIAdventureInvite, IModal {

    protected System.Collections.Generic.List<GameObject> states = new System.Collections.Generic.List<GameObject>();
    protected System.Collections.Generic.List<GameObject> messageBoxStates = new System.Collections.Generic.List<GameObject>();

	protected override void Initialite() {
		base.Initialite(UIBase.HomeButtonType.BACK);
        states.Add(mState0.gameObject);
        states.Add(mState1.gameObject);
        messageBoxStates.Add(mMessageBoxState0.gameObject);
        messageBoxStates.Add(mMessageBoxState1.gameObject);
        mGotCoinLabel.text = Global.Player.GetInviteCoin().ToString();
        string[] str = DataBase.SelectWhereCol("InvitationContent", 1);
        // Picks one row of InvitationContent column 1 at random and fills its {0} with the invite
        // code wrapped in a green font tag. Random.Range with int bounds excludes the upper bound,
        // so every index is valid as long as the table returns at least one row.
        mCopyLabel.text = string.Format(str[UnityEngine.Random.Range(0, str.Length)], "<font color=\"#006e14\"> " + Global.Player.inviteCode + " </font>");
        // State 0 (entering a code) is shown while no referrer is stored, and state 1 otherwise.
        if (string.IsNullOrEmpty(Global.Player.invitedCode)) {
            this.ChangeState(0);
        } else {
            this.ChangeState(1);
        }
        this.UpdateGotCoin();
        this.UpdateInviteCount();
        this.ChangeMessageBoxState(1);
        mHttp.AddEventListener(Protocol.USER_ACCEPTINVITE, this.HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.USER_ACCEPTINVITE_ERROR, this.HttpRequestEventHandler);
        mHttp.AddEventListener(Protocol.USER_GETINVITEREWARD, this.HttpRequestEventHandler);
	}

	protected override void Terminate() {
        mHttp.RemoveEventListener(Protocol.USER_ACCEPTINVITE, this.HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.USER_ACCEPTINVITE_ERROR, this.HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.USER_GETINVITEREWARD, this.HttpRequestEventHandler);
		base.Terminate();
	}

	protected override void HttpRequestEventHandler(BaseEvent e) {
        HttpRequestEvent evt = (HttpRequestEvent)e;
        if (evt.Type == Protocol.USER_ACCEPTINVITE) {
            UIManager.Popup("", 3000);
            // The stored code is read back from the input field when the reply arrives, not kept
            // from the moment the request was sent.
            Global.Player.invitedCode = mInviteIdInput.value;
            this.ChangeState(1);
        } else if (evt.Type == Protocol.USER_ACCEPTINVITE_ERROR) {
            UIManager.Popup("", 3000);
        } else if (evt.Type == Protocol.USER_GETINVITEREWARD) {
            System.Collections.Hashtable data = evt.data as System.Collections.Hashtable;
        }
	}

    protected void UpdateGotCoin() {
        mGotCoinLabel.text = Global.Player.GetInviteCoin().ToString() + "/10000";
    }

    protected void UpdateInviteCount() {
        int count = 0;
        foreach (InviteReward reward in Global.Player.InviteRewards.Values) {
            // Only rewards with status 2 are counted. For example, 3 of 5 rewards at status 2
            // shows "3/5".
            if (reward.status == 2) {
                count++;
            }
        }
        mInviteCountLabel.text = count + "/" + Global.Player.InviteRewards.Count;
    }

    protected void ShowMessage() {
        
    }

    protected void ChangeState(int state) {
        for (int i = 0; i < states.Count; i++) {
            // Only the panel whose list position equals state is active, and a state outside the
            // list hides every panel.
            states[i].SetActive(i == state);
        }
    }

    protected void ChangeMessageBoxState(int state) {
        for (int i = 0; i < states.Count; i++) {
            messageBoxStates[i].SetActive(i == state);
        }
    }

	protected override void ButtonClickHandler(GameObject go) {
        if (go == mCopyButton.gameObject) {
            SDK.SetClipboardData(mCopyLabel.GetHtmlText());
        } else if (go == mConfirmButton.gameObject) {
            string inviteCode = mInviteIdInput.value;
            if (!string.IsNullOrEmpty(inviteCode)) {
                // An empty field does nothing. Otherwise the code must be exactly 9 characters and
                // differ from the player's own inviteCode before the confirm dialog appears.
                if (inviteCode.Length != 9) {
                    UIManager.Popup("", 3000);
                } else if (Global.Player.inviteCode == inviteCode) {
                    UIManager.Popup("", 3000);
                } else {
                    UIManager.Confirm("你确定要将" + inviteCode + "作为你的推荐人吗？", "确认信息", delegate(bool result) {
                        if (result) {
                            // The request is sent only when the dialog returns true. Its reply is
                            // handled in HttpRequestEventHandler.
                            mHttp.Request(Protocol.PackUserAcceptInvite(inviteCode));
                        }
                    });
                }
            }
        } else if (go == mMessageBoxButton.gameObject) {
            
        } else if (go == mBackButton.gameObject) {
            base.ReturnToHome(true);
        }
	}
}
