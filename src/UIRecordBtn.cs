/*
 * A record button with an unread-count badge. Owners call InitRecordBtn with the count and a close
 * callback. Open, reached by a click or by autoOpen, hides the badge and opens UIRecordDialog with
 * the same kind, count and callback.
 */
using UnityEngine;
using System;

public class UIRecordBtn : BaseUIRecordBtn
{
    private Action Clean;

    private int reportNum;
    private RecordEnum recordEnum;

    public void InitRecordBtn(RecordEnum record, int num, Action callBack, bool autoOpen = false)
    {
        reportNum = num;
        recordEnum = record;
        // A zero count leaves the badge as it was, which Initialite sets to hidden.
        if (num > 0)
        {
            mRecordNum.gameObject.SetActive(true);
            mRecordTex.text = num + "";
        }
        Clean = callBack;

        if (autoOpen)
        {
            Open();
        }
    }
    protected override void Initialite()
    {
        base.Initialite();

        mRecordNum.gameObject.SetActive(false);
    }

    protected override void Terminate()
    {
        base.Terminate();
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if(go == mRecordbtn.gameObject)
        {
            Open();
        }
    }

    public void Open()
    {
        // Only arena records reset the player's stored counter.
        if (recordEnum == RecordEnum.AREAN)
        {
            if(Global.Player.AreanInfo != null)
            {
                Global.Player.AreanInfo.reportNum = 0;
            }
        }
        mRecordNum.gameObject.SetActive(false);
        UIManager.Open<UIRecordDialog>().InitialiteRecordDialog(recordEnum, reportNum, Clean);
    }
}
