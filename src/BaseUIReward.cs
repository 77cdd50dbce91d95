/*
 * Loads the reward prefab, wires the OK button, and sets up a looping list nested under Layout.
 * Each list cell caches a single icon box in the static PanelList. The rest, title and content
 * texts are cached alongside, and Terminate clears the cell cache before the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIReward : UIBase, IFix {
	#region Members
	protected UIZoomButton			mBtnOk;
	protected UILayout				mLayout;
	protected UILoopDraggablePanel	mList;
	protected UIRichText			mTxtRest;
	protected UIRichText			mTxtTitle;
	protected UIRichText			mTxtContent;
	#endregion

	#region Cells

	protected static class PanelList
	{
		private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		public struct Cell{
			public UIIconBox		IconBox;
		}

		/// <summary>
		/// Each cell's IconBox is looked up once and then served from the dictionary for that
		/// GameObject.
		/// </summary>
		public static Cell Get(GameObject cell){

			if(CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}

			var itemTransform = cell.transform;

			var itemUi = new Cell();

			itemUi.IconBox		= ObjectUtil.Find("IconBox",		itemTransform).GetComponent<UIIconBox>();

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

		UIBase.LoadUIPrefab("UI/UIPrefabs/UIReward", rootTransform, false);

		mBtnOk = ObjectUtil.Find( "btnOk", rootTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnOk.gameObject).onClick = ButtonClickHandler;

		mLayout = ObjectUtil.Find( "Layout", rootTransform).GetComponent<UILayout>();

		// The list is found at 'Layout/List', inside the layout cached just above.
		mList = ObjectUtil.Find( "Layout/List", rootTransform).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath 	= "UIReward_List_Cell";
		mList.onContentUpdate	+= OnContentUpdate;
		mList.onContentSelected	+= OnContentSelected;

		mTxtRest = ObjectUtil.Find( "txtRest", rootTransform).GetComponent<UIRichText>();

		mTxtTitle = ObjectUtil.Find( "txtTitle", rootTransform).GetComponent<UIRichText>();

		mTxtContent = ObjectUtil.Find( "txtContent", rootTransform).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		// The static cache is cleared before base.Terminate so it holds no cells once the window
		// is gone.
		PanelList.Clear();

		base.Terminate ();
	}
}
