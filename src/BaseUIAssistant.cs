using System.Collections.Generic;
using UnityEngine;

// gen by uiprefab2cs
public class BaseUIAssistant : UIBase, IFix
{
    protected UIZoomButton mCancelButton;
    protected UILoopDraggablePanel mList;
    protected UIRichText mTitle;
    override protected void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform thisTransform = transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIAssistant", thisTransform, false);
        mCancelButton = ObjectUtil.Find("CancelButton", thisTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mCancelButton.gameObject).onClick = ButtonClickHandler;
        mList = ObjectUtil.Find("List", thisTransform).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = "UIAssistant_List_Cell";
        // This list also wires onContentClick, unlike the lottery and help lists, so subclasses
        // must supply OnContentClick.
        mList.onContentClick += OnContentClick;
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;
        mTitle = ObjectUtil.Find("Title", thisTransform).GetComponent<UIRichText>();
        base.Initialite(buttonType, tips);
    }

    override protected void Terminate()
    {
        // Clears the cache before base teardown so the static dictionary holds no cells from a
        // closed screen.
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
            public UIZoomButton GoButton;
            public UIIconBox IconBox;
            public UIRichText txtTip;
            public UISprite Separator;
            public UISprite Icon;
            public UIRichText DescLabel;
            public UIRichText NameLabel;
        }

        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        /// <summary>
        /// Finds each cell's widgets only once. GoButton gets no click listener here, so its clicks
        /// must be wired elsewhere.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if(CellDict.ContainsKey(cell))
            {
                return CellDict[cell];
            }

            Transform thisTransform = cell.transform;

            Cell temp = new Cell();
            temp.GoButton = ObjectUtil.Find("GoButton", thisTransform).GetComponent<UIZoomButton>();
            temp.IconBox = ObjectUtil.Find("IconBox", thisTransform).GetComponent<UIIconBox>();
            temp.txtTip = ObjectUtil.Find("IconBox/txtTip", thisTransform).GetComponent<UIRichText>();
            temp.Separator = ObjectUtil.Find("Separator", thisTransform).GetComponent<UISprite>();
            temp.Icon = ObjectUtil.Find("Icon", thisTransform).GetComponent<UISprite>();
            temp.DescLabel = ObjectUtil.Find("DescLabel", thisTransform).GetComponent<UIRichText>();
            temp.NameLabel = ObjectUtil.Find("NameLabel", thisTransform).GetComponent<UIRichText>();
            // Written only after all lookups succeed, so a partial entry is never cached.
            CellDict[cell] = temp;
            return temp;
        }

        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
