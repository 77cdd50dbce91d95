/*
 * Builds the transformer chip screen. Initialite loads the prefab under this panel, binds each
 * named child to a field, wires the confirm button, the counter's max, minus and plus buttons and
 * the chip list, then calls the base initialisation. All four buttons send clicks to one
 * ButtonClickHandler. Chip-list rows are resolved through the static PanelChipList cache, which
 * Terminate clears before the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;


public class BaseUITransformerChip : UIBase 
{
    protected UIZoomButton mBtnOk = null;
    protected UILoopDraggablePanel mChipList = null;
    /// <summary>
    /// The counter component itself. Its max, minus and plus buttons and its count label are
    /// children of it and get their own fields below.
    /// </summary>
    protected UICounter mCounter = null;
    protected UIZoomButton mBtnMax = null;
    protected UIRichText mTxtCount = null;
    protected UIZoomButton mBtnMinus = null;
    protected UIZoomButton mBtnPlus = null;
    protected Transform mEffectHolder = null;
    protected UIIconBox mHeroIconBox = null;
    protected UIIconBox mIconBoxTarget = null;
    protected UIIconBox mIconBoxcNeed = null;
    protected UIRichText mTxtChipNeed = null;
    protected UIRichText mTxtChipHave = null;
    protected UIRichText mTxtEnough = null;
    protected UIRichText mTxtHeroName = null;
    protected UIRichText mTxtCost = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var root = transform;
        // Must run before the lookups, which all search beneath root.
        LoadUIPrefab("UI/UIPrefabs/UITransformerChip", root, false);
        mBtnOk = ObjectUtil.Find("btnOk", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mChipList = ObjectUtil.Find("heroListContainer/chipList", root).GetComponent<UILoopDraggablePanel>();
        mChipList.PrefabPath = "UITransformerChip_ChipList_Cell";
        mChipList.onContentUpdate += OnContentUpdate;
        mChipList.onContentSelected += OnContentSelected;
        mCounter = ObjectUtil.Find("chipInfo/Counter", root).GetComponent<UICounter>();
        mBtnMax = ObjectUtil.Find("chipInfo/Counter/btnMax", root).GetComponent<UIZoomButton>();
        // Assigning onClick replaces any delegate already on the listener. The three counter
        // buttons and btnOk all go to the same handler, which is handed the clicked GameObject.
        UIEventListener.Get(mBtnMax.gameObject).onClick = ButtonClickHandler;
        mTxtCount = ObjectUtil.Find("chipInfo/Counter/txtCount", root).GetComponent<UIRichText>();
        mBtnMinus = ObjectUtil.Find("chipInfo/Counter/btnMinus", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnMinus.gameObject).onClick = ButtonClickHandler;
        mBtnPlus = ObjectUtil.Find("chipInfo/Counter/btnPlus", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnPlus.gameObject).onClick = ButtonClickHandler;
        mEffectHolder = ObjectUtil.Find("chipInfo/effectHolder", root).GetComponent<Transform>();
        mHeroIconBox = ObjectUtil.Find("chipInfo/heroIconBox", root).GetComponent<UIIconBox>();
        mIconBoxTarget = ObjectUtil.Find("chipInfo/iconBoxTarget", root).GetComponent<UIIconBox>();
        mIconBoxcNeed = ObjectUtil.Find("chipInfo/iconBoxcNeed", root).GetComponent<UIIconBox>();
        mTxtChipNeed = ObjectUtil.Find("chipInfo/txtChipNeed", root).GetComponent<UIRichText>();
        mTxtChipHave = ObjectUtil.Find("chipInfo/txtChipHave", root).GetComponent<UIRichText>();
        mTxtEnough = ObjectUtil.Find("chipInfo/txtEnough", root).GetComponent<UIRichText>();
        mTxtHeroName = ObjectUtil.Find("chipInfo/txtHeroName", root).GetComponent<UIRichText>();
        mTxtCost = ObjectUtil.Find("txtCost", root).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        // Drops the cached row widgets so the static dictionary does not keep this panel's rows
        // after it closes.
        PanelChipList.Clear();
        base.Terminate();
    }

    protected static class PanelChipList 
    {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        /// <summary>
        /// Finds a row's five children once and caches them by GameObject; repeat calls return a
        /// copy of the stored struct without searching again. The dictionary is static and shared
        /// by every instance of this panel, and a null cell makes ContainsKey throw.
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
            temp.txtName = ObjectUtil.Find("txtName", root).GetComponent<UIRichText>();
            temp.cellBg = ObjectUtil.Find("cellBg", root).GetComponent<UISprite>();
            temp.txtEnough = ObjectUtil.Find("txtEnough", root).GetComponent<UIRichText>();
            temp.txtOwnNum = ObjectUtil.Find("txtOwnNum", root).GetComponent<UIRichText>();
            CellDict[cell] = temp;

            return temp;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
        /// <summary>
        /// Widget references for one chip row, as looked up in Get. Each field here needs a
        /// matching Find there.
        /// </summary>
        public struct Cell 
        {
            public UIIconBox iconBox;
            public UIRichText txtName;
            public UISprite cellBg;
            public UIRichText txtEnough;
            public UIRichText txtOwnNum;
        }
    }
}
