/*
 * Builds the transformer list screen by loading its prefab under the panel's root and resolving
 * six buttons, an info widget and a scrolling list by child path. Every button click goes to
 * ButtonClickHandler, and the list's update and selection events go to OnContentUpdate and
 * OnContentSelected. PanelTList keeps a static cache of each cell's child components, shared by
 * all instances of the class, and Terminate empties it before the base teardown.
 */
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using UnityEngine;


public class BaseUITransformerList : UIBase
{
	protected UILayout mBtnsLayout;
	protected UIZoomButton mBtnLevelup;
	protected UIZoomButton mBtnCombine;
	protected UIZoomButton mBtnStar;
	protected UIZoomButton mBtnUpdate;
	protected UIZoomButton mBtnJoinin;
	protected UIZoomButton mBtnSell;
	protected UITransformerInfo mTempTranformerInfo;
	protected UILoopDraggablePanel mTList;
	
	/// <summary>
	/// Caches each list cell's child components, keyed by the cell's GameObject, so the name
	/// lookups run once per cell rather than on every refresh.
	/// </summary>
	protected static class PanelTList
	{
		public struct Cell
		{
			public UIIconBox iconBox;
			public UISprite sprWhite;
			public UISprite sprUsing;
			public UIRichText txtCore;
			public UIRichText txtWhite;
			public UIRichText txtName;
		}
		
		static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
		
		/// <summary>
		/// On a miss it resolves all six children relative to the cell's transform and stores them,
		/// while a hit returns the stored entry. Cell is a struct, so callers get a copy, and
		/// assigning its fields does not change the cache.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			var tf = cell.transform;
			var cc = new Cell();
			cc.iconBox = ObjectUtil.Find("iconBox", tf).GetComponent<UIIconBox>();
			cc.sprWhite = ObjectUtil.Find("sprWhite", tf).GetComponent<UISprite>();
			cc.sprUsing = ObjectUtil.Find("sprUsing", tf).GetComponent<UISprite>();
			cc.txtCore = ObjectUtil.Find("txtCore", tf).GetComponent<UIRichText>();
			cc.txtWhite = ObjectUtil.Find("txtWhite", tf).GetComponent<UIRichText>();
			cc.txtName = ObjectUtil.Find("txtName", tf).GetComponent<UIRichText>();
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
		// The prefab is loaded first because every Find below resolves a path beneath root.
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITransformerList", root, false);
		this.mBtnsLayout = ObjectUtil.Find("BtnsLayout", root).GetComponent<UILayout>();
		this.mBtnLevelup = ObjectUtil.Find("BtnsLayout/btnLevelup", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnLevelup.gameObject).onClick = ButtonClickHandler;
		this.mBtnCombine = ObjectUtil.Find("BtnsLayout/btnCombine", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnCombine.gameObject).onClick = ButtonClickHandler;
		this.mBtnStar = ObjectUtil.Find("BtnsLayout/btnStar", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnStar.gameObject).onClick = ButtonClickHandler;
		this.mBtnUpdate = ObjectUtil.Find("BtnsLayout/btnUpdate", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnUpdate.gameObject).onClick = ButtonClickHandler;
		this.mBtnJoinin = ObjectUtil.Find("BtnsLayout/btnJoinin", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnJoinin.gameObject).onClick = ButtonClickHandler;
		// Unlike the other five buttons, btnSell sits directly under root, outside BtnsLayout.
		this.mBtnSell = ObjectUtil.Find("btnSell", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnSell.gameObject).onClick = ButtonClickHandler;
		this.mTempTranformerInfo = ObjectUtil.Find("TempTranformerInfo", root).GetComponent<UITransformerInfo>();
		this.mTList = ObjectUtil.Find("TempTransformerList/TList", root).GetComponent<UILoopDraggablePanel>();
		this.mTList.PrefabPath = "UITransformerList_TList_Cell";
		this.mTList.onContentUpdate += OnContentUpdate;
		this.mTList.onContentSelected += OnContentSelected;
		// This is called last, so every field above is already set when the base setup runs.
		base.Initialite(buttonType, tips);
	}
	
	protected override void Terminate()
	{
		// The dictionary is static and would otherwise outlive this panel, keeping its cells as
		// keys.
		PanelTList.Clear();
		base.Terminate();
	}
}
