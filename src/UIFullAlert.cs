/*
 * Handles a full bag or full hero roster. Static checks test capacity and, when there is no room,
 * open this window set up for the matching slot type. The window offers three choices: expand
 * slots with an owned expansion item or with diamonds, leave for the bag or hero list to make
 * room, or cancel. Replies to both the buy and the use requests close the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIFullAlert : BaseUIFullAlert, IForward, IModal
{
    /// <summary>
    /// Values index strs, so this order must match the order of the confirmation texts.
    /// </summary>
    public enum Type
    {
        BagSlot,
        HeroSlot,
    }

    /// <summary>
    /// Purchase confirmation texts indexed by Type; {0} takes the price and {1} the slot count from
    /// the Shop row.
    /// </summary>
    private static string[] strs = new string[] {
        "确定要花费<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/><font color='#FF6934'>{0}</font>扩充<font color='#FF6934'>{1}</font>个道具位吗？",
        "确定要花费<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/><font color='#FF6934'>{0}</font>扩充<font color='#FF6934'>{1}</font>个伙伴位吗？",
    };

    /// <summary>
    /// Shop entry and expansion item for the current Type, set by InitBaseInfo.
    /// </summary>
    private int goodsId, itemId;
    private Type type;
    /// <summary>
    /// Called before leaving for the bag or hero list; callers in these files pass closures that
    /// close their own windows.
    /// </summary>
    private Action actionClearBack;
    public UIFullAlert()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name='type'>
    /// Slot type.
    /// </param>
    /// <param name='clearback'>
    /// Called before opening the clear page.
    /// </param>
    public void InitBaseInfo(Type type, Action clearback = null)
    {
        actionClearBack = clearback;
        this.type = type;
        // A Type outside the two cases leaves the text and ids as they were.
        switch (type)
        {
            case Type.BagSlot:
                mTxtContent.text = "亲~你携带的道具数量已达上限！\n你可以进行以下操作：";
                goodsId = 9;
                itemId = 92;
                break;
            case Type.HeroSlot:
                mTxtContent.text = "亲~你携带的伙伴数量已达上限！\n你可以进行以下操作：";
                goodsId = 10;
                itemId = 93;
                break;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Initialite()
    {
        base.Initialite();
        mHttp.AddEventListener(Protocol.GOODS_BUY, HttpRequestHandler);
        mHttp.AddEventListener(Protocol.GOODS_USEITEM, HttpRequestHandler);
        Debug.Log(1);
    }

    /// <summary>
    /// 销毁释放资源
    /// </summary>
    protected override void Terminate()
    {
        mHttp.RemoveEventListener(Protocol.GOODS_BUY, HttpRequestHandler);
        mHttp.RemoveEventListener(Protocol.GOODS_USEITEM, HttpRequestHandler);
        base.Terminate();
    }

    /// <summary>
    /// Http请求事件处理函数 
    /// </summary>
    private void HttpRequestHandler(BaseEvent e)
    {
        HttpRequestEvent httpEvent = (HttpRequestEvent)e;
        Hashtable data = (Hashtable)httpEvent.data;
        if (httpEvent.Type == Protocol.GOODS_BUY)
        {
            UIManager.Message("购买成功!", 3000);
            UIManager.Close(this);
        }
        else if (httpEvent.Type == Protocol.GOODS_USEITEM)
        {
            UIManager.Close(this);
        }
    }

    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnBuy.gameObject)
        {
            // An owned expansion item is used before any purchase is offered.
            if (FastConsume.CanUseItem(itemId, 1))
            {
                // Uses the whole stack, and the message counts 5 slots per item: 3 items announce
                // 15 slots.
                var itemCount = Global.Player.GetItemCount(itemId);
                UIManager.Message(string.Format("使用道具扩充<font color='#00ff00'>{0}</font>个{1}", itemCount * 5, itemId == 93 ? "伙伴栏" : "背包栏"), 3000);
                mHttp.Request(Protocol.PackGoodsUseItem(itemId, itemCount));
            }
            else
            {
                // Columns 7, 14 and 10 of the Shop row are read as price, discount percent and
                // slots gained.
                var shop = DataBase.SelectWhere("Shop", goodsId);
                var discount = int.Parse(shop[14]);
                var price = int.Parse(shop[7]);
                // 100 means full price; otherwise the price is scaled and rounded up: 75 percent
                // of 99 is 74.25, which becomes 75.
                if (discount != 100)
                {
                    price = Mathf.CeilToInt(discount * 0.01f * price);
                }
                // Affordability is checked before confirming, and the discounted price is the one
                // sent with the purchase.
                if (Global.Player.Money >= price)
                {
                    UIManager.Confirm(string.Format(strs[(int)type], price, int.Parse(shop[10])), null, (result) =>
                    {
                        if (result)
                        {
                            mHttp.Request(Protocol.PackGoodsBuy(goodsId, 1, price));
                        }
                    }, null, null, UIRichText.Direction.Center, 25);
                }
                else
                {
                    // When diamonds run short, confirming closes this alert and replaces the
                    // current screen with the shop's recharge page.
                    UIManager.Confirm("亲:\n    您的钻石不足啦，无法购买呢~充值后可以获得大量钻石哦！", "确认提示", (obj) =>
                    {
                        if (obj)
                        {
                            UIManager.Close<UIFullAlert>();
                            UIManager.Replace<UIShop>().InitShopPage(ShopPage.SHOP_RECH);
                            Debug.Log("UIManager.Replace<UIShop>()");
                        }
                    }, "充值", "取消", UIRichText.Direction.Left);
                }
            }
        }
        else if (go == mBtnClear.gameObject)
        {
            switch (type)
            {
                case Type.BagSlot:
                    // The callback runs first, then this alert closes and the bag list replaces
                    // the current screen.
                    if (actionClearBack != null)
                        actionClearBack();
                    UIManager.Close<UIFullAlert>();
                    UIManager.Replace<UIBagUse>();
                    break;
                case Type.HeroSlot:
                    if (actionClearBack != null)
                        actionClearBack();
                    UIManager.Close<UIFullAlert>();
                    UIManager.Replace<UIHeroList>();
                    break;
            }
        }
        else if (go == mBtnCancel.gameObject)
        {
            UIManager.Close<UIFullAlert>();
        }
    }

    /// <summary>
    /// Returns true, after opening the alert, when no bag slot is empty; false means there is room
    /// and nothing is shown.
    /// </summary>
    public static bool IsBagFull(Action callback = null)
    {
        if (!Global.Player.HasEmptySlot())
        {
            UIManager.Open<UIFullAlert>().InitBaseInfo(Type.BagSlot, callback);
            return true;
        }
        return false;
    }

    public static bool isHeroFull(Action callback = null)
    {
        if (!Global.Player.CanAddHero)
        {
            UIManager.Open<UIFullAlert>().InitBaseInfo(Type.HeroSlot, callback);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The bag is checked first; if both are full, only the bag alert opens.
    /// </summary>
    public static bool IsSlotFull(Action callback = null)
    {
        if (IsBagFull(callback))
            return true;
        if (isHeroFull(callback))
            return true;
        return false;
    }

    public static bool IsSlotFull(UIBase ui)
    {
        return IsSlotFull(() =>
        {
            UIManager.Close(ui);
        });
    }

    public static bool CanGetReward(Reward reward, UIBase ui)
    {
        return CanGetReward(reward, () =>
        {
            UIManager.Close(ui);
        });
    }

    /// <summary>
    /// Stops at the first reward that fails, so at most one alert opens; an empty list returns
    /// true.
    /// </summary>
    public static bool CanGetReward(List<Reward> rewards, Action callback)
    {
        foreach (var reward in rewards)
        {
            if (!CanGetReward(reward, callback))
                return false;
        }
        return true;
    }

    public static bool CanGetReward(List<Reward> rewards, UIBase ui)
    {
        return CanGetReward(rewards, () =>
        {
            UIManager.Close(ui);
        });
    }

    /// <summary>
    /// Gold and AchievePoint always pass; heroes need hero capacity; every other type needs one
    /// empty bag slot, whatever the amount.
    /// </summary>
    public static bool CanGetReward(Reward reward, Action callback)
    {
        switch (reward.type)
        {
            case ItemType.Gold:
            case ItemType.AchievePoint:
                return true;
            case ItemType.Hero:
                if (!Global.Player.CanAddHero)
                {
                    UIManager.Open<UIFullAlert>().InitBaseInfo(Type.HeroSlot, callback);
                    return false;
                }
                return true;
            default:
                if (!Global.Player.HasEmptySlot())
                {
                    UIManager.Open<UIFullAlert>().InitBaseInfo(Type.BagSlot, callback);
                    return false;
                }
                return true;
        }
    }

    public static bool CanGetDrops(int chestId, UIBase ui)
    {
        var info = DataBase.SelectWhere("Props", chestId);
        return CanGetDrops(info, ui);
    }

    public static bool CanGetDrops(string[] chestInfo, UIBase ui)
    {
        // Same BoxDrop lookup as UIChest.Drops, keyed by column 18 of the chest's Props row; the
        // clear callback closes ui.
        var list = DataBase.GetTabList("BoxDrop", 1, chestInfo[18]);
        foreach (var data in list)
        {
            var reward = new Reward((ItemType)int.Parse(data[2]), int.Parse(data[3]), int.Parse(data[4]));
            if (!CanGetReward(reward, ui))
            {
                return false;
            }
        }
        return true;
    }
}
