/*
 * Sets up the formula screen. Initialite loads the UIFormula prefab under this object's transform,
 * then fetches its widgets by path, most of them nested under bxFormula. It connects the fight and
 * compose buttons and the formula list to shared handlers. The base setup runs last, after every
 * field is assigned. Cells of the formula list are looked up through PanelFormulaList, whose
 * static cache lasts across instances until Terminate clears it.
 */
using UnityEngine;
using System;

public class BaseUIFormula : UIBase
{
	protected Transform mBxFormula;
	protected UILoopDraggablePanel mFormulaList;
	protected UIPanel mGameObject;
	protected Transform mCenter;
	protected UIIconBox mItem0;
	protected UIIconBox mItem1;
	protected UIIconBox mItem2;
	protected UIIconBox mItem3;
	protected UIIconBox mItem4;
	protected UIIconBox mTarget;
	protected UIRichText mTxtName;
	protected UIZoomButton mBtnFight;
	protected UIZoomButton mBtnCompose;
	protected UIRecordBtn mUIRecordBtn;
	protected UILabel mTxtPK;
	protected UILabel mTxtPKTime;
	protected UIPageTag mPageTag;
	protected UISprite mArrowLeft;
	protected UISprite mArrowRight;
	protected UIRichText mTxtTag;

	protected static class PanelFormulaList
	{
		public struct Cell
		{
			public UIIconBox iconBox;
			public UIRichText txtName;
		}
		
		/// <summary>
		/// The map is static, so one map serves every instance of this class; its keys are cell
		/// GameObjects and its values hold the components found under them.
		/// </summary>
		private static System.Collections.Generic.Dictionary<GameObject, Cell> CellDict = new System.Collections.Generic.Dictionary<GameObject, Cell>();
		
		/// <summary>
		/// Searches a cell's iconBox and txtName children once per GameObject and then serves them
		/// from CellDict. Because Cell is a struct, callers get a copy, but its fields still
		/// reference the same components.
		/// </summary>
		public static Cell Get(GameObject cell)
		{
			if (CellDict.ContainsKey(cell))
			{
				return CellDict[cell];
			}
			Transform trans = cell.transform;
			Cell item = new Cell();
			
			item.iconBox = ObjectUtil.Find("iconBox", trans).GetComponent<UIIconBox>();
			item.txtName = ObjectUtil.Find("txtName", trans).GetComponent<UIRichText>();
			
			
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
		LoadUIPrefab("UI/UIPrefabs/UIFormula", parent);
		
		mBxFormula = ObjectUtil.Find("bxFormula", parent).GetComponent<Transform>();
		
		// Paths are relative to parent and walk down the prefab hierarchy, so
		// bxFormula/formulaList names the formulaList child of bxFormula.
		mFormulaList = ObjectUtil.Find("bxFormula/formulaList", parent).GetComponent<UILoopDraggablePanel>();
		mFormulaList.PrefabPath = "UIFormula_FormulaList_Cell";
		mFormulaList.onContentUpdate += OnContentUpdate;
		mFormulaList.onContentSelected += OnContentSelected;
		
		mGameObject = ObjectUtil.Find("bxFormula/GameObject", parent).GetComponent<UIPanel>();
		
		mCenter = ObjectUtil.Find("bxFormula/GameObject/center", parent).GetComponent<Transform>();
		
		// Item0 to Item4 and target are icon boxes that all sit under bxFormula/GameObject, the
		// node also read as mGameObject above.
		mItem0 = ObjectUtil.Find("bxFormula/GameObject/Item0", parent).GetComponent<UIIconBox>();
		
		mItem1 = ObjectUtil.Find("bxFormula/GameObject/Item1", parent).GetComponent<UIIconBox>();
		
		mItem2 = ObjectUtil.Find("bxFormula/GameObject/Item2", parent).GetComponent<UIIconBox>();
		
		mItem3 = ObjectUtil.Find("bxFormula/GameObject/Item3", parent).GetComponent<UIIconBox>();
		
		mItem4 = ObjectUtil.Find("bxFormula/GameObject/Item4", parent).GetComponent<UIIconBox>();
		
		mTarget = ObjectUtil.Find("bxFormula/GameObject/target", parent).GetComponent<UIIconBox>();
		
		mTxtName = ObjectUtil.Find("bxFormula/GameObject/txtName", parent).GetComponent<UIRichText>();
		
		mBtnFight = ObjectUtil.Find("bxFormula/btnFight", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnFight.gameObject).onClick = ButtonClickHandler;
		
		mBtnCompose = ObjectUtil.Find("bxFormula/btnCompose", parent).GetComponent<UIZoomButton>();
		UIEventListener.Get(mBtnCompose.gameObject).onClick = ButtonClickHandler;
		
		mUIRecordBtn = ObjectUtil.Find("bxFormula/UIRecordBtn", parent).GetComponent<UIRecordBtn>();
		
		mTxtPK = ObjectUtil.Find("txtPK", parent).GetComponent<UILabel>();
		// Both PK labels start blank, replacing whatever text the prefab holds, until other code
		// fills them.
		mTxtPK.text = String.Empty;
		
		mTxtPKTime = ObjectUtil.Find("txtPKTime", parent).GetComponent<UILabel>();
		mTxtPKTime.text = String.Empty;
		
		mPageTag = ObjectUtil.Find("PageTag", parent).GetComponent<UIPageTag>();
		
		mArrowLeft = ObjectUtil.Find("arrowLeft", parent).GetComponent<UISprite>();
		
		mArrowRight = ObjectUtil.Find("arrowRight", parent).GetComponent<UISprite>();
		
		mTxtTag = ObjectUtil.Find("txtTag", parent).GetComponent<UIRichText>();

		base.Initialite(buttonType, tips);
	}

	protected override void Terminate()
	{
		// Emptying the static cache here drops the entries for this screen's cells, which would
		// otherwise stay in the map after the screen ends.
		PanelFormulaList.Clear();
		base.Terminate();
	}
}
