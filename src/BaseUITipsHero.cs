/*
 * Builds the hero tip view from one prefab. A first content panel holds the hero's icon, job,
 * model, star, level, name, power and job-name texts plus a skill area. A second content panel
 * holds ten stat texts, a rune list and an equipment list. The skill, rune and equipment lists are
 * loop scroll panels, each given its own cell prefab and wired to the same update and selection
 * handlers. Three static caches map each cell GameObject to its looked-up child components, so
 * repeated refreshes skip the Find. Terminate empties all three caches before the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;


public class BaseUITipsHero : UIBase
{
    protected UIZoomButton mBtnOk;
    protected UIPanel mContent1;
    protected UILayout mLayoutSkill;
    protected UIIconBox mSkill1;
    protected UIIconBox mSkill2;
    protected UIRichText mTxtSkill1;
    protected UIRichText mTxtSkill2;
    protected UILayout mLayout;
    protected UILoopDraggablePanel mSkillList;
    protected UISprite mTrigger;
    protected UIIconBox mHeroIconBox;
    protected UIHeroJob mHeroJob;
    protected UIModel mHeroModel;
    protected UIHeroStar mHeroStar;
    protected UIRichText mTxtHeroLevel;
    protected UIRichText mTxtHeroName;
    protected UIRichText mTxtPower;
    protected UIRichText mTxtJobName;
    protected UIPanel mContent2;
    protected UILoopDraggablePanel mRuneList;
    protected UIRichText mTxtAttack;
    protected UIRichText mTxtEvade;
    protected UIRichText mTxtParry;
    protected UIRichText mTxtCritDefense;
    protected UIRichText mTxtPierce;
    protected UIRichText mTxtHp;
    protected UIRichText mTxtDefense;
    protected UIRichText mTxtBroken;
    protected UIRichText mTxtHit;
    protected UIRichText mTxtCrit;
    protected UILoopDraggablePanel mEquipList;
    protected UITexture mTexture;
    protected UIPageTag mPage;
    protected UIRichText mTxtTitle;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform view = transform;

        // Loading must come first, because every Find below resolves a path relative to view
        // inside this prefab.
        LoadUIPrefab("UI/UIPrefabs/UITipsHero", view);

		mBtnOk = ObjectUtil.Find("btnOk", view).GetComponent<UIZoomButton>();
		// The click handler is assigned with =, so it replaces any handler already on the OK
		// button.
		UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;
        mContent1 = ObjectUtil.Find("content1", view).GetComponent<UIPanel>();
        mLayoutSkill = ObjectUtil.Find("content1/bxSkill/layoutSkill", view).GetComponent<UILayout>();
        mSkill1 = ObjectUtil.Find("content1/bxSkill/layoutSkill/skill1", view).GetComponent<UIIconBox>();
        mSkill2 = ObjectUtil.Find("content1/bxSkill/layoutSkill/skill2", view).GetComponent<UIIconBox>();
        mTxtSkill1 = ObjectUtil.Find("content1/bxSkill/layoutSkill/txtSkill1", view).GetComponent<UIRichText>();
        mTxtSkill2 = ObjectUtil.Find("content1/bxSkill/layoutSkill/txtSkill2", view).GetComponent<UIRichText>();
        mLayout = ObjectUtil.Find("content1/bxSkill/layout", view).GetComponent<UILayout>();
        mSkillList = ObjectUtil.Find("content1/bxSkill/layout/skillList", view).GetComponent<UILoopDraggablePanel>();
		// A bare prefab name without the folder prefix passed to LoadUIPrefab above, set before
		// the list's events are hooked.
		mSkillList.PrefabPath = "UITipsHero_SkillList_Cell";
		// All three lists attach the same OnContentUpdate and OnContentSelected with +=, so one
		// pair of handlers serves every list.
		mSkillList.onContentUpdate += OnContentUpdate;
        mSkillList.onContentSelected += OnContentSelected;
        mTrigger = ObjectUtil.Find("content1/bxSkill/trigger", view).GetComponent<UISprite>();
        mHeroIconBox = ObjectUtil.Find("content1/heroIconBox", view).GetComponent<UIIconBox>();
        mHeroJob = ObjectUtil.Find("content1/heroJob", view).GetComponent<UIHeroJob>();
        mHeroModel = ObjectUtil.Find("content1/heroModel", view).GetComponent<UIModel>();
        mHeroStar = ObjectUtil.Find("content1/heroStar", view).GetComponent<UIHeroStar>();
        mTxtHeroLevel = ObjectUtil.Find("content1/txtHeroLevel", view).GetComponent<UIRichText>();
        mTxtHeroName = ObjectUtil.Find("content1/txtHeroName", view).GetComponent<UIRichText>();
        mTxtPower = ObjectUtil.Find("content1/txtPower", view).GetComponent<UIRichText>();
        mTxtJobName = ObjectUtil.Find("content1/txtJobName", view).GetComponent<UIRichText>();
        mContent2 = ObjectUtil.Find("content2", view).GetComponent<UIPanel>();
        mRuneList = ObjectUtil.Find("content2/heroRunes/runeList", view).GetComponent<UILoopDraggablePanel>();
		mRuneList.PrefabPath = "UITipsHero_RuneList_Cell";
		mRuneList.onContentUpdate += OnContentUpdate;
        mRuneList.onContentSelected += OnContentSelected;
        mTxtAttack = ObjectUtil.Find("content2/heroProps/txtAttack", view).GetComponent<UIRichText>();
        mTxtEvade = ObjectUtil.Find("content2/heroProps/txtEvade", view).GetComponent<UIRichText>();
        mTxtParry = ObjectUtil.Find("content2/heroProps/txtParry", view).GetComponent<UIRichText>();
        mTxtCritDefense = ObjectUtil.Find("content2/heroProps/txtCritDefense", view).GetComponent<UIRichText>();
        mTxtPierce = ObjectUtil.Find("content2/heroProps/txtPierce", view).GetComponent<UIRichText>();
        mTxtHp = ObjectUtil.Find("content2/heroProps/txtHp", view).GetComponent<UIRichText>();
        mTxtDefense = ObjectUtil.Find("content2/heroProps/txtDefense", view).GetComponent<UIRichText>();
        mTxtBroken = ObjectUtil.Find("content2/heroProps/txtBroken", view).GetComponent<UIRichText>();
        mTxtHit = ObjectUtil.Find("content2/heroProps/txtHit", view).GetComponent<UIRichText>();
        mTxtCrit = ObjectUtil.Find("content2/heroProps/txtCrit", view).GetComponent<UIRichText>();
        mEquipList = ObjectUtil.Find("content2/heroEquips/equipList", view).GetComponent<UILoopDraggablePanel>();
		mEquipList.PrefabPath = "UITipsHero_EquipList_Cell";
		mEquipList.onContentUpdate += OnContentUpdate;
        mEquipList.onContentSelected += OnContentSelected;
        // Texture, page and txtTitle sit at the prefab root, outside both content panels.
        mTexture = ObjectUtil.Find("Texture", view).GetComponent<UITexture>();
        mPage = ObjectUtil.Find("page", view).GetComponent<UIPageTag>();
        mTxtTitle = ObjectUtil.Find("txtTitle", view).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
    }

	#region Const Fields
	/// <summary>
	/// Caches the components of each skill list cell. It is static, so every instance of this class
	/// shares it, and entries live until Clear runs.
	/// </summary>
	protected static class PanelSkillList
	{
		// key = Cell
		private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		/// <summary>
		/// Returns the cached components for a cell and looks them up only on the first request;
		/// for example, a cell refreshed three times costs one Find and two dictionary hits. A null
		/// cell makes ContainsKey throw.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey (cell)) {
				return CellDict [cell];
			}

			Transform view = cell.transform;

			// Declared without new; assigning its only field makes it definitely assigned. Being a
			// struct, callers get a copy, so changing a returned Cell leaves the cached one
			// unchanged.
			Cell panel;
			panel.txtSkill = ObjectUtil.Find ("txtSkill", view).GetComponent<UIRichText> ();

			// No duplicate key can arise here, because a cell already present returned early
			// above.
			CellDict [cell] = panel;

			return panel;
		}

		/// <summary>
		/// Drops every cached entry, so any cell requested afterward is looked up again from
		/// scratch.
		/// </summary>
		public static void Clear()
		{
			CellDict.Clear ();
		}

		public struct Cell
		{
			public UIRichText txtSkill;
		}

	}

	/// <summary>
	/// Same caching scheme as PanelSkillList, keyed by rune list cell and holding that cell's
	/// iconBox.
	/// </summary>
	protected static class PanelRuneList
	{
		// key = Cell
		private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
		
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey (cell)) {
				return CellDict [cell];
			}
			
			Transform view = cell.transform;
			
			Cell panel;
			panel.iconBox = ObjectUtil.Find("iconBox", view).GetComponent<UIIconBox> ();
			
			CellDict [cell] = panel;
			
			return panel;
		}
		
		public static void Clear()
		{
			CellDict.Clear ();
		}
		
		public struct Cell
		{
			public UIIconBox iconBox;
		}
		
	}

	/// <summary>
	/// Same caching scheme as PanelSkillList, keyed by equipment list cell and holding that cell's
	/// iconBox.
	/// </summary>
	protected static class PanelEquipList
	{
		// key = Cell
		private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
		
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey (cell)) {
				return CellDict [cell];
			}
			
			Transform view = cell.transform;
			
			Cell panel;
			panel.iconBox = ObjectUtil.Find("iconBox", view).GetComponent<UIIconBox> ();
			
			CellDict [cell] = panel;
			
			return panel;
		}
		
		public static void Clear()
		{
			CellDict.Clear ();
		}
		
		public struct Cell
		{
			public UIIconBox iconBox;
		}
	}

	#endregion

    /// <summary>
    /// Clears the three static caches before the base teardown. Without this, entries would keep
    /// references to cell GameObjects after the view is gone. Because the caches are static, this
    /// also empties them for any other live instance of this class.
    /// </summary>
    protected override void Terminate()
    {
		BaseUITipsHero.PanelSkillList.Clear ();
		BaseUITipsHero.PanelRuneList.Clear ();
		BaseUITipsHero.PanelEquipList.Clear ();
		
        base.Terminate();
    }
}
