/*
 * Keeps battle records for replay: during a battle each record is encoded and appended, and
 * GetBattleRecordSaveData turns the list into JSON. InitReplyData reads such JSON back from
 * PlayerPrefsX under a key and rebuilds the records, which NextBattleRecord hands to BattleGlobe
 * one at a time, while SkipReplyImmediate and GetReplyBattleResult use only the last record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReplyManager : IBattleInstance
{
    //切后台时写入，进程重启读取
    public static string lastReplyKey = string.Empty;

    /// <summary>
    /// 战报列表
    /// </summary>
    private BattleRecord[] replyBattleRecordList;
    /// <summary>
    /// 当前战报指针
    /// </summary>
    private int replyBattleRecordIndex;

    private static ReplyManager instance;

    private ArrayList saveBattleRecordList = new ArrayList();


    public ReplyManager()
    {

    }

    public static ReplyManager GetInstance()
    {
        if (instance == null)
        {
            instance = new ReplyManager();
        }
        return instance;
    }

    public void Release()
    {
        instance = null;
    }

    public BattleRecord[] GetBattleRecordList()
    {
        return replyBattleRecordList;
    }

    /// <summary>
    /// 保存战报在本地
    /// ActionQueue环节
    /// </summary>
    public void SaveSingleBattleRecord(BattleRecord battleRecord)
    {
        ArrayList saveArr = null;
        // Full encoding for the REPLY organize type; any other type uses the simple form.
        if (BattleGlobe.GetInstance().dungeon.currBattleRecordOrganizeType == EnumBattleRecordOrganizeType.REPLY)
        {
            saveArr = battleRecord.Encode();
        }
        else
        {
            saveArr = battleRecord.EncodeSimple();
        }

        saveBattleRecordList.Add(saveArr);
    }

    public void SaveAllBattleRecord()
    {
    }

    public string GetBattleRecordSaveData()
    {
        return JsonSerializer.EncodeObject(saveBattleRecordList);
    }

    /// <summary>
    /// 初始化战报播放数据
    /// </summary>
    /// <param name="key"></param>
    public void InitReplyData(string key)
    {
        lastReplyKey = key;

        string replyKey = PlayerPrefsX.GetString(key);
        // The saved data is a bare JSON array, so it is wrapped as a "data" field to decode as a
        // Hashtable and then unwrapped; each element must itself be an array for
        // BattleRecord.Decode.
        Hashtable ht = (Hashtable)JsonSerializer.Decode("{\"data\":" + replyKey + "}");
        ArrayList arr = (ArrayList)ht["data"];

        List<BattleRecord> list = new List<BattleRecord>();
        foreach (ArrayList arr_2 in arr)
        {
            BattleRecord br = new BattleRecord();
            br.Decode(arr_2);
            list.Add(br);
        }

        replyBattleRecordList = list.ToArray();
        replyBattleRecordIndex = 0;
    }

    /// <summary>
    /// 战报播放
    /// </summary>
    public void NextBattleRecord()
    {
        // Plays the current record, then advances; once the index reaches Length, further calls do
        // nothing.
        if (replyBattleRecordIndex + 1 <= replyBattleRecordList.Length)
        {
            BattleGlobe.GetInstance().BattleRecordPlay(replyBattleRecordList[replyBattleRecordIndex++]);
        }
    }

    /// <summary>
    /// 立即跳过战斗
    /// </summary>
    public void SkipReplyImmediate()
    {
        // Needs a non-empty list; plays the last record without the ones before it.
        BattleGlobe.GetInstance().BattleRecordPlay(replyBattleRecordList[replyBattleRecordList.Length - 1]);
    }

    public EnumBattleResult GetReplyBattleResult()
    {
        return replyBattleRecordList[replyBattleRecordList.Length - 1].battleResult;
    }
}
