/*
 * Builds the totem upgrade screen. Initialite loads its prefab under this panel, binds each named
 * child to a field, hooks the upgrade button and two scrolling lists to shared handlers, and calls
 * the base initialisation last. The upgrade list and the stuff list both feed OnContentUpdate and
 * OnContentSelected, so those handlers see events from either list. Each list has its own static
 * row cache, PanelUpgradeList with three widgets per row and PanelStuffList with one, and
 * Terminate empties both before the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;


public class BaseUITotemUpgrade : UIBase 
{
    protected UIZoomButton mBtnUpgrade = null;
    protected Transform mUpgradeCost = null;
    protected UIRichText mTxtCost = null;
    protected UILoopDraggablePanel mUpgradeList = null;
    protected Transform mEffectHolder = null;
    protected UIIconBox mIconSelectItem = null;
    protected UIModel mPointTotem = null;
    protected UILoopDraggablePanel mStuffList = null;
    protected UITexture mTexture = null;
    protected Transform mTotemInfo = null;
    /// <summary>
    /// Five label pairs, indexes 0 to 4: each mTxtNameN goes with mTxtValueN under
    /// heroInfo/totemInfo.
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
    protected UIRichText mTxtItemLevel = null;
    protected UIRichText mTxtUpgradeTip = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var root = transform;
        // Loads the prefab before any lookup, because each path below is searched under root.
        LoadUIPrefab("UI/UIPrefabs/UITotemUpgrade", root, false);
        mBtnUpgrade = ObjectUtil.Find("btnUpgrade", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnUpgrade.gameObject).onClick = ButtonClickHandler;
        mUpgradeCost = ObjectUtil.Find("upgradeCost", root).GetComponent<Transform>();
        mTxtCost = ObjectUtil.Find("upgradeCost/txtCost", root).GetComponent<UIRichText>();
        mUpgradeList = ObjectUtil.Find("heroListContainer/upgradeList", root).GetComponent<UILoopDraggablePanel>();
        mUpgradeList.PrefabPath = "UITotemUpgrade_UpgradeList_Cell";
        // Subscribed with +=, unlike the button's onClick assignment, so other handlers on these
        // list events stay. The stuff list below adds the same two methods.
        mUpgradeList.onContentUpdate += OnContentUpdate;
        mUpgradeList.onContentSelected += OnContentSelected;
        mEffectHolder = ObjectUtil.Find("heroInfo/effectHolder", root).GetComponent<Transform>();
        mIconSelectItem = ObjectUtil.Find("heroInfo/iconSelectItem", root).GetComponent<UIIconBox>();
        mPointTotem = ObjectUtil.Find("heroInfo/pointTotem", root).GetComponent<UIModel>();
        mStuffList = ObjectUtil.Find("heroInfo/stuffList", root).GetComponent<UILoopDraggablePanel>();
        // Its rows come from a different prefab than the upgrade list's, and their children are
        // read by PanelStuffList, not PanelUpgradeList.
        mStuffList.PrefabPath = "UITotemUpgrade_StuffList_Cell";
        mStuffList.onContentUpdate += OnContentUpdate;
        mStuffList.onContentSelected += OnContentSelected;
        mTexture = ObjectUtil.Find("heroInfo/Texture", root).GetComponent<UITexture>();
        mTotemInfo = ObjectUtil.Find("heroInfo/totemInfo", root).GetComponent<Transform>();
        mTxtName0 = ObjectUtil.Find("heroInfo/totemInfo/txtName0", root).GetComponent<UIRichText>();
        mTxtName1 = ObjectUtil.Find("heroInfo/totemInfo/txtName1", root).GetComponent<UIRichText>();
        mTxtName2 = ObjectUtil.Find("heroInfo/totemInfo/txtName2", root).GetComponent<UIRichText>();
        mTxtName3 = ObjectUtil.Find("heroInfo/totemInfo/txtName3", root).GetComponent<UIRichText>();
        mTxtName4 = ObjectUtil.Find("heroInfo/totemInfo/txtName4", root).GetComponent<UIRichText>();
        mTxtValue0 = ObjectUtil.Find("heroInfo/totemInfo/txtValue0", root).GetComponent<UIRichText>();
        mTxtValue1 = ObjectUtil.Find("heroInfo/totemInfo/txtValue1", root).GetComponent<UIRichText>();
        mTxtValue2 = ObjectUtil.Find("heroInfo/totemInfo/txtValue2", root).GetComponent<UIRichText>();
        mTxtValue3 = ObjectUtil.Find("heroInfo/totemInfo/txtValue3", root).GetComponent<UIRichText>();
        mTxtValue4 = ObjectUtil.Find("heroInfo/totemInfo/txtValue4", root).GetComponent<UIRichText>();
        mTxtItemName = ObjectUtil.Find("heroInfo/txtItemName", root).GetComponent<UIRichText>();
        mTxtItemLevel = ObjectUtil.Find("heroInfo/txtItemLevel", root).GetComponent<UIRichText>();
        mTxtUpgradeTip = ObjectUtil.Find("heroInfo/txtUpgradeTip", root).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        PanelUpgradeList.Clear();
        // The two caches are static and separate, so each needs its own Clear; skipping one leaves
        // its row entries alive after the panel closes.
        PanelStuffList.Clear();
        base.Terminate();
    }

    /// <summary>
    /// Caches the icon, level and name widgets of each upgrade-list row, keyed by the row's
    /// GameObject. The dictionary is static, so every instance of this panel shares it.
    /// </summary>
    protected static class PanelUpgradeList 
    {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        /// <summary>
        /// The first call for a row finds its three children and stores them; later calls return
        /// the stored entry. Cell is a struct, so the caller's copy is independent of the cached
        /// one.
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
            temp.txtLevel = ObjectUtil.Find("txtLevel", root).GetComponent<UIRichText>();
            temp.txtName = ObjectUtil.Find("txtName", root).GetComponent<UIRichText>();
            CellDict[cell] = temp;

            return temp;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
        public struct Cell 
        {
            public UIIconBox iconBox;
            public UIRichText txtLevel;
            public UIRichText txtName;
        }
    }

    /// <summary>
    /// Uses the same scheme for stuff-list rows, but only the icon box is looked up, so a stuff row
    /// prefab needs only an iconBox child.
    /// </summary>
    protected static class PanelStuffList 
    {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        /// <summary>
        /// A null cell makes ContainsKey throw ArgumentNullException before any lookup runs.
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
            CellDict[cell] = temp;

            return temp;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
        public struct Cell 
        {
            public UIIconBox iconBox;
        }
    }
}
