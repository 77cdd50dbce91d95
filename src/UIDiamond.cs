/*
 * Lists the diamond sources as one row per group for LOGIN, COMPOUND, ACHIEVEMENT and TIPS.
 * Initialite builds each DiamondGroup from the Diamond table row keyed by the type's int value and
 * from the player's diamonds, then sorts the groups by the table's order column. OnContentUpdate
 * draws each row's status and count badge. OnContentClick replaces this screen with the adventure
 * screen for LOGIN, COMPOUND or ACHIEVEMENT; TIPS rows have no target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIDiamond : BaseUIDiamond, IModal
{
    public UIDiamond() { }

    protected override void Initialite()
    {
        base.Initialite();
        List<DiamondGroup> tmpList = new List<DiamondGroup>();
        DiamondType[] datas = new DiamondType[] { DiamondType.LOGIN, DiamondType.COMPOUND, DiamondType.ACHIEVEMENT, DiamondType.TIPS };
        foreach (DiamondType type in datas)
        {
            DiamondGroup group = new DiamondGroup();
            string[] diamonddata = DataBase.SelectWhere("Diamond", (int)type);
            group.type = type;
            group.name = diamonddata[1];
            group.desc = diamonddata[2];
            group.order = Int32.Parse(diamonddata[3]);
            // Counts the player's diamonds of this type. For COMPOUND the count is then replaced
            // by GetCompoundCount. ACHIEVEMENT and TIPS keep completed at false.
            foreach (Diamond diamond in Global.Player.Diamonds)
            {
                if (diamond.type == type) group.count++;
            }

            if(type == DiamondType.LOGIN)
            {
                group.completed = Global.Player.IsLoginCompleted();
            }else if(type == DiamondType.COMPOUND)
            {
                group.count = Global.Player.GetCompoundCount();
                group.completed = Global.Player.IsCompoundCompleted();
            }
            tmpList.Add(group);
        }

        // Sort relies on DiamondGroup.CompareTo, so groups appear in ascending order column.
        tmpList.Sort();

        foreach(DiamondGroup data in tmpList)
        {
            mList.addData(data);
        }
    }

    protected override void Terminate()
    {
        base.Terminate();
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (mBackButton.gameObject == go)
        {
            ReturnToHome(true);
        }
    }
    
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        DiamondGroup diamondGroup = (DiamondGroup)mList.getData(go);
        PanelList.Cell cell = PanelList.Get(go);

        cell.IconBox.SetIcon(6, 0);
        cell.NameLabel.text = diamondGroup.name;
        cell.DescLabel.text = diamondGroup.desc;

        // Branches are checked in order. TIPS hides both controls. COMPOUND before the HEROFORMULA
        // grade gate opens shows the not-open label, even if completed. After that, completed
        // shows the done label, and anything else shows the Go button; ACHIEVEMENT is never
        // completed, so it always shows Go.
        if (diamondGroup.type == DiamondType.TIPS)
        {
            cell.GoButton.gameObject.SetActive(false);
            cell.CompletedLabel.gameObject.SetActive(false);
        }
        else if (diamondGroup.type == DiamondType.COMPOUND && !Global.Player.IsGradOpen(GradOpenType.HEROFORMULA))
        {
            cell.CompletedLabel.text = "未开启";
            cell.CompletedLabel.gameObject.SetActive(true);
            cell.GoButton.gameObject.SetActive(false);
        }
        else if (diamondGroup.completed)
        {
            cell.CompletedLabel.text = "已完成";
            cell.CompletedLabel.gameObject.SetActive(true);
            cell.GoButton.gameObject.SetActive(false);
        }
        else
        {
            cell.CompletedLabel.gameObject.SetActive(false);
            cell.GoButton.gameObject.SetActive(true);
        }

        // The count badge appears only for a positive count.
        if (diamondGroup.count > 0)
        {
            cell.CountBox.gameObject.SetActive(true);
            cell.CountLabel.text = diamondGroup.count.ToString();
        }
        else
        {
            cell.CountBox.gameObject.SetActive(false);
        }
    }

    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject go, GameObject target)
    {
        DiamondGroup diamondGroup = (DiamondGroup)mList.getData(go);
        if (diamondGroup.type == DiamondType.LOGIN)
        {
            UIManager.Replace<UIDiamond, UIAdventureLogin>();
        }
        else if (diamondGroup.type == DiamondType.COMPOUND)
        {
            UIManager.Replace<UIDiamond, UIAdventureCompound>();
        }
        else if (diamondGroup.type == DiamondType.ACHIEVEMENT)
        {
            UIManager.Replace<UIDiamond, UIAdventure>();
        }
    }

    public class DiamondGroup : IComparable
    {
        public DiamondType type;
        public bool completed;
        public string name;
        public string desc;
        public int order;
        public int count;

        public DiamondGroup() { }

        /// <summary>
        /// Compares only the order values: order 2 against 5 returns -1, so the lower order comes
        /// first. Equal orders return 0, leaving their relative placement to List.Sort, which is
        /// not a stable sort.
        /// </summary>
        public int CompareTo(object target)
        {
            DiamondGroup diamond = (DiamondGroup)target;
            if (this.order < diamond.order)
            {
                return -1;
            }
            else if (this.order > diamond.order)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
