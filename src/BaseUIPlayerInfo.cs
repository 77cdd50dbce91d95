/*
 * Loads the player info prefab, caches its widgets, and drives a looping list whose cell widgets
 * are cached per cell object in the static PanelList. Initialite wires three buttons to the shared
 * click handler and subscribes to the list's update and select events. Terminate clears the cell
 * cache before the base teardown. The content is split into a 'Selected' group, which holds the
 * list, and an 'UnSelected' group, which holds the level, name, experience and VIP widgets.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIPlayerInfo : UIBase, IFix {
	#region Members
	protected UIZoomButton			mBtnBack;
	protected UIRichText			mTxtMC;
	protected UISprite				mSprMc;
	protected Transform				mSelected;
	protected UIIconBox				mIcon1;
	protected UIRichText			mTxtTip;
	protected UILoopDraggablePanel	mList;
	protected UIRichText			mTxtGold;
	protected UIRichText			mTxtMoney;
	protected Transform				mUnSelected;
	protected UIZoomButton			mBtnVipInfo;
	protected UIZoomButton			mBtnMcInfo;
	protected UIProgress			mExpBar;
	protected UIIconBox				mIconBox;
	protected UIRichText			mTxtTip1;
	protected UIRichText			mTxtLv;
	protected UIRichText			mTxtName;
	protected UIRichText			mTxtProgress;
	protected UIRichText			mTxtVip;
	protected UIRichText			mTxtDegree;
	protected UIRichText			mTxtEquipLVLimit;
	protected UIRichText			mTxtFp;
	protected UIRichText			mTxtHeroLVLimit;
	protected UIRichText			mTxtTitle;
	#endregion

	#region Cells

	/// <summary>
	/// Static cache of each list cell's widgets, keyed by the cell GameObject. It is shared by
	/// every instance of this window until Terminate clears it.
	/// </summary>
	protected static class PanelList
	{
		private static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

		public struct Cell{
			public UIIconBox			Icon;
			public UIRichText			txtTip;
		}

		/// <summary>
		/// Finds a cell's Icon and its txtTip child once, then answers later calls for the same
		/// object from the dictionary. Cell is a struct, so callers get a copy, but its fields
		/// still refer to the same components. A null cell makes ContainsKey throw
		/// ArgumentNullException.
		/// </summary>
		public static Cell Get(GameObject cell){

			if(CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}

			var itemTransform = cell.transform;

			var itemUi = new Cell();

			itemUi.Icon				= ObjectUtil.Find("Icon",		itemTransform).GetComponent<UIIconBox>();
			// The tip text is nested under Icon, so its path carries the Icon prefix.
			itemUi.txtTip			= ObjectUtil.Find("Icon/txtTip",	itemTransform).GetComponent<UIRichText>();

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

		UIBase.LoadUIPrefab("UI/UIPrefabs/UIPlayerInfo", rootTransform, false);

		mBtnBack = ObjectUtil.Find( "btnBack", rootTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnBack.gameObject).onClick = ButtonClickHandler;

		mTxtMC = ObjectUtil.Find( "Content/txtMC", rootTransform).GetComponent<UIRichText>();

		mSprMc = ObjectUtil.Find( "Content/SprMc", rootTransform).GetComponent<UISprite>();

		mSelected = ObjectUtil.Find( "Content/Selected", rootTransform).GetComponent<Transform>();

		mIcon1 = ObjectUtil.Find( "Content/Selected/Icon1", rootTransform).GetComponent<UIIconBox>();

		mTxtTip = ObjectUtil.Find( "Content/Selected/Icon1/txtTip", rootTransform).GetComponent<UIRichText>();

		mList = ObjectUtil.Find( "Content/Selected/List", rootTransform).GetComponent<UILoopDraggablePanel>();
		// Names the cell prefab for this list. The paths used in PanelList.Get must match that
		// prefab's children.
		mList.PrefabPath 	= "UIPlayerInfo_List_Cell";
		// += adds to any existing subscribers, unlike the = used for button clicks.
		mList.onContentUpdate	+= OnContentUpdate;
		mList.onContentSelected	+= OnContentSelected;

		mTxtGold = ObjectUtil.Find( "Content/txtGold", rootTransform).GetComponent<UIRichText>();

		mTxtMoney = ObjectUtil.Find( "Content/txtMoney", rootTransform).GetComponent<UIRichText>();

		mUnSelected = ObjectUtil.Find( "Content/UnSelected", rootTransform).GetComponent<Transform>();

		mBtnVipInfo = ObjectUtil.Find( "Content/UnSelected/btnVipInfo", rootTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnVipInfo.gameObject).onClick = ButtonClickHandler;

		mBtnMcInfo = ObjectUtil.Find( "Content/UnSelected/btnMcInfo", rootTransform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnMcInfo.gameObject).onClick = ButtonClickHandler;

		mExpBar = ObjectUtil.Find( "Content/UnSelected/ExpBar", rootTransform).GetComponent<UIProgress>();

		mIconBox = ObjectUtil.Find( "Content/UnSelected/IconBox", rootTransform).GetComponent<UIIconBox>();

		// mTxtTip1 is the tip under the UnSelected IconBox, distinct from mTxtTip under
		// Selected/Icon1.
		mTxtTip1 = ObjectUtil.Find( "Content/UnSelected/IconBox/txtTip", rootTransform).GetComponent<UIRichText>();

		mTxtLv = ObjectUtil.Find( "Content/UnSelected/txtLv", rootTransform).GetComponent<UIRichText>();

		mTxtName = ObjectUtil.Find( "Content/UnSelected/txtName", rootTransform).GetComponent<UIRichText>();

		mTxtProgress = ObjectUtil.Find( "Content/UnSelected/txtProgress", rootTransform).GetComponent<UIRichText>();

		mTxtVip = ObjectUtil.Find( "Content/UnSelected/txtVip", rootTransform).GetComponent<UIRichText>();

		mTxtDegree = ObjectUtil.Find( "Content/txtDegree", rootTransform).GetComponent<UIRichText>();

		mTxtEquipLVLimit = ObjectUtil.Find( "Content/txtEquipLVLimit", rootTransform).GetComponent<UIRichText>();

		mTxtFp = ObjectUtil.Find( "Content/txtFp", rootTransform).GetComponent<UIRichText>();

		mTxtHeroLVLimit = ObjectUtil.Find( "Content/txtHeroLVLimit", rootTransform).GetComponent<UIRichText>();

		mTxtTitle = ObjectUtil.Find( "txtTitle", rootTransform).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		// Cleared before base.Terminate so the static dictionary does not keep entries for this
		// window's cells after it closes.
		PanelList.Clear();

		base.Terminate ();
	}
}
