/*
 * Remembers which screen the transformer UI came from and returns there. Init stores the tag, and
 * Back<T> replaces the current screen T with the matching one. The list screen is also refreshed
 * on return, while both bag tags return to the same UIBagUse screen.
 */
using System;

public class TransformerBack
{
	public enum BackTagType
	{
		UITransformerList,
		UIBagUseAll,
		UIBagUseItem
	}

	private TransformerBack.BackTagType mBackTag;

	public TransformerBack.BackTagType BackTag
	{
		get
		{
			return this.mBackTag;
		}
	}

	public void Init(TransformerBack.BackTagType backTag)
	{
		this.mBackTag = backTag;
	}

	public void Back<T>() where T : UIBase
	{
		switch (this.mBackTag)
		{
		case TransformerBack.BackTagType.UITransformerList:
			UIManager.Replace<T, UITransformerList>().Refresh();
			break;
		case TransformerBack.BackTagType.UIBagUseAll:
			UIManager.Replace<T, UIBagUse>();
			break;
		case TransformerBack.BackTagType.UIBagUseItem:
			UIManager.Replace<T, UIBagUse>();
			break;
		}
	}
}
