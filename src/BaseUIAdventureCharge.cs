/*
 * Sets up an adventure charge screen: a back button, a target sprite, two text fields and a
 * looping list of entries. Initialite loads the prefab, binds each widget by path and hooks the
 * list. It subscribes to the list's click, update and selection events, while the back button
 * routes to ButtonClickHandler. PanelList caches each cell's six widget references per cell object
 * until Terminate clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIAdventureCharge : UIBase
{
	protected UIZoomButton mBackButton;
	protected UISprite mImage;
	protected UIRichText mNameLabel;
	protected UILoopDraggablePanel mList;
	protected UISprite mSpTarget;
	protected UIRichText mTxtCurrent;
	protected UIRichText mTxtDataTip;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform trans = transform;
		LoadUIPrefab("UI/UIPrefabs/UIAdventureCharge", trans, false);
		// The back button, its image and its label all sit under BackgroundTemplate, so these
		// paths share that root.
		mBackButton =  ObjectUtil.Find( "BackgroundTemplate/BackButton",trans).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage =  ObjectUtil.Find( "BackgroundTemplate/BackButton/Image",trans).GetComponent<UISprite>();
		mNameLabel =  ObjectUtil.Find( "BackgroundTemplate/BackButton/NameLabel",trans).GetComponent<UIRichText>();
		mList =  ObjectUtil.Find( "List",trans).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath = "UIAdventureCharge_List_Cell";
		// Unlike the activity and adventure screens, this list also reports clicks, alongside
		// updates and selections.
		mList.onContentClick += OnContentClick;
		mList.onContentUpdate += OnContentUpdate;
		mList.onContentSelected += OnContentSelected;
		mSpTarget =  ObjectUtil.Find( "spTarget",trans).GetComponent<UISprite>();
		mTxtCurrent =  ObjectUtil.Find( "txtCurrent",trans).GetComponent<UIRichText>();
		mTxtDataTip =  ObjectUtil.Find( "txtDataTip",trans).GetComponent<UIRichText>();
		// The base initializer runs only after every field here has been bound.
		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		PanelList.Clear();
		base.Terminate();
	}

	protected static class PanelList
	{
		public struct Cell
		{
			public UIRichText txtDesc ;
			public UIRichText txtNeedMoney ;
			public UIIconBox iconBox ;
			public UIZoomButton btnGet ;
			public UIZoomButton btnCharge ;
			public UIRichText txtGot ;
		}

		private static Dictionary<GameObject,Cell> CellDict = new Dictionary<GameObject,Cell>();

		/// <summary>
		/// A cache hit returns the stored struct. A miss searches the six children, stores the
		/// result and returns it. Each call hands back a copy, so changing the returned fields
		/// leaves the cache unchanged.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if( CellDict.ContainsKey( cell ) )
			{
				return CellDict[cell];
			}

			var trans = cell.transform;
			var ret = new Cell();
			ret.txtDesc =  ObjectUtil.Find( "txtDesc",trans).GetComponent<UIRichText>();
			ret.txtNeedMoney =  ObjectUtil.Find( "txtNeedMoney",trans).GetComponent<UIRichText>();
			ret.iconBox =  ObjectUtil.Find( "iconBox",trans).GetComponent<UIIconBox>();
			ret.btnGet =  ObjectUtil.Find( "btnGet",trans).GetComponent<UIZoomButton>();
			ret.btnCharge =  ObjectUtil.Find( "btnCharge",trans).GetComponent<UIZoomButton>();
			ret.txtGot =  ObjectUtil.Find( "txtGot",trans).GetComponent<UIRichText>();

			CellDict[cell] = ret ;

			return ret ;
		}

		/// <summary>
		/// This drops entries for all instances, because the dictionary is static.
		/// </summary>
		public static void Clear()
		{
			CellDict.Clear();
		}
	}
}
