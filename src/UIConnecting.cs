/*
 * Shows a connecting overlay. The mask is stretched to App.width by App.height, and the label
 * starts fully transparent, then tweens to opaque over 0.3 seconds after a 1.5-second delay.
 */
using Color = UnityEngine.Color;
using UnityEngine;

public class UIConnecting : BaseUIConnecting, IForward
{
	#region Fields
	
	private Color color;

	private string message;
	
	#endregion

	#region Override or Implement Functions
	
	public UIConnecting() {}
	
	protected override void Initialite()
	{
		base.Initialite();
		
		mTxtLabel.text = "正在努力连接ing...";

		// Keeps the label's own RGB, so the tween changes only alpha.
		color = mTxtLabel.color;
		color.a = 0;
		mTxtLabel.color = color;
		
		UIWidget mask = mMask.GetComponent<UIWidget>();
		mask.width = App.width;
		mask.height = App.height;
		
		color.a = 1;
		TweenColor tween = TweenColor.Begin(mTxtLabel.gameObject, 0.3f, color);
		tween.delay = 1.5f;
	}
	
	public void Init(string message)
	{
		mTxtLabel.text = message;
	}
	
	protected override void Terminate ()
	{
		base.Terminate();
	}

	#endregion
}
