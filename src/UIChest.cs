/*
 * Shows the rewards inside a chest and lets the player open it while they own one. The
 * InitBaseInfo overloads all lead to one that fills the list and shows either the open or the
 * cancel button. Opening first checks every reward against bag and hero capacity, then sends a
 * use-item request; its reply closes the window. Drops turns BoxDrop table rows into the reward
 * list.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIChest : BaseUIChest, IForward, IModal
{
    /// <summary>
    /// 数据
    /// </summary>
    private List<Reward> datas = new List<Reward>();
    private int mItemId;

    public UIChest()
    {
    }

    protected override void Initialite()
    {
        base.Initialite();
        // Touch input stays off while this window is open and is turned back on in Terminate.
        EasyTouch.SetEnabled(false);
        mHttp.AddEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
    }

    protected override void Terminate()
    {
        EasyTouch.SetEnabled(true);
        mHttp.RemoveEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
        base.Terminate();
    }

    public void InitBaseInfo(Item item)
    {
        InitBaseInfo(item, "礼包详情");
    }

    public void InitBaseInfo(Item item, string title)
    {
        // Column 18 of the item's Info is the box id whose BoxDrop rows give the contents;
        // int.Parse throws on a non-numeric cell.
        InitBaseInfo(Drops(int.Parse(item.Info[18])), item.EntryId, title);
    }

    public void InitBaseInfo(List<Reward> datas, string title)
    {
        InitBaseInfo(datas, true, title);
    }

    public void InitBaseInfo(List<Reward> datas, int ItemId)
    {
        InitBaseInfo(datas, ItemId, "礼包详情");
    }

    public void InitBaseInfo(List<Reward> datas, int ItemId, string title)
    {
        mItemId = ItemId;
        var num = Global.Player.GetItemCount(mItemId);
        // The open button shows while the player owns one of the chest.
        InitBaseInfo(datas, num == 0,title);
    }

    public void InitBaseInfo(List<Reward> datas, bool isCancel, string title)
    {
        mTxtTitle.text = title;
        foreach (var data in datas)
            mList.addData(data);
        this.datas = datas;
        NGUITools.SetActiveSelf(mBtnOk.gameObject, !isCancel);
        NGUITools.SetActiveSelf(mBtnCancel.gameObject, isCancel);
    }

    /// <summary>
    /// 列表刷新
    /// </summary>
    /// <param name="panel"></param>
    /// <param name="go"></param >
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        if (panel == mList)
        {
            var display = PanelList.Get(go);
            var data = mList.getData(go) as Reward;
            // Heroes show a fixed level label instead of an amount.
            display.IconBox.SetIcon(data.type, data.entryId, data.type == ItemType.Hero ? "LV.1" : data.amount.ToString());
            display.IconBox.SetTips(data);
        }
    }

    /// <summary>
    /// 按钮点击响应
    /// </summary>
    /// <param name="go"></param>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnCancel.gameObject)
            UIManager.Close<UIChest>();
        else if (go == mBtnOk.gameObject)
        {
            foreach (var data in datas)
            {
                // The first reward that cannot be received stops the request; CanGetReward has
                // already opened the full-slot alert, whose clear callback closes this window and
                // UIVip.
                if (!UIFullAlert.CanGetReward(data, () =>
             {
                 UIManager.Close<UIChest>();
                 UIManager.Close<UIVip>();
             }))
                    return;
            }
            mHttp.Request(Protocol.PackGoodsUseItem(mItemId, 1));
        }
    }

    /// <summary>
    /// http请求事件响应
    /// </summary>
    /// <param name="e"></param>
    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        UIManager.Close<UIChest>();
    }

    public static List<Reward> Drops(int boxId)
    {
        var bossDrops = new List<Reward>();
        // Rows whose column 1 matches the box id; columns 2 to 4 are parsed as integers for the
        // Reward, the first cast to ItemType.
        var list = DataBase.GetTabList("BoxDrop", 1, boxId.ToString());
        foreach (var data in list)
        {
            var reward = new Reward((ItemType)int.Parse(data[2]), int.Parse(data[3]), int.Parse(data[4]));
            bossDrops.Add(reward);
        }
        return bossDrops;
    }
}
