/*
 * Mailbox screen listing the player's mails with status 1 to 3 in sorted order, refreshed whenever
 * a mail is read, deleted or arrives through Global.Player.onMail. Selecting a mail opens its
 * content and, for status 1, sends a read request. Clicking a mail asks to delete it unless it
 * still holds an uncollected reward. Server replies update Global.Player.Mails and redraw the
 * list, and when no listed mail is left the screen returns home with a notice.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIMail : BaseUIMail, IModal
{
	private int task;
	protected override void Initialite()
	{
		base.Initialite (HomeButtonType.BACK);
		mHttp.AddEventListener (Protocol.MAIL_READMAIL, HttpRequestEventHandler);
		mHttp.AddEventListener (Protocol.MAIL_DELMAIL, HttpRequestEventHandler);
		Global.Player.onMail += onMail;
		
		UpdateMails ();
	}

	protected override void Terminate()
	{
        // Reopens the homeworld menu only when one already exists.
        if (UIManager.Get<UIHomeworldMenu>() != null)
        {
            UIManager.Open<UIHomeworldMenu>();
        }
		mHttp.RemoveEventListener (Protocol.MAIL_READMAIL, HttpRequestEventHandler);
		mHttp.RemoveEventListener (Protocol.MAIL_DELMAIL, HttpRequestEventHandler);
		Global.Player.onMail -= onMail;
		base.Terminate();
	}
	protected override void HttpRequestEventHandler(BaseEvent e)
	{
		base.HttpRequestEventHandler (e);
		HttpRequestEvent evt = (HttpRequestEvent)e;
		if (evt.Type == Protocol.MAIL_READMAIL)
		{
			Hashtable data = evt.data as Hashtable;
			Hashtable res = data ["res"] as Hashtable;
			Mail mail = new Mail (res);
			// Only mails already stored are updated, by copying the reply's version onto the
			// stored one.
			if (Global.Player.Mails.ContainsKey(mail.id))
			{
				Global.Player.Mails [mail.id].CopyFrom (mail);
			}
			UpdateMails ();
		}
		else if (evt.Type == Protocol.MAIL_DELMAIL)
		{
			Hashtable data = evt.data as Hashtable;
			ArrayList res = data ["res"] as ArrayList;
			// The reply lists each deleted mail; only their ids are used to remove them from the
			// store.
			foreach (Hashtable hash in res)
			{
				Mail mail = new Mail (hash);
				Global.Player.Mails.Remove(mail.id);
			}
			UpdateMails ();
		}
	}
	protected void onMail(Mail mail)
	{
		UpdateMails ();
	}
	protected override void OnContentClick(UILoopDraggablePanel dragPanel, GameObject go, GameObject target)
	{
		Mail mail = mList.getData (go) as Mail;
		// Deletion is allowed when a mail has no reward or has status 3, the state in which its
		// cell shows the got label instead of the reward icon.
		if (mail.reward == null || mail.status == 3)
		{
			mHttp.Request (Protocol.PackMailDelMail (mail.id.ToString ()));
		}
        else
        {
            UIManager.Alert("亲~还有没领取的附件啊！");
        }
	}
	protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
	{
		Mail mail = mList.getData (go) as Mail;
        UIManager.Open<UIMailContent>().Init(this, mail);
		if (mail.status == 1)
		{
			mHttp.Request (Protocol.PackMailReadMail (mail.id));
		}
	}
	protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
	{
		Mail mail = mList.getData (go) as Mail;
        BaseUIMail.PanelList.Cell cell = BaseUIMail.PanelList.Get(go);
		if (mail != null)
		{
			cell.TitleLabel.text = mail.title;
			// Integer division counts whole days and one is added, so 90000 s left shows 2 and an
			// expired mail shows 1.
			int day = (mail.endTime - Now.Seconds) / 86400;
			cell.CountdownLabel.text = (day < 0 ? 0 : day) + 1 + "天后删除";
			// Every status except 1 is drawn grayed.
			Function.SetGray (cell.Background.gameObject, !(mail.status == 1));
			if (mail.reward == null)
			{
				cell.IconBox.gameObject.SetActive (false);
				cell.GotLabel.gameObject.SetActive (false);
				if (mail.status == 1)
				{
					cell.State1.gameObject.SetActive (true);
					cell.State2.gameObject.SetActive (false);
				}
				else
				{
					cell.State1.gameObject.SetActive (false);
					cell.State2.gameObject.SetActive (true);
				}
			}
			else
			{
				cell.IconBox.gameObject.SetActive (true);
				cell.State1.gameObject.SetActive (false);
				cell.State2.gameObject.SetActive (false);
				if (mail.status == 3)
				{
					cell.GotLabel.gameObject.SetActive (true);
					cell.IconBox.SetIcon (UIIconBox.IconType.EMPTY, string.Empty, 0, string.Empty, false, null, string.Empty);
				}
				else
				{
					cell.GotLabel.gameObject.SetActive (false);
					cell.IconBox.SetIcon (mail.reward);
				}
			}
		}
	}
	public void UpdateMails()
	{
		List<Mail> list = new List<Mail> ();
		foreach (Mail mail in Global.Player.Mails.Values)
		{
			// Status 0 and values of 4 or more are left out, though mCountLabel counts every
			// stored mail against 50.
			if (mail.status > 0 && mail.status < 4)
				list.Add (mail);
		}
		if (list.Count > 0)
		{
			list.Sort ();
			mList.clearDatas (true);
			foreach (Mail mail in list)
			{
				mList.addData (mail);
			}
			// Subscribers to onMailsChange are notified only when at least one mail is listed.
			if (Global.Player.onMailsChange != null)
			{
				Global.Player.onMailsChange ();
			}
			mCountLabel.text = Global.Player.Mails.Count + "/50";
		} else
		{
			UIManager.Close<UIMailContent>();
			ReturnToHome (true);
			UIManager.Alert ("您没有新的邮件");
		}
	}
}
