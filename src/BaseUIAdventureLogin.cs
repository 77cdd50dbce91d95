/*
 * Sets up the adventure-login screen: it loads its prefab, caches the header and two labels, and
 * configures a looping draggable list that builds its cells from the UIAdventureLogin_List_Cell
 * prefab. PanelList caches each cell's child widgets in a static dictionary keyed by the cell's
 * GameObject, filling an entry the first time Get sees that object. Terminate empties that cache.
 */
using System.Collections.Generic;

using UnityEngine;

public class BaseUIAdventureLogin : UIBase
{
	protected static class PanelList
	{
		/// <summary>
		/// Static, so one cache is shared by every instance of this screen; entries remain until
		/// Clear is called.
		/// </summary>
		private static Dictionary<GameObject, Cell> CellDict;

		public struct Cell
		{
			public UISprite Background;

			public UIZoomButton GetButton;

			public UIRichText GotLabel;

			public UIRichText DayLabel;

			public UIIconBox Reward0;

			public UIIconBox Reward1;

			public UISprite Sprite;
		}

		static PanelList()
		{
			PanelList.CellDict = new Dictionary<GameObject, Cell>();
		}

		/// <summary>
		/// Returns the stored Cell on a repeat call; otherwise resolves the seven children by fixed
		/// names, stores the result and returns it. Cell is a struct, so callers get a copy whose
		/// fields point to the same components, and a null cell makes ContainsKey throw.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if (PanelList.CellDict.ContainsKey(cell))
			{
				return PanelList.CellDict[cell];
			}
			Transform transform = cell.transform;
			Cell result = default(Cell);
			result.Background = ObjectUtil.Find("Background", transform).GetComponent<UISprite>();
			result.GetButton = ObjectUtil.Find("GetButton", transform).GetComponent<UIZoomButton>();
			result.GotLabel = ObjectUtil.Find("GotLabel", transform).GetComponent<UIRichText>();
			result.DayLabel = ObjectUtil.Find("DayLabel", transform).GetComponent<UIRichText>();
			result.Reward0 = ObjectUtil.Find("Reward0", transform).GetComponent<UIIconBox>();
			result.Reward1 = ObjectUtil.Find("Reward1", transform).GetComponent<UIIconBox>();
			result.Sprite = ObjectUtil.Find("Sprite", transform).GetComponent<UISprite>();
			PanelList.CellDict[cell] = result;
			return result;
		}

		public static void Clear()
		{
			PanelList.CellDict.Clear();
		}
	}

	protected UIZoomButton mBackButton;

	protected UISprite mImage;

	protected UIRichText mNameLabel;

	protected UIRichText mDayLabel;

	protected UIRichText mDescLabel;

	protected UILoopDraggablePanel mList;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform transform = base.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIAdventureLogin", transform, false);
		mBackButton = ObjectUtil.Find("BackgroundTemplate/BackButton", transform).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage = ObjectUtil.Find("BackgroundTemplate/BackButton/Image", transform).GetComponent<UISprite>();
		mNameLabel = ObjectUtil.Find("BackgroundTemplate/BackButton/NameLabel", transform).GetComponent<UIRichText>();
		mDayLabel = ObjectUtil.Find("DayLabel", transform).GetComponent<UIRichText>();
		mDescLabel = ObjectUtil.Find("DescLabel", transform).GetComponent<UIRichText>();
		mList = ObjectUtil.Find("List", transform).GetComponent<UILoopDraggablePanel>();
		// Set before the handlers are attached, which are added with += and so join any existing
		// subscribers rather than replacing them.
		mList.PrefabPath = "UIAdventureLogin_List_Cell";
		mList.onContentClick += OnContentClick;
		mList.onContentUpdate += OnContentUpdate;
		mList.onContentSelected += OnContentSelected;
		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		// Emptied before the base teardown, so a later Get on any cell resolves its children
		// again.
		PanelList.Clear();
		base.Terminate();
	}
}
