/*
 * Shows one modal dialog that acts as a one-button alert or a two-button confirm, depending on
 * which setup method was called after UIManager opened it. Both setup methods fill the same text
 * widgets and store one callback. The click handler closes the dialog through UIManager and then
 * runs whichever callback is set. The OK button's two-button position is saved on the first alert,
 * so a later confirm can restore that layout. Opening plays a scale-up tween, and Terminate stops
 * it.
 */
using System;
using UnityEngine;

internal class UIDialog : BaseUIDialog, IForward, IModal
{
	private Action AlertCallback;

	private Action<bool> ConfirmCallback;

	/// <summary>
	/// Saved on the first Alert as OK's two-button position. If Confirm is the only mode ever used,
	/// it stays null and Confirm leaves OK where it is.
	/// </summary>
	private Vector3? mBtnOkHome;

	protected override void Initialite()
	{
		base.Initialite();
		base.transform.localScale = Vector3.zero;
		// The dialog starts at the zero scale set just above and grows to full size over 0.2 s,
		// overshooting slightly.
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
		// The callback for the other mode is cleared so a reused dialog runs only the current one.
		this.AlertCallback = callback;
		this.ConfirmCallback = null;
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
		// An alert has one button, so OK moves to the centre. Confirm turns Cancel back on
		// and moves OK back.
		this.mBtnCancel.gameObject.SetActive(false);
		// The position is taken only before the first centring, so later alerts don't replace the
		// saved position with x = 0.
		if (this.mBtnOkHome == null)
		{
			this.mBtnOkHome = this.mBtnOk.transform.localPosition;
		}
		Vector3 localPosition = this.mBtnOk.transform.localPosition;
		localPosition.x = 0f;
		this.mBtnOk.transform.localPosition = localPosition;
	}

	internal void Confirm(string content, string title, Action<bool> callback, string label1, string label2, UIRichText.Direction contentAlign = UIRichText.Direction.Center, int fontSize = 30)
	{
		this.ConfirmCallback = callback;
		this.AlertCallback = null;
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
		this.mBtnCancel.gameObject.SetActive(true);
		if (this.mBtnOkHome.HasValue)
		{
			this.mBtnOk.transform.localPosition = this.mBtnOkHome.Value;
		}
	}

	protected override void ButtonClickHandler(GameObject go)
	{
		if (go == this.mBtnOk.gameObject)
		{
			// The dialog closes before the callback runs. A callback that opens another dialog
			// therefore gets a fresh UIDialog, which this Close<UIDialog> would otherwise find and
			// close.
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
			// Any click that is not on OK counts as a refusal: a confirm callback gets false, and
			// an alert callback is not run.
			UIManager.Close<UIDialog>();
			if (this.ConfirmCallback != null)
			{
				this.ConfirmCallback(false);
			}
		}
	}
}
