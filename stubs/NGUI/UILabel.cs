// Stand-in for NGUI's UILabel: a widget showing a text; its printed size comes from the text's length and font size.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";
	[SerializeField] private int mFontSize = 16;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	internal int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Max(0, value); }
	}

	/// <summary>The size the text takes when printed.</summary>
	internal Vector2 printedSize
	{
		get { return TextSize.Measure(mText, mFontSize, 0, 0); }
	}

	internal override Vector2 localSize
	{
		get { return printedSize; }
	}
}
