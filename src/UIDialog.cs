using System;
using UnityEngine;

internal class UIDialog : BaseUIDialog, IForward, IModal
{
	private Action AlertCallback;

	private Action<bool> ConfirmCallback;

	protected override void Initialite()
	{
		base.Initialite();
		// Starts at zero scale so the dialog grows in over 0.2 s with an overshoot.
		base.transform.localScale = Vector3.zero;
		iTween.ScaleTo(base.gameObject, iTween.Hash(new object[]{
			"time", 
			0.2f, 
			"scale", 
			Vector3.one, 
			"easetype", 
			iTween.EaseType.easeOutBack
		}));
	}

	protected override void Terminate()
	{
		iTween.Stop(base.gameObject);
		base.Terminate();
	}

	internal void Alert(string content, string title, Action callback, string label, UIRichText.Direction contentAlign = UIRichText.Direction.Center, int fontSize = 30)
	{
		// Only the callback for the current mode is set; a reused dialog keeps any callback left
		// from an earlier call, and the OK button runs AlertCallback ahead of ConfirmCallback.
		this.AlertCallback = callback;
		if (this.mTxtContent.align != contentAlign)
		{
			this.mTxtContent.align = contentAlign;
		}
		if (this.mTxtContent.fontSize != fontSize)
		{
			this.mTxtContent.fontSize = fontSize;
		}
		this.mTxtContent.text = content;
		this.mTxtTitle.text = ((!string.IsNullOrEmpty(title)) ? title : "确认提示");
		this.mBtnOk.text = ((!string.IsNullOrEmpty(label)) ? label : "确定");
		// An alert has one button, so OK moves to the centre. Confirm does not turn Cancel back on
		// or move OK back.
		this.mBtnCancel.gameObject.SetActive(false);
		Vector3 localPosition = this.mBtnOk.transform.localPosition;
		localPosition.x = 0f;
		this.mBtnOk.transform.localPosition = localPosition;
	}

	internal void Confirm(string content, string title, Action<bool> callback, string label1, string label2, UIRichText.Direction contentAlign = UIRichText.Direction.Center, int fontSize = 30)
	{
		this.ConfirmCallback = callback;
		if (this.mTxtContent.align != contentAlign)
		{
			this.mTxtContent.align = contentAlign;
		}
		if (this.mTxtContent.fontSize != fontSize)
		{
			this.mTxtContent.fontSize = fontSize;
		}
		this.mTxtContent.text = content;
		this.mTxtTitle.text = ((!string.IsNullOrEmpty(title)) ? title : "确认提示");
		this.mBtnOk.text = ((!string.IsNullOrEmpty(label1)) ? label1 : "确定");
		this.mBtnCancel.text = ((!string.IsNullOrEmpty(label2)) ? label2 : "取消");
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == this.mBtnOk.gameObject)
		{
			// The dialog closes before the callback runs, so a callback can open another dialog
			// without that one being closed here.
			UIManager.Close<UIDialog>();
			if (this.AlertCallback != null)
			{
				this.AlertCallback();
			}
			else if (this.ConfirmCallback != null)
			{
				this.ConfirmCallback(true);
			}
		}
		else
		{
			UIManager.Close<UIDialog>();
			if (this.ConfirmCallback != null)
			{
				this.ConfirmCallback(false);
			}
		}
	}
}
