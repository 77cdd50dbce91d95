/*
 * Builds the transformer sell screen from a confirm button, an info widget, texts for the selected
 * count and the earnings, a None element and one scrolling list. The list's update and selection
 * events go to OnContentUpdate and OnContentSelected. PanelList keeps a static cache of each
 * cell's icon, gold, core and name widgets, which Terminate empties.
 */
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using UnityEngine;


public class BaseUITransformerSell : UIBase
{
	protected Transform mNone;
	protected UIZoomButton mBtnOk;
	protected UITransformerInfo mTempTranformerInfo;
	protected UIRichText mTxtSelectedNum;
	protected UILoopDraggablePanel mList;
	protected UIRichText mTxtEarned;
	
	protected static class PanelList
	{
		public struct Cell
		{
			public UIIconBox iconBox;
			public UIRichText txtGold;
			public UIRichText txtCore;
			public UIRichText txtName;
		}
		
		static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
		
		/// <summary>
		/// The first call for a cell finds its four children and stores them, and repeat calls
		/// return the stored entry without searching again.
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
			cc.txtGold = ObjectUtil.Find("txtGold", tf).GetComponent<UIRichText>();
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
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITransformerSell", root, false);
		// GetComponent<Transform> yields the found object's own Transform, so mNone is the node
		// itself rather than a widget on it.
		this.mNone = ObjectUtil.Find("None", root).GetComponent<Transform>();
		this.mBtnOk = ObjectUtil.Find("btnOk", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnOk.gameObject).onClick = ButtonClickHandler;
		this.mTempTranformerInfo = ObjectUtil.Find("TempTranformerInfo", root).GetComponent<UITransformerInfo>();
		this.mTxtSelectedNum = ObjectUtil.Find("txtSelectedNum", root).GetComponent<UIRichText>();
		this.mList = ObjectUtil.Find("TempTransformerList/List", root).GetComponent<UILoopDraggablePanel>();
		this.mList.PrefabPath = "UITransformerSell_List_Cell";
		this.mList.onContentUpdate += OnContentUpdate;
		this.mList.onContentSelected += OnContentSelected;
		this.mTxtEarned = ObjectUtil.Find("txtEarned", root).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
	
	protected override void Terminate()
	{
		// This runs before base.Terminate, since the static dictionary outlives this instance.
		PanelList.Clear();
		base.Terminate();
	}
}
