/*
 * Builds an activity selection screen from a prefab and binds its widgets to fields. Initialite
 * loads the layout, looks up six widgets by child path and hooks a looping list. PanelList caches
 * each list cell's widget references, keyed by the cell object, so later updates skip the child
 * searches. Terminate empties that cache before the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIActivitySelect : UIBase
{
	protected UIRichText mDesc;
	protected UITexture mIcon;
	protected UIRichText mOpenText;
	protected UIRichText mTitle;
	protected UILoopDraggablePanel mList;
	protected UIRichText mInfoDesc;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform trans = transform;
		// The lookups below all search beneath trans, so they must run after this load.
		LoadUIPrefab("UI/UIPrefabs/UIActivitySelect", trans, false);
		mDesc =  ObjectUtil.Find( "Cell/desc",trans).GetComponent<UIRichText>();
		mIcon =  ObjectUtil.Find( "Cell/icon",trans).GetComponent<UITexture>();
		mOpenText =  ObjectUtil.Find( "Cell/openText",trans).GetComponent<UIRichText>();
		mTitle =  ObjectUtil.Find( "Cell/title",trans).GetComponent<UIRichText>();
		mList =  ObjectUtil.Find( "Info/List",trans).GetComponent<UILoopDraggablePanel>();
		// Names the prefab the list builds its cells from; it is set before the handlers are
		// hooked.
		mList.PrefabPath = "UIActivitySelect_List_Cell";
		// The handlers are added with +=, so each call to Initialite adds one more subscription.
		mList.onContentUpdate += OnContentUpdate;
		mList.onContentSelected += OnContentSelected;
		mInfoDesc =  ObjectUtil.Find( "Info/infoDesc",trans).GetComponent<UIRichText>();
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
			public UIIconBox iconBox ;
			public UISprite bg ;
			public UIRichText power ;
			public UIRichText text ;
			public UISprite select ;
			public UISprite levelSprite ;
			public UIRichText times ;
		}

		/// <summary>
		/// The cache is static, so every instance shares it. Clear drops all entries at once, and
		/// later Get calls rebuild them on demand.
		/// </summary>
		private static Dictionary<GameObject,Cell> CellDict = new Dictionary<GameObject,Cell>();

		/// <summary>
		/// Returns a copy of the struct: assigning its fields changes neither the cache nor the
		/// widgets. A null cell throws, because Dictionary rejects null keys.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if( CellDict.ContainsKey( cell ) )
			{
				return CellDict[cell];
			}

			var trans = cell.transform;
			var ret = new Cell();
			ret.iconBox =  ObjectUtil.Find( "iconBox",trans).GetComponent<UIIconBox>();
			ret.bg =  ObjectUtil.Find( "bg",trans).GetComponent<UISprite>();
			ret.power =  ObjectUtil.Find( "power",trans).GetComponent<UIRichText>();
			ret.text =  ObjectUtil.Find( "text",trans).GetComponent<UIRichText>();
			ret.select =  ObjectUtil.Find( "select",trans).GetComponent<UISprite>();
			ret.levelSprite =  ObjectUtil.Find( "levelSprite",trans).GetComponent<UISprite>();
			ret.times =  ObjectUtil.Find( "times",trans).GetComponent<UIRichText>();

			CellDict[cell] = ret ;

			return ret ;
		}

		public static void Clear()
		{
			CellDict.Clear();
		}
	}
}
