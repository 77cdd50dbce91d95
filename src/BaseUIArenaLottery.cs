using System.Collections.Generic;
using UnityEngine;

// gen by uiprefab2cs
public class BaseUIArenaLottery : UIBase, IFix
{
    protected UILoopDraggablePanel mCardList;
    override protected void Initialite(UIBase.HomeButtonType buttonType, string tips = null)
    {
        Transform thisTransform = transform;
        UIBase.LoadUIPrefab("UI/UIPrefabs/UIArenaLottery", thisTransform, false);
        mCardList = ObjectUtil.Find("cardList", thisTransform).GetComponent<UILoopDraggablePanel>();
        // PrefabPath names the cell prefab that the looping list creates; PanelCardList.Get
        // expects that prefab's child layout.
        mCardList.PrefabPath = "UIArenaLottery_CardList_Cell";
        // Uses += so these handlers add to, rather than replace, any already attached to the list.
        mCardList.onContentUpdate += OnContentUpdate;
        mCardList.onContentSelected += OnContentSelected;
        base.Initialite(buttonType, tips);
    }

    override protected void Terminate()
    {
        // Clears the static cell cache before the base teardown, so entries keyed by this screen's
        // cells do not outlive it.
        PanelCardList.Clear();
        base.Terminate();
    }

    //In order to ensure the use of FindChild reduced to effective, and then initialized only from the cache
    //Usually only storage key of child object's reference in static class.
    //All queries set after the success of the static class. Note that it might be after the attempt and then added to the static class.
    protected static class PanelCardList
    {
        public struct Cell
        {
            public UISprite bg;
            public UIIconBox icon;
            public UIRichText name;
        }

        /// <summary>
        /// Static, so the cache is shared by every instance of this screen until Clear runs.
        /// </summary>
        static Dictionary<GameObject, Cell> CellDict = new Dictionary<GameObject, Cell>();

        /// <summary>
        /// Returns the cached widgets for a cell, looking them up once on first use. A failed
        /// lookup throws before anything is stored, so a broken cell is retried on each call.
        /// </summary>
        public static Cell Get(GameObject cell)
        {
            if(CellDict.ContainsKey(cell))
            {
                return CellDict[cell];
            }

            Transform thisTransform = cell.transform;

            Cell temp = new Cell();
            temp.bg = ObjectUtil.Find("bg", thisTransform).GetComponent<UISprite>();
            temp.icon = ObjectUtil.Find("icon", thisTransform).GetComponent<UIIconBox>();
            temp.name = ObjectUtil.Find("icon/name", thisTransform).GetComponent<UIRichText>();
            CellDict[cell] = temp;
            return temp;
        }

        public static void Clear()
        {
            CellDict.Clear();
        }
    }
}
