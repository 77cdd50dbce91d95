/*
 * Shows the difficulty choices for one activity and starts the chosen one. The activity id comes
 * from `RuntimeConfig`, and its row is read from the "action" table by column. Up to three list
 * rows are added, one for each of columns 10, 12 and 14 holding a positive dungeon id, paired with
 * confirm texts from columns 19, 20 and 21. Each `UIActivitySelectData` works out the remaining
 * attempts and the lock state from the player's records. A selection either shows an alert or asks
 * for confirmation, then opens `UIActivityFriend` for friend-type activities or enters the dungeon
 * directly.
 */
using System;
using System.Linq;
using UnityEngine;

public class UIActivitySelect : BaseUIActivitySelect, IModal
{
    private string[] selectActivity;
    private int actionid;
    protected override void Initialite()
    {
        base.Initialite(HomeButtonType.BATTLE);
        actionid = RuntimeConfig.GetInt<UIActivitySelect>("activityId", 1);
        selectActivity = DataBase.SelectWhere("action", actionid);
        mTitle.text = selectActivity[1];
        mDesc.text = selectActivity[17];
        int slv = int.Parse(selectActivity[10]);
        int hlv = int.Parse(selectActivity[12]);
        int vlv = int.Parse(selectActivity[14]);
        // A dungeon id of 0 or less skips that difficulty, so the list can hold fewer than three
        // rows.
        if (slv > 0)
        {
            mList.addData(new UIActivitySelectData(slv, selectActivity[19]));
        }
        if (hlv > 0)
        {
            mList.addData(new UIActivitySelectData(hlv, selectActivity[20]));
        }
        if (vlv > 0)
        {
            mList.addData(new UIActivitySelectData(vlv, selectActivity[21]));
        }
        mInfoDesc.text = selectActivity[16];
        mIcon.mainTexture = Assets.Load("UI/Pictures/" + DataBase.SelectWhere("action", 3,actionid), typeof(Texture2D), Global.AssetBundleUI) as Texture2D;
        mOpenText.text = Global.Player.DungeonActivities[actionid].openText;
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        UIActivitySelectData seleceData = (UIActivitySelectData)panel.getData(go);
        PanelList.Cell cell = PanelList.Get(go);
        cell.times.text = seleceData.lastTime + string.Empty;
        cell.power.text = DataBase.SelectWhere("Dungeon", 5, seleceData.dungeonid);
        // The sprite and the icon column (11, 13 or 15) are chosen by row position 0, 1 or 2, not
        // by which difficulty the row came from.
        if (panel.getItemIndex(go) == 0)
        {
            cell.levelSprite.spriteName = "activity_normal";
            cell.iconBox.SetIcon(UIIconBox.IconType.HERO, selectActivity[11], 0);
        }
        if (panel.getItemIndex(go) == 1)
        {
            cell.levelSprite.spriteName = "activity_hard";
            cell.iconBox.SetIcon(UIIconBox.IconType.HERO, selectActivity[13], 0);
        }
        if (panel.getItemIndex(go) == 2)
        {
            cell.levelSprite.spriteName = "activity_vhard";
            cell.iconBox.SetIcon(UIIconBox.IconType.HERO, selectActivity[15], 0);
        }
        cell.text.text = "<font color='#00790e'>开始战斗</font>";
        // Used-up entries get a greyed icon, a red counter and the completed label; otherwise the
        // grey is removed, since list cells are reused.
        if (seleceData.isEnd)
        {
            Function.SetGary(cell.iconBox.transform);
            cell.times.fontColor = Color.red;
            cell.text.text = "<font color='#565656'>已完成</font>";
        }
        else 
        {
            Function.SetGary(cell.iconBox.transform,false);
            cell.times.fontColor = Color.green;
        }

        // Checked after `isEnd`, so the locked label and red background override the other text.
        if (seleceData.isLock)
        {
            cell.bg.spriteName = "ui_bg_red";
            cell.text.text = "<font color='#900202'>未开启</font>";
        }
        else {
            cell.bg.spriteName = "haoyou-tiaoxingban";
        }

        // Resizes the sprite to the native size of the newly assigned sprite.
        cell.levelSprite.MakePixelPerfect();

    }

    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        UIActivitySelectData seleceData = (UIActivitySelectData)panel.getData(go);
        // The activity type from column 2 is read now and captured by the confirm callback below.
        ActivityType type = (ActivityType)int.Parse(selectActivity[2]);
        if (seleceData.isLock)
        {
            UIManager.Alert("通关前一难度开启");
        }
        else if (seleceData.isEnd)
        {
            UIManager.Alert(string.Format("挑战次数已用尽，{0}", Global.Player.DungeonActivities[actionid].openText));
        }
        else
        {
            UIManager.Confirm(seleceData.confirmDesc, delegate(bool obj)
            {
                if (obj)
                {
                    if (type == ActivityType.FRIEND)
                    {
                        // For friend activities the battle is started later by
                        // `UIActivityFriend`'s Ok button, using the ids recorded here.
                        UIManager.Open<UIActivityFriend>().Record(seleceData.dungeonid, actionid);
                    }
                    else
                    {
                        BattleEntrance.EntraceActivityDungon(ActivityType.NOMAL, actionid, seleceData.dungeonid, string.Empty, Clear);
                    }
                }
            });
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
    }

    /// <summary>
    /// Battle-entry callback; it closes the dungeon and activity windows along with this one.
    /// </summary>
    void Clear()
    {
        UIManager.Close<UIDungeon>();
        UIManager.Close<UIActivity>();
        UIManager.Close(this);
    }
}

/// <summary>
/// Attempt and lock state for one dungeon row. A dungeon with a `BattleCheck` in `InstancesFighted`
/// is unlocked and ended when `lastTime` is 0. A dungeon listed in `nextBattleids` gets a fresh
/// `BattleCheck` and is unlocked. Any other dungeon is locked. For example, a record with
/// `lastTime` 0 gives `isEnd` true and `isLock` false.
/// </summary>
public class UIActivitySelectData
{
    public int dungeonid;
    public int lastTime;
    public int maxTime;
    public bool isEnd;
    public bool isLock;
    public string confirmDesc = string.Empty;
    public UIActivitySelectData(int dungeonId,string desc)
    {
        BattleCheck battle = null;
        dungeonid = dungeonId;
        if (Global.Player.InstancesFighted.TryGetValue(dungeonid, out battle))
        {
            if (battle.lastTime == 0)
            {
                isEnd = true;
            }
            else
            {
                isEnd = false;
            }
            isLock = false;
            lastTime = battle.lastTime;
            maxTime = battle.maxTime;
        }
        else if (Global.Player.nextBattleids.Contains(dungeonid))
        {
            battle = new BattleCheck(dungeonid);
            lastTime = battle.lastTime;
            maxTime = battle.maxTime;
            isEnd = false;
            isLock = false;

        }
        else
        {
            battle = new BattleCheck(dungeonid);
            lastTime = battle.lastTime;
            maxTime = battle.maxTime;
            isEnd = false;
            isLock = true;
        }
        confirmDesc = desc;
    }
}
