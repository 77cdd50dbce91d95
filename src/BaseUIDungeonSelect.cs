/*
 * Builds the dungeon selection screen: Initialite loads its prefab, wires four buttons (campbtn
 * and the three difficulty tabs) to ButtonClickHandler, and connects two looping lists, heroes and
 * rewards, to the same OnContentUpdate and OnContentSelected callbacks. The cell widgets of each
 * list are cached by cell GameObject in their own static class, PanelHeroList or PanelRewardList.
 * Terminate empties both caches before the base teardown, so the next Get for any cell finds its
 * widgets again.
 */
using System.Collections.Generic;
/// <summary>
/// ui副本选择界面代码
/// </summary>
public class BaseUIDungeonSelect : UIBase
{
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mCampbtn;
    protected UIModel mHeroModel;
    protected UIRichText mLevelText;
    protected UIRichText mTimes;
    protected UIRichText mExp;
    protected UIRichText mRewardTitle;
    protected UITexture mBg;
    protected UILoopDraggablePanel mHeroList;
    /// <summary>
    /// Tab container holding fb_hard, fb_normal and fb_vhard; each of these buttons has a layout
    /// with a lock sprite beneath it.
    /// </summary>
    protected UILayout mDifficultyTab;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mFb_hard;
    protected UILayout mHardLayout;
    protected UISprite mHardlock;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mFb_normal;
    protected UILayout mNormalLayout;
    protected UISprite mNormallock;
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mFb_vhard;
    protected UILayout mVhardLayout;
    protected UISprite mVhardlock;
    protected UIPanel mSpeak;
    protected UIRichText mHeroText;
    protected UILayout mReward;
    protected UILoopDraggablePanel mRewardList;
    protected UIRichText mTxtTitle;
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform curTransform = transform;
        LoadUIPrefab("UI/UIPrefabs/UIDungeonSelect", curTransform, false);
        mCampbtn = ObjectUtil.Find("campbtn", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCampbtn.gameObject).onClick = ButtonClickHandler;
        mHeroModel = ObjectUtil.Find("dungeoninfo/heroModel", curTransform).GetComponent<UIModel>();
        mLevelText = ObjectUtil.Find("dungeoninfo/levelText", curTransform).GetComponent<UIRichText>();
        mTimes = ObjectUtil.Find("dungeoninfo/times", curTransform).GetComponent<UIRichText>();
        mExp = ObjectUtil.Find("dungeoninfo/exp", curTransform).GetComponent<UIRichText>();
        mRewardTitle = ObjectUtil.Find("dungeoninfo/rewardTitle", curTransform).GetComponent<UIRichText>();
        mBg = ObjectUtil.Find("bg", curTransform).GetComponent<UITexture>();
        mHeroList = ObjectUtil.Find("heroList", curTransform).GetComponent<UILoopDraggablePanel>();
        mHeroList.PrefabPath = "UIDungeonSelect_HeroList_Cell";
        // Unlike the list on the diamond screen, this list does not subscribe to onContentClick;
        // it adds only the update and selection callbacks.
        mHeroList.onContentUpdate += OnContentUpdate;
        mHeroList.onContentSelected += OnContentSelected;
        mDifficultyTab = ObjectUtil.Find("difficultyTab", curTransform).GetComponent<UILayout>();
        mFb_hard = ObjectUtil.Find("difficultyTab/fb_hard", curTransform).GetComponent<UIZoomButton>();
        // campbtn and all three difficulty buttons share ButtonClickHandler; because assignment
        // replaces the listener's delegate, that is each button's only click handler.
        UIEventListener.Get(mFb_hard.gameObject).onClick = ButtonClickHandler;
        mHardLayout = ObjectUtil.Find("difficultyTab/fb_hard/hardLayout", curTransform).GetComponent<UILayout>();
        mHardlock = ObjectUtil.Find("difficultyTab/fb_hard/hardLayout/hardlock", curTransform).GetComponent<UISprite>();
        mFb_normal = ObjectUtil.Find("difficultyTab/fb_normal", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mFb_normal.gameObject).onClick = ButtonClickHandler;
        mNormalLayout = ObjectUtil.Find("difficultyTab/fb_normal/normalLayout", curTransform).GetComponent<UILayout>();
        mNormallock = ObjectUtil.Find("difficultyTab/fb_normal/normalLayout/normallock", curTransform).GetComponent<UISprite>();
        mFb_vhard = ObjectUtil.Find("difficultyTab/fb_vhard", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mFb_vhard.gameObject).onClick = ButtonClickHandler;
        mVhardLayout = ObjectUtil.Find("difficultyTab/fb_vhard/vhardLayout", curTransform).GetComponent<UILayout>();
        mVhardlock = ObjectUtil.Find("difficultyTab/fb_vhard/vhardLayout/vhardlock", curTransform).GetComponent<UISprite>();
        mSpeak = ObjectUtil.Find("speak", curTransform).GetComponent<UIPanel>();
        mHeroText = ObjectUtil.Find("speak/heroText", curTransform).GetComponent<UIRichText>();
        mReward = ObjectUtil.Find("reward", curTransform).GetComponent<UILayout>();
        mRewardList = ObjectUtil.Find("reward/RewardList", curTransform).GetComponent<UILoopDraggablePanel>();
        mRewardList.PrefabPath = "UIDungeonSelect_RewardList_Cell";
        // The reward list reuses the same OnContentUpdate and OnContentSelected as the hero list,
        // so those methods receive events from both lists.
        mRewardList.onContentUpdate += OnContentUpdate;
        mRewardList.onContentSelected += OnContentSelected;
        // The title is found under TempBackground, a node with no field of its own.
        mTxtTitle = ObjectUtil.Find("TempBackground/txtTitle", curTransform).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }
/// <summary>
/// Clears both cell caches before the base teardown; since the caches are static, this empties them
/// for every instance of this screen.
/// </summary>
protected override void Terminate()
    {
        PanelHeroList.Clear();
        PanelRewardList.Clear();
        base.Terminate();
    }
protected static class PanelHeroList
    {
        /// <summary>
        /// Maps each cell GameObject to its widget references; Get fills it lazily and the entries
        /// stay until Clear.
        /// </summary>
        static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();
        public static Cell Get(UnityEngine.GameObject cell)
        {
            // Example: the first Get for a hero cell runs six Finds and stores the result; a
            // repeat call for the same object returns the stored struct without any Find. A null
            // cell makes ContainsKey throw ArgumentNullException.
            if(CellDict.ContainsKey(cell)) 
            { 
                return CellDict[cell]; 
            }
            UnityEngine.Transform mTransform = cell.transform;
            Cell resultCell;
            resultCell = new Cell();
            resultCell.bg = ObjectUtil.Find("bg", mTransform).GetComponent<UISprite>();
            resultCell.iconBox = ObjectUtil.Find("iconBox", mTransform).GetComponent<UIIconBox>();
            resultCell.power = ObjectUtil.Find("power", mTransform).GetComponent<UIRichText>();
            // The go button is collected, but no click listener is attached to it here.
            resultCell.go = ObjectUtil.Find("go", mTransform).GetComponent<UIZoomButton>();
            resultCell.txtDesc = ObjectUtil.Find("txtDesc", mTransform).GetComponent<UIRichText>();
            resultCell.txtName = ObjectUtil.Find("txtName", mTransform).GetComponent<UIRichText>();
            CellDict[cell] = resultCell;
            return resultCell;
        }
public static void Clear()
        {
            CellDict.Clear();
        }
/// <summary>
/// A struct, so callers get a copy: reassigning its fields leaves the cached entry unchanged,
/// though both copies share the same component objects.
/// </summary>
public struct Cell
        {
            public UISprite bg;
            public UIIconBox iconBox;
            public UIRichText power;
            public UIZoomButton go;
            public UIRichText txtDesc;
            public UIRichText txtName;
        }
    }
protected static class PanelRewardList
    {
        /// <summary>
        /// A separate dictionary from PanelHeroList's, so one GameObject could hold a different
        /// entry in each cache.
        /// </summary>
        static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();
        public static Cell Get(UnityEngine.GameObject cell)
        {
            if(CellDict.ContainsKey(cell)) 
            { 
                return CellDict[cell]; 
            }
            UnityEngine.Transform mTransform = cell.transform;
            Cell resultCell;
            resultCell = new Cell();
            resultCell.iconBox = ObjectUtil.Find("iconBox", mTransform).GetComponent<UIIconBox>();
            // txtTip is a child of iconBox, so its path goes through iconBox.
            resultCell.txtTip = ObjectUtil.Find("iconBox/txtTip", mTransform).GetComponent<UIRichText>();
            CellDict[cell] = resultCell;
            return resultCell;
        }
public static void Clear()
        {
            CellDict.Clear();
        }
public struct Cell
        {
            public UIIconBox iconBox;
            public UIRichText txtTip;
        }
    }
}
