/// <summary>
/// Binds the friend boss window to its prefab. Initialite loads the UIFriendBoss prefab under this
/// object and resolves each named child into a typed field. It routes the six buttons to one shared
/// click handler, wires the list's content events, then hands over to UIBase. The widgets form
/// three bottom groups (ask for help, help others, prize), a boss info area with paired alive and
/// dead widgets, a list, a magic power bar and a boss header. List rows are resolved through the
/// nested PanelList cache, which Terminate empties before the base teardown.
/// </summary>
public class BaseUIFriendBoss : UIBase {
		/// <summary>
		/// Every field is assigned only in Initialite, so each stays null until it has run.
		/// </summary>
		protected UnityEngine.Transform mBottom;
		protected UnityEngine.Transform mTypeAskHelp;
		protected UIZoomButton mBtnInvite;
		protected UIZoomButton mBtnAttack;
		protected UIRichText mTxtRemainCountInAskForHelp;
		protected UnityEngine.Transform mTypeHelpOther;
		protected UIZoomButton mBtnHelpAttack;
		protected UIRichText mTxtRemainCountInHelpOther;
		protected UnityEngine.Transform mTypePrize;
		protected UIZoomButton mBtnPrize;
		protected UILayout mLayout;
		protected UIIconBox mIconGold;
		protected UIIconBox mIconItem;
		protected UIRichText mTxtKilledInfo;
		protected UnityEngine.Transform mMain;
		protected UnityEngine.Transform mBossInfoRoot;
		protected UISprite mAliveSprite_Bkg;
		/// <summary>
		/// Bound as a plain Transform: GetComponent&lt;Transform&gt; returns the node's own
		/// transform, so this field, like every Transform field here, holds the node itself rather
		/// than a widget on it.
		/// </summary>
		protected UnityEngine.Transform mAliveTxtAtkCount;
		protected UISprite mDeadSprite_Bkg;
		protected UnityEngine.Transform mDeadTxtAtkCount;
		protected UnityEngine.Transform mFightScore;
		protected UIHeroStar mStar;
		protected UIRichText mRTxtRemainTime;
		protected UITexture mTex_BossAlive;
		protected UnityEngine.Transform mProgressLife;
		protected UIZoomButton mBtnReport;
		protected UIRichText mRTxtAttackCount;
		protected UISprite mSpriteSuccess;
		protected UITexture mTex_BossDead;
		protected UIRichText mTxtBossHp;
		protected UILoopDraggablePanel mList;
		protected UIZoomButton mBtnBuy;
		protected UILabel mTxtMagic;
		protected UILabel mTxtMagicTime;
		protected UnityEngine.Transform mBossBg1;
		protected UIIconBox mHeroIconBox;
		protected UIRichText mTxtMonsterLevel;
		protected UIRichText mTxtMonsterName;

		protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null){
			var t = this.transform;
			 // The prefab must be loaded under t before any lookup below, because every path is
			 // resolved relative to t.
			 UIBase.LoadUIPrefab("UI/UIPrefabs/UIFriendBoss", t, false);
			// Each lookup casts the found object to Component and asks it for the wanted type. If
			// Find yields null for a path the prefab lacks, the chained GetComponent throws and
			// Initialite stops partway with later fields unset.
			mBottom = ((UnityEngine.Component)ObjectUtil.Find ("Bottom", t)).GetComponent<UnityEngine.Transform> ();
			mTypeAskHelp = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypeAskHelp", t)).GetComponent<UnityEngine.Transform> ();
			mBtnInvite = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypeAskHelp/BtnInvite", t)).GetComponent<UIZoomButton> ();
			// Assigning onClick with = replaces any earlier delegate on that object. All buttons
			// share ButtonClickHandler, which receives the clicked GameObject and must tell the
			// buttons apart by it.
			UIEventListener.Get (((UnityEngine.Component)mBtnInvite).gameObject).onClick = ButtonClickHandler;
			mBtnAttack = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypeAskHelp/BtnAttack", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnAttack).gameObject).onClick = ButtonClickHandler;
			mTxtRemainCountInAskForHelp = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypeAskHelp/txtRemainCountInAskForHelp", t)).GetComponent<UIRichText> ();
			mTypeHelpOther = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypeHelpOther", t)).GetComponent<UnityEngine.Transform> ();
			mBtnHelpAttack = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypeHelpOther/BtnHelpAttack", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnHelpAttack).gameObject).onClick = ButtonClickHandler;
			mTxtRemainCountInHelpOther = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypeHelpOther/txtRemainCountInHelpOther", t)).GetComponent<UIRichText> ();
			mTypePrize = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypePrize", t)).GetComponent<UnityEngine.Transform> ();
			mBtnPrize = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypePrize/BtnPrize", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnPrize).gameObject).onClick = ButtonClickHandler;
			mLayout = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypePrize/Layout", t)).GetComponent<UILayout> ();
			mIconGold = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypePrize/Layout/IconGold", t)).GetComponent<UIIconBox> ();
			mIconItem = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypePrize/Layout/IconItem", t)).GetComponent<UIIconBox> ();
			mTxtKilledInfo = ((UnityEngine.Component)ObjectUtil.Find ("Bottom/TypePrize/txtKilledInfo", t)).GetComponent<UIRichText> ();
			mMain = ((UnityEngine.Component)ObjectUtil.Find ("Main", t)).GetComponent<UnityEngine.Transform> ();
			mBossInfoRoot = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot", t)).GetComponent<UnityEngine.Transform> ();
			mAliveSprite_Bkg = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/aliveSprite_Bkg", t)).GetComponent<UISprite> ();
			mAliveTxtAtkCount = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/aliveTxtAtkCount", t)).GetComponent<UnityEngine.Transform> ();
			mDeadSprite_Bkg = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/deadSprite_Bkg", t)).GetComponent<UISprite> ();
			mDeadTxtAtkCount = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/deadTxtAtkCount", t)).GetComponent<UnityEngine.Transform> ();
			mFightScore = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/FightScore", t)).GetComponent<UnityEngine.Transform> ();
			mStar = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/FightScore/Star", t)).GetComponent<UIHeroStar> ();
			mRTxtRemainTime = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/RTxtRemainTime", t)).GetComponent<UIRichText> ();
			mTex_BossAlive = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/Tex_BossAlive", t)).GetComponent<UITexture> ();
			mProgressLife = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/ProgressLife", t)).GetComponent<UnityEngine.Transform> ();
			// The Report node sits between BossInfoRoot and the button, but only the button is
			// kept.
			mBtnReport = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/Report/BtnReport", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnReport).gameObject).onClick = ButtonClickHandler;
			mRTxtAttackCount = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/RTxtAttackCount", t)).GetComponent<UIRichText> ();
			mSpriteSuccess = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/SpriteSuccess", t)).GetComponent<UISprite> ();
			mTex_BossDead = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/Tex_BossDead", t)).GetComponent<UITexture> ();
			mTxtBossHp = ((UnityEngine.Component)ObjectUtil.Find ("Main/LeftArea/BossInfoRoot/txtBossHp", t)).GetComponent<UIRichText> ();
			mList = ((UnityEngine.Component)ObjectUtil.Find ("Main/ListArea/List", t)).GetComponent<UILoopDraggablePanel> ();
			// Name of the row prefab handed to the list; PanelList.Get expects each row built from
			// it to contain the child paths it resolves.
			mList.PrefabPath = "UIFriendBoss_List_Cell";
			// += adds to any handlers already on the list rather than replacing them, unlike the
			// button onClick assignments above.
			mList.onContentUpdate += OnContentUpdate;
			mList.onContentSelected += OnContentSelected;
			mBtnBuy = ((UnityEngine.Component)ObjectUtil.Find ("Main/MagicPower/BtnBuy", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnBuy).gameObject).onClick = ButtonClickHandler;
			mTxtMagic = ((UnityEngine.Component)ObjectUtil.Find ("Main/MagicPower/txtMagic", t)).GetComponent<UILabel> ();
			// The label starts with this fixed text, and the time label below starts at a zeroed
			// clock string.
			mTxtMagic.text = "魔能：39/40";
			mTxtMagicTime = ((UnityEngine.Component)ObjectUtil.Find ("Main/MagicPower/txtMagicTime", t)).GetComponent<UILabel> ();
			mTxtMagicTime.text = "00:00:00";
			mBossBg1 = ((UnityEngine.Component)ObjectUtil.Find ("BossBg1", t)).GetComponent<UnityEngine.Transform> ();
			mHeroIconBox = ((UnityEngine.Component)ObjectUtil.Find ("BossBg1/heroIconBox", t)).GetComponent<UIIconBox> ();
			mTxtMonsterLevel = ((UnityEngine.Component)ObjectUtil.Find ("BossBg1/txtMonsterLevel", t)).GetComponent<UIRichText> ();
			mTxtMonsterName = ((UnityEngine.Component)ObjectUtil.Find ("BossBg1/txtMonsterName", t)).GetComponent<UIRichText> ();

			// Called last, once every field is assigned, so anything the base setup triggers finds
			// the bindings in place.
			base.Initialite(buttonType, tips);
		}

		protected override void Terminate ()
		{
			// PanelList's dictionary is static, so it outlives this window. Clearing it here,
			// before the base teardown, drops entries keyed by row objects that go away with the
			// window. The cache is shared by every instance of this class, so closing one instance
			// also empties it for any other open one.
			PanelList.Clear ();
			base.Terminate ();
		}

		/// <summary>
		/// Per-row cache of resolved widgets, keyed by the row GameObject, so a row object reused
		/// for different data is searched only on its first use.
		/// </summary>
		protected static class PanelList{
			/// <summary>
			/// Static: one dictionary for the whole process, emptied only by Clear.
			/// </summary>
			private static System.Collections.Generic.Dictionary<UnityEngine.GameObject, Cell> CellDict = new System.Collections.Generic.Dictionary<UnityEngine.GameObject, Cell>();
			/// <summary>
			/// Holds the nine widgets of one row. As a struct it is returned by value, so assigning
			/// a field of the returned copy leaves the cached entry unchanged, while calls on the
			/// referenced widgets do affect the row.
			/// </summary>
			public struct Cell{
				public UISprite SpriteNewMark;
				public UISprite SpriteSuccessMarkInList;
				public UIIconBox IconBox;
				public UIRichText txtTip;
				public UnityEngine.Transform Prizeable;
				public UILabel TxtPrizeMarkContent;
				public UISprite SpriteItemBkg;
				public UILabel TxtTaskDesc;
				public UIRichText txtInfo;
			}

			/// <summary>
			/// Returns the cached entry when present. Otherwise it resolves each child path
			/// relative to the row, stores the result and returns it. A null cell throws from
			/// ContainsKey.
			/// </summary>
			public static Cell Get(UnityEngine.GameObject cell){
				if (CellDict.ContainsKey (cell)) {
					return CellDict [cell];
				}

				var t = cell.transform;
				var _Cell = new Cell ();
				_Cell.SpriteNewMark = ((UnityEngine.Component)ObjectUtil.Find ("HeadArea/SpriteNewMark", t)).GetComponent<UISprite> ();
				_Cell.SpriteSuccessMarkInList = ((UnityEngine.Component)ObjectUtil.Find ("HeadArea/SpriteSuccessMarkInList", t)).GetComponent<UISprite> ();
				_Cell.IconBox = ((UnityEngine.Component)ObjectUtil.Find ("HeadArea/IconBox", t)).GetComponent<UIIconBox> ();
				_Cell.txtTip = ((UnityEngine.Component)ObjectUtil.Find ("HeadArea/IconBox/txtTip", t)).GetComponent<UIRichText> ();
				_Cell.Prizeable = ((UnityEngine.Component)ObjectUtil.Find ("Prizeable", t)).GetComponent<UnityEngine.Transform> ();
				_Cell.TxtPrizeMarkContent = ((UnityEngine.Component)ObjectUtil.Find ("Prizeable/TxtPrizeMarkContent", t)).GetComponent<UILabel> ();
				_Cell.SpriteItemBkg = ((UnityEngine.Component)ObjectUtil.Find ("SpriteItemBkg", t)).GetComponent<UISprite> ();
				_Cell.TxtTaskDesc = ((UnityEngine.Component)ObjectUtil.Find ("TxtTaskDesc", t)).GetComponent<UILabel> ();
				_Cell.txtInfo = ((UnityEngine.Component)ObjectUtil.Find ("txtInfo", t)).GetComponent<UIRichText> ();

				// Stored only after every lookup has succeeded, so a row whose lookup threw is not
				// cached and is resolved again on the next call.
				CellDict [cell] = _Cell;
				return _Cell;
			}

			/// <summary>
			/// After this, the next Get for any row searches its children again.
			/// </summary>
			public static void Clear(){
				CellDict.Clear ();
			}
		}
	}
