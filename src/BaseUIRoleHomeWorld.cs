/*
 * Loads the role home-world prefab under this panel and binds its parts to protected fields: the
 * top player info, the bottom bar, the hero area and the transformer area. Each lookup is a
 * slash-separated path relative to the panel root, so renaming or moving a node in the prefab
 * breaks the matching line. All five buttons send their clicks to the one ButtonClickHandler
 * inherited from UIBase, so that handler has to tell them apart by the clicked object. The base
 * initialisation runs only after every field has been set.
 */
using UnityEngine;

public class BaseUIRoleHomeWorld : UIBase
{
   protected Transform mCollider;
   protected Transform mTop;
   protected UIIconBox mIconBox;
   protected UIRichText mTxtLv;
   protected UIRichText mTxtName;
   protected UIRichText mTxtFp;
   protected UIRichText mTxtVip;
   protected Transform mBottom;
   protected Transform mBottomRight;
   protected UIZoomButton mBtnHome;
   protected UIZoomButton mBtnWisper;
   protected UIZoomButton mBtnAdd;
   protected Transform mHeroSelected;
   protected Transform mHero;
   protected UILayout mLayoutHero;
   protected UIZoomButton mBtnLook;
   protected UIRichText mTxtHeroLv;
   protected UIHeroJob mHeroJob;
   protected UIHeroStar mHeroStar;
   protected UIRichText mTxtHeroName;
   protected Transform mTransformerSelected;
   protected UILayout mLayoutT;
   protected UIZoomButton mBtnTLook;
   protected Transform mTransformer;
   protected UIRichText mTxtCore;
   protected UIRichText mTxtTransformerLv;
   protected UIRichText mTxtTransformerName;
    
	protected override void Initialite(UIBase.HomeButtonType buttonType , string tips = null)
	{
		Transform trans = this.transform;
		// The prefab is loaded under trans first, because every Find below expects its children to
		// be present.
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIRoleHomeWorld", trans, false);
		
        // GetComponent<Transform>() returns the node's own transform, so these Transform fields
        // hold the found nodes themselves.
        mCollider = ObjectUtil.Find("Collider", trans).GetComponent<Transform>();
        mTop = ObjectUtil.Find("Top", trans).GetComponent<Transform>();
        mIconBox = ObjectUtil.Find("Top/baseInfo/IconBox", trans).GetComponent<UIIconBox>();
        mTxtLv = ObjectUtil.Find("Top/baseInfo/txtLv", trans).GetComponent<UIRichText>();
        mTxtName = ObjectUtil.Find("Top/baseInfo/txtName", trans).GetComponent<UIRichText>();
        mTxtFp = ObjectUtil.Find("Top/fpInfo/txtFp", trans).GetComponent<UIRichText>();
        mTxtVip = ObjectUtil.Find("Top/txtVip", trans).GetComponent<UIRichText>();
        mBottom = ObjectUtil.Find("Bottom", trans).GetComponent<Transform>();
        mBottomRight = ObjectUtil.Find("Bottom/BottomRight", trans).GetComponent<Transform>();
        mBtnHome = ObjectUtil.Find("Bottom/BottomRight/btnHome", trans).GetComponent<UIZoomButton>();
        // Assigning onClick replaces any handler this listener already held instead of adding a
        // second one.
        UIEventListener.Get(mBtnHome.gameObject).onClick = ButtonClickHandler;
        mBtnWisper = ObjectUtil.Find("Bottom/btns/BtnWisper", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnWisper.gameObject).onClick = ButtonClickHandler;
        mBtnAdd = ObjectUtil.Find("Bottom/btns/BtnAdd", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnAdd.gameObject).onClick = ButtonClickHandler;
        // The hero fields below all sit under Bottom/HeroSelected, and the transformer fields
        // under Bottom/TransformerSelected. Moving or renaming either root in the prefab breaks
        // the whole group of lookups beneath it.
        mHeroSelected = ObjectUtil.Find("Bottom/HeroSelected", trans).GetComponent<Transform>();
        mHero = ObjectUtil.Find("Bottom/HeroSelected/Hero", trans).GetComponent<Transform>();
        mLayoutHero = ObjectUtil.Find("Bottom/HeroSelected/Hero/LayoutHero", trans).GetComponent<UILayout>();
        // BtnLook is nested inside LayoutHero, so its path runs through the layout node. BtnTLook
        // sits inside LayoutT in the same way.
        mBtnLook = ObjectUtil.Find("Bottom/HeroSelected/Hero/LayoutHero/BtnLook", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnLook.gameObject).onClick = ButtonClickHandler;
        mTxtHeroLv = ObjectUtil.Find("Bottom/HeroSelected/Hero/txtHeroLv", trans).GetComponent<UIRichText>();
        mHeroJob = ObjectUtil.Find("Bottom/HeroSelected/Hero/HeroJob", trans).GetComponent<UIHeroJob>();
        mHeroStar = ObjectUtil.Find("Bottom/HeroSelected/Hero/HeroStar", trans).GetComponent<UIHeroStar>();
        mTxtHeroName = ObjectUtil.Find("Bottom/HeroSelected/Hero/txtHeroName", trans).GetComponent<UIRichText>();
        mTransformerSelected = ObjectUtil.Find("Bottom/TransformerSelected", trans).GetComponent<Transform>();
        mLayoutT = ObjectUtil.Find("Bottom/TransformerSelected/LayoutT", trans).GetComponent<UILayout>();
        mBtnTLook = ObjectUtil.Find("Bottom/TransformerSelected/LayoutT/BtnTLook", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnTLook.gameObject).onClick = ButtonClickHandler;
        mTransformer = ObjectUtil.Find("Bottom/TransformerSelected/Transformer", trans).GetComponent<Transform>();
        mTxtCore = ObjectUtil.Find("Bottom/TransformerSelected/Transformer/txtCore", trans).GetComponent<UIRichText>();
        mTxtTransformerLv = ObjectUtil.Find("Bottom/TransformerSelected/Transformer/txtTransformerLv", trans).GetComponent<UIRichText>();
        mTxtTransformerName = ObjectUtil.Find("Bottom/TransformerSelected/Transformer/txtTransformerName", trans).GetComponent<UIRichText>();
        // This is called last, after all lookups, so the base step with the button type and tip
        // runs on a fully bound panel.
        base.Initialite(buttonType , tips);
    }
    
}
