/*
 * Sets up an adventure fund screen: a back button, a return-pay button, three text fields and a
 * looping list of reward cells. Initialite loads the prefab, binds each widget by path and routes
 * both buttons to ButtonClickHandler. It also subscribes the list's click, update and selection
 * events. PanelList caches each cell's seven widget references per cell object, so recycled cells
 * are searched once. Terminate clears that cache before the base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIAdventureFund : UIBase
{
	protected UIZoomButton mBackButton;
	protected UISprite mImage;
	protected UIRichText mNameLabel;
	protected UIZoomButton mBtnReturnPay;
	protected UIRichText mTxtGotLabel;
	protected UIRichText mTxtReturnValue;
	protected UIRichText mTxtCondition;
	protected UILoopDraggablePanel mList;

	protected override void Initialite(HomeButtonType buttonType, string tips = null)
	{
		Transform trans = transform;
		// Every lookup that follows searches under trans, so this load comes first.
		LoadUIPrefab("UI/UIPrefabs/UIAdventureFund", trans, false);
		mBackButton =  ObjectUtil.Find( "BackgroundTemplate/BackButton",trans).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBackButton.gameObject).onClick = ButtonClickHandler;
		mImage =  ObjectUtil.Find( "BackgroundTemplate/BackButton/Image",trans).GetComponent<UISprite>();
		mNameLabel =  ObjectUtil.Find( "BackgroundTemplate/BackButton/NameLabel",trans).GetComponent<UIRichText>();
		mBtnReturnPay =  ObjectUtil.Find( "btnReturnPay",trans).GetComponent<UIZoomButton>();
		// Both buttons share one handler, and the = overwrites any handler set earlier on each
		// listener.
		UIEventListener.Get(mBtnReturnPay.gameObject).onClick = ButtonClickHandler;
		mTxtGotLabel =  ObjectUtil.Find( "txtGotLabel",trans).GetComponent<UIRichText>();
		mTxtReturnValue =  ObjectUtil.Find( "txtReturnValue",trans).GetComponent<UIRichText>();
		mTxtCondition =  ObjectUtil.Find( "txtCondition",trans).GetComponent<UIRichText>();
		mList =  ObjectUtil.Find( "List",trans).GetComponent<UILoopDraggablePanel>();
		mList.PrefabPath = "UIAdventureFund_List_Cell";
		// Click, update and selection are each added with +=, so every Initialite call adds
		// another subscription.
		mList.onContentClick += OnContentClick;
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
			public UISprite Background ;
			public UIZoomButton GetButton ;
			public UIRichText GotLabel ;
			public UIRichText txtCondition ;
			public UIIconBox Reward0 ;
			public UIRichText txtName ;
			public UISprite Sprite ;
		}

		/// <summary>
		/// Keys are cell objects, so a recycled cell reuses its entry. The dictionary is static and
		/// therefore shared by every instance.
		/// </summary>
		private static Dictionary<GameObject,Cell> CellDict = new Dictionary<GameObject,Cell>();

		/// <summary>
		/// On a miss, the seven children are searched once and stored. A null cell throws, because
		/// Dictionary rejects null keys.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if( CellDict.ContainsKey( cell ) )
			{
				return CellDict[cell];
			}

			var trans = cell.transform;
			var ret = new Cell();
			ret.Background =  ObjectUtil.Find( "Background",trans).GetComponent<UISprite>();
			ret.GetButton =  ObjectUtil.Find( "GetButton",trans).GetComponent<UIZoomButton>();
			ret.GotLabel =  ObjectUtil.Find( "GotLabel",trans).GetComponent<UIRichText>();
			ret.txtCondition =  ObjectUtil.Find( "txtCondition",trans).GetComponent<UIRichText>();
			ret.Reward0 =  ObjectUtil.Find( "Reward0",trans).GetComponent<UIIconBox>();
			ret.txtName =  ObjectUtil.Find( "txtName",trans).GetComponent<UIRichText>();
			ret.Sprite =  ObjectUtil.Find( "Sprite",trans).GetComponent<UISprite>();

			CellDict[cell] = ret ;

			return ret ;
		}

		public static void Clear()
		{
			CellDict.Clear();
		}
	}
}
