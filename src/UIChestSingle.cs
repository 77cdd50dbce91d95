/*
 * Shows one item reward's icon and description. On OK it uses one of that item through a
 * GOODS_USEITEM request, and the reply shows a message and closes the window. InitBaseInfo has to
 * run before a click, because the click reads the stored reward.
 */
using UnityEngine;
using System;

public class UIChestSingle : BaseUIChestSingle, IModal
{
    /// <summary>
    /// 数据
    /// </summary>
    private Reward reward;

    public UIChestSingle()
    {
    }

    protected override void Initialite()
    {
        base.Initialite();
        mHttp.AddEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
        base.Terminate();
    }

    /// <summary>
    /// 初始化显示内容
    /// </summary>
    /// <param name='reward'>
    /// 礼包
    /// </param>
    public void InitBaseInfo(Reward reward)
    {
        this.reward = reward;
        mIconBox.SetIcon(ItemType.Item, reward.entryId, string.Empty);
        // Column 13 of the item's Props row supplies the description text.
        mTxtEffect.text = DataBase.SelectWhere("Props", reward.entryId)[13];
    }

    /// <summary>
    /// 点击响应
    /// </summary>
    /// <param name="go"></param>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnOk.gameObject)
        {
            mHttp.Request(Protocol.PackGoodsUseItem(reward.entryId, 1));
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        var httpEvent = e as HttpRequestEvent;
        if (httpEvent.Type == Protocol.GOODS_USEITEM)
        {
            UIManager.Alert("获得道具!");
            UIManager.Close<UIChestSingle>();
        }
    }
}
