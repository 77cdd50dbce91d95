/*
 * Loads the record dialog prefab, wires the OK button, and sets up a looping list of record cells.
 * Each cell's play button, separator and text are cached per cell in the static PanelList. The
 * noRecord text and the title are also cached, and Terminate clears the cell cache before the base
 * teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIRecordDialog : UIBase, IFix {
	#region Members
	protected UIZoomButton			mBtnOk;
	protected UILoopDraggablePanel	mList;
	protected UIRichText			mNoRecord;
	protected UIRichText			mTxtTitle;
	#endregion

	#region Cells

	protected static class PanelList
	{
		private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		public struct Cell{
			public UIZoomButton		play;
			public UISprite			Separator;
			public UIRichText		text;
		}

		/// <summary>
		/// The first call for a cell finds its three parts and stores them; later calls return the
		/// stored copy. The play button is only cached here, not wired to any click handler.
		/// </summary>
		public static Cell Get(GameObject cell){

			if(CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}

			var itemTransform = cell.transform;

			var itemUi = new Cell();

			itemUi.play			= ObjectUtil.Find("play",	   itemTransform).GetComponent<UIZoomButton>();
			itemUi.Separator	= ObjectUtil.Find("Separator", itemTransform).GetComponent<UISprite>();
			itemUi.text			= ObjectUtil.Find("text",	   itemTransform).GetComponent<UIRichText>();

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

		UIBase.LoadUIPrefab("UI/UIPrefabs/UIRecordDialog", rootTransform, false);

		mBtnOk = ObjectUtil.Find( "btnOk", rootTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;

		mList = ObjectUtil.Find( "List", rootTransform).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath 	= "UIRecordDialog_List_Cell";
		mList.onContentUpdate	+= OnContentUpdate;
		mList.onContentSelected	+= OnContentSelected;

		mNoRecord = ObjectUtil.Find( "noRecord", rootTransform).GetComponent<UIRichText>();

		mTxtTitle = ObjectUtil.Find( "txtTitle", rootTransform).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		// Clears the static cache so it does not carry this dialog's cells into the next one.
		PanelList.Clear();

		base.Terminate ();
	}
}
