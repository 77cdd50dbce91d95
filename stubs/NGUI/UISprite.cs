// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, by name (nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
	}

	[SerializeField] private UIAtlas mAtlas;
	[SerializeField] private string mSpriteName;
	[SerializeField] private Type mType = Type.Simple;
	[SerializeField] private float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	/// <summary>How much of a filled sprite shows, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
