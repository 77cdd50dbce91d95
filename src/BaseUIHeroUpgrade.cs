/*
 * Builds the hero-upgrade screen by loading its prefab under this object's transform, then finding
 * each named child by path and keeping its component in a protected field for subclasses. The Ok
 * button is wired to ButtonClickHandler, and both scrolling lists are wired to OnContentUpdate and
 * OnContentSelected. The two nested static classes cache the child components of each list row,
 * keyed by the row's GameObject, and Terminate empties both caches. Initialite must run before any
 * field is read, because the fields are only assigned there.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIHeroUpgrade : UIBase {
    protected UIZoomButton mBtnOk;
    protected UILoopDraggablePanel mHeroList;
    protected Transform mEffectHolder;
    protected UIProgress mHeroExpBar;
    protected Transform mBarAdd;
    protected UIIconBox mHeroIconBox;
    protected UIHeroJob mHeroJob;
    protected UIModel mHeroModel;
    protected UIRichText mTxtAttack;
    protected UISprite mBgProp;
    protected UIRichText mTxtBroken;
    protected UIRichText mTxtDefense;
    protected UIRichText mTxtHp;
    protected UIPanel mEffectPanel;
    protected UIRichText mTxtAttackAdd;
    protected UIRichText mTxtExp;
    protected UIRichText mTxtBrokenAdd;
    protected UIRichText mTxtDefenseAdd;
    protected UIRichText mTxtHeroLevel;
    protected UIRichText mTxtHpAdd;
    protected UIHeroStar mHeroStar;
    protected UILoopDraggablePanel mStuffList;
    protected UITexture mTexture;
    protected UIRichText mTxtHeroName;
    protected UIRichText mTxtCost;


    

    /// <summary>
    /// Caches the components of each hero-list row, keyed by the row's GameObject, so the child
    /// searches run once per row object rather than on every update. The dictionary is static, so
    /// every instance of this class and its subclasses shares it.
    /// </summary>
    protected static class PanelHeroList {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        /// <summary>
        /// Cell is a value type, so Get returns a copy. Assigning a field on the returned Cell does
        /// not change the cached entry, but the component references in the copy still point at the
        /// same objects.
        /// </summary>
        public struct Cell{
            public UIIconBox iconBox;
            public UIHeroStar heroStar;
            public UIHeroJob heroJob;
            public UIRichText txtExp;
            public UIRichText txtName;
        }

        /// <summary>
        /// On a hit, returns the stored Cell. On a miss, finds the iconBox, heroStar, heroJob,
        /// txtExp and txtName children under the row, then stores and returns the result. Nothing
        /// is stored until all five lookups have run.
        /// </summary>
        public static Cell Get(GameObject cell) {
            if (CellDict.ContainsKey(cell)) {
                return CellDict[cell];
            }

            Transform t = cell.transform;
            Cell c = new Cell();
            c.iconBox = ObjectUtil.Find("iconBox", t).GetComponent<UIIconBox>();
            c.heroStar = ObjectUtil.Find("heroStar", t).GetComponent<UIHeroStar>();
            c.heroJob = ObjectUtil.Find("heroJob", t).GetComponent<UIHeroJob>();
            c.txtExp = ObjectUtil.Find("txtExp", t).GetComponent<UIRichText>();
            c.txtName = ObjectUtil.Find("txtName", t).GetComponent<UIRichText>();
            CellDict[cell] = c;
            return c;
        }

        /// <summary>
        /// Drops every cached row; a later Get for the same GameObject builds its entry again from
        /// the row's children.
        /// </summary>
        public static void Clear() {
            CellDict.Clear();
        }
    }

    /// <summary>
    /// Uses the same caching scheme as PanelHeroList for the stuff-list rows, but with its own
    /// static dictionary and only the iconBox component per row.
    /// </summary>
    protected static class PanelStuffList {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public struct Cell {
            public UIIconBox iconBox;
        }

        public static Cell Get(GameObject cell) {
            if (CellDict.ContainsKey(cell)) {
                return CellDict[cell];
            }
            Transform t = cell.transform;
            Cell c = new Cell();
            c.iconBox = ObjectUtil.Find("iconBox", t).GetComponent<UIIconBox>();
            CellDict[cell] = c;
            return c;
        }

        public static void Clear() {
            CellDict.Clear();
        }
    }





    /// <summary>
    /// The order matters: the prefab is loaded first so the path lookups below find its children,
    /// and base.Initialite is called last, after every field is set.
    /// </summary>
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var t = base.transform;
		
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIHeroUpgrade", t, false);
		this.mBtnOk = ObjectUtil.Find("btnOk", t).GetComponent<UIZoomButton>();
		// Assigning onClick replaces any click delegate already on this listener instead of adding
		// to it.
		UIEventListener.Get(this.mBtnOk.gameObject).onClick = ButtonClickHandler;
		this.mHeroList = ObjectUtil.Find("heroListContainer/heroList", t).GetComponent<UILoopDraggablePanel>();
		// This is the cell prefab name used for hero rows; PanelHeroList later reads those rows'
		// children by name.
		this.mHeroList.PrefabPath = "UIHeroUpgrade_HeroList_Cell";
		// Both lists subscribe the same two handlers, so those handlers receive events from both
		// panels. Because += is used, a second Initialite call on the same object would subscribe
		// each handler again.
		this.mHeroList.onContentUpdate += OnContentUpdate;
		this.mHeroList.onContentSelected += OnContentSelected;
		this.mEffectHolder = ObjectUtil.Find("heroInfo/effectHolder", t).GetComponent<Transform>();
		this.mHeroExpBar = ObjectUtil.Find("heroInfo/heroExpBar", t).GetComponent<UIProgress>();
		this.mBarAdd = ObjectUtil.Find("heroInfo/heroExpBar/barAdd", t).GetComponent<Transform>();
		this.mHeroIconBox = ObjectUtil.Find("heroInfo/heroIconBox", t).GetComponent<UIIconBox>();
		this.mHeroJob = ObjectUtil.Find("heroInfo/heroJob", t).GetComponent<UIHeroJob>();
		this.mHeroModel = ObjectUtil.Find("heroInfo/heroModel", t).GetComponent<UIModel>();
		this.mTxtAttack = ObjectUtil.Find("heroInfo/heroProps/txtAttack", t).GetComponent<UIRichText>();
		this.mBgProp = ObjectUtil.Find("heroInfo/heroProps/bgProp", t).GetComponent<UISprite>();
		this.mTxtBroken = ObjectUtil.Find("heroInfo/heroProps/txtBroken", t).GetComponent<UIRichText>();
		this.mTxtDefense = ObjectUtil.Find("heroInfo/heroProps/txtDefense", t).GetComponent<UIRichText>();
		this.mTxtHp = ObjectUtil.Find("heroInfo/heroProps/txtHp", t).GetComponent<UIRichText>();
		this.mEffectPanel = ObjectUtil.Find("heroInfo/effectPanel", t).GetComponent<UIPanel>();
		this.mTxtAttackAdd = ObjectUtil.Find("heroInfo/effectPanel/txtAttackAdd", t).GetComponent<UIRichText>();
		this.mTxtExp = ObjectUtil.Find("heroInfo/effectPanel/txtExp", t).GetComponent<UIRichText>();
		this.mTxtBrokenAdd = ObjectUtil.Find("heroInfo/effectPanel/txtBrokenAdd", t).GetComponent<UIRichText>();
		this.mTxtDefenseAdd = ObjectUtil.Find("heroInfo/effectPanel/txtDefenseAdd", t).GetComponent<UIRichText>();
		this.mTxtHeroLevel = ObjectUtil.Find("heroInfo/effectPanel/txtHeroLevel", t).GetComponent<UIRichText>();
		this.mTxtHpAdd = ObjectUtil.Find("heroInfo/effectPanel/txtHpAdd", t).GetComponent<UIRichText>();
		this.mHeroStar = ObjectUtil.Find("heroInfo/heroStar", t).GetComponent<UIHeroStar>();
		this.mStuffList = ObjectUtil.Find("heroInfo/stuffList", t).GetComponent<UILoopDraggablePanel>();
		this.mStuffList.PrefabPath = "UIHeroUpgrade_StuffList_Cell";
		this.mStuffList.onContentUpdate += OnContentUpdate;
		this.mStuffList.onContentSelected += OnContentSelected;
		this.mTexture = ObjectUtil.Find("heroInfo/Texture", t).GetComponent<UITexture>();
		this.mTxtHeroName = ObjectUtil.Find("heroInfo/txtHeroName", t).GetComponent<UIRichText>();
		this.mTxtCost = ObjectUtil.Find("txtCost", t).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
	
	/// <summary>
	/// Empties both static row caches before the base teardown, so the shared dictionaries do not
	/// keep this screen's rows.
	/// </summary>
	protected override void Terminate()
	{
		PanelHeroList.Clear();
		PanelStuffList.Clear();

		base.Terminate();
	}
}
