/*
 * Builds the reward card view: it loads the card prefab under this transform, binds the background
 * sprite, the icon box and two text components by child path, and then runs the base
 * initialisation with the given button type and tip.
 */
using UnityEngine;

public class BaseUIRewardCard : UIBase, IFix
{
   protected UISprite mBg;
   protected UIIconBox mIconBox;
   protected UIRichText mName;
   protected UIRichText mTxtTip;
    
	protected override void Initialite(UIBase.HomeButtonType buttonType , string tips = null)
	{
		Transform trans = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIRewardCard", trans, false);
		
        mBg = ObjectUtil.Find("bg", trans).GetComponent<UISprite>();
        mIconBox = ObjectUtil.Find("IconBox", trans).GetComponent<UIIconBox>();
        mName = ObjectUtil.Find("name", trans).GetComponent<UIRichText>();
        mTxtTip = ObjectUtil.Find("txtTip", trans).GetComponent<UIRichText>();
        base.Initialite(buttonType , tips);
    }
    
}
