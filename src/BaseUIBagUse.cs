/*
 * Binds the bag use screen. Initialite loads the UIBagUse prefab, wires the hero, shop and sell
 * buttons to ButtonClickHandler, and hooks the looping list's click, update and selection events.
 * Each row is read through PanelList.Get, which finds nine child components on a row's first use
 * and caches them by the row's GameObject in a static dictionary. Terminate clears that dictionary
 * before the base teardown, so the order is Initialite, then rows fetched while the panel is
 * shown, then Terminate.
 */
using System.Collections.Generic;
using UnityEngine;

// gen by uiprefab2cs
public class BaseUIBagUse : UIBase
{
    protected UILayout mLayout;
    protected UIZoomButton mBtnHero;
    protected UIZoomButton mBtnShop;
    protected UILoopDraggablePanel mList;
    protected UIPageTag mPageTag;
    protected UIRichText mNumbers;
    protected UIZoomButton mBtnSell;
    protected UIRichText mTxtTag;
    override protected void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform thisTransform = transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIBagUse", thisTransform, false);
        mLayout = ObjectUtil.Find("layout", thisTransform).GetComponent<UILayout>();
        // The hero and shop buttons sit inside layout, while btnSell is found at the top level, so
        // their paths differ.
        mBtnHero = ObjectUtil.Find("layout/btnHero", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnHero.gameObject).onClick = ButtonClickHandler;
        mBtnShop = ObjectUtil.Find("layout/btnShop", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnShop.gameObject).onClick = ButtonClickHandler;
        mList = ObjectUtil.Find("List", thisTransform).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = "UIBagUse_List_Cell";
        // Unlike the sell list, this list also raises onContentClick, which is routed to
        // OnContentClick alongside update and selection.
        mList.onContentClick += OnContentClick;
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;
        mPageTag = ObjectUtil.Find("PageTag", thisTransform).GetComponent<UIPageTag>();
        mNumbers = ObjectUtil.Find("Numbers", thisTransform).GetComponent<UIRichText>();
        mBtnSell = ObjectUtil.Find("btnSell", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnSell.gameObject).onClick = ButtonClickHandler;
        mTxtTag = ObjectUtil.Find("txtTag", thisTransform).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }

    override protected void Terminate()
    {
        // Clearing first matters because the dictionary is static and would otherwise carry row
        // references into the next open of this panel.
        PanelList.Clear();
        base.Terminate();
    }

    //In order to ensure the use of FindChild reduced to effective, and then initialized only from the cache
    //Usually only storage key of child object's reference in static class.
    //All queries set after the success of the static class. Note that it might be after the attempt and then added to the static class.
    protected static class PanelList
    {
        public struct Cell
        {
            /// <summary>
            /// Get only finds this per-row button and attaches no click handler to it.
            /// </summary>
            public UIZoomButton btnUse;
            public UIIconBox IconBox;
            public UIIconBox IconBox2;
            public UIRichText txtFp;
            public UISprite SprFp;
            public UIRichText txtProps;
            public UIRichText txtName;
            public UIRichText txtLv;
            public UIRichText txtOwner;
        }

        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        public static Cell Get(GameObject cell)
        {
            if(CellDict.ContainsKey(cell))
            {
                return CellDict[cell];
            }

            Transform thisTransform = cell.transform;

            Cell temp = new Cell();
            temp.btnUse = ObjectUtil.Find("btnUse", thisTransform).GetComponent<UIZoomButton>();
            temp.IconBox = ObjectUtil.Find("IconBox", thisTransform).GetComponent<UIIconBox>();
            // IconBox and IconBox2 are separate children, each found by its own top-level name.
            temp.IconBox2 = ObjectUtil.Find("IconBox2", thisTransform).GetComponent<UIIconBox>();
            temp.txtFp = ObjectUtil.Find("txtFp", thisTransform).GetComponent<UIRichText>();
            temp.SprFp = ObjectUtil.Find("SprFp", thisTransform).GetComponent<UISprite>();
            temp.txtProps = ObjectUtil.Find("txtProps", thisTransform).GetComponent<UIRichText>();
            temp.txtName = ObjectUtil.Find("txtName", thisTransform).GetComponent<UIRichText>();
            temp.txtLv = ObjectUtil.Find("txtLv", thisTransform).GetComponent<UIRichText>();
            temp.txtOwner = ObjectUtil.Find("txtOwner", thisTransform).GetComponent<UIRichText>();
            // A row is cached only after all nine lookups finish, so every dictionary entry is
            // fully filled.
            CellDict[cell] = temp;
            return temp;
        }

        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
