/*
 * Loads the team prefab under this object's transform and binds two pages. The team info page has
 * hero, bag and equipment upgrade buttons, machine and totem click areas and model points, and
 * paired has and no sub-pages for totem and machine. The hero select page holds a draggable list
 * and a return button. At the root sit five fixed hero slots, each an icon box with job and tip
 * children plus name and value text, and a team count label. Hero list cells are read through a
 * static cache that Terminate clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUITeam : UIBase
{
    /// <summary>
    /// Root of the team info page; the children bound below by paths starting pageTeamInfo/ belong
    /// to it.
    /// </summary>
    protected Transform mPageTeamInfo;
    protected UIZoomButton mBtnHero;
    protected UIZoomButton mBtnBag;
    protected UIZoomButton mBtnEquipUpgrade;
    /// <summary>
    /// Click areas for machine and totem are kept as plain Transforms, while the point fields hold
    /// UIModel components.
    /// </summary>
    protected Transform mClickMachine;
    protected Transform mClickTotem;
    protected UIModel mPointMachine;
    protected UIModel mPointTotem;
    /// <summary>
    /// Totem and machine each have a has and a no sub-page, each bound as a Transform root with its
    /// own tip text; only the has pages also bind a sprite.
    /// </summary>
    protected Transform mSubPageHasTotem;
    protected UISprite mSpTotem;
    protected UIRichText mTxtTotemTip;
    protected Transform mSubPageNoTotem;
    protected UIRichText mTxtNoTotemTip;
    protected Transform mSubPageHasMachine;
    protected UIRichText mTxtMachineTip;
    protected UISprite mSpMachine;
    protected Transform mSubPageNoMachine;
    protected UIRichText mTxtNoMachineTip;
    protected UIRichText mTxtTeamTip;
    protected UIRichText mTxtTitle;
    /// <summary>
    /// Five hero slots, hero0 to hero4. Slot 0's job and tip use the unsuffixed mHeroJob and
    /// mTxtTip, while slots 1 to 4 use fields ending in their digit, e.g. hero2 binds mIconBox2,
    /// mHeroJob2, mTxtTip2, mTxtName2 and mTxtValue2.
    /// </summary>
    protected Transform mHeroList;
    protected UIIconBox mIconBox0;
    protected UIHeroJob mHeroJob;
    protected UIRichText mTxtTip;
    protected UIRichText mTxtName0;
    protected UIRichText mTxtValue0;
    protected UIIconBox mIconBox1;
    protected UIHeroJob mHeroJob1;
    protected UIRichText mTxtTip1;
    protected UIRichText mTxtName1;
    protected UIRichText mTxtValue1;
    protected UIIconBox mIconBox2;
    protected UIHeroJob mHeroJob2;
    protected UIRichText mTxtTip2;
    protected UIRichText mTxtName2;
    protected UIRichText mTxtValue2;
    protected UIIconBox mIconBox3;
    protected UIHeroJob mHeroJob3;
    protected UIRichText mTxtTip3;
    protected UIRichText mTxtName3;
    protected UIRichText mTxtValue3;
    protected UIIconBox mIconBox4;
    protected UIHeroJob mHeroJob4;
    protected UIRichText mTxtTip4;
    protected UIRichText mTxtName4;
    protected UIRichText mTxtValue4;
    protected UIRichText mTxtTeamCount;
    /// <summary>
    /// Root of the hero select page, holding the list and the return button.
    /// </summary>
    protected Transform mPageHeroSelect;
    protected UILoopDraggablePanel mList;
    protected UIZoomButton mBtnReturn;

    /// <summary>
    /// Caches each hero list cell's components by GameObject, so repeated content updates skip the
    /// hierarchy search.
    /// </summary>
    protected static class PanelList
    {
        /// <summary>
        /// Static, so every instance of this class shares it until Clear.
        /// </summary>
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        /// <summary>
        /// On a miss, looks up seven components across the heroInfo and nonHero subtrees plus
        /// IconBox, stores them and returns them; a repeat call returns the stored entry.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if (CellDict.ContainsKey(cell))
            {
                return CellDict[cell];
            }
            else
            {
                Transform objectTransform = cell.transform;

                Cell result = new Cell();
                // GetComponent<Transform>() returns the found object's own transform.
                result.heroInfo = ObjectUtil.Find("heroInfo", objectTransform).GetComponent<Transform>();
                result.HeroJob = ObjectUtil.Find("heroInfo/HeroJob", objectTransform).GetComponent<UIHeroJob>();
                result.HeroStar = ObjectUtil.Find("heroInfo/HeroStar", objectTransform).GetComponent<UIHeroStar>();
                result.txtName = ObjectUtil.Find("heroInfo/txtName", objectTransform).GetComponent<UIRichText>();
                result.nonHero = ObjectUtil.Find("nonHero", objectTransform).GetComponent<Transform>();
                // Both subtrees contain a child named txtName; the one under nonHero is stored as
                // txtName1.
                result.txtName1 = ObjectUtil.Find("nonHero/txtName", objectTransform).GetComponent<UIRichText>();
                // IconBox is found directly under the cell, outside both subtrees.
                result.IconBox = ObjectUtil.Find("IconBox", objectTransform).GetComponent<UIIconBox>();

                CellDict[cell] = result;
                return result;
            }
        }

        public static void Clear()
        {
            CellDict.Clear();
        }

        /// <summary>
        /// A struct, so callers get a copy; changing its fields does not alter the cached entry.
        /// </summary>
        public struct Cell
        {
            public Transform heroInfo;
            public UIHeroJob HeroJob;
            public UIHeroStar HeroStar;
            public UIRichText txtName;
            public Transform nonHero;
            public UIRichText txtName1;
            public UIIconBox IconBox;
        }
    }

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform baseTransform = transform;
        // Loaded before any lookup, since all paths below resolve beneath baseTransform.
        UIBase.LoadUIPrefab("UI/UIPrefabs/UITeam", baseTransform, false);

        mPageTeamInfo = ObjectUtil.Find("pageTeamInfo", baseTransform).GetComponent<Transform>();
        mBtnHero = ObjectUtil.Find("pageTeamInfo/btnHero", baseTransform).GetComponent<UIZoomButton>();
        // onClick is assigned, so this replaces any earlier handler; btnBag, btnEquipUpgrade and
        // btnReturn get the same ButtonClickHandler.
        UIEventListener.Get(mBtnHero.gameObject).onClick = ButtonClickHandler;
        mBtnBag = ObjectUtil.Find("pageTeamInfo/btnBag", baseTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnBag.gameObject).onClick = ButtonClickHandler;
        mBtnEquipUpgrade = ObjectUtil.Find("pageTeamInfo/btnEquipUpgrade", baseTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnEquipUpgrade.gameObject).onClick = ButtonClickHandler;
        mClickMachine = ObjectUtil.Find("pageTeamInfo/clickMachine", baseTransform).GetComponent<Transform>();
        mClickTotem = ObjectUtil.Find("pageTeamInfo/clickTotem", baseTransform).GetComponent<Transform>();
        mPointMachine = ObjectUtil.Find("pageTeamInfo/pointMachine", baseTransform).GetComponent<UIModel>();
        mPointTotem = ObjectUtil.Find("pageTeamInfo/pointTotem", baseTransform).GetComponent<UIModel>();
        mSubPageHasTotem = ObjectUtil.Find("pageTeamInfo/subPageHasTotem", baseTransform).GetComponent<Transform>();
        mSpTotem = ObjectUtil.Find("pageTeamInfo/subPageHasTotem/spTotem", baseTransform).GetComponent<UISprite>();
        mTxtTotemTip = ObjectUtil.Find("pageTeamInfo/subPageHasTotem/txtTotemTip", baseTransform).GetComponent<UIRichText>();
        mSubPageNoTotem = ObjectUtil.Find("pageTeamInfo/subPageNoTotem", baseTransform).GetComponent<Transform>();
        mTxtNoTotemTip = ObjectUtil.Find("pageTeamInfo/subPageNoTotem/txtNoTotemTip", baseTransform).GetComponent<UIRichText>();
        mSubPageHasMachine = ObjectUtil.Find("pageTeamInfo/subPageHasMachine", baseTransform).GetComponent<Transform>();
        mTxtMachineTip = ObjectUtil.Find("pageTeamInfo/subPageHasMachine/txtMachineTip", baseTransform).GetComponent<UIRichText>();
        mSpMachine = ObjectUtil.Find("pageTeamInfo/subPageHasMachine/spMachine", baseTransform).GetComponent<UISprite>();
        mSubPageNoMachine = ObjectUtil.Find("pageTeamInfo/subPageNoMachine", baseTransform).GetComponent<Transform>();
        mTxtNoMachineTip = ObjectUtil.Find("pageTeamInfo/subPageNoMachine/txtNoMachineTip", baseTransform).GetComponent<UIRichText>();
        // Team tip and title live under TempBackground rather than under either page root.
        mTxtTeamTip = ObjectUtil.Find("TempBackground/txtTeamTip", baseTransform).GetComponent<UIRichText>();
        mTxtTitle = ObjectUtil.Find("TempBackground/txtTitle", baseTransform).GetComponent<UIRichText>();
        mHeroList = ObjectUtil.Find("heroList", baseTransform).GetComponent<Transform>();
        // Each slot's job and tip are children of its icon box, so their paths run through that
        // slot's iconBox node.
        mIconBox0 = ObjectUtil.Find("heroList/hero0/iconBox0", baseTransform).GetComponent<UIIconBox>();
        mHeroJob = ObjectUtil.Find("heroList/hero0/iconBox0/heroJob", baseTransform).GetComponent<UIHeroJob>();
        mTxtTip = ObjectUtil.Find("heroList/hero0/iconBox0/txtTip", baseTransform).GetComponent<UIRichText>();
        mTxtName0 = ObjectUtil.Find("heroList/hero0/txtName0", baseTransform).GetComponent<UIRichText>();
        mTxtValue0 = ObjectUtil.Find("heroList/hero0/txtValue0", baseTransform).GetComponent<UIRichText>();
        mIconBox1 = ObjectUtil.Find("heroList/hero1/iconBox1", baseTransform).GetComponent<UIIconBox>();
        mHeroJob1 = ObjectUtil.Find("heroList/hero1/iconBox1/heroJob", baseTransform).GetComponent<UIHeroJob>();
        mTxtTip1 = ObjectUtil.Find("heroList/hero1/iconBox1/txtTip", baseTransform).GetComponent<UIRichText>();
        mTxtName1 = ObjectUtil.Find("heroList/hero1/txtName1", baseTransform).GetComponent<UIRichText>();
        mTxtValue1 = ObjectUtil.Find("heroList/hero1/txtValue1", baseTransform).GetComponent<UIRichText>();
        mIconBox2 = ObjectUtil.Find("heroList/hero2/iconBox2", baseTransform).GetComponent<UIIconBox>();
        mHeroJob2 = ObjectUtil.Find("heroList/hero2/iconBox2/heroJob", baseTransform).GetComponent<UIHeroJob>();
        mTxtTip2 = ObjectUtil.Find("heroList/hero2/iconBox2/txtTip", baseTransform).GetComponent<UIRichText>();
        mTxtName2 = ObjectUtil.Find("heroList/hero2/txtName2", baseTransform).GetComponent<UIRichText>();
        mTxtValue2 = ObjectUtil.Find("heroList/hero2/txtValue2", baseTransform).GetComponent<UIRichText>();
        mIconBox3 = ObjectUtil.Find("heroList/hero3/iconBox3", baseTransform).GetComponent<UIIconBox>();
        mHeroJob3 = ObjectUtil.Find("heroList/hero3/iconBox3/heroJob", baseTransform).GetComponent<UIHeroJob>();
        mTxtTip3 = ObjectUtil.Find("heroList/hero3/iconBox3/txtTip", baseTransform).GetComponent<UIRichText>();
        mTxtName3 = ObjectUtil.Find("heroList/hero3/txtName3", baseTransform).GetComponent<UIRichText>();
        mTxtValue3 = ObjectUtil.Find("heroList/hero3/txtValue3", baseTransform).GetComponent<UIRichText>();
        mIconBox4 = ObjectUtil.Find("heroList/hero4/iconBox4", baseTransform).GetComponent<UIIconBox>();
        mHeroJob4 = ObjectUtil.Find("heroList/hero4/iconBox4/heroJob", baseTransform).GetComponent<UIHeroJob>();
        mTxtTip4 = ObjectUtil.Find("heroList/hero4/iconBox4/txtTip", baseTransform).GetComponent<UIRichText>();
        mTxtName4 = ObjectUtil.Find("heroList/hero4/txtName4", baseTransform).GetComponent<UIRichText>();
        mTxtValue4 = ObjectUtil.Find("heroList/hero4/txtValue4", baseTransform).GetComponent<UIRichText>();
        // The team count label is bound directly under the root, outside both pages.
        mTxtTeamCount = ObjectUtil.Find("txtTeamCount", baseTransform).GetComponent<UIRichText>();
        mPageHeroSelect = ObjectUtil.Find("pageHeroSelect", baseTransform).GetComponent<Transform>();

        mList = ObjectUtil.Find("pageHeroSelect/List", baseTransform).GetComponent<UILoopDraggablePanel>();
        // Cell prefab name for the hero select list; the handlers are added with +=, so existing
        // subscribers stay.
        mList.PrefabPath = "UITeam_List_Cell";
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;

        mBtnReturn = ObjectUtil.Find("pageHeroSelect/btnReturn", baseTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnReturn.gameObject).onClick = ButtonClickHandler;
        // Called last, after all fields are bound.
        base.Initialite(buttonType, tips);
    }

    protected override void Terminate()
    {
        // Clears the static cell cache before base teardown, so cells are looked up again next
        // time; any other live instance loses its entries too.
        PanelList.Clear();
        base.Terminate();
    }
}
