/*
 * Sets up the mail list. The UIMail prefab is loaded, a looping list is pointed at the
 * UIMail_List_Cell prefab with click, update and selection handlers attached, and a count label is
 * bound. Cell widgets come from the nested PanelList cache, which finds a cell's eight children on
 * first request and reuses them until Terminate clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIMail : UIBase
{
    protected UILoopDraggablePanel mList = null;
    protected UIRichText mCountLabel = null;
    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        Transform root = transform;

        LoadUIPrefab("UI/UIPrefabs/UIMail", root, false);

        mList = ObjectUtil.Find("List", root).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = "UIMail_List_Cell";
        mList.onContentClick += OnContentClick;
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;

        mCountLabel = ObjectUtil.Find("CountLabel", root).GetComponent<UIRichText>();

        base.Initialite(buttonType, tips);
    }
    protected override void Terminate()
    {
        BaseUIMail.PanelList.Clear();
        base.Terminate();
    }

    protected static class PanelList
    {
        private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public static Cell Get(GameObject cell)
        {
            if (CellDict.ContainsKey(cell))
                return CellDict[cell];

            Transform trans = cell.transform;

            // Cell is a struct, so callers receive a copy; assigning its fields does not change
            // the cached entry, though the widget references inside point to the same components.
            Cell c = new Cell();

            c.GotLabel = ObjectUtil.Find("GotLabel", trans).GetComponent<UIRichText>();

            c.CountdownLabel = ObjectUtil.Find("CountdownLabel", trans).GetComponent<UIRichText>();

            c.State1 = ObjectUtil.Find("State1", trans).GetComponent<UISprite>();

            c.State2 = ObjectUtil.Find("State2", trans).GetComponent<UISprite>();

            c.TitleLabel = ObjectUtil.Find("TitleLabel", trans).GetComponent<UIRichText>();

            c.Background = ObjectUtil.Find("Background", trans).GetComponent<UISprite>();

            // The per-cell delete button is only looked up here; this cache attaches no click
            // listener to it.
            c.DeleteButton = ObjectUtil.Find("DeleteButton", trans).GetComponent<UIZoomButton>();

            c.IconBox = ObjectUtil.Find("IconBox", trans).GetComponent<UIIconBox>();

            CellDict[cell] = c;
            return c;
        }
        public static void Clear()
        {
            CellDict.Clear();
        }
        public struct Cell
        {
            public UIRichText GotLabel;
            public UIRichText CountdownLabel;
            public UISprite State1;
            public UISprite State2;
            public UIRichText TitleLabel;
            public UISprite Background;
            public UIZoomButton DeleteButton;
            public UIIconBox IconBox;
        }

        
    }
}
