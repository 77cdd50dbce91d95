/*
 * Loads the shop prefab and binds its bag and VIP buttons, the title and experience header, and
 * two looping lists: a navigation list and a shop item list. Both lists use the same three content
 * callbacks from UIBase, so those handlers receive events from either list and must check which
 * panel raised them. Each list has a static nested cache that maps a cell GameObject to a struct
 * of that cell's child components. The cache is filled on the first Get for a cell and reused
 * after that. Terminate empties both caches before the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUIShop : UIBase
{
   protected UIZoomButton mBagBtn;
   protected UILoopDraggablePanel mNavList;
   protected UITexture mRechSprite;
   protected UILoopDraggablePanel mShopList;
   protected Transform mTitleExpBar;
   protected UIProgress mExpBar;
   protected UILayout mTitle;
   protected UISprite mCoin;
   protected UIRichText mMoney;
   protected UIRichText mTitleLable;
   protected UIRichText mVipInfo;
   protected UIRichText mVipSubCount;
   protected UIRichText mTxtProgressNum;
   protected UIRichText mVipCount;
   protected UIZoomButton mVipBtn;
    
	protected override void Initialite(UIBase.HomeButtonType buttonType , string tips = null)
	{
		Transform trans = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIShop", trans, false);
		
        mBagBtn = ObjectUtil.Find("bagBtn", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBagBtn.gameObject).onClick = ButtonClickHandler;
        mNavList = ObjectUtil.Find("navList", trans).GetComponent<UILoopDraggablePanel>();
        mNavList.PrefabPath = "UIShop_NavList_Cell";
        // += adds the shared handlers, so a click, update or selection in either list reaches the
        // same OnContentClick, OnContentUpdate or OnContentSelected.
        mNavList.onContentClick += OnContentClick;
        mNavList.onContentUpdate += OnContentUpdate;
        mNavList.onContentSelected += OnContentSelected;
        mRechSprite = ObjectUtil.Find("RechSprite", trans).GetComponent<UITexture>();
        mShopList = ObjectUtil.Find("shopList", trans).GetComponent<UILoopDraggablePanel>();
        mShopList.PrefabPath = "UIShop_ShopList_Cell";
        mShopList.onContentClick += OnContentClick;
        mShopList.onContentUpdate += OnContentUpdate;
        mShopList.onContentSelected += OnContentSelected;
        mTitleExpBar = ObjectUtil.Find("titleExpBar", trans).GetComponent<Transform>();
        // The progress bar and the two count texts sit directly under titleExpBar. The coin,
        // money, title and VIP texts sit one level deeper, under titleExpBar/title.
        mExpBar = ObjectUtil.Find("titleExpBar/ExpBar", trans).GetComponent<UIProgress>();
        mTitle = ObjectUtil.Find("titleExpBar/title", trans).GetComponent<UILayout>();
        mCoin = ObjectUtil.Find("titleExpBar/title/coin", trans).GetComponent<UISprite>();
        mMoney = ObjectUtil.Find("titleExpBar/title/money", trans).GetComponent<UIRichText>();
        mTitleLable = ObjectUtil.Find("titleExpBar/title/titleLable", trans).GetComponent<UIRichText>();
        mVipInfo = ObjectUtil.Find("titleExpBar/title/VipInfo", trans).GetComponent<UIRichText>();
        mVipSubCount = ObjectUtil.Find("titleExpBar/title/vipSubCount", trans).GetComponent<UIRichText>();
        mTxtProgressNum = ObjectUtil.Find("titleExpBar/txtProgressNum", trans).GetComponent<UIRichText>();
        mVipCount = ObjectUtil.Find("titleExpBar/vipCount", trans).GetComponent<UIRichText>();
        mVipBtn = ObjectUtil.Find("vipBtn", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mVipBtn.gameObject).onClick = ButtonClickHandler;
        base.Initialite(buttonType , tips);
    }
    
    /// <summary>
    /// The two caches are static, so their entries would otherwise outlive this panel and keep its
    /// cell objects until the next Clear. That is why they are emptied before the base teardown.
    /// </summary>
    protected override void Terminate()
    {
        BaseUIShop.PanelNavList.Clear();
        BaseUIShop.PanelShopList.Clear();
        base.Terminate();
    }
    
    /// <summary>
    /// Caches the components of each navigation-list cell, keyed by the cell's GameObject. The
    /// dictionary is static, so every BaseUIShop instance and subclass shares this one cache.
    /// </summary>
    protected static class PanelNavList
    {
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		/// <summary>
		/// This is a value type, so Get hands back a copy. Its fields still point at the same
		/// components, so setting text through a copy still changes the cell.
		/// </summary>
		public struct Cell
        {
            public Transform tip;
            public UIRichText tiptext;
            public UISprite tipimage;
            public UIRichText text;
            public UISprite select;
            public UISprite image;
            public UIZoomButton tips;
        }
        
        /// <summary>
        /// Returns the stored struct if cell was seen before; otherwise it finds the seven children
        /// by path, stores the result and returns it. For example, the first Get(a) runs seven
        /// lookups and a second Get(a) runs none until Clear. cell must not be null, because
        /// Dictionary rejects a null key.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			Transform trans = cell.transform;
			Cell csd = new Cell();
            csd.tip = ObjectUtil.Find("tip", trans).GetComponent<Transform>();
            csd.tiptext = ObjectUtil.Find("tip/tiptext", trans).GetComponent<UIRichText>();
            csd.tipimage = ObjectUtil.Find("tip/tipimage", trans).GetComponent<UISprite>();
            csd.text = ObjectUtil.Find("text", trans).GetComponent<UIRichText>();
            csd.select = ObjectUtil.Find("select", trans).GetComponent<UISprite>();
            csd.image = ObjectUtil.Find("image", trans).GetComponent<UISprite>();
            csd.tips = ObjectUtil.Find("tips", trans).GetComponent<UIZoomButton>();
            // The indexer adds a new key or overwrites an existing one, so this store does not
            // throw on a key that is already present.
            CellDict[cell] = csd;
            return csd;
        }
        
        /// <summary>
        /// Drops every cached cell, so the next Get for any cell does its lookups again.
        /// </summary>
        public static void Clear()
		{
			CellDict.Clear();
		}
    }
    
    /// <summary>
    /// Uses the same cache scheme as PanelNavList, but for shop item cells and with its own static
    /// dictionary, so clearing one cache leaves the other untouched.
    /// </summary>
    protected static class PanelShopList
    {
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		public struct Cell
        {
            public UISprite bg;
            public UITexture hua;
            public Transform bar;
            public UISprite inviteBar;
            public UIRichText barDesc;
            public UIZoomButton barBtn;
            public UIRichText inviteDesc;
            public UILabel buyCount;
            public Transform other;
            public UIZoomButton tips;
            public UISprite desc_bg;
            public UIIconBox icon;
            public UISprite kuang;
            public UISprite di;
            public UIRichText txtTip;
            public UISprite logo;
            public UIZoomButton rechBtn;
            public UISprite coinicon;
            public Transform shopdiscount;
            public UIRichText shopDisNum;
            public UIRichText shoptext;
            public UIRichText text;
        }
        
        /// <summary>
        /// The first call for a cell does 22 path lookups, all relative to the cell root. Most of
        /// them live under other/, for example other/icon/icon/kuang.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			Transform trans = cell.transform;
			Cell csd = new Cell();
            csd.bg = ObjectUtil.Find("bg", trans).GetComponent<UISprite>();
            csd.hua = ObjectUtil.Find("hua", trans).GetComponent<UITexture>();
            csd.bar = ObjectUtil.Find("bar", trans).GetComponent<Transform>();
            csd.inviteBar = ObjectUtil.Find("bar/inviteBar", trans).GetComponent<UISprite>();
            csd.barDesc = ObjectUtil.Find("bar/barDesc", trans).GetComponent<UIRichText>();
            csd.barBtn = ObjectUtil.Find("bar/barBtn", trans).GetComponent<UIZoomButton>();
            csd.inviteDesc = ObjectUtil.Find("bar/inviteDesc", trans).GetComponent<UIRichText>();
            // buyCount is bound as a plain UILabel, not a UIRichText, so any code writing to it
            // goes through the label type.
            csd.buyCount = ObjectUtil.Find("buyCount", trans).GetComponent<UILabel>();
            csd.other = ObjectUtil.Find("other", trans).GetComponent<Transform>();
            csd.tips = ObjectUtil.Find("other/tips", trans).GetComponent<UIZoomButton>();
            csd.desc_bg = ObjectUtil.Find("other/desc_bg", trans).GetComponent<UISprite>();
            csd.icon = ObjectUtil.Find("other/icon/icon", trans).GetComponent<UIIconBox>();
            csd.kuang = ObjectUtil.Find("other/icon/icon/kuang", trans).GetComponent<UISprite>();
            csd.di = ObjectUtil.Find("other/icon/icon/di", trans).GetComponent<UISprite>();
            csd.txtTip = ObjectUtil.Find("other/icon/icon/txtTip", trans).GetComponent<UIRichText>();
            csd.logo = ObjectUtil.Find("other/icon/logo", trans).GetComponent<UISprite>();
            csd.rechBtn = ObjectUtil.Find("other/rechBtn", trans).GetComponent<UIZoomButton>();
            // coinicon sits under rechBtn/Sprite, and that Sprite node has no field of its own.
            csd.coinicon = ObjectUtil.Find("other/rechBtn/Sprite/coinicon", trans).GetComponent<UISprite>();
            csd.shopdiscount = ObjectUtil.Find("other/shopdiscount", trans).GetComponent<Transform>();
            csd.shopDisNum = ObjectUtil.Find("other/shopdiscount/shopDisNum", trans).GetComponent<UIRichText>();
            csd.shoptext = ObjectUtil.Find("other/shoptext", trans).GetComponent<UIRichText>();
            csd.text = ObjectUtil.Find("other/text", trans).GetComponent<UIRichText>();
            CellDict[cell] = csd;
            return csd;
        }
        
        /// <summary>
        /// Called from BaseUIShop.Terminate together with PanelNavList.Clear.
        /// </summary>
        public static void Clear()
		{
			CellDict.Clear();
		}
    }
    
}
