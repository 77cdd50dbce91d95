/*
 * Shows a scrollable list of past arena or ore battles and lets the player replay one.
 * InitialiteRecordDialog either draws the dictionaries cached on Global.Player or asks the server
 * for reports. HttpRequestHandler then rebuilds both the cache and mList from the reply, and
 * OnContentUpdate formats each row and wires its play button. A replay needs the report text
 * stored in PlayerPrefsX under its report id; when that is absent it is fetched through
 * WAR_GETREPORT, with sendreportid carrying the id from the click to the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIRecordDialog : BaseUIRecordDialog, IForward,IModal
{
    /// <summary>
    /// Invoked by goToBattle just before the dialog closes.
    /// </summary>
    Action AlertCallback;
    /// <summary>
    /// Report id of the pending WAR_GETREPORT request: set by the play button before sending, and
    /// read by the reply handler as the PlayerPrefsX key.
    /// </summary>
    string sendreportid = string.Empty;
    /// <summary>
    /// 打开记录界面，传入所需打开的记录类型
    /// </summary>
    /// <param name="record"></param>
    public void InitialiteRecordDialog(RecordEnum record,int battleNum, Action callback)
    {

        AlertCallback = callback;
        mNoRecord.gameObject.SetActive(false);

        if (record == RecordEnum.AREAN)
        {
            // A positive battleNum always forces a request; with battleNum 0 only an empty cache
            // does. Example: battleNum 0 with three cached arena entries draws the cache, and the
            // no-record marker is reached only for a negative battleNum with an empty cache.
            if ((battleNum == 0 && Global.Player.AreanRecordList.Count == 0) ||
                battleNum > 0)
            {
                mHttp.Request(Protocol.PackArenaGetReports(), true);
            }
            else if (Global.Player.AreanRecordList.Count != 0)
            {
                RefreshUI(Global.Player.AreanRecordList, record);
            }
            else
            {
                mNoRecord.gameObject.SetActive(true);
            }

        }
        else if (record == RecordEnum.ORE)
        {
            if ((battleNum == 0 && Global.Player.OreRecordList.Count == 0) || (battleNum > 0))
            {
                mHttp.Request(Protocol.PackOreGetReports(), true);
            }
            else if (Global.Player.OreRecordList.Count != 0)
            {
                RefreshUI(Global.Player.OreRecordList, record);
            }
            else
            {
                mNoRecord.gameObject.SetActive(true);
            }


        }




    }

    /// <summary>
    /// All three report protocols share one handler, which dispatches on the event type; Terminate
    /// removes exactly these listeners.
    /// </summary>
    protected override void Initialite()
    {
        base.Initialite();

        mHttp.AddEventListener(Protocol.ORE_GETREPORTS, HttpRequestHandler);
        mHttp.AddEventListener(Protocol.ARENA_GETREPORTS, HttpRequestHandler);
        mHttp.AddEventListener(Protocol.WAR_GETREPORT, HttpRequestHandler);

    }

    protected override void Terminate()
    {
        base.Terminate();
        
        mHttp.RemoveEventListener(Protocol.ORE_GETREPORTS, HttpRequestHandler);
        mHttp.RemoveEventListener(Protocol.ARENA_GETREPORTS, HttpRequestHandler);
        mHttp.RemoveEventListener(Protocol.WAR_GETREPORT, HttpRequestHandler);
    }
    private void HttpRequestHandler(BaseEvent e)
    {
        HttpRequestEvent evt = (HttpRequestEvent)e;
        Hashtable hashdata = (Hashtable)evt.data;

        if (evt.Type == Protocol.ORE_GETREPORTS)
        {
            // View and cache are emptied before the reply is read, so a reply without a reports
            // list leaves both empty and shows the no-record marker.
            mList.clearDatas(true);
            Global.Player.OreRecordList.Clear();
            ArrayList arenalist = (ArrayList)hashdata["reports"];

            if (arenalist == null)
            {

                mNoRecord.gameObject.SetActive(true);
                return;
            }
            else
            {
                mNoRecord.gameObject.SetActive(false);
            }

            foreach (Hashtable oreHash in arenalist)
            {
                RecordData rd = new RecordData(oreHash, RecordEnum.ORE);
                // The cache is keyed by reportId, so Dictionary.Add throws if two reports in one
                // reply share an id.
                Global.Player.OreRecordList.Add(rd.reportId, rd);
                mList.addData(rd);
            }
        }
        else if (evt.Type == Protocol.ARENA_GETREPORTS)
        {
            mList.clearDatas(true);
            Global.Player.AreanRecordList.Clear();
            ArrayList arenalist = (ArrayList)hashdata["reports"];
            if (arenalist == null)
            {
                mNoRecord.gameObject.SetActive(true);
                return;
            }
            else
            {
                mNoRecord.gameObject.SetActive(false);
            }

            foreach (Hashtable arenaHash in arenalist)
            {
                RecordData rd = new RecordData(arenaHash, RecordEnum.AREAN);
                Global.Player.AreanRecordList.Add(rd.reportId, rd);
                mList.addData(rd);
            }
        }

        else if (evt.Type == Protocol.WAR_GETREPORT)
        {
            // Stores the report text under the id remembered at click time, so later clicks on
            // that row replay without another request.
            PlayerPrefsX.SetString(sendreportid, (string)hashdata["report"]);
            goToBattle(sendreportid);
        }



    }

    /// <summary>
    /// Parses raw report tables into RecordData, adding each to the arena cache and to the list.
    /// </summary>
    private void RefreshUI(ArrayList arenaList, RecordEnum type)
    {
        mList.clearDatas(true);


        foreach (Hashtable arenaHash in arenaList)
        {
            RecordData rd = new RecordData(arenaHash, type);
            Global.Player.AreanRecordList.Add(rd.reportId, rd);
            mList.addData(rd);
        }
    }
    /// <summary>
    /// Redraws the list from already parsed cache entries without touching the cache or the server.
    /// </summary>
    private void RefreshUI(Dictionary<string, RecordData> dictionary, RecordEnum type)
    {
        mList.clearDatas(true);
        foreach (KeyValuePair<string, RecordData> kv in dictionary)
        {
            mList.addData(kv.Value);
        }
    }

    #region


    /// <summary>
    /// Ore rows read as the attacker seizing the defender's named fragment; arena rows read as the
    /// attacker challenging the defender, with a win or loss suffix taken from resule.
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        RecordData recordData = (RecordData)panel.getData(go);
        var cell = PanelList.Get(go);
        if (recordData.recordEnum == RecordEnum.ORE)
        {
            cell.text.text = string.Format("<effect color='#693421'><font color='#ffffff'>{0}</font></effect>" +
                                           "<effect style=''> <font color='#501906'>{1}</font><font color='#003668'>{2}</font>" +
                                           "<font color='#501906'>抢夺{3}<font color='#003668'>{4}</font></font></effect>" +
                                           "<effect color='#693421'><font color='#ffffff'>的{5}碎片</font></effect>",
                                           recordData.beforeTime, recordData.attackhead, recordData.attackerName,
                                           recordData.defendhead, recordData.defenderName, recordData.oreName);
        }
        else if (recordData.recordEnum == RecordEnum.AREAN)
        {
            string result = string.Empty;
            if (recordData.resule == EnumBattleResult.WIN)
            {
                result = "胜利了";
            }
            else
            {
                result = "失败了";
            }
            cell.text.text = string.Format("<effect color='#693421'><font color='#ffffff'>{0}</font></effect>" +
                                           "<effect style=''> <font color='#501906'>{1}</font><font color='#003668'>{2}</font>" +
                                           "<font color='#501906'>挑战{3}<font color='#003668'>{4}</font></font></effect>" +
                                           "<effect color='#693421'><font color='#ffffff'>{5}</font></effect>",
                                           recordData.beforeTime, recordData.attackhead, recordData.attackerName,
                                           recordData.defendhead, recordData.defenderName, result);
        }

        // Assigning rather than using += replaces the handler of a recycled cell, so a click acts
        // on the record now bound to it. A cached report replays at once; otherwise the
        // WAR_GETREPORT reply finishes the replay.
        UIEventListener.Get(cell.play.gameObject).onClick =
           (GameObject go1) =>
           {
               if (PlayerPrefsX.HasKey(recordData.reportId))
               {
                   goToBattle(recordData.reportId);                       
               }
               else
               {
                   sendreportid = recordData.reportId;
                   mHttp.Request(Protocol.PackWarGetReport(recordData.reportId + string.Empty), true);
               }


           };
    }
    #endregion

    /// <summary>
    /// Loads replay data from the PlayerPrefsX key. BattleInfoManager.Record then sets the battle
    /// dungeon from the first replay record, before the callback runs and the dialog closes.
    /// </summary>
    private void goToBattle(string key)
    {
        ReplyManager.GetInstance().InitReplyData(key);

        BattleInfoManager.Record(() =>
        {
            BattleGlobe.GetInstance().dungeon = ReplyManager.GetInstance().GetBattleRecordList()[0].dungeonInfo;
        });
         

		AlertCallback();
		UIManager.Close(this);
        

    }
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnOk.gameObject)
        {
            UIManager.Close(this);


        }

    }

}

/// <summary>
/// One history row parsed from a server report table; ore reports also need a chipId key.
/// </summary>
public class RecordData
{
    public string reportId;
    public string beforeTime;
    public string attackerName;
    public string defenderName;
    public string attackhead = "玩家";
    public string defendhead = "玩家";

    public bool isWin;
    public RecordEnum recordEnum;
    public EnumBattleResult resule;
    public string oreName;

    public RecordData(Hashtable data, RecordEnum renum)
    {

        // The report time is subtracted from LoginTime and TimeConverter formats the difference.
        // Example: LoginTime 5000 and time 4400 pass 600.
        beforeTime = TimeConverter.ConvertToTime(Global.Player.LoginTime - (int)data["time"]);

        attackerName = (string)data["attackerName"];
        // A name equal to the local player's own is replaced by a second-person label and loses
        // its prefix.
        if (attackerName == Global.Player.Name)
        {
            attackhead = string.Empty;
            attackerName = "您";
        }

        defenderName = (string)data["defenderName"];

        if (defenderName == Global.Player.Name)
        {
            defendhead = string.Empty;
            defenderName = "您";
        }

        reportId = (string)data["reportId"];
        // result arrives boxed as an int and is unboxed before the enum conversion.
        resule = (EnumBattleResult)(uint)(int)data["result"];
        recordEnum = renum;
        if (recordEnum == RecordEnum.ORE)
        {
            oreName = DataBase.SelectWhere("FormulaPieces", 1, (int)data["chipId"]);
        }


    }

}
