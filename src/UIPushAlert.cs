/*
 * Shows the queued boss push messages in Global.Player.PushDatas, one at a time, in a clickable
 * popup. Init appends an entry tagged with its PushType. ShouldShow removes entries that no longer
 * apply and reports whether any remain. Start shows the head entry, and a 5000 ms timeout removes
 * it and shows the next; the window closes itself when the queue is empty. A click anywhere closes
 * it, and Terminate clears the whole queue.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UIPushAlert : BaseUIPushAlert, IForward, IModal
{
    private int mTaskId;
    private BoxCollider collider;

    public static bool ShouldShow
    {
        get
        {
            // Reading this property also removes stale entries from the queue before counting.
            CheckPushData();
            return Global.Player.PushDatas != null && Global.Player.PushDatas.Count > 0;
        }
    }

    private static void CheckPushData()
    {
        // Walks backwards so that removing an entry does not skip the one after it.
        for (int i = Global.Player.PushDatas.Count - 1; i >= 0; i--)
        {
            Hashtable item = Global.Player.PushDatas[i];
            if (!CheckPushData(item) && Global.Player.PushDatas.Contains(item))
            {
                Global.Player.PushDatas.Remove(item);
            }
        }
    }

    /// <summary>
    /// An entry is kept only when both bossId and PushType are nonzero. Death and arousal pushes
    /// also need the boss in FriendBosses, and the player must be its creator or have attacked it.
    /// A death push is also dropped once its prize is Earned or the boss is in KillBosses. Help
    /// pushes pass with just the two ids.
    /// </summary>
    private static bool CheckPushData(Hashtable data)
    {
        int bossId = 0;
        int pushType = 0;
        HashUtil.TryGetValue(data, "bossId", ref bossId);
        HashUtil.TryGetValue(data, "PushType", ref pushType);

        if (bossId == 0 || pushType == 0)
        {
            return false;
        }

        UIPushAlert.PushType t = (UIPushAlert.PushType)pushType;
        if (t == PushType.FRIENDBOSSDEADED)
        {
            if (Global.Player.FriendBosses.ContainsKey(bossId))
            {
                FriendBoss fb = Global.Player.FriendBosses[bossId];
                if (fb.Status == FriendBoss.StatusType.Earned || (fb.GetAttackNum(Global.Player.Id) == 0 && fb.CreatorId != Global.Player.Id) || Global.Player.KillBosses.Contains(bossId))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else if (t == PushType.FRIENDBOSSAROUSAL)
        {
            if (Global.Player.FriendBosses.ContainsKey(bossId))
            {
                FriendBoss fb = Global.Player.FriendBosses[bossId];
                if (fb.GetAttackNum(Global.Player.Id) == 0 && fb.CreatorId != Global.Player.Id)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }
    #region 生命周期

    protected override void Initialite()
    {
        base.Initialite();
        collider = GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
            collider.isTrigger = true;
        }
        UIEventListener.Get(gameObject).onClick = ButtonClickHandler;
    }

    void Start()
    {
        Next();
    }

    #endregion

    /// <summary>
    /// Writes the type into data, replacing any earlier value, and queues that same table.
    /// </summary>
    public static void Init(PushType pushType, Hashtable data)
    {
        if (data.ContainsKey("PushType"))
            data["PushType"] = (int)pushType;
        else
            data.Add("PushType", (int)pushType);
        Global.Player.PushDatas.Add(data);
    }

    /// <summary>
    /// 推送是否已经显示完毕
    /// </summary>
    private void Finished()
    {
        // Runs on the timeout: drops the entry on screen and shows the next one.
        TaskManager.Remove(ref mTaskId);
        Global.Player.PushDatas.Remove(Cur);
        Cur = null;
        Next();
    }
    /// <summary>
    /// Entry currently on screen, kept so Finished removes exactly that entry.
    /// </summary>
    private Hashtable Cur = null;
    /// <summary>
    /// 现实一下条推送
    /// </summary>
    private void Next()
    {
        if (Global.Player.PushDatas.Count > 0)
        {
            // Always shows the head of the queue. Entries must hold name, level, icon, dId and
            // PushType, because they are read with direct casts.
            Hashtable data = Global.Player.PushDatas[0];
            Cur = data;

            string name = (string)data["name"];
            int level = (int)data["level"];
            int icon = (int)data["icon"];
            int bossType = (int)data["dId"];
            PushType pushtype = (PushType)(int)data["PushType"];

            string[] friendBossInfo = DataBase.SelectWhere("FriendBoss", bossType);
            string[] heroInfo = DataBase.SelectWhere("Hero", icon);

            string friendBossName = friendBossInfo[1];
            mIconBox.SetIcon(UIIconBox.IconType.HERO, heroInfo[3], int.Parse(heroInfo[6]), string.Format("LV.{0}", level));

            switch (pushtype)
            {
                case PushType.FRIENDBOSSHELP:
                    mTxtContent.maxWidth = 400;
                    // The integer Random.Range excludes its upper bound, so adding 1 picks a row
                    // from 1 to the count: 5 rows give Range(1, 6), which returns 1 to 5.
                    int rowCount = DataBase.GetTabList("RequestInfo").Count + 1;
                    string[] requestInfo = DataBase.SelectWhere("RequestInfo", Random.Range(1, rowCount));
                    mTxtContent.text = string.Format("{0}:\n{1}", name, requestInfo[1]);
                    break;
                case PushType.FRIENDBOSSAROUSAL:
                    mTxtContent.maxWidth = 400;
                    mTxtContent.text = string.Format("{0} 的 {1} 魔王发怒了，小伙伴们快来帮忙呀！", name, friendBossName);
                    break;
                case PushType.FRIENDBOSSDEADED:
                    mTxtContent.maxWidth = 400;
                    mTxtContent.text = string.Format("{0} 的 {1} 魔王被杀死了，快来领奖吧！", name, friendBossName);
                    break;
            }

            // The board is sized to the text plus 50 on each axis before layout. The collider then
            // covers the whole widget bounds, so a click anywhere on the alert closes it.
            mSprBoard.width = mTxtContent.GetTextWidth() + 50;
            mSprBoard.height = mTxtContent.GetTextHeight() + 50;

            mLayout.Layout();
            
            mTxtContent.transform.localPosition = mSprBoard.transform.localPosition + new Vector3(30, 0, 0);

            var bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
            collider.center = bounds.center;
            collider.size = bounds.size;
            // Timer id kept so Finished and Terminate can cancel it.
            mTaskId = TaskManager.Timeout(Finished, 5000);
        }
        else
        {
            // With the queue empty, the window closes itself.
            UIManager.Close<UIPushAlert>();
        }
    }

    protected override void Terminate()
    {
        UIEventListener.Get(gameObject).onClick = null;
        // Closing drops every queued push, including ones not yet shown.
        Global.Player.PushDatas.Clear();
        Cur = null;
        TaskManager.Remove(ref mTaskId);
        base.Terminate();
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        UIManager.Close(this);
    }

    public enum PushType
    {
        FRIENDBOSSHELP = 1, //魔王求助
        FRIENDBOSSDEADED = 2,   //魔王已被击败
        FRIENDBOSSAROUSAL = 3,  //魔王复苏了
    }
}
