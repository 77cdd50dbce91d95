/*
 * Loads the rank screen prefab and drives two looping lists: the main ranking list and a tab list.
 * Each list has its own static cache of cell widgets. Both lists share the same update and select
 * handlers, and only the main list also reports clicks. Terminate clears both caches before the
 * base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIRank : UIBase {
	#region Members
	protected UILoopDraggablePanel	mList;
	protected UILoopDraggablePanel	mTabList;
	protected UIZoomButton			mBtnSearch;
	#endregion

	#region Cells

	/// <summary>
	/// Per-cell cache for the main list. Each entry holds the rank, name, level, VIP and power
	/// texts, the icon with its tip, and five Type transforms looked up from the cell.
	/// </summary>
	protected static class PanelList
	{
		private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		public struct Cell{
			public UIRichText			txtVip;
			public Transform			TypeTower;
			public Transform			TypeAchievement;
			public Transform			TypeJJC;
			public Transform			TypeGold;
			public Transform			TypePower;
			public UIRichText			txtFp;
			public UIRichText			txtName;
			public UIRichText			txtRank;
			public UIIconBox			IconBox;
			public UIRichText			txtTip;
			public UIRichText			txtLv;
		}

		/// <summary>
		/// Looks up all twelve parts of a new cell once and stores them. Repeated calls for the
		/// same GameObject return the stored struct copy without further lookups.
		/// </summary>
		public static Cell Get(GameObject cell){

			if(CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}

			var itemTransform = cell.transform;

			var itemUi = new Cell();

			itemUi.txtVip			= ObjectUtil.Find("txtVip",		itemTransform).GetComponent<UIRichText>();
			itemUi.TypeTower		= ObjectUtil.Find("TypeTower",	itemTransform).GetComponent<Transform>();
			itemUi.TypeAchievement	= ObjectUtil.Find("TypeAchievement",	itemTransform).GetComponent<Transform>();
			itemUi.TypeJJC			= ObjectUtil.Find("TypeJJC",	itemTransform).GetComponent<Transform>();
			itemUi.TypeGold			= ObjectUtil.Find("TypeGold",		itemTransform).GetComponent<Transform>();
			itemUi.TypePower		= ObjectUtil.Find("TypePower",	itemTransform).GetComponent<Transform>();
			itemUi.txtFp			= ObjectUtil.Find("txtFp",		itemTransform).GetComponent<UIRichText>();
			itemUi.txtName			= ObjectUtil.Find("txtName",	itemTransform).GetComponent<UIRichText>();
			itemUi.txtRank			= ObjectUtil.Find("txtRank",	itemTransform).GetComponent<UIRichText>();
			itemUi.IconBox			= ObjectUtil.Find("IconBox",	itemTransform).GetComponent<UIIconBox>();
			itemUi.txtTip			= ObjectUtil.Find("IconBox/txtTip",	itemTransform).GetComponent<UIRichText>();
			itemUi.txtLv			= ObjectUtil.Find("txtLv",		itemTransform).GetComponent<UIRichText>();

			CellDict[cell] = itemUi;
			return itemUi;
		}

		public static void Clear(){
			CellDict.Clear();
		}
	}

	/// <summary>
	/// A separate dictionary from PanelList, so tab cells and list cells are cached apart even
	/// though both key on GameObject.
	/// </summary>
	protected static class PanelTabList
	{
		private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		public struct Cell{
			public UIRichText			txtBangName;
			public UISprite				sprBang;
		}

		public static Cell Get(GameObject cell){

			if(CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}

			var itemTransform = cell.transform;

			var itemUi = new Cell();

			itemUi.txtBangName		= ObjectUtil.Find("txtBangName",		itemTransform).GetComponent<UIRichText>();
			itemUi.sprBang			= ObjectUtil.Find("sprBang",		itemTransform).GetComponent<UISprite>();

			CellDict[cell] = itemUi;
			return itemUi;
		}

		public static void Clear(){
			CellDict.Clear();
		}
	}

	#endregion

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{
		var rootTransform = this.transform;

		UIBase.LoadUIPrefab("UI/UIPrefabs/UIRank", rootTransform, false);

		mList = ObjectUtil.Find( "List", rootTransform).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath 	= "UIRank_List_Cell";
		// Only the main list subscribes to OnContentClick.
		mList.onContentClick	+= OnContentClick;
		mList.onContentUpdate	+= OnContentUpdate;
		mList.onContentSelected	+= OnContentSelected;

		mTabList = ObjectUtil.Find( "TabList", rootTransform).GetComponent<UILoopDraggablePanel>();
		mTabList.PrefabPath 	= "UIRank_TabList_Cell";
		// Uses the same handlers as the main list, so those handlers receive updates and
		// selections from both lists.
		mTabList.onContentUpdate	+= OnContentUpdate;
		mTabList.onContentSelected	+= OnContentSelected;

		mBtnSearch = ObjectUtil.Find( "btnSearch", rootTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnSearch.gameObject).onClick = ButtonClickHandler;

		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		// Both caches are static, so each must be cleared here or its entries outlive the window.
		PanelList.Clear();
		PanelTabList.Clear();

		base.Terminate ();
	}
}
