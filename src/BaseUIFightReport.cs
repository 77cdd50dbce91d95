/*
 * Builds the fight report screen. Initialite loads the UIFightReport prefab under this object's
 * transform, finds the return button, the scrolling list and the title inside it, and routes their
 * events to handler methods before running the base setup. List cells are looked up through
 * PanelList, a static cache of per-cell components.
 */
using UnityEngine;

public class BaseUIFightReport : UIBase, IFix
{
	protected UIZoomButton mBtnReturn;
	protected UILoopDraggablePanel mList;
	protected UIRichText mTxtTitle;

	protected static class PanelList
	{
		public struct Cell
		{
			public UIIconBox IconBox;
			public UIRichText txtRank;
			public UIRichText txtContent;
			public UIRichText txtName;
		}

		private static System.Collections.Generic.Dictionary<GameObject, Cell> CellDict = new System.Collections.Generic.Dictionary<GameObject, Cell>();

		/// <summary>
		/// Finds a cell's four child components only on the first request for that GameObject and
		/// stores them, so later calls return the stored struct without searching the children
		/// again.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			Transform trans = cell.transform;
			Cell item = new Cell();

			item.IconBox = ObjectUtil.Find("IconBox", trans).GetComponent<UIIconBox>();
			item.txtRank = ObjectUtil.Find("txtRank", trans).GetComponent<UIRichText>();
			item.txtContent = ObjectUtil.Find("txtContent", trans).GetComponent<UIRichText>();
			item.txtName = ObjectUtil.Find("txtName", trans).GetComponent<UIRichText>();


			CellDict[cell] = item;
			return item;
		}

		public static void Clear()
		{
			CellDict.Clear();
		}
	}

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{		
		Transform parent = this.transform;
		LoadUIPrefab("UI/UIPrefabs/UIFightReport", parent);
		
		mBtnReturn = ObjectUtil.Find("btnReturn", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnReturn.gameObject).onClick = ButtonClickHandler;
		
		mList = ObjectUtil.Find("List", parent).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath = "UIFightReport_List_Cell";
		mList.onContentUpdate += OnContentUpdate;
		mList.onContentSelected += OnContentSelected;

		mTxtTitle = ObjectUtil.Find("txtTitle", parent).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		// PanelList's map is static and outlives any one instance, so it is emptied here when the
		// screen terminates.
		PanelList.Clear();
		base.Terminate();
	}
}
