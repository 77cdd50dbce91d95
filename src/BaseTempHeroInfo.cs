/*
 * Binds the widgets of a hero info template to fields so subclasses can fill them. The first
 * content panel holds the skill area, hero icon, job, model, stars and name, level, power and job
 * texts. The second holds rune and equipment lists and ten stat texts. Initialite finds each
 * widget by its path under the template's transform and wires three looping lists to one shared
 * pair of update and selection handlers. Each list has a static cache from cell GameObject to that
 * cell's widgets, which Get fills lazily and Terminate empties before the base teardown runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseTempHeroInfo : UITemplate
{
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

    /// <summary>
    /// Every path is relative to the template's own transform, and the prefix shows the nesting.
    /// For example, "content1/bxSkill/layoutSkill/skill1" is a child of the mLayoutSkill object,
    /// which sits under mContent1. Renaming or moving a node in the prefab means changing the
    /// matching string here.
    /// </summary>
    protected override void Initialite()
    {
        UnityEngine.Transform transform = base.transform;
        this.mContent1 = ObjectUtil.Find("content1", transform).GetComponent<UIPanel>();
        this.mLayoutSkill = ObjectUtil.Find("content1/bxSkill/layoutSkill", transform).GetComponent<UILayout>();
        this.mSkill1 = ObjectUtil.Find("content1/bxSkill/layoutSkill/skill1", transform).GetComponent<UIIconBox>();
        this.mSkill2 = ObjectUtil.Find("content1/bxSkill/layoutSkill/skill2", transform).GetComponent<UIIconBox>();
        this.mTxtSkill1 = ObjectUtil.Find("content1/bxSkill/layoutSkill/txtSkill1", transform).GetComponent<UIRichText>();
        this.mTxtSkill2 = ObjectUtil.Find("content1/bxSkill/layoutSkill/txtSkill2", transform).GetComponent<UIRichText>();
        this.mLayout = ObjectUtil.Find("content1/bxSkill/layout", transform).GetComponent<UILayout>();
        this.mSkillList = ObjectUtil.Find("content1/bxSkill/layout/skillList", transform).GetComponent<UILoopDraggablePanel>();
        // Each looping list gets its cell prefab name and the two handlers. The skill, rune and
        // equip lists all subscribe the same OnContentUpdate and OnContentSelected methods, so
        // those handlers receive events from all three lists. The subscriptions use +=, so running
        // this method twice would add each handler a second time.
        this.mSkillList.PrefabPath = "TempHeroInfo_SkillList_Cell";
        this.mSkillList.onContentUpdate += this.OnContentUpdate;
        this.mSkillList.onContentSelected += this.OnContentSelected;
        this.mTrigger = ObjectUtil.Find("content1/bxSkill/trigger", transform).GetComponent<UISprite>();
        this.mHeroIconBox = ObjectUtil.Find("content1/heroIconBox", transform).GetComponent<UIIconBox>();
        this.mHeroJob = ObjectUtil.Find("content1/heroJob", transform).GetComponent<UIHeroJob>();
        this.mHeroModel = ObjectUtil.Find("content1/heroModel", transform).GetComponent<UIModel>();
        this.mHeroStar = ObjectUtil.Find("content1/heroStar", transform).GetComponent<UIHeroStar>();
        this.mTxtHeroLevel = ObjectUtil.Find("content1/txtHeroLevel", transform).GetComponent<UIRichText>();
        this.mTxtHeroName = ObjectUtil.Find("content1/txtHeroName", transform).GetComponent<UIRichText>();
        this.mTxtPower = ObjectUtil.Find("content1/txtPower", transform).GetComponent<UIRichText>();
        this.mTxtJobName = ObjectUtil.Find("content1/txtJobName", transform).GetComponent<UIRichText>();
        this.mContent2 = ObjectUtil.Find("content2", transform).GetComponent<UIPanel>();
        this.mRuneList = ObjectUtil.Find("content2/heroRunes/runeList", transform).GetComponent<UILoopDraggablePanel>();
        this.mRuneList.PrefabPath = "TempHeroInfo_RuneList_Cell";
        this.mRuneList.onContentUpdate += this.OnContentUpdate;
        this.mRuneList.onContentSelected += this.OnContentSelected;
        this.mTxtAttack = ObjectUtil.Find("content2/heroProps/txtAttack", transform).GetComponent<UIRichText>();
        this.mTxtEvade = ObjectUtil.Find("content2/heroProps/txtEvade", transform).GetComponent<UIRichText>();
        this.mTxtParry = ObjectUtil.Find("content2/heroProps/txtParry", transform).GetComponent<UIRichText>();
        this.mTxtCritDefense = ObjectUtil.Find("content2/heroProps/txtCritDefense", transform).GetComponent<UIRichText>();
        this.mTxtPierce = ObjectUtil.Find("content2/heroProps/txtPierce", transform).GetComponent<UIRichText>();
        this.mTxtHp = ObjectUtil.Find("content2/heroProps/txtHp", transform).GetComponent<UIRichText>();
        this.mTxtDefense = ObjectUtil.Find("content2/heroProps/txtDefense", transform).GetComponent<UIRichText>();
        this.mTxtBroken = ObjectUtil.Find("content2/heroProps/txtBroken", transform).GetComponent<UIRichText>();
        this.mTxtHit = ObjectUtil.Find("content2/heroProps/txtHit", transform).GetComponent<UIRichText>();
        this.mTxtCrit = ObjectUtil.Find("content2/heroProps/txtCrit", transform).GetComponent<UIRichText>();
        this.mEquipList = ObjectUtil.Find("content2/heroEquips/equipList", transform).GetComponent<UILoopDraggablePanel>();
        this.mEquipList.PrefabPath = "TempHeroInfo_EquipList_Cell";
        this.mEquipList.onContentUpdate += this.OnContentUpdate;
        this.mEquipList.onContentSelected += this.OnContentSelected;
        // Texture and page are looked up at the template root, outside both content panels.
        this.mTexture = ObjectUtil.Find("Texture", transform).GetComponent<UITexture>();
        this.mPage = ObjectUtil.Find("page", transform).GetComponent<UIPageTag>();
    }

    /// <summary>
    /// Empties the three static cell caches, then runs the base teardown. The caches are shared by
    /// every instance, so this also drops entries that another live instance filled. That
    /// instance's next Get for a cell just searches the cell again and caches it anew.
    /// </summary>
    protected override void Terminate()
    {
        PanelSkillList.Clear();
        PanelRuneList.Clear();
        PanelEquipList.Clear();
        base.Terminate();
    }

    /// <summary>
    /// Caches the widgets inside each skill-list cell, so that looking up the cell's children by
    /// path happens once per cell GameObject rather than on every content update.
    /// </summary>
    protected static class PanelSkillList
    {
        /// <summary>
        /// Because this is static, one dictionary serves every instance of this template and of its
        /// subclasses. An entry stays until Clear runs, whatever happens to the template that added
        /// it.
        /// </summary>
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public struct Cell
        {
            public UIRichText txtSkill;
        }

        /// <summary>
        /// The first call for a cell searches its "txtSkill" child, stores the struct and returns
        /// it. Later calls for the same GameObject return the stored struct without searching. Cell
        /// is a struct, so the caller gets a copy: reassigning its field does not change the cache,
        /// but the component it points to is the same object.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            Cell target;
            if (CellDict.ContainsKey(cell))
            {
                target = CellDict[cell];
            }
            else
            {
                UnityEngine.Transform transform = cell.transform;
                target = new Cell
                {
                    txtSkill = ObjectUtil.Find("txtSkill", transform).GetComponent<UIRichText>()
                };
                CellDict[cell] = target;
            }
            return target;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
    /// <summary>
    /// Works like PanelSkillList, but each rune cell caches only its "iconBox" icon box.
    /// </summary>
    protected static class PanelRuneList
    {
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public struct Cell
        {
            public UIIconBox iconBox;
        }

        public static Cell Get(GameObject cell)
        {
            Cell target;
            if (CellDict.ContainsKey(cell))
            {
                target = CellDict[cell];
            }
            else
            {
                UnityEngine.Transform transform = cell.transform;
                target = new Cell
                {
                    iconBox = ObjectUtil.Find("iconBox", transform).GetComponent<UIIconBox>()
                };
                CellDict[cell] = target;
            }
            return target;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
    /// <summary>
    /// Works like PanelRuneList, with its own separate static dictionary for equipment cells, each
    /// caching its "iconBox" child.
    /// </summary>
    protected static class PanelEquipList
    {
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public struct Cell
        {
            public UIIconBox iconBox;
        }

        public static Cell Get(GameObject cell)
        {
            Cell target;
            if (CellDict.ContainsKey(cell))
            {
                target = CellDict[cell];
            }
            else
            {
                UnityEngine.Transform transform = cell.transform;
                target = new Cell
                {
                    iconBox = ObjectUtil.Find("iconBox", transform).GetComponent<UIIconBox>()
                };
                CellDict[cell] = target;
            }
            return target;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
