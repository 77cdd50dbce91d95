/*
 * Draws a page indicator. generate rebuilds a row of sprites: an optional left arrow, one dot per
 * page with the current page marked, and an optional right arrow. It then shifts the row according
 * to the chosen pivot. Every change to the page index, the page count or the depth rebuilds the
 * row.
 */
using UnityEngine;

/// <summary>
/// 翻页标签
/// </summary>
[ExecuteInEditMode]
public class UIPageTag : UIComponent
{
	public enum Pivot
	{
		Left,
		Center,
		Right
	}

    [SerializeField]
    private int mCurPageIndex = 0;//当前索引
    [SerializeField]
    private int mMaxPageNum = 0;//最大页数
    [SerializeField]
    private Pivot mPivot =  Pivot.Center;
	public int paddingHorizon;//水平空间
	public bool showArrow;//显示箭头
    public bool generateNow = false;

    /// <summary>
    /// 当前页码
    /// </summary>
	public int curPageIndex
    {
        get
        {
            return this.mCurPageIndex;
        }
        set
        {
            // Clamped here to the range 0 through mMaxPageNum; generate then lowers it to the last
            // page.
            this.mCurPageIndex = Mathf.Max(0, Mathf.Min(value, mMaxPageNum));
            generate();
            
        }
    }

	public int maxPageNum
    {
        get
        {
            return this.mMaxPageNum;
        }
        set
        {
            this.mMaxPageNum = Mathf.Max(0, value);
			generate();
        }
    }

	public override UIAtlas atlas
	{   
        get
		{
			// Loads the atlas again on every read.
			return Assets.Load("UI/Common/LayoutAtlas",typeof(UIAtlas),Global.AssetBundleUI) as UIAtlas;
		}
	}

    /// <summary>
    /// 加载sprite
    /// </summary>
	protected override void OnDepthChanged()
    {
		base.OnDepthChanged ();
        generate();
    }

	private int AddTag(UIAtlas atlas,string spriteName,GameObject parent,float offset){
		UISprite arrow = NGUITools.AddChild (parent).AddComponent<UISprite>();
		arrow.atlas = atlas;
		arrow.spriteName = spriteName;
		arrow.depth = mDepth;
		arrow.MakePixelPerfect ();
		arrow.transform.localPosition = new Vector3 (offset + arrow.width * 0.5f, 0f, 0f);
		// Places the sprite so its left edge sits at offset, and returns the advance for the next
		// sprite: its width plus the padding.
		return arrow.width + paddingHorizon;
	}

	private void generate()
    {
        Function.DestroyChildren(transform);

		if (mMaxPageNum > 0&&mCurPageIndex + 1 >= mMaxPageNum) {
			mCurPageIndex = mMaxPageNum - 1;
		}
    
        UIAtlas atlas = this.atlas;

		GameObject parent = NGUITools.AddChild (this.gameObject);

		float offset = 0f;
		if (showArrow) {
			offset+=AddTag (atlas, "ui-page-left", parent, 0f);
		}

        for (int i = 0; i < mMaxPageNum; i++)
        {
			offset+=AddTag (atlas, (mCurPageIndex != i) ? "ui-page-dot" : "ui-page-selected", parent, offset);
        }

		if (showArrow) {
			offset+=AddTag (atlas, "ui-page-right", parent, offset);
		}

		if (offset != 0f) {
			// Removes the padding after the last sprite. With 3 dots of width 10 and padding 4,
			// the row is 38 wide and Center shifts it by -19.
			offset -= paddingHorizon;
		}

		switch (mPivot) {
		case Pivot.Left:
			parent.transform.localPosition = Vector3.zero;
			break;
		case Pivot.Center:
			parent.transform.localPosition = new Vector3 (-offset * 0.5f, 0f, 0f);
			break;
		case Pivot.Right:
			parent.transform.localPosition = new Vector3 (-offset, 0f, 0f);
			break;
		default:
			break;
		}
    }

    public void plus()
    {
        // Past the last page it wraps back to 0.
        if (mCurPageIndex < mMaxPageNum - 1)
        {
            mCurPageIndex++;
        }
		else {
			mCurPageIndex = 0;
		}
        generate();
    }

    public void minus()
    {
        if (mCurPageIndex > 0)
        {
            mCurPageIndex--;
        }
		else {
			// Wraps from the first page to the last, because generate clamps mMaxPageNum down to
			// mMaxPageNum - 1.
			mCurPageIndex = mMaxPageNum;
		}
        generate();
    }

    public void reset()
    {
        mCurPageIndex = 0;
        generate();
    }

}
