/*
 * Loads the shop card dialog, which has a cancel button and one looping card list, and keeps a
 * static per-cell component cache for that list. The list's content callbacks and the cancel click
 * go to handlers inherited from UIBase. Terminate clears the cache before the base teardown, so
 * later Get calls do not return cells from a closed dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUIShopCard : UIBase, IFix
{
   protected UIZoomButton mCancel;
   protected UILoopDraggablePanel mShopCardList;
    
	protected override void Initialite(UIBase.HomeButtonType buttonType , string tips = null)
	{
		Transform trans = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIShopCard", trans, false);
		
        mCancel = ObjectUtil.Find("cancel", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCancel.gameObject).onClick = ButtonClickHandler;
        mShopCardList = ObjectUtil.Find("shopCardList", trans).GetComponent<UILoopDraggablePanel>();
        mShopCardList.PrefabPath = "UIShopCard_ShopCardList_Cell";
        mShopCardList.onContentClick += OnContentClick;
        mShopCardList.onContentUpdate += OnContentUpdate;
        mShopCardList.onContentSelected += OnContentSelected;
        base.Initialite(buttonType , tips);
    }
    
    /// <summary>
    /// The cache is static and shared by every instance, so it is emptied here before the base
    /// teardown runs.
    /// </summary>
    protected override void Terminate()
    {
        BaseUIShopCard.PanelShopCardList.Clear();
        base.Terminate();
    }
    
    /// <summary>
    /// Static, so it is shared by every BaseUIShopCard. Its eight-field cell repeats part of the
    /// BaseUIShop shop-list cell (bar, bg, buyCount, hua) but is a separate cache.
    /// </summary>
    protected static class PanelShopCardList
    {
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		public struct Cell
        {
            public Transform bar;
            public UISprite inviteBar;
            public UIRichText barDesc;
            public UIZoomButton barBtn;
            public UIRichText inviteDesc;
            public UISprite bg;
            public UILabel buyCount;
            public UITexture hua;
        }
        
        /// <summary>
        /// The first Get for a cell runs eight lookups and stores the struct. Later calls return a
        /// copy of it without touching the hierarchy until Clear runs. A null cell is rejected by
        /// the Dictionary lookup.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			Transform trans = cell.transform;
			Cell csd = new Cell();
            csd.bar = ObjectUtil.Find("bar", trans).GetComponent<Transform>();
            csd.inviteBar = ObjectUtil.Find("bar/inviteBar", trans).GetComponent<UISprite>();
            csd.barDesc = ObjectUtil.Find("bar/barDesc", trans).GetComponent<UIRichText>();
            csd.barBtn = ObjectUtil.Find("bar/barBtn", trans).GetComponent<UIZoomButton>();
            csd.inviteDesc = ObjectUtil.Find("bar/inviteDesc", trans).GetComponent<UIRichText>();
            csd.bg = ObjectUtil.Find("bg", trans).GetComponent<UISprite>();
            csd.buyCount = ObjectUtil.Find("buyCount", trans).GetComponent<UILabel>();
            csd.hua = ObjectUtil.Find("hua", trans).GetComponent<UITexture>();
            CellDict[cell] = csd;
            return csd;
        }
        
        public static void Clear()
		{
			CellDict.Clear();
		}
    }
    
}
