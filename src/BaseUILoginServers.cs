/*
 * Builds the server-picker screen. After loading UILoginServers, it configures a looping list that
 * spawns UILoginServers_List_Cell entries and forwards click, update and selection events to the
 * content handlers. It also binds a current-server button and a back button. List cells are
 * resolved through the nested PanelList cache, which maps each cell GameObject to its looked-up
 * widgets so repeated updates skip the child searches; Terminate empties that cache.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUILoginServers : UIBase, IFix
{
    protected UILoopDraggablePanel mList = null;
    protected UIZoomButton mServerButton = null;
    protected UIRichText mNameLabel = null;
    protected UISprite mNewServer = null;
    protected UIRichText mStateLabel = null;
    protected UIZoomButton mBackButton = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UILoginServers", root, false);

        mList = ObjectUtil.Find("List", root).GetComponent<UILoopDraggablePanel>();
        // The handlers are added with +=, so a second Initialite call on the same list would
        // deliver each event twice.
        mList.PrefabPath = "UILoginServers_List_Cell";
        mList.onContentClick += OnContentClick;
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;

        mServerButton = ObjectUtil.Find("ServerButton", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mServerButton.gameObject).onClick = ButtonClickHandler;

        mNameLabel = ObjectUtil.Find("ServerButton/NameLabel", root).GetComponent<UIRichText>();

        mNewServer = ObjectUtil.Find("ServerButton/NewServer", root).GetComponent<UISprite>();

        mStateLabel = ObjectUtil.Find("ServerButton/StateLabel", root).GetComponent<UIRichText>();

        mBackButton = ObjectUtil.Find("BackButton", root).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;

        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        // The cache is static and so shared by every instance of this class; clearing it before
        // base.Terminate drops the closing screen's cells.
        BaseUILoginServers.PanelList.Clear();
        base.Terminate();
    }

    protected static class PanelList
    {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        /// <summary>
        /// Returns the cached Cell for a known GameObject; otherwise it finds the four children
        /// once and stores them. A null cell makes ContainsKey throw.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if (CellDict.ContainsKey(cell))
                return CellDict[cell];

            Transform trans = cell.transform;

            Cell c = new Cell();

            c.ServerButton = ObjectUtil.Find("ServerButton", trans).GetComponent<UIZoomButton>();

            c.NameLabel = ObjectUtil.Find("ServerButton/NameLabel", trans).GetComponent<UIRichText>();

            c.NewServer = ObjectUtil.Find("ServerButton/NewServer", trans).GetComponent<UISprite>();

            c.StateLabel = ObjectUtil.Find("ServerButton/StateLabel", trans).GetComponent<UIRichText>();

            CellDict[cell] = c;
            return c;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
        public struct Cell
        {
            public UIZoomButton ServerButton;
            public UIRichText NameLabel;
            public UISprite NewServer;
            public UIRichText StateLabel;
        }

        
    }
}
