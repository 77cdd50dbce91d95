/*
 * Prepares the notice board. After loading UINotice, it sets a looping list to spawn
 * UINotice_List_Cell entries, binds a scroll-view panel with a content label inside it and a title
 * label, and caches cell widgets through the nested PanelList. The PanelList dictionary fills
 * lazily per cell GameObject and is emptied in Terminate.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUINotice : UIBase
{
    protected UILoopDraggablePanel mList = null;
    protected UIPanel mScrollView = null;
    protected UIRichText mContentLabel = null;
    protected UIRichText mTitleLabel = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UINotice", root, false);

        mList = ObjectUtil.Find("List", root).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = "UINotice_List_Cell";
        // Only update and selection events are subscribed; unlike the mail and server lists,
        // onContentClick gets no handler here.
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;

        mScrollView = ObjectUtil.Find("ScrollView", root).GetComponent<UIPanel>();

        mContentLabel = ObjectUtil.Find("ScrollView/ContentLabel", root).GetComponent<UIRichText>();

        mTitleLabel = ObjectUtil.Find("TitleLabel", root).GetComponent<UIRichText>();

        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        BaseUINotice.PanelList.Clear();
        base.Terminate();
    }

    protected static class PanelList
    {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public static Cell Get(GameObject cell)
        {
            // A cache hit returns the stored copy without any child search. A miss does four
            // lookups and then stores the result under a key that was absent, so nothing is
            // overwritten.
            if (CellDict.ContainsKey(cell))
                return CellDict[cell];

            Transform trans = cell.transform;

            Cell c = new Cell();

            c.NormalBG = ObjectUtil.Find("NormalBG", trans).GetComponent<UISprite>();

            c.SelectBG = ObjectUtil.Find("SelectBG", trans).GetComponent<UISprite>();

            c.TitleLabel = ObjectUtil.Find("TitleLabel", trans).GetComponent<UIRichText>();

            c.NewSprite = ObjectUtil.Find("NewSprite", trans).GetComponent<UISprite>();

            CellDict[cell] = c;
            return c;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
        public struct Cell
        {
            public UISprite NormalBG;
            public UISprite SelectBG;
            public UIRichText TitleLabel;
            public UISprite NewSprite;
        }

        
    }
}
