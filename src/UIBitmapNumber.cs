/*
 * Draws a number string as a row of sprites from a number atlas, and rebuilds the row on Start and
 * whenever desNum changes. generate clears all children, creates one "Numbers" holder, adds a
 * pixel-perfect sprite for each character from left to right, and then shifts the holder to match
 * mPivot.
 */
using UnityEngine;

/**
 * 简易版位图字体。需要先准备被成一张图的数字图集以及atlas。
 */
[ExecuteInEditMode]
public class UIBitmapNumber : MonoBehaviour {
	[SerializeField] private string mDesNum;
	private int slashIndex = 0;

	public enum Pivot
	{
		Left,   ///< Text is aligned to the left
		Center, ///< Text is centered
		Right,  ///< Text is aligned to the right
	}
	[SerializeField] private Pivot mPivot = Pivot.Center;

	public bool generateNow = false;
	
	/// 值。=并生成位图
	public string desNum
	{
		get {
			return mDesNum;
		}
		set {
			// Only a different value triggers a rebuild, so assigning the same string keeps the
			// existing sprites.
			if(mDesNum != value)
			{
				mDesNum = value;
				generate();
			}
		}
	}
	
	void Start()
	{
		generate ();
	}
	
	void generate()
	{
		Function.DestroyChildren(this.transform);
		
		char[] charSplit = mDesNum.ToString().ToCharArray();
		slashIndex = mDesNum.ToString().IndexOf('/');
		
		UIAtlas atlas;
		atlas = (UIAtlas)Resources.Load("UI/Common/NumberAtlas", typeof(UIAtlas));

		GameObject mNums = new GameObject("Numbers");
		mNums.transform.parent = transform;
		mNums.layer = LayerMask.NameToLayer("UI");
		
		mNums.transform.localPosition = Vector3.zero;
		mNums.transform.localEulerAngles = Vector3.zero;
		mNums.transform.localScale = Vector3.one;
		int numCount = charSplit.Length;
		float mWidth = 0;
		for(int i=0; i<numCount; i++)
		{
			UISprite mNum;
			// A slash has its own sprite name; any other character is appended to the prefix.
			if(charSplit[i] != '/')
				mNum = NGUITools.AddSprite(mNums,atlas, "wenzi_" + charSplit[i]);
			else
				mNum = NGUITools.AddSprite(mNums,atlas, "wenzi_xiegang");

			mNum.name = "Num_" + charSplit[i];
			float mEWidth = 0;

			mNum.transform.localEulerAngles = Vector3.zero;
			mNum.transform.parent = mNums.transform;
			NGUITools.SetLayer(mNum.gameObject, LayerMask.NameToLayer("UI"));
			mNum.MakePixelPerfect();

			mEWidth = mNum.transform.localScale.x;
			// Each sprite is centred in its slot. With widths 20 and 30, the first sits at 10, the
			// second at 35, and mWidth ends at 50.
			mNum.transform.localPosition = new Vector3(mWidth + mEWidth*0.5f,0,0);
			mWidth += mEWidth;
		}

		switch(mPivot)
		{
			case Pivot.Left:
				mNums.transform.localPosition = new Vector3(0,0,0);
				break;
			case Pivot.Center:
				// For a total width of 50, the row spans -25 to 25.
				mNums.transform.localPosition = new Vector3(-mWidth*0.5f,0,0);
				break;
			case Pivot.Right:
				mNums.transform.localPosition = new Vector3(-mWidth,0,0);
				break;
		}
	}
}
