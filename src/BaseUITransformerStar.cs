/*
 * Builds the transformer star screen from a confirm button, an effect anchor, a None element, an
 * info widget, a cost text and one scrolling list whose events go to OnContentUpdate and
 * OnContentSelected. PanelList caches six widgets per list cell in a static dictionary keyed by
 * the cell's GameObject, and Terminate empties it before the base teardown.
 */
using System.Collections.Generic;
using System.Resources;
using System.Runtime.CompilerServices;
using UnityEngine;


public class BaseUITransformerStar : UIBase
{
	protected UIZoomButton mBtnOk;
	protected Transform mEffPos;
	protected Transform mNone;
	protected UITransformerInfo mTempTranformerInfo;
	protected UILoopDraggablePanel mList;
	protected UIRichText mTxtCost;
	
	protected static class PanelList
	{
		public struct Cell
		{
			public UIIconBox iconBox;
			public Transform Disabled;
			public UIRichText txtFail;
			public UIRichText txtName;
			public UISprite SprNormal;
			public UIRichText txtPiecesNum;
		}
		
		static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();
		
		/// <summary>
		/// A miss resolves the children under the cell, and a hit returns the stored struct copy.
		/// txtFail is found through Disabled/txtFail, so it has to sit inside that node.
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
			cc.Disabled = ObjectUtil.Find("Disabled", tf).GetComponent<Transform>();
			cc.txtFail = ObjectUtil.Find("Disabled/txtFail", tf).GetComponent<UIRichText>();
			cc.txtName = ObjectUtil.Find("txtName", tf).GetComponent<UIRichText>();
			cc.SprNormal = ObjectUtil.Find("SprNormal", tf).GetComponent<UISprite>();
			cc.txtPiecesNum = ObjectUtil.Find("txtPiecesNum", tf).GetComponent<UIRichText>();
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
		UIBase.LoadUIPrefab("UI/UIPrefabs/UITransformerStar", root, false);
		this.mBtnOk = ObjectUtil.Find("btnOk", root).GetComponent<UIZoomButton>();
		UIEventListener.Get(this.mBtnOk.gameObject).onClick = ButtonClickHandler;
		// EffPos and None are kept as plain Transforms, the nodes themselves, with no widget
		// component.
		this.mEffPos = ObjectUtil.Find("EffPos", root).GetComponent<Transform>();
		this.mNone = ObjectUtil.Find("None", root).GetComponent<Transform>();
		this.mTempTranformerInfo = ObjectUtil.Find("TempTranformerInfo", root).GetComponent<UITransformerInfo>();
		this.mList = ObjectUtil.Find("TempTransformerList/List", root).GetComponent<UILoopDraggablePanel>();
		this.mList.PrefabPath = "UITransformerStar_List_Cell";
		this.mList.onContentUpdate += OnContentUpdate;
		this.mList.onContentSelected += OnContentSelected;
		this.mTxtCost = ObjectUtil.Find("txtCost", root).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
	
	protected override void Terminate()
	{
		// The static cache would otherwise outlive this panel, so it is emptied here.
		PanelList.Clear();
		base.Terminate();
	}
}
