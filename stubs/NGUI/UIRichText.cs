// Stand-in for the game's own UIRichText widget (its source is not in the project): a text with
// html-like markup (<font color=... size=...>, <br>), a font color and size, alignment and a wrap width.
// Nothing is drawn; its size comes from the visible text's length and the font size.
using UnityEngine;

public class UIRichText : MonoBehaviour
{
	public enum Direction
	{
		Left,
		Center,
		Right,
	}

	[SerializeField] private string mText = "";
	[SerializeField] private int mFontSize = 20;
	[SerializeField] private Color mFontColor = Color.white;
	[SerializeField] private Color mEffectColor = Color.black;
	[SerializeField] private Direction mAlign = Direction.Left;
	[SerializeField] private Direction mPivot = Direction.Left;
	[SerializeField] private bool mHtmlMode = true;
	[SerializeField] private int mMaxWidth = 0;
	[SerializeField] private int mMaxLines = 0;
	[SerializeField] private int mDepth = 0;

	/// <summary>The source text; with htmlMode on, its tags are markup.</summary>
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>Drawing order among the widgets of its panel.</summary>
	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Max(0, value); }
	}

	public Color fontColor
	{
		get { return mFontColor; }
		set { mFontColor = value; }
	}

	/// <summary>The outline color.</summary>
	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	/// <summary>How each line sits inside the text's width.</summary>
	public Direction align
	{
		get { return mAlign; }
		set { mAlign = value; }
	}

	/// <summary>Which top point of the text the object's position is: left, centre or right.</summary>
	public Direction pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>When off, the text shows as written, tags and all.</summary>
	public bool htmlMode
	{
		get { return mHtmlMode; }
		set { mHtmlMode = value; }
	}

	/// <summary>Lines wrap at this width; 0 means no wrapping.</summary>
	public int maxWidth
	{
		get { return mMaxWidth; }
		set { mMaxWidth = Mathf.Max(0, value); }
	}

	/// <summary>Lines past this count are cut; 0 means no limit.</summary>
	public int maxLines
	{
		get { return mMaxLines; }
		set { mMaxLines = Mathf.Max(0, value); }
	}

	/// <summary>The text as it reads on screen: markup removed in html mode.</summary>
	public string GetHtmlText()
	{
		return mHtmlMode ? TextSize.StripMarkup(mText) : mText;
	}

	public int GetTextWidth()
	{
		return Mathf.CeilToInt(printedSize.x);
	}

	public int GetTextHeight()
	{
		return Mathf.CeilToInt(printedSize.y);
	}

	internal Vector2 printedSize
	{
		get { return TextSize.Measure(GetHtmlText(), mFontSize, mMaxWidth, mMaxLines); }
	}

	/// <summary>Corners in the object's own space: bottom-left, top-left, top-right, bottom-right.</summary>
	internal Vector3[] localCorners
	{
		get
		{
			Vector2 size = printedSize;
			float x0 = mPivot == Direction.Left ? 0f : (mPivot == Direction.Center ? -size.x * 0.5f : -size.x);
			float x1 = x0 + size.x;
			return new Vector3[]
			{
				new Vector3(x0, -size.y, 0f),
				new Vector3(x0, 0f, 0f),
				new Vector3(x1, 0f, 0f),
				new Vector3(x1, -size.y, 0f),
			};
		}
	}
}
