/*
 * Builds the friend screen from the UIFriend prefab under this object's transform. Initialite
 * fetches widgets by path from two top-level branches, Exist and None. These hold the AllList
 * panel, the chat box, the system list, the selection cell details and the add buttons. The base
 * setup runs once every field is set. Both scrolling lists feed one pair of content handlers, and
 * each list has its own static cache of per-cell components, PanelAllList and PanelSysList, which
 * Terminate empties together.
 */
using UnityEngine;

public class BaseUIFriend : UIBase
{
	protected Transform mExist;
	protected Transform mAllMsgContainer;
	protected UILoopDraggablePanel mAllList;
	protected UIZoomButton mBtnAdd;
	protected UIRichText mNumbers;
	protected Transform mSingleMsgContainer;
	protected Transform mFriendsMsgContainer;
	protected UIChatBox mUIChatBox;
	protected Transform mSystemMsgContainer;
	protected UILoopDraggablePanel mSysList;
	protected Transform mSelectionCell;
	protected UIIconBox mSysIconBox;
	protected UIZoomButton mBtnAccept;
	protected UIZoomButton mBtnSend;
	protected Transform mEnergyContainer;
	protected UIHeroJob mHeroJob;
	protected UIRichText mTxtFp;
	protected UIIconBox mUserIconBox;
	protected Transform mTagGiven;
	protected Transform mTagAccepted;
	protected Transform mNone;
	protected UIZoomButton mBtnNoneAdd;

	/// <summary>
	/// Caches the components of AllList cells. The map is static, so it is shared by every instance
	/// and lasts until Clear.
	/// </summary>
	protected static class PanelAllList
	{
		public struct Cell
		{
			public Transform NewNumber;
			public UIHeroJob HeroJob;
			public UIIconBox IconBox;
			public Transform Swipe;
			public UIZoomButton btnDel;
			public Transform SwipeNone;
			public UIZoomButton btnAccept;
			public UIZoomButton btnSend;
			public Transform Tags;
			public UIRichText txtFp;
			public UIIconBox IconBox1;
		}
		
		private static System.Collections.Generic.Dictionary<GameObject, Cell> CellDict = new System.Collections.Generic.Dictionary<GameObject, Cell>();
		
		/// <summary>
		/// On the first request for a GameObject, this finds eleven children and stores them; later
		/// requests return the stored struct without searching again. Every path is looked up on
		/// that first use, including paths under both the UserSelectionCell and SysSelectionCell
		/// branches.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			Transform trans = cell.transform;
			Cell item = new Cell();
			
			item.NewNumber = ObjectUtil.Find("NewNumber", trans).GetComponent<Transform>();
			
			item.HeroJob = ObjectUtil.Find("UserSelectionCell/HeroJob", trans).GetComponent<UIHeroJob>();
			
			item.IconBox = ObjectUtil.Find("UserSelectionCell/IconBox", trans).GetComponent<UIIconBox>();
			
			item.Swipe = ObjectUtil.Find("UserSelectionCell/Swipe", trans).GetComponent<Transform>();
			
			item.btnDel = ObjectUtil.Find("UserSelectionCell/Swipe/btnDel", trans).GetComponent<UIZoomButton>();
			
			item.SwipeNone = ObjectUtil.Find("UserSelectionCell/SwipeNone", trans).GetComponent<Transform>();
			
			item.btnAccept = ObjectUtil.Find("UserSelectionCell/SwipeNone/btnAccept", trans).GetComponent<UIZoomButton>();
			
			item.btnSend = ObjectUtil.Find("UserSelectionCell/SwipeNone/btnSend", trans).GetComponent<UIZoomButton>();
			
			item.Tags = ObjectUtil.Find("UserSelectionCell/Tags", trans).GetComponent<Transform>();
			
			item.txtFp = ObjectUtil.Find("UserSelectionCell/txtFp", trans).GetComponent<UIRichText>();
			
			// IconBox1 is the IconBox under SysSelectionCell, named apart from the IconBox under
			// UserSelectionCell stored above.
			item.IconBox1 = ObjectUtil.Find("SysSelectionCell/IconBox", trans).GetComponent<UIIconBox>();
			
			
			CellDict[cell] = item;
			return item;
		}
		
		public static void Clear()
		{
			CellDict.Clear();
		}
	}

	/// <summary>
	/// Uses the same caching scheme for SysList cells, held in a separate map, so one GameObject
	/// can have an entry in each cache without a clash.
	/// </summary>
	protected static class PanelSysList
	{
		public struct Cell
		{
			public UIIconBox IconBox;
			public UILabel txtName;
			public UIZoomButton btnAdd;
			public UIZoomButton btnRefuse;
			public UIHeroJob HeroJob;
			public UIRichText txtTime;
		}
		
		private static System.Collections.Generic.Dictionary<GameObject, Cell> CellDict = new System.Collections.Generic.Dictionary<GameObject, Cell>();
		
		/// <summary>
		/// Finds six children directly under the cell the first time it is seen and returns the
		/// cached struct afterwards.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			Transform trans = cell.transform;
			Cell item = new Cell();
			
			item.IconBox = ObjectUtil.Find("IconBox", trans).GetComponent<UIIconBox>();
			
			item.txtName = ObjectUtil.Find("txtName", trans).GetComponent<UILabel>();

			item.btnAdd = ObjectUtil.Find("btnAdd", trans).GetComponent<UIZoomButton>();

			item.btnRefuse = ObjectUtil.Find("btnRefuse", trans).GetComponent<UIZoomButton>();
			
			item.HeroJob = ObjectUtil.Find("HeroJob", trans).GetComponent<UIHeroJob>();
			
			item.txtTime = ObjectUtil.Find("txtTime", trans).GetComponent<UIRichText>();
			
			
			CellDict[cell] = item;
			return item;
		}
		
		public static void Clear()
		{
			CellDict.Clear();
		}
	}

	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
	{		
		Transform parent = this.transform;
		LoadUIPrefab("UI/UIPrefabs/UIFriend", parent);
		
		mExist = ObjectUtil.Find("Exist", parent).GetComponent<Transform>();
		
		mAllMsgContainer = ObjectUtil.Find("Exist/AllMsgContainer", parent).GetComponent<Transform>();
		
		mAllList = ObjectUtil.Find("Exist/AllMsgContainer/AllList", parent).GetComponent<UILoopDraggablePanel>();
		mAllList.PrefabPath = "UIFriend_AllList_Cell";
		// The same OnContentUpdate and OnContentSelected handlers are added to SysList below, so
		// one pair of handlers receives events from both lists.
		mAllList.onContentUpdate += OnContentUpdate;
		mAllList.onContentSelected += OnContentSelected;
		
		mBtnAdd = ObjectUtil.Find("Exist/Controls/btnAdd", parent).GetComponent<UIZoomButton>();
		// onClick is assigned rather than added to, so it replaces any handler already on this
		// listener. All four buttons wired in this method share ButtonClickHandler.
		UIEventListener.Get(mBtnAdd.gameObject).onClick = ButtonClickHandler;
		
		mNumbers = ObjectUtil.Find("Exist/Numbers", parent).GetComponent<UIRichText>();
		
		mSingleMsgContainer = ObjectUtil.Find("Exist/SingleMsgContainer", parent).GetComponent<Transform>();
		
		// Paths nest: FriendsMsgContainer sits inside SingleMsgContainer, and the chat box sits
		// inside FriendsMsgContainer.
		mFriendsMsgContainer = ObjectUtil.Find("Exist/SingleMsgContainer/FriendsMsgContainer", parent).GetComponent<Transform>();
		
		mUIChatBox = ObjectUtil.Find("Exist/SingleMsgContainer/FriendsMsgContainer/UIChatBox", parent).GetComponent<UIChatBox>();
		
		mSystemMsgContainer = ObjectUtil.Find("Exist/SingleMsgContainer/SystemMsgContainer", parent).GetComponent<Transform>();
		
		mSysList = ObjectUtil.Find("Exist/SingleMsgContainer/SystemMsgContainer/SysList", parent).GetComponent<UILoopDraggablePanel>();
		mSysList.PrefabPath = "UIFriend_SysList_Cell";
		mSysList.onContentUpdate += OnContentUpdate;
		mSysList.onContentSelected += OnContentSelected;
		
		mSelectionCell = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell", parent).GetComponent<Transform>();
		
		// SysIconBox, btnAccept, btnSend and the other selection cell widgets here belong to the
		// screen itself. They are separate from the same-named widgets that PanelAllList finds
		// inside each list cell.
		mSysIconBox = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/SysSelectionCell/SysIconBox", parent).GetComponent<UIIconBox>();
		
		mBtnAccept = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/UserSelectionCell/btnAccept", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnAccept.gameObject).onClick = ButtonClickHandler;
		
		mBtnSend = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/UserSelectionCell/btnSend", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnSend.gameObject).onClick = ButtonClickHandler;
		
		mEnergyContainer = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/UserSelectionCell/EnergyContainer", parent).GetComponent<Transform>();
		
		mHeroJob = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/UserSelectionCell/HeroJob", parent).GetComponent<UIHeroJob>();
		
		mTxtFp = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/UserSelectionCell/txtFp", parent).GetComponent<UIRichText>();
		
		mUserIconBox = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/UserSelectionCell/UserIconBox", parent).GetComponent<UIIconBox>();
		
		mTagGiven = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/UserSelectionCell/Tags/TagGiven", parent).GetComponent<Transform>();
		
		mTagAccepted = ObjectUtil.Find("Exist/SingleMsgContainer/SelectionCell/UserSelectionCell/Tags/TagAccepted", parent).GetComponent<Transform>();
		
		// None is a top-level branch beside Exist, and its own add button is wired to the same
		// handler as btnAdd.
		mNone = ObjectUtil.Find("None", parent).GetComponent<Transform>();
		
		mBtnNoneAdd = ObjectUtil.Find("None/btnNoneAdd", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnNoneAdd.gameObject).onClick = ButtonClickHandler;

		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		PanelAllList.Clear();
		// Both caches are static, so both are emptied here; otherwise their entries would outlive
		// this screen.
		PanelSysList.Clear();
		base.Terminate();
	}
}
