/*
 * Shows one mail and lets the player claim its attachment. Init stores the mail and the mail list
 * that opened it, then draws the content. Claiming checks capacity and requests the attachment;
 * the reply updates the stored mail, refreshes the list, closes this window and opens the reward
 * screen.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIMailContent : BaseUIMailContent, IModal
{
    /// <summary>
    /// 数据
    /// </summary>
    private Mail mail;
    private UIMail uiMail;
    public UIMailContent()
    {
    }

    protected override void Initialite()
    {
        base.Initialite();
        mHttp.AddEventListener(Protocol.MAIL_GETATTACH, HttpRequestEventHandler);
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.MAIL_GETATTACH, HttpRequestEventHandler);
        base.Terminate();
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        var httpEvent = (HttpRequestEvent)e;
        if (e.Type == Protocol.MAIL_GETATTACH)
        {
            var data = httpEvent.data as Hashtable;
            // The reply's res entry holds the updated mail; it is copied over the player's copy
            // only if that id is already known, and the list refreshes either way.
            var obj = data["res"] as Hashtable;
            var mail = new Mail(obj);
            if (Global.Player.Mails.ContainsKey(mail.id))
                Global.Player.Mails[mail.id].CopyFrom(mail);
            uiMail.UpdateMails();
            UIManager.Close(this);
            UIManager.Open<UIReward>().InitBaseInfo(Reward.rewards, "领取成功", "恭喜你获得了新的奖励！", null);
        }
    }

    public void Init(UIMail uiMail, Mail mail)
    {
        this.uiMail = uiMail;
        this.mail = mail;
        Refresh();
    }

    /// <summary>
    /// 刷新显示
    /// </summary>
    public void Refresh()
    {
        mSenderLabel.text = "系统";
        mTitleLabel.text = mail.title;
        mContentLabel.text = mail.content;
        // The attachment shows and can be claimed only when a reward exists and status is not 3;
        // otherwise the button is disabled and the attachment hidden.
        if (mail.reward != null && mail.status != 3)
        {
            mGetButton.disabled = false;
            mAttachLabel.gameObject.SetActive(true);
            mAttachIconBox.gameObject.SetActive(true);
            mAttachIconBox.SetIcon(mail.reward);
        }
        else
        {
            mGetButton.disabled = true;
            mAttachLabel.gameObject.SetActive(false);
            mAttachIconBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击响应
    /// </summary>
    /// <param name="go"></param>
    protected override void ButtonClickHandler(GameObject go)
    {
        // When the bag or roster is full the alert opens instead, and choosing to make room runs
        // Close, which shuts this window and the mail list.
        if (go == mBackButton.gameObject)
            UIManager.Close(this);
        else if (go == mGetButton.gameObject && UIFullAlert.CanGetReward(mail.reward, Close))
        {
            mHttp.Request(Protocol.PackMailGetAttach(mail.id));
        }
    }

    protected void Close()
    {
        UIManager.Close(this);
        UIManager.Close(uiMail);
    }
}
