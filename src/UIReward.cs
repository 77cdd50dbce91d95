/*
 * Shows a modal reward popup. Server reward tables can be turned into rewards with DecodeData, and
 * InitBaseInfo then puts at most five of them in the list, with a count line for the rest. Each
 * cell is filled in OnContentUpdate. Terminate fires the stored callback before the base teardown.
 */
using System.Collections.Generic;
using System;
using System.Collections;

public class UIReward : BaseUIReward,IForward,IModal
{
    private Action finishCallBack;

    public void InitBaseInfo(List<Reward> datas, string titleName = "领取成功",string showText = "恭喜你获得了新的奖励！",Action callBack = null)
    {
        this.finishCallBack = callBack;
        mList.clearDatas(true);
        foreach (var item in datas)
        {
            // Only the first five rewards are added; with 8 rewards, 5 cells are shown and the
            // rest line reports all 8.
            if (mList.datasCount< 5)
            {
                mList.addData(item);
            }
        }
        mTxtContent.text = showText;
        mTxtTitle.text = titleName;
        // This uses the full input count, so the rest line appears only when some rewards were
        // left out.
        if (datas.Count > 5)
        {
            NGUITools.SetActive(mTxtRest.gameObject,true);
            mTxtRest.text = string.Format("......等共{0}个物品",datas.Count);
        }
        else
        {
            NGUITools.SetActive(mTxtRest.gameObject,false);
        }
        // Once the list finishes updating, OnUpdateFinished runs the layout again.
        mList.onUpdateFinished = OnUpdateFinished;
    }

    /// <summary>
    /// Lets callers pass rewards inline; the title, text and callback keep their defaults.
    /// </summary>
    public void InitBaseInfo(params Reward[] datas)
    {
        List<Reward> list = new List<Reward>();
        foreach (var item in datas)
        {
            list.Add(item);
        }
        InitBaseInfo(list);
    }

    public static List<Reward> DecodeData(ArrayList datas)
    {
        List<Reward> rewards = new List<Reward>();
        for (int i = 0; i < datas.Count; i++)
        {
            var info = (Hashtable)datas[i];
            // An entry without an "item" key is skipped. A null item list gives one reward with id
            // 0 and the entry's "num".
            if (info.ContainsKey("item"))
            {
                var items = (ArrayList)info["item"]; //Item的总类： item和 num
                if (items != null)
                {
                    for (int j = 0; j < items.Count; j++)
                    {
                        var item = (Hashtable)items[j];
                        rewards.Add(new Reward((ItemType)(int)info["category"], (int)item["itemId"], (int)item["itemNum"], null));
                    }
                }
                else
                {
                    rewards.Add(new Reward((ItemType)(int)info["category"], 0, (int)info["num"], null));
                }
            }
        }
        // Callers get null, not an empty list, when nothing was decoded.
        return rewards.Count>0 ? rewards :null;
    }

    protected override void Terminate()
    {
        // The list hook is detached before the callback runs.
        mList.onUpdateFinished = null;
        if (this.finishCallBack != null)
        {
            this.finishCallBack();
        }
        base.Terminate();
    }

    void OnUpdateFinished(UILoopDraggablePanel panel)
    {
        mLayout.Layout();
    }

    protected override void OnContentUpdate(UILoopDraggablePanel panel, UnityEngine.GameObject go)
    {
        var cell = PanelList.Get(go);
        var data = panel.getData(go) as Reward;
        cell.IconBox.RemoveTips();
        if (data.type != ItemType.Hero)
        {
            cell.IconBox.SetIcon(data.type, data.entryId, data.amount.ToString(),false);
            cell.IconBox.SetTips(data);
        }
        else
        {
            // A hero reward shows its level instead of an amount when its hero object is present.
            var hero = data.obj as Hero;
            if (hero != null)
            {
                cell.IconBox.SetIcon(data.type, data.entryId, string.Format("LV.{0}",hero.Level.ToString()),false);
                cell.IconBox.SetTips(hero);
            }
            else
            {
                cell.IconBox.SetIcon(data.type, data.entryId, data.amount.ToString(),false);
                cell.IconBox.SetTips(hero);
            }
        }
    }

    protected override void ButtonClickHandler(UnityEngine.GameObject go)
    {
        if (go == mBtnOk.gameObject)
        {
            UIManager.Close<UIReward>();
        }
    }
}
