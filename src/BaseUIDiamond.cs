/*
 * Builds the diamond screen: Initialite loads its prefab, wires the back button to
 * ButtonClickHandler, and connects a looping list of UIDiamond_List_Cell cells to three content
 * callbacks. The widgets of each cell are cached in the static PanelList, keyed by the cell's
 * GameObject; Get fills an entry the first time it sees a cell and Terminate empties the cache.
 */
using System.Collections.Generic;
/// <summary>
/// ui钻石界面代码
/// </summary>
public class BaseUIDiamond : UIBase, IFix
{
    /** <summary>
     <para>culm-click</para>
     </summary> */
    protected UIZoomButton mBackButton;
    protected UILoopDraggablePanel mList;
    protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        UnityEngine.Transform curTransform = transform;
        LoadUIPrefab("UI/UIPrefabs/UIDiamond", curTransform, false);
        mBackButton = ObjectUtil.Find("BackButton", curTransform).GetComponent<UIZoomButton>();
        UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
        mList = ObjectUtil.Find("List", curTransform).GetComponent<UILoopDraggablePanel>();
        mList.PrefabPath = "UIDiamond_List_Cell";
        // += adds to any existing subscription, so running Initialite twice on one object would
        // attach each callback twice.
        mList.onContentClick += OnContentClick;
        mList.onContentUpdate += OnContentUpdate;
        mList.onContentSelected += OnContentSelected;
        base.Initialite(buttonType, tips);
    }
protected override void Terminate()
    {
        PanelList.Clear();
        base.Terminate();
    }
protected static class PanelList
    {
        /// <summary>
        /// Static, so one cache serves every instance of this screen; a Clear from any instance's
        /// Terminate empties it for all of them.
        /// </summary>
        static Dictionary<UnityEngine.GameObject, Cell> CellDict = new Dictionary<UnityEngine.GameObject, Cell>();
        public static Cell Get(UnityEngine.GameObject cell)
        {
            // Example: the first Get for a cell runs seven Finds and stores the struct; later
            // calls for that object return the stored copy; after Clear, the seven Finds run
            // again.
            if(CellDict.ContainsKey(cell)) 
            { 
                return CellDict[cell]; 
            }
            UnityEngine.Transform mTransform = cell.transform;
            Cell resultCell;
            resultCell = new Cell();
            resultCell.GoButton = ObjectUtil.Find("GoButton", mTransform).GetComponent<UIZoomButton>();
            resultCell.CountBox = ObjectUtil.Find("GoButton/CountBox", mTransform).GetComponent<UnityEngine.Transform>();
            resultCell.CountLabel = ObjectUtil.Find("GoButton/CountBox/CountLabel", mTransform).GetComponent<UIRichText>();
            resultCell.DescLabel = ObjectUtil.Find("DescLabel", mTransform).GetComponent<UIRichText>();
            resultCell.IconBox = ObjectUtil.Find("IconBox", mTransform).GetComponent<UIIconBox>();
            resultCell.NameLabel = ObjectUtil.Find("NameLabel", mTransform).GetComponent<UIRichText>();
            resultCell.CompletedLabel = ObjectUtil.Find("CompletedLabel", mTransform).GetComponent<UIRichText>();
            CellDict[cell] = resultCell;
            return resultCell;
        }
public static void Clear()
        {
            CellDict.Clear();
        }
/// <summary>
/// A struct, so Get hands back a copy: changing its fields leaves the cached entry unchanged,
/// though both copies point to the same components.
/// </summary>
public struct Cell
        {
            public UIZoomButton GoButton;
            public UnityEngine.Transform CountBox;
            public UIRichText CountLabel;
            public UIRichText DescLabel;
            public UIIconBox IconBox;
            public UIRichText NameLabel;
            public UIRichText CompletedLabel;
        }
    }
}
