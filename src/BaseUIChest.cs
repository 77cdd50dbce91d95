/*
 * Builds a chest dialog from the UIChest prefab, with cancel and OK buttons, a title and a looping
 * list. Both buttons share one click handler. Each list cell's icon box and its txtTip child are
 * found once and cached in a static dictionary, which Terminate clears before base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIChest : UIBase, IFix {
	protected UIZoomButton mBtnCancel;
	protected UIZoomButton mBtnOk;
	protected UILoopDraggablePanel mList;
	protected UIRichText mTxtTitle;

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null) {
		UnityEngine.Transform parentTransform = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIChest", parentTransform, false);
		mBtnCancel = ObjectUtil.Find("btnCancel", parentTransform).GetComponent<UIZoomButton>();
		// Both buttons go to the same handler, which has only the clicked object to tell them
		// apart.
		UIEventListener.Get(mBtnCancel.gameObject).onClick = this.ButtonClickHandler;
		mBtnOk = ObjectUtil.Find("btnOk", parentTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk.gameObject).onClick = this.ButtonClickHandler;
		mList = ObjectUtil.Find("List", parentTransform).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath = "UIChest_List_Cell";
		mList.onContentUpdate += this.OnContentUpdate;
		mList.onContentSelected += this.OnContentSelected;
		mTxtTitle = ObjectUtil.Find("txtTitle", parentTransform).GetComponent<UIRichText>();
		base.Initialite(buttonType, tips);
	}
	
	protected override void Terminate() {
		BaseUIChest.PanelList.Clear();
		base.Terminate();
	}

	protected static class PanelList {
		public struct Cell {
			public UIIconBox IconBox;
			public UIRichText txtTip;
		}

		private static Dictionary<GameObject, PanelList.Cell> CellDict = new Dictionary<GameObject, PanelList.Cell>();

		/// <summary>
		/// The first call for a cell finds IconBox, then txtTip under it, and stores both. Later
		/// calls return a copy of the stored entry.
		/// </summary>
		public static PanelList.Cell Get(GameObject cell) {
			if (PanelList.CellDict.ContainsKey(cell)) {
				return PanelList.CellDict[cell];
			}
			UnityEngine.Transform cellTransform = cell.transform;
			PanelList.Cell data = new PanelList.Cell();
			data.IconBox = ObjectUtil.Find("IconBox", cellTransform).GetComponent<UIIconBox>();
			data.txtTip = ObjectUtil.Find("IconBox/txtTip", cellTransform).GetComponent<UIRichText>();
			PanelList.CellDict[cell] = data;
			return data;
		}
		/// <summary>
		/// Drops every cached cell so no entries outlive this dialog.
		/// </summary>
		public static void Clear() {
			PanelList.CellDict.Clear();
		}
	}
}
