/*
 * Shows a toast that fades in while sliding up from 150 units below centre, waits out the
 * interval, then fades out while sliding 150 above centre and closes itself through UIManager.
 * Both steps are TaskManager timers whose handles Terminate removes, so closing the toast early
 * cancels whichever is still pending.
 */
using UnityEngine;

internal class UIMessage : BaseUIDialogMessage, IForward
{
	private int handleId;

	private int transHandleId;

	protected override void Initialite()
	{
		base.Initialite();
		base.GetComponent<UIPanel>().alpha = 0f;
		base.transform.localPosition = new Vector3(0f, -150f);
	}

	protected override void Terminate()
	{
		TaskManager.Remove(ref this.handleId);
		TaskManager.Remove(ref this.transHandleId);
		base.Terminate();
	}

	internal void Show(string text, int interval)
	{
		this.mTxtContent.text = text;
		this.mBg.width = Mathf.Max(330, this.mTxtContent.GetTextWidth() + 20);
		this.mBg.height = Mathf.Max(80, this.mTxtContent.GetTextHeight() + 20);
		this.mBg.MakePixelPerfect();
		if (interval <= 100)
		{
			interval = 100;
		}
		float duration = 0.1f;
		TweenAlpha.Begin(base.gameObject, duration, 1f);
		TweenPosition.Begin(base.gameObject, duration, Vector3.zero);
		this.transHandleId = TaskManager.Interval(delegate
		{
			TweenAlpha.Begin(base.gameObject, duration, 0f);
			TweenPosition.Begin(base.gameObject, duration, new Vector3(0f, 150f));
		}, interval, 1);
		// The close comes after the 0.1 s fade plus an equal margin, so an interval of 3000 closes
		// at 3200.
		this.handleId = TaskManager.Interval(delegate
		{
			UIManager.Close<UIMessage>();
		}, interval + (int)(duration * 1000f * 2f), 1);
	}
}
