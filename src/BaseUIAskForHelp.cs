/*
 * Binds the ask-for-help screen. Initialite loads the UIAskForHelp prefab, wires the cancel and
 * invite-all buttons to ButtonClickHandler, and hooks the looping list's update and selection
 * events. Each list row is read through PanelList.Get, which finds a row's children once and
 * caches them by the row's GameObject. Terminate empties that cache before the base teardown.
 */
using System.Collections.Generic;
using UnityEngine;

// gen by uiprefab2cs
public class BaseUIAskForHelp : UIBase, IFix
{
    protected UIZoomButton mBtnCancel;
    protected UIZoomButton mBtnInviteAll;
    protected UILoopDraggablePanel mList;
    protected UIRichText mTxtTitle;
    override protected void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform thisTransform = transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIAskForHelp", thisTransform, false);
        mBtnCancel = ObjectUtil.Find("BtnCancel", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnCancel.gameObject).onClick = ButtonClickHandler;
        mBtnInviteAll = ObjectUtil.Find("BtnInviteAll", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBtnInviteAll.gameObject).onClick = ButtonClickHandler;
        mList = ObjectUtil.Find("ListArea/List", thisTransform).GetComponent<UILoopDraggablePanel>();
        // The list builds its rows from this cell prefab name, and PanelList.Get relies on that
        // prefab's child paths.
        mList.PrefabPath = "UIAskForHelp_List_Cell";
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;
        mTxtTitle = ObjectUtil.Find("txtTitle", thisTransform).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }

    override protected void Terminate()
    {
        // Clearing before base.Terminate drops references to this panel's rows, so the next open
        // starts with an empty cache.
        PanelList.Clear();
        base.Terminate();
    }

    //In order to ensure the use of FindChild reduced to effective, and then initialized only from the cache
    //Usually only storage key of child object's reference in static class.
    //All queries set after the success of the static class. Note that it might be after the attempt and then added to the static class.
    protected static class PanelList
    {
        public struct Cell
        {
            public UIRichText RTxtLoginTime;
            public UIRichText RTxtMsgDesc;
            public UISprite SpriteItem;
            public UIIconBox IconBox;
            public UIRichText txtTip;
            public UIHeroJob HeroJob;
            public UILabel TxtPlayerName;
        }

        /// <summary>
        /// The cache is static, so one dictionary is shared by every instance of this panel and
        /// lasts until Clear. Its keys are the row GameObjects that the looping list hands in.
        /// </summary>
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        public static Cell Get(GameObject cell)
        {
            // A row that was seen before is answered here and skips the Find calls. A null cell
            // makes the dictionary throw ArgumentNullException.
            if(CellDict.ContainsKey(cell))
            {
                return CellDict[cell];
            }

            Transform thisTransform = cell.transform;

            // Cell is a struct, so callers get a copy. Its fields are component references,
            // though, so setting text through them still changes the row.
            Cell temp = new Cell();
            temp.RTxtLoginTime = ObjectUtil.Find("RTxtLoginTime", thisTransform).GetComponent<UIRichText>();
            temp.RTxtMsgDesc = ObjectUtil.Find("RTxtMsgDesc", thisTransform).GetComponent<UIRichText>();
            temp.SpriteItem = ObjectUtil.Find("SpriteItem", thisTransform).GetComponent<UISprite>();
            temp.IconBox = ObjectUtil.Find("IconBox", thisTransform).GetComponent<UIIconBox>();
            temp.txtTip = ObjectUtil.Find("IconBox/txtTip", thisTransform).GetComponent<UIRichText>();
            temp.HeroJob = ObjectUtil.Find("HeroJob", thisTransform).GetComponent<UIHeroJob>();
            temp.TxtPlayerName = ObjectUtil.Find("TxtPlayerName", thisTransform).GetComponent<UILabel>();
            CellDict[cell] = temp;
            return temp;
        }

        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
