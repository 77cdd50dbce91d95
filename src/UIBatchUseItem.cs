/*
 * Count dialog for using several of one plain item: Init caps the counter at the owned amount, OK
 * requests the chosen count, and a GOODS_USEITEM response closes it.
 */
using System;
using UnityEngine;

public class UIBatchUseItem : BaseUIBatchUse, IForward, IModal
{
    private int ItemId;

    protected override void Initialite()
    {
        base.Initialite();
        mHttp.AddEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
    }

    public void Init(int ItemId)
    {
        this.ItemId = ItemId;
        int num = Global.Player.GetItemCount(ItemId);
        mIconBox.SetIcon(ItemType.Item, ItemId, Global.Player.GetItemCount(ItemId).ToString());
        // With stock the counter runs from 1 up to the owned amount; with none both Max and Count
        // are 0, so OK only shows a message.
        if (num > 0)
        {
            mCounter.Max = num;
            mCounter.Count = 1;
        }
        else
        {
            mCounter.Max = 0;
            mCounter.Count = 0;
        }
    }

    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
        base.Terminate();
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnCancel.gameObject)
        {
            UIManager.Close(this);
        }
        else if (go == mBtnOk.gameObject)
        {
            if (mCounter.Max != 0)
            {
                // A request is sent only when both Max and Count are nonzero.
                if (mCounter.Count != 0)
                {
                    mHttp.Request(Protocol.PackGoodsUseItem(ItemId, mCounter.Count));
                }
                else
                {
                    UIManager.Message("", 3000);
                }
            }
            else
            {
                UIManager.Message("", 3000);
            }
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent ev = e as HttpRequestEvent;
        if (ev != null)
        {
            // The dialog closes on any use response and leaves showing the result to other
            // listeners.
            UIManager.Close(this);
        }
    }
}
