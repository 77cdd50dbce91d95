/*
 * Loads the sky tower prefab under this object's transform and binds a model holder and an upper
 * region with five target cells, each a win sprite plus an icon box. The upper region also holds
 * layer name, bar and big-reward sprites. A lower region holds a reward list, a fight button and a
 * level name. Reward list cells resolve their icon box and tip text through a static cache, which
 * Terminate clears before base teardown.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUISkyTower : UIBase, IFix
{
    protected UIModel mModelHolder;
    protected UIRichText mTxtPassTip;
    protected Transform mUpRegion;
    protected UILayout mContinerTarget;
    protected UISprite mSpWin;
    protected UIIconBox mIconBox;
    protected UISprite mSpWin1;
    protected UIIconBox mIconBox1;
    protected UISprite mSpWin2;
    protected UIIconBox mIconBox2;
    protected UISprite mSpWin3;
    protected UIIconBox mIconBox3;
    protected UISprite mSpWin4;
    protected UIIconBox mIconBox4;
    protected UISprite mSpTarget;
    protected UIRichText mTxtLayerName;
    protected UISprite mSpBar;
    protected UISprite mSpBigReward;
    protected Transform mDownRegion;
    protected UILoopDraggablePanel mItemRewardList;
    protected UIZoomButton mBtnFight;
    protected UIRichText mTxtLevelName;

    protected static class PanelItemRewardList
    {
        /// <summary>
        /// Static, shared by every instance of this class; entries persist until Clear.
        /// </summary>
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        /// <summary>
        /// On the first call for a cell, finds TempIconBox and its child txtTip and caches both;
        /// later calls return the cached pair.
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
                result.TempIconBox = ObjectUtil.Find("TempIconBox", objectTransform).GetComponent<UIIconBox>();
                result.txtTip = ObjectUtil.Find("TempIconBox/txtTip", objectTransform).GetComponent<UIRichText>();

                CellDict[cell] = result;
                return result;
            }
        }

        public static void Clear()
        {
            CellDict.Clear();
        }

        /// <summary>
        /// A struct: callers receive a copy, so edits to it do not reach the cache.
        /// </summary>
        public struct Cell
        {
            public UIIconBox TempIconBox;
            public UIRichText txtTip;
        }
    }

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform baseTransform = transform;
        // Loaded first because every lookup below resolves under baseTransform.
        UIBase.LoadUIPrefab("UI/UIPrefabs/UISkyTower", baseTransform, false);

        mModelHolder = ObjectUtil.Find("modelHolder", baseTransform).GetComponent<UIModel>();
        mTxtPassTip = ObjectUtil.Find("txtPassTip", baseTransform).GetComponent<UIRichText>();
        mUpRegion = ObjectUtil.Find("upRegion", baseTransform).GetComponent<Transform>();
        mContinerTarget = ObjectUtil.Find("upRegion/continerTarget", baseTransform).GetComponent<UILayout>();
        // Cell0's sprite and icon box go to the unsuffixed mSpWin and mIconBox; Cell1 to Cell4 map
        // to the fields ending in the same digit, e.g. Cell3/spWin binds mSpWin3.
        mSpWin = ObjectUtil.Find("upRegion/continerTarget/Cell0/spWin", baseTransform).GetComponent<UISprite>();
        mIconBox = ObjectUtil.Find("upRegion/continerTarget/Cell0/iconBox", baseTransform).GetComponent<UIIconBox>();
        mSpWin1 = ObjectUtil.Find("upRegion/continerTarget/Cell1/spWin", baseTransform).GetComponent<UISprite>();
        mIconBox1 = ObjectUtil.Find("upRegion/continerTarget/Cell1/iconBox", baseTransform).GetComponent<UIIconBox>();
        mSpWin2 = ObjectUtil.Find("upRegion/continerTarget/Cell2/spWin", baseTransform).GetComponent<UISprite>();
        mIconBox2 = ObjectUtil.Find("upRegion/continerTarget/Cell2/iconBox", baseTransform).GetComponent<UIIconBox>();
        mSpWin3 = ObjectUtil.Find("upRegion/continerTarget/Cell3/spWin", baseTransform).GetComponent<UISprite>();
        mIconBox3 = ObjectUtil.Find("upRegion/continerTarget/Cell3/iconBox", baseTransform).GetComponent<UIIconBox>();
        mSpWin4 = ObjectUtil.Find("upRegion/continerTarget/Cell4/spWin", baseTransform).GetComponent<UISprite>();
        mIconBox4 = ObjectUtil.Find("upRegion/continerTarget/Cell4/iconBox", baseTransform).GetComponent<UIIconBox>();
        mSpTarget = ObjectUtil.Find("upRegion/spTarget", baseTransform).GetComponent<UISprite>();
        mTxtLayerName = ObjectUtil.Find("upRegion/txtLayerName", baseTransform).GetComponent<UIRichText>();
        mSpBar = ObjectUtil.Find("upRegion/spBar", baseTransform).GetComponent<UISprite>();
        mSpBigReward = ObjectUtil.Find("upRegion/spBigReward", baseTransform).GetComponent<UISprite>();
        mDownRegion = ObjectUtil.Find("downRegion", baseTransform).GetComponent<Transform>();
        mItemRewardList = ObjectUtil.Find("downRegion/itemRewardList", baseTransform).GetComponent<UILoopDraggablePanel>();
        // Prefab name for reward cells; the handlers are added with +=, so they stack on any
        // already attached.
        mItemRewardList.PrefabPath = "UISkyTower_ItemRewardList_Cell";
        mItemRewardList.onContentUpdate += OnContentUpdate;
        mItemRewardList.onContentSelected += OnContentSelected;

        mBtnFight = ObjectUtil.Find("downRegion/btnFight", baseTransform).GetComponent<UIZoomButton>();
        // Assigning onClick replaces any handler the listener already had.
        UIEventListener.Get(mBtnFight.gameObject).onClick = ButtonClickHandler;
        mTxtLevelName = ObjectUtil.Find("downRegion/txtLevelName", baseTransform).GetComponent<UIRichText>();
        // Runs only after every field is bound.
        base.Initialite(buttonType, tips);
    }

    protected override void Terminate()
    {
        // Empties the shared cell cache before base teardown, so a later open rebuilds entries
        // from the cells it is given.
        PanelItemRewardList.Clear();
        base.Terminate();
    }
}
