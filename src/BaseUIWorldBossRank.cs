/*
 * Sets up the world boss ranking window: it loads the prefab, wires the cancel button and
 * configures a looping list whose rows use the UIWorldBossRank_List_Cell prefab. PanelList caches
 * each row's child widgets by the row GameObject, so repeated Get calls for the same row skip the
 * child lookups. The cache is static and is emptied when the window terminates.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUIWorldBossRank : UIBase, IFix
{
    protected UIZoomButton mBtnCancel;
    protected UILoopDraggablePanel mList;
    protected UIRichText mTxtTitle;

    protected override void Initialite(HomeButtonType buttonType, string tips = null)
    {
        var rootTransform = transform;
        LoadUIPrefab("UI/UIPrefabs/UIWorldBossRank", rootTransform, false);

        mBtnCancel = ObjectUtil.Find("BtnCancel", rootTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;

        mList = ObjectUtil.Find("ListArea/List", rootTransform).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = "UIWorldBossRank_List_Cell";
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;
        mTxtTitle = ObjectUtil.Find("txtTitle", rootTransform).GetComponent<UIRichText>();

        base.Initialite(buttonType, tips);
    }

    protected override void Terminate()
    {
        // The dictionary is static, so without this clear it would keep this window's rows as
        // keys, and their widgets referenced, after the window closes.
        PanelList.Clear();
        base.Terminate();
    }

    protected static class PanelList
    {
        private static readonly Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public static Cell Get(GameObject cell)
        {
            // A hit returns the stored entry; a miss resolves all eight widgets once and stores
            // them under this GameObject.
            if (CellDict.ContainsKey(cell))
                return CellDict[cell];
            var t = cell.transform;
            var result = new Cell
                         {
                             txtDmgP = ObjectUtil.Find("txtDmgP", t).GetComponent<UIRichText>(),
                                 SpriteItem = ObjectUtil.Find("SpriteItem", t).GetComponent<UISprite>(),
                                 IconBox = ObjectUtil.Find("IconBox", t).GetComponent<UIIconBox>(),
                                 txtTip = ObjectUtil.Find("IconBox/txtTip", t).GetComponent<UIRichText>(),
                                 txtRank = ObjectUtil.Find("txtRank", t).GetComponent<UILabel>(),
                                 txtMoney = ObjectUtil.Find("txtMoney", t).GetComponent<UILabel>(),
                                 TxtPlayerName = ObjectUtil.Find("TxtPlayerName", t).GetComponent<UILabel>(),
                                 txtGold = ObjectUtil.Find("txtGold", t).GetComponent<UILabel>(),
                         };
            CellDict[cell] = result;
            return result;
        }

        public static void Clear()
        {
            CellDict.Clear();
        }

        /// <summary>
        /// Because Cell is a struct, Get hands back a copy: assigning one of its fields does not
        /// change the cached entry, though both refer to the same components.
        /// </summary>
        public struct Cell
        {
            public UIRichText txtDmgP;
            public UISprite SpriteItem;
            public UIIconBox IconBox;
            public UIRichText txtTip;
            public UILabel txtRank;
            public UILabel txtMoney;
            public UILabel TxtPlayerName;
            public UILabel txtGold;
        }
    }
}
