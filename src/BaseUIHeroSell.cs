/*
 * Binds one screen's widgets. Initialite passes its prefab path to LoadUIPrefab, then finds a hero
 * info component, a nonhero transform, the money, count and page texts, a confirm button and a
 * loop hero list. It hooks the button's click and the list's update and selection events before
 * the base runs. PanelHeroList keeps a static map from each list cell GameObject to that cell's
 * five widgets. The map fills on a cell's first Get, and Terminate empties it.
 */
using System.Collections.Generic;

// UIHeroSell
public class BaseUIHeroSell : UIBase
{
    protected UIHeroInfo mHeroInfo;
    protected UnityEngine.Transform mNonhero;
    protected UIRichText mTxtMoney;
    protected UIZoomButton mBtnOk;
    protected UIRichText mTxtCount;
    protected UIRichText mTxtPage;
    protected UILoopDraggablePanel mHeroList;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var trans = this.transform;
        LoadUIPrefab(@"UI/UIPrefabs/UIHeroSell", trans);
        mHeroInfo = ObjectUtil.Find(@"heroInfo", trans).GetComponent<UIHeroInfo>();
        // Only the transform is kept here, not a component, so code that uses mNonhero works with
        // the child object itself.
        mNonhero = ObjectUtil.Find(@"nonhero", trans).GetComponent<UnityEngine.Transform>();
        mTxtMoney = ObjectUtil.Find(@"txtMoney", trans).GetComponent<UIRichText>();
        mBtnOk = ObjectUtil.Find(@"btnOk", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mTxtCount = ObjectUtil.Find(@"txtCount", trans).GetComponent<UIRichText>();
        mTxtPage = ObjectUtil.Find(@"txtPage", trans).GetComponent<UIRichText>();
        mHeroList = ObjectUtil.Find(@"heroListContainer/heroList", trans).GetComponent<UILoopDraggablePanel>();
        mHeroList.PrefabPath = @"UIHeroSell_HeroList_Cell";
        mHeroList.onContentUpdate += OnContentUpdate;
        mHeroList.onContentSelected += OnContentSelected;

        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        // Because the map is static, clearing it here means a later instance searches its cells'
        // children again instead of reusing stored widgets.
        PanelHeroList.Clear();

        base.Terminate();
    }
    protected static class PanelHeroList
    {
        public struct Cell
        {
            public UIHeroStar heroStar;
            public UIHeroJob heroJob;
            public UIIconBox iconBox;
            public UIRichText txtPrice;
            public UIRichText txtName;
		}

        private static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();

        public static Cell Get(UnityEngine.GameObject cell)
        {
            // A hit costs two dictionary lookups, one to test and one to read. A miss runs five
            // searches and stores the result through the assignment expression, whose value is
            // then returned.
            if(CellDict.ContainsKey(cell)) return CellDict[cell];
            var trans = cell.transform;
            var c = new Cell();
            c.heroStar = ObjectUtil.Find(@"heroStar", trans).GetComponent<UIHeroStar>();
            c.heroJob = ObjectUtil.Find(@"heroJob", trans).GetComponent<UIHeroJob>();
            c.iconBox = ObjectUtil.Find(@"iconBox", trans).GetComponent<UIIconBox>();
            c.txtPrice = ObjectUtil.Find(@"txtPrice", trans).GetComponent<UIRichText>();
            c.txtName = ObjectUtil.Find(@"txtName", trans).GetComponent<UIRichText>();

            return CellDict[cell] = c;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
