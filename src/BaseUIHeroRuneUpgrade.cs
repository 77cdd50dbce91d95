/*
 * Binds a screen with a confirm button, hero and rune detail widgets, and two loop lists.
 * Initialite passes the prefab path and this transform to LoadUIPrefab and finds each child by
 * path. It subscribes both the stuff list and the rune list to the same OnContentUpdate and
 * OnContentSelected handlers. Two nested static classes keep separate maps from a cell GameObject
 * to its child widgets, and Terminate clears both before handing off to the base.
 */
using System.Collections.Generic;

public class BaseUIHeroRuneUpgrade : UIBase
{
    protected UIZoomButton mBtnOk;
    protected UIPanel mEffectPanel;
    protected UIRichText mTxtEffects;
    protected UIRichText mTxtLevel;
    protected UIIconBox mIconBox;
    protected UIIconBox mRuneIconBox;
    protected UILoopDraggablePanel mStuffList;
    protected UIRichText mTxtName;
    protected UIRichText mTxtStuffTip;
    protected UILoopDraggablePanel mRuneList;
    protected UIRichText mTxtDesc;
    protected UIRichText mTxtCost;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var trans = this.transform;
        LoadUIPrefab(@"UI/UIPrefabs/UIHeroRuneUpgrade", trans);
        mBtnOk = ObjectUtil.Find(@"btnOk", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mEffectPanel = ObjectUtil.Find(@"heroInfo/effectPanel", trans).GetComponent<UIPanel>();
        // effectPanel's children are found by their full paths from trans, not by searching from
        // mEffectPanel.
        mTxtEffects = ObjectUtil.Find(@"heroInfo/effectPanel/txtEffects", trans).GetComponent<UIRichText>();
        mTxtLevel = ObjectUtil.Find(@"heroInfo/effectPanel/txtLevel", trans).GetComponent<UIRichText>();
        mIconBox = ObjectUtil.Find(@"heroInfo/iconBox", trans).GetComponent<UIIconBox>();
        mRuneIconBox = ObjectUtil.Find(@"heroInfo/runeIconBox", trans).GetComponent<UIIconBox>();
        mStuffList = ObjectUtil.Find(@"heroInfo/stuffList", trans).GetComponent<UILoopDraggablePanel>();
        mStuffList.PrefabPath = @"UIHeroRuneUpgrade_StuffList_Cell";
        // Both lists attach these same two handlers, so one pair of methods receives events from
        // either list.
        mStuffList.onContentUpdate += OnContentUpdate;
        mStuffList.onContentSelected += OnContentSelected;
        mTxtName = ObjectUtil.Find(@"heroInfo/txtName", trans).GetComponent<UIRichText>();
        mTxtStuffTip = ObjectUtil.Find(@"heroInfo/txtStuffTip", trans).GetComponent<UIRichText>();
        mRuneList = ObjectUtil.Find(@"listContainer/runeList", trans).GetComponent<UILoopDraggablePanel>();
        mRuneList.PrefabPath = @"UIHeroRuneUpgrade_RuneList_Cell";
        mRuneList.onContentUpdate += OnContentUpdate;
        mRuneList.onContentSelected += OnContentSelected;
        mTxtDesc = ObjectUtil.Find(@"txtDesc", trans).GetComponent<UIRichText>();
        mTxtCost = ObjectUtil.Find(@"txtCost", trans).GetComponent<UIRichText>();

        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        PanelStuffList.Clear();
        // Both static maps are emptied, so the next Get on either list searches that cell's
        // children again.
        PanelRuneList.Clear();

        base.Terminate();
    }
    /// <summary>
    /// Stuff list cells hold a single icon box. This map is separate from PanelRuneList's, so a
    /// cell stored through one class is unknown to the other.
    /// </summary>
    protected static class PanelStuffList
    {
        public struct Cell
        {
            public UIIconBox iconBox;
		}

        private static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();

        public static Cell Get(UnityEngine.GameObject cell)
        {
            // A cell that was already seen returns its stored struct. Because Cell is a struct,
            // the caller gets a copy whose fields refer to the same widgets.
            if(CellDict.ContainsKey(cell)) return CellDict[cell];
            var trans = cell.transform;
            var c = new Cell();
            c.iconBox = ObjectUtil.Find(@"iconBox", trans).GetComponent<UIIconBox>();

            return CellDict[cell] = c;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
    protected static class PanelRuneList
    {
        public struct Cell
        {
            public UIIconBox iconBox;
            public UIRichText txtName;
            public UIRichText txtLevel;
            public UIRichText txtEffect;
		}

        private static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();

        public static Cell Get(UnityEngine.GameObject cell)
        {
            // Example: the first Get for a rune cell runs four child searches and stores the
            // result; a second Get for that cell runs none.
            if(CellDict.ContainsKey(cell)) return CellDict[cell];
            var trans = cell.transform;
            var c = new Cell();
            c.iconBox = ObjectUtil.Find(@"iconBox", trans).GetComponent<UIIconBox>();
            c.txtName = ObjectUtil.Find(@"txtName", trans).GetComponent<UIRichText>();
            c.txtLevel = ObjectUtil.Find(@"txtLevel", trans).GetComponent<UIRichText>();
            c.txtEffect = ObjectUtil.Find(@"txtEffect", trans).GetComponent<UIRichText>();

            return CellDict[cell] = c;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
