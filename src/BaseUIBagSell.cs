/*
 * Binds the bag sell screen. Initialite loads the UIBagSell prefab, wires the OK button inside the
 * layout to ButtonClickHandler, and hooks the looping list's update and selection events; text
 * fields hold the numbers, tag, total and earned values. Rows are read through PanelList.Get,
 * which caches each row's seven components by its GameObject on first use. Terminate clears that
 * cache before the base teardown. The class derives from UIBase without IFix.
 */
using System.Collections.Generic;
using UnityEngine;

// gen by uiprefab2cs
public class BaseUIBagSell : UIBase
{
    protected UILayout mLayout;
    protected UIZoomButton mBtnOk;
    protected UILoopDraggablePanel mList;
    protected UIRichText mNumbers;
    protected UIPageTag mPageTag;
    protected UIRichText mTxtTag;
    protected UIRichText mTxtTotal;
    protected UIRichText mTxtEarned;
    override protected void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform thisTransform = transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIBagSell", thisTransform, false);
        mLayout = ObjectUtil.Find("layout", thisTransform).GetComponent<UILayout>();
        // The OK button sits inside layout, so its path goes through that container.
        mBtnOk = ObjectUtil.Find("layout/btnOk", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mList = ObjectUtil.Find("List", thisTransform).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = "UIBagSell_List_Cell";
        // += adds these handlers to the list's events. Only update and selection are hooked here,
        // with no click handler on this list.
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;
        mNumbers = ObjectUtil.Find("Numbers", thisTransform).GetComponent<UIRichText>();
        mPageTag = ObjectUtil.Find("PageTag", thisTransform).GetComponent<UIPageTag>();
        mTxtTag = ObjectUtil.Find("txtTag", thisTransform).GetComponent<UIRichText>();
        mTxtTotal = ObjectUtil.Find("txtTotal", thisTransform).GetComponent<UIRichText>();
        mTxtEarned = ObjectUtil.Find("txtEarned", thisTransform).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }

    override protected void Terminate()
    {
        // Runs before base.Terminate so the static cache does not keep row references beyond this
        // panel's life.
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
            public UISprite SprFp;
            public UIIconBox IconBox;
            public UIRichText txtFp;
            public UIRichText txtName;
            public UIRichText txtLv;
            public UIRichText txtPrice;
            public UIRichText txtProps;
        }

        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        public static Cell Get(GameObject cell)
        {
            // For a row already cached, the stored struct is returned without searching its
            // children again.
            if(CellDict.ContainsKey(cell))
            {
                return CellDict[cell];
            }

            Transform thisTransform = cell.transform;

            Cell temp = new Cell();
            temp.SprFp = ObjectUtil.Find("SprFp", thisTransform).GetComponent<UISprite>();
            temp.IconBox = ObjectUtil.Find("IconBox", thisTransform).GetComponent<UIIconBox>();
            temp.txtFp = ObjectUtil.Find("txtFp", thisTransform).GetComponent<UIRichText>();
            temp.txtName = ObjectUtil.Find("txtName", thisTransform).GetComponent<UIRichText>();
            temp.txtLv = ObjectUtil.Find("txtLv", thisTransform).GetComponent<UIRichText>();
            temp.txtPrice = ObjectUtil.Find("txtPrice", thisTransform).GetComponent<UIRichText>();
            temp.txtProps = ObjectUtil.Find("txtProps", thisTransform).GetComponent<UIRichText>();
            // The indexer is reached only when the key was absent, so it adds a new entry and
            // never overwrites one.
            CellDict[cell] = temp;
            return temp;
        }

        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
