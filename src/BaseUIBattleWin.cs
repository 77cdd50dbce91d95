/*
 * Builds the battle-victory screen from the UIBattleWin prefab. Initialite finds each named child
 * by path and stores it in a protected field, grouped by section: boss, PvP replay, movie, reward
 * items, experience, gold, sky, ore and arena. The pageLess and pageMore looping lists each get a
 * cell prefab name, and both share the same update and selection handlers. Each list has a static
 * cache that maps a cell GameObject to its widgets, so repeated updates skip the child searches.
 * Terminate empties both caches before base teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseUIBattleWin : UIBase, IFix {
	protected UnityEngine.Transform mBoss;
	protected UIIconBox mFriendBossIconBox;
	protected UIRichText mTxtBossName;
	protected UIRichText mTxtBossDamage;

	protected UIBattleEndBtn mBattleEndBtn;

	protected UnityEngine.Transform mPvpReply;
	protected UIRichText mTxtPlayerName;
	protected UIRichText mTxtEnemyName;

	protected UnityEngine.Transform mMovie;
	protected UISprite mBg;
	protected UISprite mDaoleft;
	protected UISprite mDaoright;
	protected UISprite mIconWin;
	protected UnityEngine.Transform mEffectbg;
	protected UnityEngine.Transform mEffectLeft;
	protected UnityEngine.Transform mEffectRight;
	protected UnityEngine.Transform mStar;

	protected UnityEngine.Transform mRewardItem;
	protected UnityEngine.Transform mPageLess;
	protected UILoopDraggablePanel mItemLessList;
	protected UnityEngine.Transform mPageMore;
	protected UILoopDraggablePanel mItemMoreList;

	protected UnityEngine.Transform mRewardExp;
	protected UIProgress mEnemyExpBar;
	protected UIRichText mPlayerExp;
	protected UIRichText mPlayerLevel;
	protected UnityEngine.Transform mParticleLevelUp;

	protected UnityEngine.Transform mRewardGold;
	protected UIRichText mPlayerGold;

	protected UnityEngine.Transform mSky;
	protected UIRichText mSkyName;

	/// <summary>
	/// The ore section has two subgroups, both cached here: oreLose, with one icon box, and
	/// oreSuccess, with two icon boxes and a tip label.
	/// </summary>
	protected UnityEngine.Transform mOre;
	protected UnityEngine.Transform mOreLose;
	protected UIIconBox mOreIconBoxLose0;
	protected UnityEngine.Transform mOreSuccess;
	protected UIIconBox mOreIconBoxSuccess0;
	protected UIIconBox mOreIconBoxSuccess1;
	protected UIRichText mTxtOreSuccessTip;

	protected UnityEngine.Transform mArena;
	protected UIIconBox mArenaIconBox;
	protected UIRichText mTxtVsInfo;

	/// <summary>
	/// The prefab is loaded before any lookup, since every path below is searched under the
	/// hierarchy it creates.
	/// </summary>
	protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null) {
		UnityEngine.Transform parentTransform = this.transform;
		UIBase.LoadUIPrefab("UI/UIPrefabs/UIBattleWin", parentTransform, false);
		mBoss = ObjectUtil.Find("boss", parentTransform).GetComponent<UnityEngine.Transform>();
		mFriendBossIconBox = ObjectUtil.Find("boss/friendBossIconBox", parentTransform).GetComponent<UIIconBox>();
		mTxtBossName = ObjectUtil.Find("boss/txtBossName", parentTransform).GetComponent<UIRichText>();
		mTxtBossDamage = ObjectUtil.Find("boss/txtBossDamage", parentTransform).GetComponent<UIRichText>();
		mBattleEndBtn = ObjectUtil.Find("BattleEndBtn", parentTransform).GetComponent<UIBattleEndBtn>();
		mPvpReply = ObjectUtil.Find("pvpReply", parentTransform).GetComponent<UnityEngine.Transform>();
		mTxtPlayerName = ObjectUtil.Find("pvpReply/txtPlayerName", parentTransform).GetComponent<UIRichText>();
		mTxtEnemyName = ObjectUtil.Find("pvpReply/txtEnemyName", parentTransform).GetComponent<UIRichText>();
		mMovie = ObjectUtil.Find("movie", parentTransform).GetComponent<UnityEngine.Transform>();
		mBg = ObjectUtil.Find("movie/bg", parentTransform).GetComponent<UISprite>();
		mDaoleft = ObjectUtil.Find("movie/daoleft", parentTransform).GetComponent<UISprite>();
		mDaoright = ObjectUtil.Find("movie/daoright", parentTransform).GetComponent<UISprite>();
		mIconWin = ObjectUtil.Find("movie/iconWin", parentTransform).GetComponent<UISprite>();
		mEffectbg = ObjectUtil.Find("movie/effectbg", parentTransform).GetComponent<UnityEngine.Transform>();
		mEffectLeft = ObjectUtil.Find("movie/effectLeft", parentTransform).GetComponent<UnityEngine.Transform>();
		mEffectRight = ObjectUtil.Find("movie/effectRight", parentTransform).GetComponent<UnityEngine.Transform>();
		mStar = ObjectUtil.Find("movie/star", parentTransform).GetComponent<UnityEngine.Transform>();
		mRewardItem = ObjectUtil.Find("rewardItem", parentTransform).GetComponent<UnityEngine.Transform>();
		mPageLess = ObjectUtil.Find("rewardItem/pageLess", parentTransform).GetComponent<UnityEngine.Transform>();
		mItemLessList = ObjectUtil.Find("rewardItem/pageLess/itemLessList", parentTransform).GetComponent<UILoopDraggablePanel>();
		// PrefabPath, the cell prefab name for this list, is set before the handlers are attached.
		// It differs from the pageMore list's name.
		mItemLessList.PrefabPath = "UIBattleWin_ItemLessList_Cell";
		// += adds to any handlers the panel already has. Both lists feed these same two handlers,
		// so each handler serves cells from either list.
		mItemLessList.onContentUpdate += this.OnContentUpdate;
		mItemLessList.onContentSelected += this.OnContentSelected;
		mPageMore = ObjectUtil.Find("rewardItem/pageMore", parentTransform).GetComponent<UnityEngine.Transform>();
		mItemMoreList = ObjectUtil.Find("rewardItem/pageMore/itemMoreList", parentTransform).GetComponent<UILoopDraggablePanel>();
		mItemMoreList.PrefabPath = "UIBattleWin_ItemMoreList_Cell";
		mItemMoreList.onContentUpdate += this.OnContentUpdate;
		mItemMoreList.onContentSelected += this.OnContentSelected;
		mRewardExp = ObjectUtil.Find("rewardExp", parentTransform).GetComponent<UnityEngine.Transform>();
		mEnemyExpBar = ObjectUtil.Find("rewardExp/enemyExpBar", parentTransform).GetComponent<UIProgress>();
		mPlayerExp = ObjectUtil.Find("rewardExp/playerExp", parentTransform).GetComponent<UIRichText>();
		mPlayerLevel = ObjectUtil.Find("rewardExp/playerLevel", parentTransform).GetComponent<UIRichText>();
		mParticleLevelUp = ObjectUtil.Find("rewardExp/particleLevelUp", parentTransform).GetComponent<UnityEngine.Transform>();
		mRewardGold = ObjectUtil.Find("rewardGold", parentTransform).GetComponent<UnityEngine.Transform>();
		mPlayerGold = ObjectUtil.Find("rewardGold/playerGold", parentTransform).GetComponent<UIRichText>();
		mSky = ObjectUtil.Find("sky", parentTransform).GetComponent<UnityEngine.Transform>();
		mSkyName = ObjectUtil.Find("sky/skyName", parentTransform).GetComponent<UIRichText>();
		mOre = ObjectUtil.Find("ore", parentTransform).GetComponent<UnityEngine.Transform>();
		mOreLose = ObjectUtil.Find("ore/oreLose", parentTransform).GetComponent<UnityEngine.Transform>();
		mOreIconBoxLose0 = ObjectUtil.Find("ore/oreLose/oreIconBoxLose0", parentTransform).GetComponent<UIIconBox>();
		mOreSuccess = ObjectUtil.Find("ore/oreSuccess", parentTransform).GetComponent<UnityEngine.Transform>();
		mOreIconBoxSuccess0 = ObjectUtil.Find("ore/oreSuccess/oreIconBoxSuccess0", parentTransform).GetComponent<UIIconBox>();
		mOreIconBoxSuccess1 = ObjectUtil.Find("ore/oreSuccess/oreIconBoxSuccess1", parentTransform).GetComponent<UIIconBox>();
		mTxtOreSuccessTip = ObjectUtil.Find("ore/oreSuccess/txtOreSuccessTip", parentTransform).GetComponent<UIRichText>();
		mArena = ObjectUtil.Find("arena", parentTransform).GetComponent<UnityEngine.Transform>();
		mArenaIconBox = ObjectUtil.Find("arena/arenaIconBox", parentTransform).GetComponent<UIIconBox>();
		mTxtVsInfo = ObjectUtil.Find("arena/txtVsInfo", parentTransform).GetComponent<UIRichText>();
		// Base initialisation runs last, after every field and list hook is set.
		base.Initialite(buttonType, tips);
	}
	
	/// <summary>
	/// Clears both cell caches before base teardown. The caches are static, so every instance of
	/// this class shares them, and clearing here also empties them for any other instance still
	/// open.
	/// </summary>
	protected override void Terminate() {
		BaseUIBattleWin.PanelItemLessList.Clear();
		BaseUIBattleWin.PanelItemMoreList.Clear();
		base.Terminate();
	}

	/// <summary>
	/// Caches the widgets inside each pageLess cell, keyed by the cell GameObject, so each cell's
	/// children are looked up only once.
	/// </summary>
	protected static class PanelItemLessList {
		/// <summary>
		/// Cell is a value type, so Get returns a copy. The copy still holds the same component
		/// references, so changes made through it reach the real cell.
		/// </summary>
		public struct Cell {
			public UIIconBox TempIconBox;
			public UIRichText txtTip;
		}

		/// <summary>
		/// Being static, the dictionary outlives any one window until Clear is called. Entries for
		/// destroyed cells stay in it until then.
		/// </summary>
		private static Dictionary<GameObject, PanelItemLessList.Cell> CellDict = new Dictionary<GameObject, PanelItemLessList.Cell>();

		/// <summary>
		/// Returns the cached entry when one exists. Otherwise it finds TempIconBox and its txtTip
		/// child under the cell, stores the pair and returns it. For example, the first call for a
		/// cell does two searches and later calls for that cell do none.
		/// </summary>
		public static PanelItemLessList.Cell Get(GameObject cell) {
			if (PanelItemLessList.CellDict.ContainsKey(cell)) {
				return PanelItemLessList.CellDict[cell];
			}
			UnityEngine.Transform cellTransform = cell.transform;
			PanelItemLessList.Cell data = new PanelItemLessList.Cell();
			data.TempIconBox = ObjectUtil.Find("TempIconBox", cellTransform).GetComponent<UIIconBox>();
			data.txtTip = ObjectUtil.Find("TempIconBox/txtTip", cellTransform).GetComponent<UIRichText>();
			// Indexer assignment is used instead of Add, so storing a key that already exists
			// overwrites it instead of throwing.
			PanelItemLessList.CellDict[cell] = data;
			return data;
		}
		public static void Clear() {
			PanelItemLessList.CellDict.Clear();
		}
	}

	/// <summary>
	/// Same layout and caching as PanelItemLessList, but kept in a separate dictionary for pageMore
	/// cells.
	/// </summary>
	protected static class PanelItemMoreList {
		public struct Cell {
			public UIIconBox TempIconBox;
			public UIRichText txtTip;
		}

		private static Dictionary<GameObject, PanelItemMoreList.Cell> CellDict = new Dictionary<GameObject, PanelItemMoreList.Cell>();

		/// <summary>
		/// Same lookup-then-cache path as PanelItemLessList.Get: two child searches on the first
		/// call for each cell, then dictionary hits until Clear.
		/// </summary>
		public static PanelItemMoreList.Cell Get(GameObject cell) {
			if (PanelItemMoreList.CellDict.ContainsKey(cell)) {
				return PanelItemMoreList.CellDict[cell];
			}
			UnityEngine.Transform cellTransform = cell.transform;
			PanelItemMoreList.Cell data = new PanelItemMoreList.Cell();
			data.TempIconBox = ObjectUtil.Find("TempIconBox", cellTransform).GetComponent<UIIconBox>();
			data.txtTip = ObjectUtil.Find("TempIconBox/txtTip", cellTransform).GetComponent<UIRichText>();
			PanelItemMoreList.CellDict[cell] = data;
			return data;
		}
		/// <summary>
		/// Drops every pageMore entry, so the next Get for any cell repeats its searches.
		/// </summary>
		public static void Clear() {
			PanelItemMoreList.CellDict.Clear();
		}
	}
}
