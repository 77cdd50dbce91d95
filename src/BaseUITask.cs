/*
 * Loads the task prefab under this object's transform and binds an achievement container. The
 * container holds a draggable achievement list and a layout with a rank button and achievement
 * point text, and the title sits under Background. Achievement list cells are resolved once into
 * five components through a static cache, which Terminate clears before base teardown.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUITask : UIBase
{
    protected Transform mAchievementContainer;
    protected UILoopDraggablePanel mAchievementList;
    protected UILayout mLayout;
    protected UIZoomButton mBtnRank;
    protected UIRichText mTxtAchPoint;
    protected UIRichText mTxtTitle;

    protected static class PanelAchievementList
    {
        /// <summary>
        /// Static: every instance of this class reads and writes the same cache.
        /// </summary>
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        /// <summary>
        /// On a miss, finds the progress number, earned sprite, icon box, content and name under
        /// the cell and caches them; a repeated GameObject returns the stored entry.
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
                result.txtProgressNum = ObjectUtil.Find("txtProgressNum", objectTransform).GetComponent<UIRichText>();
                result.SprEarned = ObjectUtil.Find("SprEarned", objectTransform).GetComponent<UISprite>();
                result.IconBox = ObjectUtil.Find("IconBox", objectTransform).GetComponent<UIIconBox>();
                result.txtContent = ObjectUtil.Find("txtContent", objectTransform).GetComponent<UIRichText>();
                result.txtName = ObjectUtil.Find("txtName", objectTransform).GetComponent<UIRichText>();

                CellDict[cell] = result;
                return result;
            }
        }

        public static void Clear()
        {
            CellDict.Clear();
        }

        /// <summary>
        /// Value type, so each Get result is a copy of the cached references.
        /// </summary>
        public struct Cell
        {
            public UIRichText txtProgressNum;
            public UISprite SprEarned;
            public UIIconBox IconBox;
            public UIRichText txtContent;
            public UIRichText txtName;
        }
    }

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform baseTransform = transform;
        // Loaded before the lookups, which resolve paths under baseTransform.
        UIBase.LoadUIPrefab("UI/UIPrefabs/UITask", baseTransform, false);

        mAchievementContainer = ObjectUtil.Find("AchievementContainer", baseTransform).GetComponent<Transform>();

        mAchievementList = ObjectUtil.Find("AchievementContainer/AchievementList", baseTransform).GetComponent<UILoopDraggablePanel>();
        // Names the cell prefab; the two handlers are added with +=, so they do not replace
        // existing subscribers.
        mAchievementList.PrefabPath = "UITask_AchievementList_Cell";
        mAchievementList.onContentUpdate += OnContentUpdate;
        mAchievementList.onContentSelected += OnContentSelected;
        mLayout = ObjectUtil.Find("AchievementContainer/Layout", baseTransform).GetComponent<UILayout>();
        mBtnRank = ObjectUtil.Find("AchievementContainer/Layout/btnRank", baseTransform).GetComponent<UIZoomButton>();
        // onClick is assigned, replacing any handler already on the rank button's listener.
        UIEventListener.Get(mBtnRank.gameObject).onClick = ButtonClickHandler;
        mTxtAchPoint = ObjectUtil.Find("AchievementContainer/Layout/txtAchPoint", baseTransform).GetComponent<UIRichText>();
        mTxtTitle = ObjectUtil.Find("Background/txtTitle", baseTransform).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }

    protected override void Terminate()
    {
        // Clears cached cells before base teardown; because the cache is static, this also empties
        // it for any other instance.
        PanelAchievementList.Clear();
        base.Terminate();
    }
}
