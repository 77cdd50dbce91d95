/*
 * Builds the transformer select screen from a return button wired to ButtonClickHandler and one
 * scrolling list whose update and selection events go to OnContentUpdate and OnContentSelected.
 * PanelList caches each cell's icon, in-use sprite and two texts in a static dictionary, which
 * Terminate clears before the base teardown.
 */
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using UnityEngine;


public class BaseUITransformerSelect : UIBase, IFix
{
	protected UIZoomButton mBtnReturn;
	protected UILoopDraggablePanel mList;
	
	protected static class PanelList
	{
		public struct Cell
		{
			public UIIconBox iconBox;
			public UISprite sprUsing;
			public UIRichText txtCore;
			public UIRichText txtName;
		}
		
		static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
		
		/// <summary>
		/// Looks a cell up once by its child names, then returns the stored struct copy on later
		/// calls for that GameObject.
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
			cc.sprUsing = ObjectUtil.Find("sprUsing", tf).GetComponent<UISprite>();
			cc.txtCore = ObjectUtil.Find("txtCore", tf).GetComponent<UIRichText>();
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
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITransformerSelect", root, false);
		this.mBtnReturn = ObjectUtil.Find("btnReturn", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnReturn.gameObject).onClick = ButtonClickHandler;
		this.mList = ObjectUtil.Find("TempTransformerList/List", root).GetComponent<UILoopDraggablePanel>();
		this.mList.PrefabPath = "UITransformerSelect_List_Cell";
		this.mList.onContentUpdate += OnContentUpdate;
		this.mList.onContentSelected += OnContentSelected;
		base.Initialite(buttonType, tips);
	}
	
	protected override void Terminate()
	{
		// The cache is static, so without this it would keep this panel's cells as keys after the
		// panel ends.
		PanelList.Clear();
		base.Terminate();
	}
}
