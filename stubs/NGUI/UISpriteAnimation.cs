// Stand-in for NGUI's UISpriteAnimation: plays the atlas sprites whose names start with namePrefix on
// the object's UISprite. Atlases hold no sprite list here, so the sprite shows the prefix's name.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] private string mPrefix = "";

	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			mPrefix = value ?? "";
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) sprite.spriteName = mPrefix;
		}
	}
}
