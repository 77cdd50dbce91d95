/*
 * Binds a screen that holds one loop list and a return button. Initialite passes the prefab path
 * to LoadUIPrefab, finds both controls under this transform, wires the list's update and selection
 * events and the button's click, then calls the base. PanelList keeps a static map from each cell
 * GameObject to a struct of that cell's widgets. The child searches therefore happen once per
 * cell, until Terminate clears the map.
 */
using System.Collections.Generic;

public class BaseUIHeroSelect : UIBase, IFix
{
    protected UILoopDraggablePanel mList;
    protected UIZoomButton mBtnReturn;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var trans = this.transform;
        LoadUIPrefab(@"UI/UIPrefabs/UIHeroSelect", trans);
        mList = ObjectUtil.Find(@"List", trans).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = @"UIHeroSelect_List_Cell";
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;
        mBtnReturn = ObjectUtil.Find(@"btnReturn", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnReturn.gameObject).onClick = ButtonClickHandler;
        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        PanelList.Clear();

        base.Terminate();
    }
    protected static class PanelList
    {
        public struct Cell
        {
            /// <summary>
            /// heroInfo and nonHero are two sibling subtrees of a cell, and each has its own name
            /// text.
            /// </summary>
            public UnityEngine.Transform heroInfo;
            public UIHeroJob HeroJob;
            public UIHeroStar HeroStar;
            public UIRichText txtName;
            public UnityEngine.Transform nonHero;
            public UIRichText txtName1;
            public UIIconBox IconBox;
		}

        private static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();

        public static Cell Get(UnityEngine.GameObject cell)
        {
            if(CellDict.ContainsKey(cell)) return CellDict[cell];
            var trans = cell.transform;
            var c = new Cell();
            // GetComponent<Transform> on the found object returns its transform, so this field
            // holds the root of the subtree itself.
            c.heroInfo = ObjectUtil.Find(@"heroInfo", trans).GetComponent<UnityEngine.Transform>();
            c.HeroJob = ObjectUtil.Find(@"heroInfo/HeroJob", trans).GetComponent<UIHeroJob>();
            c.HeroStar = ObjectUtil.Find(@"heroInfo/HeroStar", trans).GetComponent<UIHeroStar>();
            c.txtName = ObjectUtil.Find(@"heroInfo/txtName", trans).GetComponent<UIRichText>();
            c.nonHero = ObjectUtil.Find(@"nonHero", trans).GetComponent<UnityEngine.Transform>();
            // Both subtrees contain a child named txtName, so the path prefix picks which one is
            // found; this one is stored as txtName1.
            c.txtName1 = ObjectUtil.Find(@"nonHero/txtName", trans).GetComponent<UIRichText>();
            c.IconBox = ObjectUtil.Find(@"IconBox", trans).GetComponent<UIIconBox>();

            return CellDict[cell] = c;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
