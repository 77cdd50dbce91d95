/*
 * Builds a window for asking for help, with an add-friend area, a cancel/ok button row, a title,
 * and a select-friend area holding a looping friend list. Initialite loads the prefab, binds the
 * widgets under this transform, routes both buttons to ButtonClickHandler, wires the list to the
 * shared update and selection handlers, and only then calls the base initialization. PanelList
 * caches the widgets of each friend cell, and Terminate clears that static cache before the base
 * teardown.
 */
using UnityEngine;
using System.Collections.Generic;


public class BaseUIActivityForHelp : UIBase, IFix
{
    protected UnityEngine.Transform mAddFriend;
    protected UILayout mButton;
    protected UIZoomButton mABtnCancel;
    protected UIZoomButton mABtnOk;
    protected UnityEngine.Transform mSelectFriend;
    protected UILoopDraggablePanel mList;
    protected UIRichText mTxtTitle;

    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform transform = base.transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIActivityForHelp", transform, false);
        this.mAddFriend = ObjectUtil.Find("AddFriend", transform).GetComponent<UnityEngine.Transform>();
        this.mButton = ObjectUtil.Find("Button", transform).GetComponent<UILayout>();
        this.mABtnCancel = ObjectUtil.Find("Button/aBtnCancel", transform).GetComponent<UIZoomButton>();
        // onClick is assigned with =, so it replaces any delegate already on that listener. Cancel
        // and Ok share ButtonClickHandler, which receives the clicked GameObject through NGUI's
        // click delegate and so can tell the two apart.
        UIEventListener.Get(this.mABtnCancel.gameObject).onClick = ButtonClickHandler;
        this.mABtnOk = ObjectUtil.Find("Button/aBtnOk", transform).GetComponent<UIZoomButton>();
        UIEventListener.Get(this.mABtnOk.gameObject).onClick = ButtonClickHandler;
        this.mSelectFriend = ObjectUtil.Find("SelectFriend", transform).GetComponent<UnityEngine.Transform>();
        // The list sits two levels down, under SelectFriend/ListArea, so it is shown and hidden
        // together with mSelectFriend.
        this.mList = ObjectUtil.Find("SelectFriend/ListArea/List", transform).GetComponent<UILoopDraggablePanel>();
        this.mList.PrefabPath = "UIActivityForHelp_List_Cell";
        this.mList.onContentUpdate += this.OnContentUpdate;
        this.mList.onContentSelected += this.OnContentSelected;
        this.mTxtTitle = ObjectUtil.Find("txtTitle", transform).GetComponent<UIRichText>();
        // The base initialization runs only after both buttons and the list are wired.
        base.Initialite(buttonType, tips);
    }

    protected override void Terminate()
    {
        PanelList.Clear();
        base.Terminate();
    }

    protected static class PanelList
    {
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
        public struct Cell
        {
            public UnityEngine.Transform friends;
            public UIIconBox iconBox;
            public UILabel TxtPlayerName;
            public UIRichText powerText;
            public UIRichText RTxtLoginTime;
            public UIRichText RTxtMsgDesc;
            public UIRichText Air;
            public UISprite SpriteItem;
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
                // Most cell widgets sit under "friends", and the name and icon sit deeper under
                // "friends/Head". Air and SpriteItem are direct children of the cell, outside the
                // friends node.
                target = new Cell
                {
                    friends = ObjectUtil.Find("friends", transform).GetComponent<UnityEngine.Transform>(),
                    iconBox = ObjectUtil.Find("friends/Head/iconBox", transform).GetComponent<UIIconBox>(),
                    TxtPlayerName = ObjectUtil.Find("friends/Head/TxtPlayerName", transform).GetComponent<UILabel>(),
                    powerText = ObjectUtil.Find("friends/powerText", transform).GetComponent<UIRichText>(),
                    RTxtLoginTime = ObjectUtil.Find("friends/RTxtLoginTime", transform).GetComponent<UIRichText>(),
                    RTxtMsgDesc = ObjectUtil.Find("friends/RTxtMsgDesc", transform).GetComponent<UIRichText>(),
                    Air = ObjectUtil.Find("Air", transform).GetComponent<UIRichText>(),
                    SpriteItem = ObjectUtil.Find("SpriteItem", transform).GetComponent<UISprite>()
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
