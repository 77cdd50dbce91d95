/// <summary>
/// Binds the hero compound window to its prefab. Initialite loads the UIHeroCompound prefab under
/// this object and resolves a hero info area: icon, model, job, background, level and name, plus
/// two compound slots each with a star, icon box and tip. It routes the OK button to the shared
/// click handler and wires the hero list's content events before calling the base setup. List rows
/// are resolved through the nested PanelHeroList cache, which Terminate empties before the base
/// teardown.
/// </summary>
public class BaseUIHeroCompound : UIBase {
		protected UIZoomButton mBtnOk;
		protected UIIconBox mHeroIconBox;
		protected UIModel mHeroModel;
		protected UIHeroJob mHeroJob;
		protected UnityEngine.Transform mEffectPos;
		protected UnityEngine.Transform mHero1;
		protected UIHeroStar mHeroStar1;
		protected UIIconBox mIconBox1;
		protected UIRichText mTxtTip;
		protected UnityEngine.Transform mHero2;
		protected UIHeroStar mHeroStar2;
		protected UIIconBox mIconBox2;
		protected UIRichText mTxtTip1;
		protected UITexture mBgHero;
		protected UIRichText mTxtHeroLevel;
		protected UIRichText mTxtHeroName;
		protected UILoopDraggablePanel mHeroList;

		protected override void Initialite(UIBase.HomeButtonType buttonType, string tips = null){
			var t = this.transform;
			 // The prefab must be loaded under t first, since every path below is resolved
			 // relative to t; a path the prefab lacks makes the chained GetComponent throw.
			 UIBase.LoadUIPrefab("UI/UIPrefabs/UIHeroCompound", t, false);
			mBtnOk = ((UnityEngine.Component)ObjectUtil.Find ("btnOk", t)).GetComponent<UIZoomButton> ();
			UIEventListener.Get (((UnityEngine.Component)mBtnOk).gameObject).onClick = ButtonClickHandler;
			mHeroIconBox = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/heroIconBox", t)).GetComponent<UIIconBox> ();
			mHeroModel = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/heroModel", t)).GetComponent<UIModel> ();
			mHeroJob = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/heroJob", t)).GetComponent<UIHeroJob> ();
			mEffectPos = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/effectPos", t)).GetComponent<UnityEngine.Transform> ();
			mHero1 = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/hero1", t)).GetComponent<UnityEngine.Transform> ();
			mHeroStar1 = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/hero1/heroStar1", t)).GetComponent<UIHeroStar> ();
			mIconBox1 = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/hero1/iconBox1", t)).GetComponent<UIIconBox> ();
			mTxtTip = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/hero1/iconBox1/txtTip", t)).GetComponent<UIRichText> ();
			mHero2 = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/hero2", t)).GetComponent<UnityEngine.Transform> ();
			mHeroStar2 = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/hero2/heroStar2", t)).GetComponent<UIHeroStar> ();
			mIconBox2 = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/hero2/iconBox2", t)).GetComponent<UIIconBox> ();
			// Both tip labels share the leaf name txtTip. mTxtTip1 is the one under hero2's icon
			// box, while mTxtTip belongs to hero1.
			mTxtTip1 = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bxCompound/hero2/iconBox2/txtTip", t)).GetComponent<UIRichText> ();
			mBgHero = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/bgHero", t)).GetComponent<UITexture> ();
			mTxtHeroLevel = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/txtHeroLevel", t)).GetComponent<UIRichText> ();
			mTxtHeroName = ((UnityEngine.Component)ObjectUtil.Find ("heroInfo/txtHeroName", t)).GetComponent<UIRichText> ();
			mHeroList = ((UnityEngine.Component)ObjectUtil.Find ("heroListContainer/heroList", t)).GetComponent<UILoopDraggablePanel> ();
			// Row prefab name for the list; PanelHeroList.Get expects each row built from it to
			// contain the six child paths it resolves.
			mHeroList.PrefabPath = "UIHeroCompound_HeroList_Cell";
			mHeroList.onContentUpdate += OnContentUpdate;
			mHeroList.onContentSelected += OnContentSelected;

			base.Initialite(buttonType, tips);
		}

		protected override void Terminate ()
		{
			// The cache is static and shared by every instance of this class, so clearing it drops
			// entries for rows that go away with this window, and also empties it for any other
			// open instance.
			PanelHeroList.Clear ();
			base.Terminate ();
		}

		protected static class PanelHeroList{
			private static System.Collections.Generic.Dictionary<UnityEngine.GameObject, Cell> CellDict = new System.Collections.Generic.Dictionary<UnityEngine.GameObject, Cell>();
			/// <summary>
			/// The six widgets of one row, returned by value: changing a field of the returned copy
			/// does not update the cache, but calls on the referenced widgets reach the row.
			/// </summary>
			public struct Cell{
				public UISprite bg;
				public UIIconBox iconBox;
				public UIHeroStar heroStar;
				public UIHeroJob heroJob;
				public UIRichText txtInfo;
				public UIRichText txtName;
			}

			/// <summary>
			/// Resolves a row's children on its first request only; later requests for the same
			/// GameObject return the stored entry. A null cell throws from ContainsKey.
			/// </summary>
			public static Cell Get(UnityEngine.GameObject cell){
				if (CellDict.ContainsKey (cell)) {
					return CellDict [cell];
				}

				var t = cell.transform;
				var _Cell = new Cell ();
				_Cell.bg = ((UnityEngine.Component)ObjectUtil.Find ("bg", t)).GetComponent<UISprite> ();
				_Cell.iconBox = ((UnityEngine.Component)ObjectUtil.Find ("iconBox", t)).GetComponent<UIIconBox> ();
				_Cell.heroStar = ((UnityEngine.Component)ObjectUtil.Find ("heroStar", t)).GetComponent<UIHeroStar> ();
				_Cell.heroJob = ((UnityEngine.Component)ObjectUtil.Find ("heroJob", t)).GetComponent<UIHeroJob> ();
				_Cell.txtInfo = ((UnityEngine.Component)ObjectUtil.Find ("txtInfo", t)).GetComponent<UIRichText> ();
				_Cell.txtName = ((UnityEngine.Component)ObjectUtil.Find ("txtName", t)).GetComponent<UIRichText> ();

				// Reached only when all six lookups succeed, so a row that failed partway is not
				// cached and is tried again next time.
				CellDict [cell] = _Cell;
				return _Cell;
			}

			public static void Clear(){
				CellDict.Clear ();
			}
		}
	}
