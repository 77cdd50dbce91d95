/*
 * Binds one screen's widgets when it starts. Initialite passes a prefab path and this transform to
 * LoadUIPrefab, then finds each child by path, stores it in a typed field and hooks up the button
 * and list events before calling the base. PanelRuneList maps each list cell GameObject to a
 * struct of that cell's five child widgets, so the path searches run only on a cell's first
 * lookup. Terminate empties that map before the base teardown.
 */
using System.Collections.Generic;

public class BaseUIHeroRuneList : UIBase
{
    protected UIZoomButton mBtnUpgrade;
    protected UILoopDraggablePanel mRuneList;
    protected UIIconBox mIconBox;
    protected UIIconBox mRuneIconBox;
    protected UIRichText mTxtEffects;
    protected UIRichText mTxtLevel;
    protected UIRichText mTxtName;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var trans = this.transform;
        // Every child lookup below runs after this call and searches under the same trans that it
        // receives.
        LoadUIPrefab(@"UI/UIPrefabs/UIHeroRuneList", trans);
        mBtnUpgrade = ObjectUtil.Find(@"btnUpgrade", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnUpgrade.gameObject).onClick = ButtonClickHandler;
        mRuneList = ObjectUtil.Find(@"listContainer/runeList", trans).GetComponent<UILoopDraggablePanel>();
        mRuneList.PrefabPath = @"UIHeroRuneList_RuneList_Cell";
        // += adds to any handlers the list already has, while the button's onClick above is
        // assigned and so replaces any earlier handler.
        mRuneList.onContentUpdate += OnContentUpdate;
        mRuneList.onContentSelected += OnContentSelected;
        mIconBox = ObjectUtil.Find(@"heroInfo/iconBox", trans).GetComponent<UIIconBox>();
        mRuneIconBox = ObjectUtil.Find(@"heroInfo/runeIconBox", trans).GetComponent<UIIconBox>();
        mTxtEffects = ObjectUtil.Find(@"heroInfo/txtEffects", trans).GetComponent<UIRichText>();
        mTxtLevel = ObjectUtil.Find(@"heroInfo/txtLevel", trans).GetComponent<UIRichText>();
        mTxtName = ObjectUtil.Find(@"heroInfo/txtName", trans).GetComponent<UIRichText>();

        // The base runs last, so every field above is already assigned when it runs.
        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        // The map is static, so it is shared by every instance of this class; clearing it here
        // drops the cached cells before the base teardown.
        PanelRuneList.Clear();

        base.Terminate();
    }
    protected static class PanelRuneList
    {
        public struct Cell
        {
            public UIIconBox heroIconBox;
            public UIIconBox iconBox;
            public UIRichText txtName;
            public UIRichText txtLevel;
            public UIRichText txtEffect;
		}

        private static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();

        /// <summary>
        /// Example: the first call for a cell runs five child searches and stores the struct. Later
        /// calls for that cell return the stored struct with no searches, until Clear empties the
        /// map.
        /// </summary>
        public static Cell Get(UnityEngine.GameObject cell)
        {
            if(CellDict.ContainsKey(cell)) return CellDict[cell];
            var trans = cell.transform;
            var c = new Cell();
            c.heroIconBox = ObjectUtil.Find(@"heroIconBox", trans).GetComponent<UIIconBox>();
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
