/*
 * Count dialog for opening chests in bulk. Init sets the counter's maximum from the owned chests
 * and, for chests needing keys, from how many full key sets the player holds. OK sends one use
 * request for the chosen count, and any GOODS_USEITEM response closes the dialog. needItemId and
 * needItemNum are kept from Init so OK can explain why the maximum is zero.
 */
using System;
using UnityEngine;

public class UIBatchUse : BaseUIBatchUse, IForward, IModal
{
    private int mChestId;
    private int mShowId;
    private ItemType mShowType;
    private int needItemId;
    private int needItemNum;

    protected override void Initialite()
    {
        base.Initialite();
        mHttp.AddEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
    }

    public void Init(int chestId, int showId, ItemType showType)
    {
        mChestId = chestId;
        mShowId = showId;
        mShowType = showType;
        if (Global.Player.GetItemCount(mChestId) > 0)
        {
            string[] chestInfo = DataBase.SelectWhere("Props", mChestId);
            string str = chestInfo[16];
            int max;
            if (str == "0")
            {
                max = Global.Player.GetItemCount(mChestId);
                needItemId = 0;
                needItemNum = 0;
            }
            else
            {
                needItemId = int.Parse(str.Split('_')[0]);
                needItemNum = int.Parse(str.Split('_')[1]);
                // The maximum is the smaller of the chests owned and the whole key sets, using
                // integer division. For example, 10 chests and 7 keys at 2 per chest give min(10,
                // 3) = 3.
                max = Mathf.Min(Global.Player.GetItemCount(mChestId), Global.Player.GetItemCount(needItemId) / needItemNum);
            }
            // The icon shows the count of showId, which can be the key rather than the chest when
            // opened from a key.
            mIconBox.SetIcon(showType, showId, Global.Player.GetItemCount(showId).ToString());
            mCounter.Max = max;
            mCounter.Count = 1;
        }
        else
        {
            mIconBox.SetIcon(showType, showId, Global.Player.GetItemCount(showId).ToString());
            // No chests owned: Max is 0 so OK takes the shortage branch, even though Count still
            // starts at 1.
            mCounter.Max = 0;
            mCounter.Count = 1;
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
            // A nonzero maximum sends the request, provided CanGetDrops passes and the counter is
            // above zero.
            if (mCounter.Max != 0)
            {
                if (UIFullAlert.CanGetDrops(mChestId, this))
                {
                    if (mCounter.Count != 0)
                    {
                        mHttp.Request(Protocol.PackGoodsUseItem(mChestId, mCounter.Count));
                    }
                    else
                    {
                        UIManager.Message("", 3000);
                    }
                }
            }
            else
            {
                // && binds before ||, so this reads "no key requirement" or "no chests left";
                // either way the chest itself is reported as lacking.
                if (needItemId == 0 && needItemNum == 0 || Global.Player.GetItemCount(mChestId) == 0)
                {
                    var name = DataBase.SelectWhere("Props", mChestId)[2];
                    UIManager.Message(string.Format("背包中 <font color='#53E82B'>{0}</font> 数量不足",
                                                         name),
                    3000);
                }
                else if (Global.Player.GetItemCount(needItemId) < needItemNum)
                {
                    var name = DataBase.SelectWhere("Props", needItemId)[2];
                    UIManager.Confirm(string.Format("背包中 <font color='#53E82B'>{0}</font> 数量不足,是否前往商城购买？",
                                                         name),
                        "提示", delegate(bool bl)
                        {
                            if (bl)
                            {
                                // This dialog is closed before the bag is replaced by the shop
                                // page.
                                UIManager.Close<UIBatchUse>();
                                UIManager.Replace<UIBagUse, UIShop>().InitShopPage(ShopPage.SHOP_SHOP);
                            }

                        }, "前往", "关闭");
                }
            }
        }
    }

    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent ev = e as HttpRequestEvent;
        if (ev != null)
        {
            // Any HttpRequestEvent on GOODS_USEITEM closes the dialog, whatever the result.
            UIManager.Close(this);
        }
    }
}
