/*
 * Builds the homeworld menu by loading its prefab under this transform, then finding each named
 * node by path and storing its component in a protected field. The nodes fall into three groups: a
 * bottom-left menu column with chat, a bottom-right pair of buttons, and a bottom-centre panel
 * with separate hero and transformer sub-trees. Every button found gets the same
 * ButtonClickHandler, so that handler has to tell the buttons apart from what the click event
 * passes it. The fields are assigned only in Initialite, which ends by calling base.Initialite.
 */
using UnityEngine;

public class BaseUIHomeworldMenu : UIBase , IFix{
    protected Transform mCollider;
    protected Transform mBottomLeft;
    /// <summary>
    /// Parent of the menu column; mHeroSelected and mTransformerSelected are the matching roots
    /// under BottomCenter.
    /// </summary>
    protected Transform mHeroUnselected;
    protected UILayout mMenuContainer;
    /// <summary>
    /// These are the seven menu buttons, all children of MenuContainer, and each is wired to
    /// ButtonClickHandler in Initialite.
    /// </summary>
    protected UIZoomButton mBtnMenuBag;
    protected UIZoomButton mBtnMenuQiYu;
    protected UIZoomButton mBtnMenuFriend;
    protected UIZoomButton mBtnMenuHero;
    protected UIZoomButton mBtnMenuFormation;
    protected UIZoomButton mBtnMenuShop;
    protected UIZoomButton mBtnMenuSetting;
    protected UIChatHomeworld mUIChatHomeworld;
    protected Transform mBottomRight;
    /// <summary>
    /// These two buttons are found under BottomRight/UICommonFunction, a middle node that has no
    /// field of its own.
    /// </summary>
    protected UIZoomButton mBtnHome;
    protected UIZoomButton mBtnBattle;
    /// <summary>
    /// Unlike the other group roots, which are kept as plain Transforms, BottomCenter is fetched as
    /// a UIPanel.
    /// </summary>
    protected UIPanel mBottomCenter;
    protected Transform mHeroSelected;
    protected Transform mHero;
    protected UILayout mLayoutHero;
    protected UIZoomButton mBtnChange;
    protected UIZoomButton mBtnLook;
    protected UIRichText mTxtHeroLv;
    protected UIHeroJob mHeroJob;
    protected UIHeroStar mHeroStar;
    protected UIRichText mTxtHeroName;
    /// <summary>
    /// The transformer sub-tree mirrors the hero one: a layout holding two buttons, plus a node
    /// holding the level and name texts and a core text.
    /// </summary>
    protected Transform mTransformerSelected;
    protected UILayout mLayoutT;
    protected UIZoomButton mBtnTLook;
    protected UIZoomButton mBtnTChange;
    protected Transform mTransformer;
    protected UIRichText mTxtCore;
    protected UIRichText mTxtTransformerLv;
    protected UIRichText mTxtTransformerName;



	
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		// The prefab is loaded before any lookup so the paths below resolve inside it, and the
		// base initialisation comes only after every field is set.
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIHomeworldMenu", t, false);
		this.mCollider = ObjectUtil.Find("Collider", t).GetComponent<Transform>();
		this.mBottomLeft = ObjectUtil.Find("BottomLeft", t).GetComponent<Transform>();
		this.mHeroUnselected = ObjectUtil.Find("BottomLeft/HeroUnselected", t).GetComponent<Transform>();
		this.mMenuContainer = ObjectUtil.Find("BottomLeft/HeroUnselected/MenuContainer", t).GetComponent<UILayout>();
		// Each button lookup is followed at once by its click wiring. Assigning onClick replaces
		// any earlier delegate on that listener.
		this.mBtnMenuBag = ObjectUtil.Find("BottomLeft/HeroUnselected/MenuContainer/BtnMenuBag", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnMenuBag.gameObject).onClick = ButtonClickHandler;
		this.mBtnMenuQiYu = ObjectUtil.Find("BottomLeft/HeroUnselected/MenuContainer/BtnMenuQiYu", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnMenuQiYu.gameObject).onClick = ButtonClickHandler;
		this.mBtnMenuFriend = ObjectUtil.Find("BottomLeft/HeroUnselected/MenuContainer/BtnMenuFriend", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnMenuFriend.gameObject).onClick = ButtonClickHandler;
		this.mBtnMenuHero = ObjectUtil.Find("BottomLeft/HeroUnselected/MenuContainer/BtnMenuHero", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnMenuHero.gameObject).onClick = ButtonClickHandler;
		this.mBtnMenuFormation = ObjectUtil.Find("BottomLeft/HeroUnselected/MenuContainer/BtnMenuFormation", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnMenuFormation.gameObject).onClick = ButtonClickHandler;
		this.mBtnMenuShop = ObjectUtil.Find("BottomLeft/HeroUnselected/MenuContainer/BtnMenuShop", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnMenuShop.gameObject).onClick = ButtonClickHandler;
		this.mBtnMenuSetting = ObjectUtil.Find("BottomLeft/HeroUnselected/MenuContainer/BtnMenuSetting", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnMenuSetting.gameObject).onClick = ButtonClickHandler;
		// The chat widget shares BottomLeft with the menu column but sits outside HeroUnselected,
		// so it is not under MenuContainer.
		this.mUIChatHomeworld = ObjectUtil.Find("BottomLeft/UIChatHomeworld", t).GetComponent<UIChatHomeworld>();
		this.mBottomRight = ObjectUtil.Find("BottomRight", t).GetComponent<Transform>();
		this.mBtnHome = ObjectUtil.Find("BottomRight/UICommonFunction/btnHome", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnHome.gameObject).onClick = ButtonClickHandler;
		this.mBtnBattle = ObjectUtil.Find("BottomRight/UICommonFunction/btnBattle", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnBattle.gameObject).onClick = ButtonClickHandler;
		this.mBottomCenter = ObjectUtil.Find("BottomCenter", t).GetComponent<UIPanel>();
		this.mHeroSelected = ObjectUtil.Find("BottomCenter/HeroSelected", t).GetComponent<Transform>();
		this.mHero = ObjectUtil.Find("BottomCenter/HeroSelected/Hero", t).GetComponent<Transform>();
		this.mLayoutHero = ObjectUtil.Find("BottomCenter/HeroSelected/Hero/LayoutHero", t).GetComponent<UILayout>();
		// BtnChange and BtnLook are the only clickable nodes in the hero sub-tree; the level, job,
		// star and name widgets next to them get no handler.
		this.mBtnChange = ObjectUtil.Find("BottomCenter/HeroSelected/Hero/LayoutHero/BtnChange", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnChange.gameObject).onClick = ButtonClickHandler;
		this.mBtnLook = ObjectUtil.Find("BottomCenter/HeroSelected/Hero/LayoutHero/BtnLook", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnLook.gameObject).onClick = ButtonClickHandler;
		this.mTxtHeroLv = ObjectUtil.Find("BottomCenter/HeroSelected/Hero/txtHeroLv", t).GetComponent<UIRichText>();
		this.mHeroJob = ObjectUtil.Find("BottomCenter/HeroSelected/Hero/HeroJob", t).GetComponent<UIHeroJob>();
		this.mHeroStar = ObjectUtil.Find("BottomCenter/HeroSelected/Hero/HeroStar", t).GetComponent<UIHeroStar>();
		this.mTxtHeroName = ObjectUtil.Find("BottomCenter/HeroSelected/Hero/txtHeroName", t).GetComponent<UIRichText>();
		this.mTransformerSelected = ObjectUtil.Find("BottomCenter/TransformerSelected", t).GetComponent<Transform>();
		this.mLayoutT = ObjectUtil.Find("BottomCenter/TransformerSelected/LayoutT", t).GetComponent<UILayout>();
		// These are the transformer counterparts of BtnLook and BtnChange, sharing the same click
		// handler.
		this.mBtnTLook = ObjectUtil.Find("BottomCenter/TransformerSelected/LayoutT/BtnTLook", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnTLook.gameObject).onClick = ButtonClickHandler;
		this.mBtnTChange = ObjectUtil.Find("BottomCenter/TransformerSelected/LayoutT/BtnTChange", t).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnTChange.gameObject).onClick = ButtonClickHandler;
		this.mTransformer = ObjectUtil.Find("BottomCenter/TransformerSelected/Transformer", t).GetComponent<Transform>();
		// The core, level and name texts of the transformer are looked up under the Transformer
		// node, not under LayoutT.
		this.mTxtCore = ObjectUtil.Find("BottomCenter/TransformerSelected/Transformer/txtCore", t).GetComponent<UIRichText>();
		this.mTxtTransformerLv = ObjectUtil.Find("BottomCenter/TransformerSelected/Transformer/txtTransformerLv", t).GetComponent<UIRichText>();
		this.mTxtTransformerName = ObjectUtil.Find("BottomCenter/TransformerSelected/Transformer/txtTransformerName", t).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
}
