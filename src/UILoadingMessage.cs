/*
 * A modal wait dialog whose mask covers the full screen and whose text is set through Init.
 */
using UnityEngine;

/// <summary>
/// UI等待
/// </summary>
public class UILoadingMessage : BaseUILoadingMessage, IModal
{
	private string message;
	protected override void Initialite()
	{
		base.Initialite ();

		mMask.width  = App.width;
		mMask.height = App.height;
	}
	public void Init(string message)
	{
		mContentLabel.text = message;
	}
	protected override void Terminate()
	{
		base.Terminate ();
	}
}
