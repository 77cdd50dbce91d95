/*
 * Sets up an adventure compound screen: a back button and a looping list of entry cells.
 * Initialite loads the prefab, binds the back button and its image and label, then hooks the
 * list's click, update and selection events. PanelList caches the eight widget references of each
 * list cell, keyed by the cell object, so the children of a recycled cell are searched only once.
 * Terminate empties that cache and then runs the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIAdventureCompound : UIBase
{
	protected UIZoomButton mBackButton;
	protected UISprite mImage;
	protected UIRichText mNameLabel;
	protected UILoopDraggablePanel mList;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform trans = transform;
		LoadUIPrefab("UI/UIPrefabs/UIAdventureCompound", trans, false);
		mBackButton =  ObjectUtil.Find( "BackgroundTemplate/BackButton",trans).GetComponent<UIZoomButton>();
		// The back button routes to the shared ButtonClickHandler, and the = replaces any handler
		// already set.
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage =  ObjectUtil.Find( "BackgroundTemplate/BackButton/Image",trans).GetComponent<UISprite>();
		mNameLabel =  ObjectUtil.Find( "BackgroundTemplate/BackButton/NameLabel",trans).GetComponent<UIRichText>();
		mList =  ObjectUtil.Find( "List",trans).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath = "UIAdventureCompound_List_Cell";
		// Three list events are added with +=, so a second Initialite would subscribe each handler
		// twice.
		mList.onContentClick += OnContentClick;
		mList.onContentUpdate += OnContentUpdate;
		mList.onContentSelected += OnContentSelected;
		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		// Clearing before the base teardown means no stale cell references survive to the next
		// time the screen opens.
		PanelList.Clear();
		base.Terminate();
	}

	protected static class PanelList
	{
		public struct Cell
		{
			public UIRichText CompletedLabel ;
			public UIRichText DescLabel ;
			public UIZoomButton GoButton ;
			public UIZoomButton GetButton ;
			public UIRichText GetLabel ;
			public UITexture HeroSprite ;
			public UIRichText NameLabel ;
			public UIRichText AddLabel ;
		}

		private static Dictionary<GameObject,Cell> CellDict = new Dictionary<GameObject,Cell>();

		/// <summary>
		/// Each cell object is searched once; repeat calls return the cached struct by value.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if( CellDict.ContainsKey( cell ) )
			{
				return CellDict[cell];
			}

			var trans = cell.transform;
			var ret = new Cell();
			ret.CompletedLabel =  ObjectUtil.Find( "CompletedLabel",trans).GetComponent<UIRichText>();
			ret.DescLabel =  ObjectUtil.Find( "DescLabel",trans).GetComponent<UIRichText>();
			ret.GoButton =  ObjectUtil.Find( "GoButton",trans).GetComponent<UIZoomButton>();
			ret.GetButton =  ObjectUtil.Find( "GetButton",trans).GetComponent<UIZoomButton>();
			// GetLabel is nested under GetButton, so its path includes the button's name.
			ret.GetLabel =  ObjectUtil.Find( "GetButton/GetLabel",trans).GetComponent<UIRichText>();
			ret.HeroSprite =  ObjectUtil.Find( "HeroSprite",trans).GetComponent<UITexture>();
			ret.NameLabel =  ObjectUtil.Find( "NameLabel",trans).GetComponent<UIRichText>();
			ret.AddLabel =  ObjectUtil.Find( "AddLabel",trans).GetComponent<UIRichText>();

			CellDict[cell] = ret ;

			return ret ;
		}

		public static void Clear()
		{
			CellDict.Clear();
		}
	}
}
