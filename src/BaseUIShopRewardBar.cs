/*
 * Loads the shop reward bar prefab under this object's transform, then binds a draggable list, a
 * single icon box, Cancel and Ok buttons, and title and content text by fixed child paths. List
 * events go to OnContentUpdate and OnContentSelected, and clicks go to ButtonClickHandler. List
 * cells get their icon box through a static cache, which Terminate empties.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUIShopRewardBar : UIBase, IFix
{
    protected UILayout mLayout;
    protected UILoopDraggablePanel mList;
    protected Transform mSingle;
    protected UIIconBox mIconBox;
    protected UILayout mButtonLayout;
    protected UIZoomButton mBtnCancel;
    protected UIZoomButton mBtnOk;
    protected UIRichText mTxtTitle;
    protected UIRichText mTxtContent;

    protected static class PanelList
    {
        /// <summary>
        /// Static, so all instances of this class share one cache until Clear runs.
        /// </summary>
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        /// <summary>
        /// On a miss, finds the cell's IconBox child and stores it; later calls for the same
        /// GameObject skip the search.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if (CellDict.ContainsKey(cell))
            {
                return CellDict[cell];
            }
            else
            {
                Transform objectTransform = cell.transform;

                Cell result = new Cell();
                result.IconBox = ObjectUtil.Find("IconBox", objectTransform).GetComponent<UIIconBox>();

                CellDict[cell] = result;
                return result;
            }
        }

        public static void Clear()
        {
            CellDict.Clear();
        }

        /// <summary>
        /// Returned by value, so changing a field of a returned Cell leaves the cached entry
        /// unchanged.
        /// </summary>
        public struct Cell
        {
            public UIIconBox IconBox;
        }
    }

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform baseTransform = transform;
        // Must come before the lookups, which all resolve paths beneath baseTransform.
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIShopRewardBar", baseTransform, false);

        mLayout = ObjectUtil.Find("Layout", baseTransform).GetComponent<UILayout>();
        mList = ObjectUtil.Find("Layout/List", baseTransform).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = "UIShopRewardBar_List_Cell";
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;

        mSingle = ObjectUtil.Find("Layout/single", baseTransform).GetComponent<Transform>();
        mIconBox = ObjectUtil.Find("Layout/single/IconBox", baseTransform).GetComponent<UIIconBox>();
        mButtonLayout = ObjectUtil.Find("buttonLayout", baseTransform).GetComponent<UILayout>();

        mBtnCancel = ObjectUtil.Find("buttonLayout/btnCancel", baseTransform).GetComponent<UIZoomButton>();
        // Assignment replaces any onClick handler already set on this object, unlike the += used
        // for the list; btnOk gets the same handler.
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        mBtnOk = ObjectUtil.Find("buttonLayout/btnOk", baseTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mTxtTitle = ObjectUtil.Find("txtTitle", baseTransform).GetComponent<UIRichText>();
        mTxtContent = ObjectUtil.Find("txtContent", baseTransform).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }

    protected override void Terminate()
    {
        PanelList.Clear();
        base.Terminate();
    }
}
