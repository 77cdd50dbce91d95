/*
 * Builds the transformer props screen with two scrolling lists on a left and a right board, an
 * icon with name and level text, a cost label and two buttons. Both buttons go to
 * ButtonClickHandler. Both lists subscribe the same OnContentUpdate and OnContentSelected
 * handlers, so one pair of methods serves either list. Each list has its own static cell cache,
 * PanelLeftList and PanelRightList, and Terminate clears both before the base teardown.
 */
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using UnityEngine;


public class BaseUITransformerProps : UIBase
{
	protected UIZoomButton mBtnDoIt;
	protected UIIconBox mIconBox;
	protected UIRichText mTxtName;
	protected UIRichText mTxtLv;
	protected UILayout mBoard;
	protected UILayout mInnerTitle;
	protected UILoopDraggablePanel mLeftList;
	protected UILayout mInnerTitle1;
	protected UILoopDraggablePanel mRightList;
	protected UIZoomButton mBtnChange;
	protected UIRichText mTxtCost;
	
	/// <summary>
	/// Per-cell cache for the left list, keyed by the cell's GameObject. It is kept apart from
	/// PanelRightList, so cells of the two lists never share entries even though their children
	/// have the same names.
	/// </summary>
	protected static class PanelLeftList
	{
		public struct Cell
		{
			public UIHeroJob job;
			public UISprite sprLock;
			public UISprite propsBg;
			public UIRichText txt;
		}
		
		static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
		
		/// <summary>
		/// A miss resolves job, sprLock, propsBg and txt under the cell and stores them. Later
		/// calls for the same cell return a copy of that stored struct.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			var tf = cell.transform;
			var cc = new Cell();
			cc.job = ObjectUtil.Find("job", tf).GetComponent<UIHeroJob>();
			cc.sprLock = ObjectUtil.Find("sprLock", tf).GetComponent<UISprite>();
			cc.propsBg = ObjectUtil.Find("propsBg", tf).GetComponent<UISprite>();
			cc.txt = ObjectUtil.Find("txt", tf).GetComponent<UIRichText>();
			CellDict[cell] = cc;
			return cc;
		}
		
		public static void Clear()
		{
			CellDict.Clear();
		}
	}
	/// <summary>
	/// Works the same way as PanelLeftList, for cells of the right list.
	/// </summary>
	protected static class PanelRightList
	{
		public struct Cell
		{
			public UIHeroJob job;
			public UISprite propsBg;
			public UISprite sprLock;
			public UIRichText txt;
		}
		
		static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
		
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			var tf = cell.transform;
			var cc = new Cell();
			cc.job = ObjectUtil.Find("job", tf).GetComponent<UIHeroJob>();
			cc.propsBg = ObjectUtil.Find("propsBg", tf).GetComponent<UISprite>();
			cc.sprLock = ObjectUtil.Find("sprLock", tf).GetComponent<UISprite>();
			cc.txt = ObjectUtil.Find("txt", tf).GetComponent<UIRichText>();
			CellDict[cell] = cc;
			return cc;
		}
		
		public static void Clear()
		{
			CellDict.Clear();
		}
	}
	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		var root = this.transform;
		// The prefab is loaded before the lookups, since each path below is resolved beneath root.
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITransformerProps", root, false);
		this.mBtnDoIt = ObjectUtil.Find("btnDoIt", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnDoIt.gameObject).onClick = ButtonClickHandler;
		this.mIconBox = ObjectUtil.Find("IconBox", root).GetComponent<UIIconBox>();
		this.mTxtName = ObjectUtil.Find("IconBox/txtName", root).GetComponent<UIRichText>();
		this.mTxtLv = ObjectUtil.Find("IconBox/txtLv", root).GetComponent<UIRichText>();
		this.mBoard = ObjectUtil.Find("Board", root).GetComponent<UILayout>();
		// Both boards contain a child named innerTitle, and only the full path tells them apart.
		// The right board's one is kept in mInnerTitle1.
		this.mInnerTitle = ObjectUtil.Find("Board/LeftBoard/innerTitle", root).GetComponent<UILayout>();
		this.mLeftList = ObjectUtil.Find("Board/LeftBoard/LeftList", root).GetComponent<UILoopDraggablePanel>();
		this.mLeftList.PrefabPath = "UITransformerProps_LeftList_Cell";
		this.mLeftList.onContentUpdate += OnContentUpdate;
		this.mLeftList.onContentSelected += OnContentSelected;
		this.mInnerTitle1 = ObjectUtil.Find("Board/RightBoard/innerTitle", root).GetComponent<UILayout>();
		this.mRightList = ObjectUtil.Find("Board/RightBoard/RightList", root).GetComponent<UILoopDraggablePanel>();
		this.mRightList.PrefabPath = "UITransformerProps_RightList_Cell";
		this.mRightList.onContentUpdate += OnContentUpdate;
		this.mRightList.onContentSelected += OnContentSelected;
		this.mBtnChange = ObjectUtil.Find("btnChange", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnChange.gameObject).onClick = ButtonClickHandler;
		this.mTxtCost = ObjectUtil.Find("txtCost", root).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
	
	protected override void Terminate()
	{
		// Both static caches are emptied here, because they would otherwise outlive this panel
		// together with its cells.
		PanelLeftList.Clear();
		PanelRightList.Clear();
		base.Terminate();
	}
}
