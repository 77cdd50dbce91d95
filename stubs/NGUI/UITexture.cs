// Stand-in for NGUI's UITexture: a widget showing a whole texture with a shader (nothing is drawn).
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] private Texture mTexture;
	[SerializeField] private Shader mShader;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Shader shader
	{
		get { return mShader; }
		set { mShader = value; }
	}

	/// <summary>Takes the texture's own size, then snaps as any widget does.</summary>
	public override void MakePixelPerfect()
	{
		if (mTexture != null)
		{
			width = mTexture.width;
			height = mTexture.height;
		}
		base.MakePixelPerfect();
	}
}
