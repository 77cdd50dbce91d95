/*
 * Builds the totem screen by loading its UI prefab under this panel and binding each named child
 * to a field, so subclasses can fill labels, icons and the model without searching the hierarchy.
 * Initialite loads the prefab, looks up children by path, wires both buttons and the equipment
 * list to the shared handlers, and calls the base initialisation last. Equipment rows are resolved
 * through PanelEquipList, a static cache of per-row widgets, which Terminate empties before the
 * base teardown.
 */
using System.Collections.Generic;
using UnityEngine;


public class BaseUITotem : UIBase 
{
    protected UIModel mPointTotem = null;
    protected Transform mPageTotem = null;
    protected UIZoomButton mBtnUpgrade = null;
    protected UILoopDraggablePanel mEquipList = null;
    protected UIZoomButton mBtnSetFight = null;
    protected UIRichText mTxtItemLevel = null;
    protected UIRichText mTxtTitle = null;
    protected UIIconBox mIconSelectItem = null;
    protected UIRichText mTxtTip = null;
    protected Transform mTotemInfo = null;
    /// <summary>
    /// Name labels for five stat rows, indexes 0 to 4, each paired by index with mTxtValue0 to
    /// mTxtValue4 below, all under totemInfo.
    /// </summary>
    protected UIRichText mTxtName0 = null;
    protected UIRichText mTxtName1 = null;
    protected UIRichText mTxtName2 = null;
    protected UIRichText mTxtName3 = null;
    protected UIRichText mTxtName4 = null;
    protected UIRichText mTxtValue0 = null;
    protected UIRichText mTxtValue1 = null;
    protected UIRichText mTxtValue2 = null;
    protected UIRichText mTxtValue3 = null;
    protected UIRichText mTxtValue4 = null;
    protected UIRichText mTxtItemName = null;
    protected Transform mEffectHolder = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var root = transform;
        // The prefab has to be in place under root before the lookups, since every path below is
        // searched beneath root.
        LoadUIPrefab("UI/UIPrefabs/UITotem", root, false);
        mPointTotem = ObjectUtil.Find("pointTotem", root).GetComponent<UIModel>();
        mPageTotem = ObjectUtil.Find("pageTotem", root).GetComponent<Transform>();
        mBtnUpgrade = ObjectUtil.Find("pageTotem/btnUpgrade", root).GetComponent<UIZoomButton>();
        // Assigning onClick replaces any delegate already on this listener. Both buttons share
        // ButtonClickHandler, which is handed the clicked GameObject.
        UIEventListener.Get(mBtnUpgrade.gameObject).onClick = ButtonClickHandler;
        mEquipList = ObjectUtil.Find("pageTotem/listContainer/equipList", root).GetComponent<UILoopDraggablePanel>();
        mEquipList.PrefabPath = "UITotem_EquipList_Cell";
        mEquipList.onContentUpdate += OnContentUpdate;
        mEquipList.onContentSelected += OnContentSelected;
        mBtnSetFight = ObjectUtil.Find("pageTotem/btnSetFight", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnSetFight.gameObject).onClick = ButtonClickHandler;
        mTxtItemLevel = ObjectUtil.Find("txtItemLevel", root).GetComponent<UIRichText>();
        mTxtTitle = ObjectUtil.Find("TempBackground/txtTitle", root).GetComponent<UIRichText>();
        mIconSelectItem = ObjectUtil.Find("iconSelectItem", root).GetComponent<UIIconBox>();
        mTxtTip = ObjectUtil.Find("iconSelectItem/txtTip", root).GetComponent<UIRichText>();
        mTotemInfo = ObjectUtil.Find("totemInfo", root).GetComponent<Transform>();
        mTxtName0 = ObjectUtil.Find("totemInfo/txtName0", root).GetComponent<UIRichText>();
        mTxtName1 = ObjectUtil.Find("totemInfo/txtName1", root).GetComponent<UIRichText>();
        mTxtName2 = ObjectUtil.Find("totemInfo/txtName2", root).GetComponent<UIRichText>();
        mTxtName3 = ObjectUtil.Find("totemInfo/txtName3", root).GetComponent<UIRichText>();
        mTxtName4 = ObjectUtil.Find("totemInfo/txtName4", root).GetComponent<UIRichText>();
        mTxtValue0 = ObjectUtil.Find("totemInfo/txtValue0", root).GetComponent<UIRichText>();
        mTxtValue1 = ObjectUtil.Find("totemInfo/txtValue1", root).GetComponent<UIRichText>();
        mTxtValue2 = ObjectUtil.Find("totemInfo/txtValue2", root).GetComponent<UIRichText>();
        mTxtValue3 = ObjectUtil.Find("totemInfo/txtValue3", root).GetComponent<UIRichText>();
        mTxtValue4 = ObjectUtil.Find("totemInfo/txtValue4", root).GetComponent<UIRichText>();
        mTxtItemName = ObjectUtil.Find("txtItemName", root).GetComponent<UIRichText>();
        mEffectHolder = ObjectUtil.Find("effectHolder", root).GetComponent<Transform>();
        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        // Empties the static row cache so entries for this panel's cells do not outlive it; the
        // next open rebuilds them on first use.
        PanelEquipList.Clear();
        base.Terminate();
    }

    /// <summary>
    /// The dictionary is static and shared by every instance of this panel and its subclasses, so
    /// Terminate on any one of them clears all row entries.
    /// </summary>
    protected static class PanelEquipList 
    {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        /// <summary>
        /// Finds a row's five children only on the first call for that GameObject and serves later
        /// calls from the dictionary. If the list hands the same 6 row objects back on each
        /// refresh, the finds run 6 times in all. A null cell makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if (CellDict.ContainsKey(cell))
            {
                return CellDict[cell];
            }

            var root = cell.transform;
            Cell temp = new Cell();
            temp.iconBox = ObjectUtil.Find("iconBox", root).GetComponent<UIIconBox>();
            temp.tagFight = ObjectUtil.Find("tagFight", root).GetComponent<UISprite>();
            temp.txtName = ObjectUtil.Find("txtName", root).GetComponent<UIRichText>();
            temp.txtLevel = ObjectUtil.Find("txtLevel", root).GetComponent<UIRichText>();
            temp.txtTip = ObjectUtil.Find("txtTip", root).GetComponent<UIRichText>();
            CellDict[cell] = temp;

            return temp;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
        /// <summary>
        /// A struct, so callers get a copy: changing its fields leaves the cached entry alone,
        /// though the widget references point to the same objects.
        /// </summary>
        public struct Cell 
        {
            public UIIconBox iconBox;
            public UISprite tagFight;
            public UIRichText txtName;
            public UIRichText txtLevel;
            public UIRichText txtTip;
        }
    }
}
