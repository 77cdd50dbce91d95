/*
 * Shows the player's dungeon activities as a scrolling list whose rows are drawn from each
 * Activity's time-derived status. On open, Initialite either asks the server for the list or
 * redraws from Global.Player.DungeonActivities. isReSend makes that choice by comparing the cached
 * number of closed activities with the static closeCount saved at the last fetch.
 * HttpRequestHandler rebuilds the cache and closeCount, then RefreshUI groups the entries by
 * status, fills the list and starts a one-second interval that redraws the rows so countdowns
 * advance. Selecting a row or pressing its button goes through GoDungeonSelect, which opens
 * another screen only for OPEN activities.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIActivity : BaseUIActivity , IModal
{
    /// <summary>
    /// Id of the repeating redraw task started in RefreshUI; Terminate passes it to
    /// TaskManager.Remove so the interval stops together with the screen.
    /// </summary>
    private int taskId;
    public  UIActivity () {}
    

    /// <summary>
    /// Number of CLOSE activities counted at the last server fetch. It is static, so it survives
    /// between openings of this screen. Its start value of -1 can never equal a real count, so the
    /// first check of a non-empty cache always requests the list.
    /// </summary>
    private static int closeCount = -1;

    protected override void Initialite()
    {
        base.Initialite(UIBase.HomeButtonType.BATTLE);

        // The listener is attached before the request is sent, so the response cannot arrive while
        // no handler is registered.
        mHttp.AddEventListener(Protocol.ACTIVITY_GETLIST, HttpRequestHandler);
        if (isReSend())
        {
            mHttp.Request(Protocol.PackActivityGetList());
        }
        else
        {
            RefreshUI();
        }
    }

    protected override void Terminate()
    {
        base.Terminate();
        mHttp.RemoveEventListener(Protocol.ACTIVITY_GETLIST, HttpRequestHandler);
        TaskManager.Remove(ref taskId);
    }

    /// <summary>
    /// Returns true when the cache is empty or when the number of activities now in CLOSE status
    /// differs from closeCount. Status is computed from the current time, so an activity passing
    /// its close time changes the count. For example, two were closed at the last fetch and a third
    /// has closed since, so 3 != 2 and the list is fetched again.
    /// </summary>
    private bool isReSend()
    {
        if (Global.Player.DungeonActivities.Count == 0)
        {
            return true;
        }

        int count = 0;
        foreach (Activity item in Global.Player.DungeonActivities.Values)
        {
            if (item.status == ActivityStatus.CLOSE)
            {
                count++;
            }
        }

        if (count != closeCount)
        {
            return true;
        }

        return false;
    }
    // 更新列表
    private void RefreshUI()
    {
        // Entries are inserted one status at a time, OPEN first and CLOSE last, so enumerating
        // temp below yields the rows grouped in that order.
        Dictionary<int, Activity> temp = new Dictionary<int, Activity>();
        //执行添加活动的操作
        AddActivity(ActivityStatus.OPEN, ref temp);
        AddActivity(ActivityStatus.NOT_OPEN, ref temp);
        AddActivity(ActivityStatus.PRE_UNDONE, ref temp);
        AddActivity(ActivityStatus.FINISH, ref temp);
        AddActivity(ActivityStatus.CLOSE, ref temp);

        mList.clearDatas(true);

        foreach (var item in temp)
        {
            mList.addData(item.Value);
        }

        // Rows are redrawn every 1000 ms so that the countdown text produced by Activity.desc
        // keeps moving while the screen is open.
        taskId = TaskManager.Interval(() => {
            mList.refresh();
        }, 1000);
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        Activity activityData = (Activity)panel.getData(go);
        // The action table row for this activity supplies the title, the description, the info
        // text and the dungeon id in column 5. The icon file name under UI/Pictures comes from
        // column 3 of the same table.
        String[] activity = DataBase.SelectWhere("action", activityData.activityId);
        PanelList.Cell cell = PanelList.Get(go);

        cell.desc.text = activity[17];
        cell.title.text = activity[1];

        cell.openText.text = activityData.openText;


        // This is the same dungeon that Activity.status looks up in InstancesFighted; for
        // PRE_UNDONE the row names it as the dungeon that has to be cleared first.
        int dungeonId = Int32.Parse(activity[5]);
        cell.icon.mainTexture = (Texture)Assets.Load("UI/Pictures/" + DataBase.SelectWhere("action", 3, activityData.activityId), typeof(Texture2D), Global.AssetBundleUI);

        // Each status branch sets the visibility of ZoomButton, times and lasttimes explicitly, so
        // whatever an earlier draw of this cell showed is overwritten.
        if(activityData.status == ActivityStatus.PRE_UNDONE)
        {
            cell.ZoomButton.gameObject.SetActive(false);
            cell.lasttimes.gameObject.SetActive(false);
            cell.times.gameObject.SetActive(true);
            String dungeonName = DataBase.SelectWhere("Dungeon", 1, dungeonId);
            cell.times.text = "<effect x='1' y='1'><font color=\"#ffffff\">通关</font></effect> <effect x='1' y='1'><font color=\"#0484ba\"> " + dungeonName + " </font></effect><effect x='1' y='1'><font color=\"#ffffff\">开启</font></effect>";
        }else if(activityData.status == ActivityStatus.CLOSE)
        {
            cell.ZoomButton.gameObject.SetActive(false);
            cell.times.gameObject.SetActive(true);
            cell.lasttimes.gameObject.SetActive(false);
            cell.times.text = "副本已关闭";
        }
        else if (activityData.status == ActivityStatus.NOT_OPEN)
        {
            cell.lasttimes.gameObject.SetActive(true);
            cell.times.gameObject.SetActive(true);
            cell.ZoomButton.gameObject.SetActive(false);
            cell.lasttimes.text = activityData.desc;
            cell.times.text = "副本还没有开启";
        }
        else if(activityData.status == ActivityStatus.OPEN)
        {
            cell.times.gameObject.SetActive(false);
            cell.ZoomButton.gameObject.SetActive(true);
            // onClick is assigned rather than added, so the once-per-second redraw replaces the
            // handler instead of stacking copies.
            UIEventListener.Get(cell.ZoomButton.gameObject).onClick = (GameObject btn) =>
            {
                GoDungeonSelect(activityData);
            };

            // A closeTime of 0 marks an activity with no end, so the countdown line is hidden.
            if (activityData.closeTime == 0)
            {
                cell.lasttimes.gameObject.SetActive(false);
            }
            else
            {
                cell.lasttimes.gameObject.SetActive(true);
                cell.lasttimes.text = activityData.desc;
            }
        }
        else if (activityData.status == ActivityStatus.FINISH)
        {
            cell.ZoomButton.gameObject.SetActive(false);
            cell.times.gameObject.SetActive(true);
            cell.lasttimes.gameObject.SetActive(false);
            cell.times.text = "副本已完成";
        }

        // This handler is also reassigned on every draw, so the info button always alerts with the
        // text of the activity currently shown in this cell.
        UIEventListener.Get(cell.infobtn.gameObject).onClick = (GameObject btn) =>
        {
            UIManager.Alert(activity[16]);
        };
    }

    /// <summary>
    /// Selecting a row behaves the same as pressing its enter button: it opens the dungeon for OPEN
    /// activities and shows an alert for the other handled statuses.
    /// </summary>
    protected override void OnContentSelected(UILoopDraggablePanel panel, GameObject go, bool isSelected)
    {
        Activity activityData = (Activity)panel.getData(go);
        GoDungeonSelect(activityData);
    }

    /// <summary>
    /// OPEN activities that are not isWorlBoss pass their id to UIActivitySelect through
    /// RuntimeConfig before this screen is replaced. The isWorlBoss activity opens UIWorldBoss only
    /// once the WORLDBOSS grade gate is open; otherwise it shows a 3000 ms message. CLOSE has no
    /// branch, so selecting a closed activity does nothing.
    /// </summary>
    private void GoDungeonSelect(Activity activityData)
    {
        if (activityData.status == ActivityStatus.OPEN)
        {
            if (!activityData.isWorlBoss)
            {
                RuntimeConfig.Set<UIActivitySelect>("activityId", activityData.activityId);
                UIManager.Replace<UIActivity, UIActivitySelect>();
            }
            else
            {
                if (Global.Player.IsGradOpen(GradOpenType.WORLDBOSS))
                {
                    UIManager.Replace<UIActivity, UIWorldBoss>();
                }
                else
                {
                    UIManager.Message(Global.Player.GradOpenNotOpenTips(GradOpenType.WORLDBOSS), 3000);
                }
            }
        }
        else if (activityData.status == ActivityStatus.PRE_UNDONE)
        {
            UIManager.Alert("通关前一难度开启!");
        }
        else if (activityData.status == ActivityStatus.FINISH)
        {
            UIManager.Alert(String.Format("挑战次数已用尽,{0}", activityData.openText));
        }
        else if (activityData.status == ActivityStatus.NOT_OPEN)
        {
            UIManager.Alert("副本未开启!");
        }
    }

    private void HttpRequestHandler(BaseEvent e)
    {
        HttpRequestEvent evt = (HttpRequestEvent)e;
        Hashtable content = (Hashtable)evt.data;

        if (evt.Type == Protocol.ACTIVITY_GETLIST)
        {
            // The cache is cleared before it is refilled, so activities missing from the response
            // drop out. closeCount is reset and counted in the same pass, so the next isReSend
            // compares against exactly this response.
            Global.Player.DungeonActivities.Clear();
            ArrayList data = (ArrayList)content["info"];
            closeCount = 0;
            foreach (Hashtable value in data)
            {
                Activity activity = new Activity(value);
                Global.Player.DungeonActivities.Add(activity.activityId, activity);

                if (activity.status == ActivityStatus.CLOSE)
                {
                    closeCount++;
                }
            }

            RefreshUI();
        }
    }

    /// <summary>
    /// Copies every cached activity whose current status equals type into temp, keyed by
    /// activityId.
    /// </summary>
    public void AddActivity(ActivityStatus type, ref Dictionary<int, Activity> temp)
    {
        foreach (Activity item in Global.Player.DungeonActivities.Values)
        {
            if (item.status == type)
            {
                temp.Add(item.activityId, item);
            }
        }
    }
}

/// <summary>
/// Holds one server activity entry. openTime and closeTime are compared directly with Now.Seconds.
/// status, desc and openText are recomputed on every read from the clock, the database tables and
/// the player's records; none of them is stored.
/// </summary>
public class Activity
{
    public int closeTime;
    public int openTime;
    public int activityId;
    public ArrayList arrayFriendList;
    public Activity(Hashtable data)
    {
        closeTime = (int)data["closeTime"];
        openTime = (int)data["openTime"];
        activityId = (int)data["id"];
        arrayFriendList = (ArrayList)data["inviteIds"];
    }

    /// <summary>
    /// Treats its argument as seconds. For a non-negative value it prints hours, minutes and
    /// seconds, each padded to two digits. For example, 3725 gives hours 1, minutes 125 / 60 = 2
    /// and seconds 5, so "01", "02" and "05" with their unit suffixes. Hours are not capped: 90000
    /// gives "25".
    /// </summary>
    public static string formatDuring(int mss)
    {
        int hours = mss / (60 * 60);
        int minutes = (mss % (60 * 60)) / 60;
        int seconds = mss % 60;

        String during = String.Empty;

        if (hours >= 0)
            during = during + hours.ToString("00") + "小时";

        if (minutes >= 0)
            during = during + minutes.ToString("00") + "分钟";

        if (seconds >= 0)
            during = during + seconds.ToString("00") + "秒";

        return during;
    }

    /// <summary>
    /// Text for the row's lasttimes line. NOT_OPEN gets a countdown to openTime, and OPEN with a
    /// nonzero closeTime gets a countdown to closeTime. CLOSE, FINISH and OPEN without an end get
    /// fixed text, and PRE_UNDONE falls through to String.Empty.
    /// </summary>
    public string desc
    {
        get
        {
            if (status == ActivityStatus.CLOSE)
            {
                return "副本已关闭";
            }
            else if (status == ActivityStatus.NOT_OPEN)
            {
                int _timeToStart = openTime - Now.Seconds;
                return formatDuring(_timeToStart) + "后开启";

            }
            else if (status == ActivityStatus.OPEN)
            {
                if (closeTime != 0)
                {
                    int _timeToEnd = closeTime - Now.Seconds;
                    return formatDuring(_timeToEnd) + "后关闭";
                }
                return "副本不会关闭";
            }
            else if (status == ActivityStatus.FINISH)
            {
                return "副本已完成";
            }
            return String.Empty;
        }
    }

    public ActivityStatus status
    {
        get
        {
            // If openTime and closeTime are both 0, the activity is always available, and only
            // completion decides between FINISH and OPEN.
            if (openTime == 0 && closeTime == 0)
            {
                if (isFinish())
                {
                    return ActivityStatus.FINISH;
                }
                else
                {
                    return ActivityStatus.OPEN;
                }
            }

            // Inside the window, the dungeon from action column 5 must already be in
            // InstancesFighted or the result is PRE_UNDONE; after that, completion decides. For
            // example, with openTime 100, closeTime 200, Now 150, that dungeon fought and isFinish
            // false, the result is OPEN.
            if (Now.Seconds > openTime && Now.Seconds < closeTime)
            {
                int dungeonid = DataBase.SelectWhereInt("action", 5, activityId);
                if (!Global.Player.InstancesFighted.ContainsKey(dungeonid))
                {
                    return ActivityStatus.PRE_UNDONE;
                }else if (isFinish())
                {
                    return ActivityStatus.FINISH;
                }
                else
                {
                    return ActivityStatus.OPEN;
                }
            }
            else if (Now.Seconds < openTime)
            {
                return ActivityStatus.NOT_OPEN;
            }
            else if (Now.Seconds > closeTime)
            {
                return ActivityStatus.CLOSE;
            }

            // This line is reached only when Now.Seconds exactly equals openTime or closeTime.
            return ActivityStatus.OPEN;
        }
    }

    public bool isWorlBoss
    {
        get
        {
            return activityId == 6;
        }
    }

    /// <summary>
    /// Takes two lookups: action column 4 gives a Heromovement id, and column 2 of that
    /// Heromovement row is returned.
    /// </summary>
    public String modeName
    {
        get
        {
            int mod = DataBase.SelectWhereInt("action", 4, activityId);
            return DataBase.SelectWhere("Heromovement", 2, mod);
        }
    }

    /// <summary>
    /// Reads up to three dungeon ids from action columns 10, 12 and 14, and all of them must count
    /// as finished. A non-positive activityId is never finished.
    /// </summary>
    private bool isFinish()
    {
        if(activityId > 0)
        {
            int  dungeonID1 = DataBase.SelectWhereInt("action", 10, activityId);
            int  dungeonID2 = DataBase.SelectWhereInt("action", 12, activityId);
            int dungeonID3 = DataBase.SelectWhereInt("action", 14, activityId);
            return isDungeonFinish(dungeonID1) && isDungeonFinish(dungeonID2) && isDungeonFinish(dungeonID3);
        }
        return false;
    }

    private bool isDungeonFinish(int dungeonid)
    {
        // An id of 0 means the slot holds no dungeon, so it does not block completion. Any other
        // dungeon counts as finished only if it has an InstancesFighted record whose lastTime is
        // 0.
        if (dungeonid == 0)
            return true;
        return (Global.Player.InstancesFighted.ContainsKey(dungeonid) && Global.Player.InstancesFighted[dungeonid].lastTime == 0);
    }

    public String openText {

        get {
            // Reads the actiontime rows whose column 1 matches activityId; column 3 of each row is
            // an index into week, where index 0 is the empty entry. A single row with day "0"
            // yields the all-day text. Otherwise the days are joined in row order: rows with 1
            // then 3 give "周" + week[1] + "、" + week[3] + "开放".
            List<String[]> openTimes = DataBase.GetTabList("actiontime", new int[] { 1 }, new String[] { activityId + "" });
            String[] week = new String[] { "", "一", "二", "三", "四", "五", "六", "日" };

            String[] first = openTimes[0];

            if (openTimes.Count == 1 && first[3] == "0")
            {
                return "全天开放";
            }

            string text = String.Format("周{0}", week[int.Parse(first[3])]);

            for (int i = 1; i < openTimes.Count; i++)
            {
                String[] data = openTimes[i];
                text = text + "、" + week[int.Parse(data[3])];
            }
            text = text + "开放";
            return text;
        }
    }
}
