/*
 * Drives an adventure screen with an achievement button, an empty-list placeholder and a looping
 * list of entries. Initialite loads the prefab and binds each widget by its path under this
 * transform. It wires the button's click and the list's update and selection events, then calls
 * the base initializer last. Each list cell's nine widget references are found once and kept in
 * the static PanelList cache. Terminate clears that cache before the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIAdventure : UIBase
{
	protected UIZoomButton mAchievementButton;
	protected Transform mAchievementCount;
	protected UIRichText mAchievementLabel;
	protected Transform mEmpyList;
	protected UILoopDraggablePanel mList;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform trans = transform;
		LoadUIPrefab("UI/UIPrefabs/UIAdventure", trans, false);
		mAchievementButton =  ObjectUtil.Find( "AchievementButton",trans).GetComponent<UIZoomButton>();
		// Assigning with = replaces any click handler already on this listener, unlike the += used
		// for the list events.
		UIEventListener.Get(mAchievementButton.gameObject).onClick = ButtonClickHandler;
		// GetComponent<Transform> returns the found object's own transform, so this field just
		// holds the child node.
		mAchievementCount =  ObjectUtil.Find( "AchievementButton/AchievementCount",trans).GetComponent<Transform>();
		// The label sits two levels down, inside the count node, which itself sits inside the
		// button.
		mAchievementLabel =  ObjectUtil.Find( "AchievementButton/AchievementCount/AchievementLabel",trans).GetComponent<UIRichText>();
		mEmpyList =  ObjectUtil.Find( "EmpyList",trans).GetComponent<Transform>();
		mList =  ObjectUtil.Find( "List",trans).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath = "UIAdventure_List_Cell";
		mList.onContentUpdate += OnContentUpdate;
		mList.onContentSelected += OnContentSelected;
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
			public UIRichText DescLabel ;
			public UISprite Image ;
			public UISprite Border ;
			public UISprite CanGet ;
			public UIIconBox IconBox ;
			public UIRichText txtTip ;
			public UISprite NameBackground ;
			public UIRichText NameLabel ;
			public UIRichText CountLabel ;
		}

		private static Dictionary<GameObject,Cell> CellDict = new Dictionary<GameObject,Cell>();

		/// <summary>
		/// On a miss the cell's children are searched once and the result is stored, so each later
		/// call for the same object is a single dictionary read.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if( CellDict.ContainsKey( cell ) )
			{
				return CellDict[cell];
			}

			var trans = cell.transform;
			var ret = new Cell();
			ret.DescLabel =  ObjectUtil.Find( "DescLabel",trans).GetComponent<UIRichText>();
			ret.Image =  ObjectUtil.Find( "Image",trans).GetComponent<UISprite>();
			ret.Border =  ObjectUtil.Find( "Border",trans).GetComponent<UISprite>();
			ret.CanGet =  ObjectUtil.Find( "CanGet",trans).GetComponent<UISprite>();
			ret.IconBox =  ObjectUtil.Find( "IconBox",trans).GetComponent<UIIconBox>();
			// txtTip is looked up under IconBox, so it is a child of the icon box and not of the
			// cell root.
			ret.txtTip =  ObjectUtil.Find( "IconBox/txtTip",trans).GetComponent<UIRichText>();
			ret.NameBackground =  ObjectUtil.Find( "NameBackground",trans).GetComponent<UISprite>();
			ret.NameLabel =  ObjectUtil.Find( "NameLabel",trans).GetComponent<UIRichText>();
			ret.CountLabel =  ObjectUtil.Find( "CountLabel",trans).GetComponent<UIRichText>();

			CellDict[cell] = ret ;

			return ret ;
		}

		/// <summary>
		/// This empties the cache that every instance shares, not only this screen's entries.
		/// </summary>
		public static void Clear()
		{
			CellDict.Clear();
		}
	}
}
