/*
 * Binds a screen with hero stat texts, "Add" texts, a model, a stuff icon, a cost text, a confirm
 * button and a loop hero list. Initialite passes the prefab path to LoadUIPrefab, then finds each
 * child by a path under this transform, grouped under heroInfo, heroInfo/effectPanel and
 * heroInfo/heroProps. Only the button's click and the hero list's update and selection events are
 * hooked; every other field is just stored. PanelHeroList maps each list cell GameObject to that
 * cell's six widgets, and Terminate clears that map before the base teardown.
 */
using System.Collections.Generic;


public class BaseUIHeroStarUpgrade : UIBase
{
    protected UIIconBox mStuffIconBox;
    protected UIPanel mEffectPanel;
    protected UIHeroStar mHeroStar;
    protected UIRichText mTxtAttackAdd;
    protected UIRichText mTxtBrokenAdd;
    protected UIRichText mTxtDefenseAdd;
    protected UIRichText mTxtHpAdd;
    protected UIIconBox mHeroIconBox;
    protected UIHeroJob mHeroJob;
    protected UIModel mHeroModel;
    protected UIRichText mTxtAttack;
    protected UISprite mBgProp;
    protected UIRichText mTxtDefense;
    protected UIRichText mTxtHp;
    protected UIRichText mTxtBroken;
    protected UITexture mTexture;
    protected UIRichText mTxtHeroLevel;
    protected UIRichText mTxtHeroName;
    protected UIRichText mTxtCost;
    protected UIZoomButton mBtnOk;
    protected UILoopDraggablePanel mHeroList;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var trans = this.transform;
        LoadUIPrefab(@"UI/UIPrefabs/UIHeroStarUpgrade", trans);
        // The stuff icon sits one level deeper than the other heroInfo children, under bxStuff.
        mStuffIconBox = ObjectUtil.Find(@"heroInfo/bxStuff/stuffIconBox", trans).GetComponent<UIIconBox>();
        mEffectPanel = ObjectUtil.Find(@"heroInfo/effectPanel", trans).GetComponent<UIPanel>();
        // The star and the four Add texts are children of effectPanel, but each is found by its
        // full path from trans rather than by searching from mEffectPanel.
        mHeroStar = ObjectUtil.Find(@"heroInfo/effectPanel/heroStar", trans).GetComponent<UIHeroStar>();
        mTxtAttackAdd = ObjectUtil.Find(@"heroInfo/effectPanel/txtAttackAdd", trans).GetComponent<UIRichText>();
        mTxtBrokenAdd = ObjectUtil.Find(@"heroInfo/effectPanel/txtBrokenAdd", trans).GetComponent<UIRichText>();
        mTxtDefenseAdd = ObjectUtil.Find(@"heroInfo/effectPanel/txtDefenseAdd", trans).GetComponent<UIRichText>();
        mTxtHpAdd = ObjectUtil.Find(@"heroInfo/effectPanel/txtHpAdd", trans).GetComponent<UIRichText>();
        mHeroIconBox = ObjectUtil.Find(@"heroInfo/heroIconBox", trans).GetComponent<UIIconBox>();
        mHeroJob = ObjectUtil.Find(@"heroInfo/heroJob", trans).GetComponent<UIHeroJob>();
        mHeroModel = ObjectUtil.Find(@"heroInfo/heroModel", trans).GetComponent<UIModel>();
        // The four stat texts and the bgProp sprite share the heroInfo/heroProps parent.
        mTxtAttack = ObjectUtil.Find(@"heroInfo/heroProps/txtAttack", trans).GetComponent<UIRichText>();
        mBgProp = ObjectUtil.Find(@"heroInfo/heroProps/bgProp", trans).GetComponent<UISprite>();
        mTxtDefense = ObjectUtil.Find(@"heroInfo/heroProps/txtDefense", trans).GetComponent<UIRichText>();
        mTxtHp = ObjectUtil.Find(@"heroInfo/heroProps/txtHp", trans).GetComponent<UIRichText>();
        mTxtBroken = ObjectUtil.Find(@"heroInfo/heroProps/txtBroken", trans).GetComponent<UIRichText>();
        mTexture = ObjectUtil.Find(@"heroInfo/Texture", trans).GetComponent<UITexture>();
        mTxtHeroLevel = ObjectUtil.Find(@"heroInfo/txtHeroLevel", trans).GetComponent<UIRichText>();
        mTxtHeroName = ObjectUtil.Find(@"heroInfo/txtHeroName", trans).GetComponent<UIRichText>();
        // The paths for txtCost, btnOk and the hero list do not start with heroInfo, so these
        // controls lie outside that group.
        mTxtCost = ObjectUtil.Find(@"txtCost", trans).GetComponent<UIRichText>();
        mBtnOk = ObjectUtil.Find(@"btnOk", trans).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mHeroList = ObjectUtil.Find(@"heroListContainer/heroList", trans).GetComponent<UILoopDraggablePanel>();
        mHeroList.PrefabPath = @"UIHeroStarUpgrade_HeroList_Cell";
        mHeroList.onContentUpdate += OnContentUpdate;
        mHeroList.onContentSelected += OnContentSelected;

        // The base runs only after every field above is assigned, so none of them is still
        // unassigned when it runs.
        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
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
            public UIRichText txtDesc;
            public UIRichText txtName;
            public UISprite bg;
		}

        private static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();

        public static Cell Get(UnityEngine.GameObject cell)
        {
            // Example: a cell seen before returns at once. A new cell costs six child searches,
            // after which its struct is stored and the same six widgets are returned for it until
            // Clear.
            if(CellDict.ContainsKey(cell)) return CellDict[cell];
            var trans = cell.transform;
            var c = new Cell();
            c.heroStar = ObjectUtil.Find(@"heroStar", trans).GetComponent<UIHeroStar>();
            c.heroJob = ObjectUtil.Find(@"heroJob", trans).GetComponent<UIHeroJob>();
            c.iconBox = ObjectUtil.Find(@"iconBox", trans).GetComponent<UIIconBox>();
            c.txtDesc = ObjectUtil.Find(@"txtDesc", trans).GetComponent<UIRichText>();
            c.txtName = ObjectUtil.Find(@"txtName", trans).GetComponent<UIRichText>();
            c.bg = ObjectUtil.Find(@"bg", trans).GetComponent<UISprite>();

            return CellDict[cell] = c;
        }
        public static void Clear()
        {
            // Emptying the static map drops the references it held to cell widgets; a later Get
            // rebuilds the entries as cells are requested.
            CellDict.Clear();
        }
    }
}
