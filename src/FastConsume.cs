/*
 * Static helpers that react when the player lacks a resource: they offer to consume an owned item,
 * buy one, raise VIP level or recharge, and finally send item-use, purchase or reset requests
 * through Global.Http. Use and Consume lead into ConsumeHandler, which picks the first owned item
 * through Execute and branches to LimitConsume/LimitCheck or NotLimitConsume/NotLimitCheck; with
 * none owned it offers a purchase. Purchases and dungeon resets finish asynchronously in
 * HttpRequestEventHandler, which reads static fields set before the request, so one pending
 * purchase and one pending reset are tracked at a time. The CanUse methods are standalone checks
 * returning whether the player has enough; the gold and Money checks also open a dialog when not.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class FastConsume
{
    //记录发送到服务器的副本
    private static int sendDungeonid;
    //记录购买后需使用的道具id
    private static int ItemId = 0;
    //记录商店购买后返回的回调
    private static System.Action buyCallBack;
    /// <summary>
    /// Value describing one Props row; Quality is filled only by CanUseItemByType.
    /// </summary>
    public struct UseEntity
    {
        public int EntryId;

        public string Name;

        public int Quality;

    }
    /// <summary>
    /// Overload that fixes both item types to ItemType.Item.
    /// </summary>
    public static bool Use(string name, int cost, int cNum, int maxNum, int[] itemIds, int limitUseItemId, int limitBuyGoodsId, int restLimitUseNum, int restLimitBuyNum, bool isInBag, Action callback = null)
    {
        return Use(name, cost, cNum, maxNum, itemIds, limitUseItemId, limitBuyGoodsId, restLimitUseNum, restLimitBuyNum, ItemType.Item, ItemType.Item, isInBag, callback);
    }

    /// <summary>
    /// Overload with both item types set to ItemType.Item and isInBag false.
    /// </summary>
    public static bool Use(string name, int cost, int cNum, int maxNum, int[] itemIds, int limitUseItemId, int limitBuyGoodsId, int restLimitUseNum, int restLimitBuyNum, Action callback = null)
    {
        return Use(name, cost, cNum, maxNum, itemIds, limitUseItemId, limitBuyGoodsId, restLimitUseNum, restLimitBuyNum, ItemType.Item, ItemType.Item, false, callback);
    }


    /// <summary>
    /// Returns true when cNum covers cost; otherwise starts the recovery flow and returns false,
    /// e.g. cost 6 with cNum 5 opens the dialogs and returns false, while cost 5 with cNum 5
    /// returns true with no UI.
    /// </summary>
    public static bool Use(string name, int cost, int cNum, int maxNum, int[] itemIds, int limitUseItemId, int limitBuyGoodsId, int restLimitUseNum, int restLimitBuyNum, ItemType useItemType, ItemType buyItemType, bool isInBag, Action callback = null)
    {
        if (cost > cNum)
        {
            Consume(name, cNum, maxNum, itemIds, limitUseItemId, limitBuyGoodsId, restLimitUseNum, restLimitBuyNum, useItemType, buyItemType, false, callback);
            return false;
        }
        return true;
    }

    public static void Consume(string name, int cNum, int maxNum, int[] itemIds, int limitUseItemId, int limitBuyGoodsId, int restLimitUseNum, int restLimitBuyNum, bool isInBag, Action callback = null)
    {
        Consume(name, cNum, maxNum, itemIds, limitUseItemId, limitBuyGoodsId, restLimitUseNum, restLimitBuyNum, ItemType.Item, ItemType.Item, isInBag, callback);
    }

    public static void Consume(string name, int cNum, int maxNum, int[] itemIds, int limitUseItemId, int limitBuyGoodsId, int restLimitUseNum, int restLimitBuyNum, Action callback = null)
    {
        Consume(name, cNum, maxNum, itemIds, limitUseItemId, limitBuyGoodsId, restLimitUseNum, restLimitBuyNum, ItemType.Item, ItemType.Item, false, callback);
    }

    /// <summary>
    /// The display name always comes from the Props row of limitUseItemId (column 2), even when a
    /// different item ends up being consumed.
    /// </summary>
    public static void Consume(string name, int cNum, int maxNum, int[] itemIds, int limitUseItemId, int limitBuyGoodsId, int restLimitUseNum, int restLimitBuyNum, ItemType useItemType, ItemType buyItemType, bool isInBag, Action callback = null)
    {
        string itemName = DataBase.SelectWhere("Props", limitUseItemId)[2];
        // A full value stops here with only an alert, so nothing is consumed or bought.
        if (cNum == maxNum)
        {
            // 无需恢复
            UIManager.Alert(string.Format("亲，{0}是满的哟，暂时不需要恢复呢~", name));
        }
        else if (name == "体力")
        {
            int id;
            int did;
            // CanReward reports through id and did which dungeon still holds an unclaimed reward;
            // those are passed to ReceivePower if the player accepts.
            if (UIDungeonSelect.CanReward(out id, out did))
            {
                UIManager.Confirm("副本中还有体力未领取,是否前往领取？", "提示",
                    (bl) =>
                    {
                        if (bl)
                        {
                            // The caller's callback runs before the screen is replaced, giving it
                            // a chance to react before navigation.
                            if (callback != null)
                                callback.Invoke();
                            UIManager.Replace<UIDungeonSelect>().ReceivePower(id, did);
                        }
                        else
                            ConsumeHandler(name, itemName, cNum, maxNum, itemIds, limitUseItemId, limitBuyGoodsId, restLimitUseNum, restLimitBuyNum, useItemType, buyItemType, isInBag, callback);
                    }
                );
            }
            else
                ConsumeHandler(name, itemName, cNum, maxNum, itemIds, limitUseItemId, limitBuyGoodsId, restLimitUseNum, restLimitBuyNum, useItemType, buyItemType, isInBag, callback);
        }
        else
            ConsumeHandler(name, itemName, cNum, maxNum, itemIds, limitUseItemId, limitBuyGoodsId, restLimitUseNum, restLimitBuyNum, useItemType, buyItemType, isInBag, callback);
    }
    /// <summary>
    /// Counts every candidate item, then runs at most one consume flow, or a purchase or VIP flow
    /// when none is owned.
    /// </summary>
    private static void ConsumeHandler(string name, string itemName, int cNum, int maxNum, int[] itemIds, int limitUseItemId, int limitBuyGoodsId, int restLimitUseNum, int restLimitBuyNum, ItemType useItemType, ItemType buyItemType, bool isInBag, Action callback = null)
    {
        // dict maps item id to owned count while list keeps the itemIds order; Dictionary.Add
        // throws ArgumentException if itemIds holds the same id twice.
        var dict = new Dictionary<int, int>();
        var list = new List<int>();
        bool f = false;
        for (int i = 0; i < itemIds.Length; i++)
        {
            var count = Global.Player.GetItemCount(itemIds[i]);
            dict.Add(itemIds[i], count);
            list.Add(itemIds[i]);
            if (count > 0)
            {
                f = true;
            }
        }
        // f is true if any candidate is owned, so the purchase branch is reached only when every
        // count is zero.
        if (f)
        {
            if (cNum == 0)  // 体力,耐力恢复时优先使用低级物品
            {
                // Front-to-back scan: with itemIds {A,B,C} and counts {0,3,2}, A is skipped and B
                // is offered.
                for (int i = 0; i < list.Count; i++)
                {
                    if (Execute(dict, list, i, name, itemName, cNum, maxNum, limitUseItemId, restLimitUseNum, useItemType, isInBag, callback))
                    {
                        break;
                    }
                }
            }
            else
            {
                // Back-to-front scan when cNum is nonzero: with the same counts C is offered
                // first.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (Execute(dict, list, i, name, itemName, cNum, maxNum, limitUseItemId, restLimitUseNum, useItemType, isInBag, callback))
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            // No purchases left today: at VipLevel 7 only an alert is shown, otherwise the player
            // is told how much more is needed for the next VIP level.
            if (restLimitBuyNum == 0)
            {
                if (Global.Player.VipLevel == 7)
                {
                    UIManager.Alert(string.Format("亲:\n    今天购买{0}的次数已用尽了哟~", itemName), null, null, null, UIRichText.Direction.Left);
                    return;

                }
                // Column 3 of the next level's VIP row is parsed as the experience target; the
                // text shows target minus VipExp and the difference in daily buy limits between
                // the two levels.
                var tabs = DataBase.SelectWhere("VIP", Global.Player.VipLevel + 1);
                var num = int.Parse(tabs[3]);
                UIManager.Confirm(
                                  string.Format(
@"当前无法再购买{3}了哟~
<font color='#53E82B'>(只要再充值</font><img atlasPath=""UI/Common/LayoutAtlas"" spriteName=""zjm_tubiao_zuanshi""/><font color='#FF6934'>{0}</font><font color='#53E82B'>,就可以升至</font><font color='#FF6934'>VIP{1}</font><font color='#53E82B'>,每天可以额外购买</font><font color='#FF6934'>{2}次</font>{3}<font color='#53E82B'>哟~</font>)", num - Global.Player.VipExp, Global.Player.VipLevel + 1, Vip.GetVipDBuyLimit(Global.Player.VipLevel + 1, buyItemType, limitBuyGoodsId) - Vip.GetVipDBuyLimit(Global.Player.VipLevel, buyItemType, limitBuyGoodsId), itemName),
                                  null,
                                  (res) =>
                                  {
                                      if (res)
                                      {
                                          GotoShop(callback);
                                      }
                                  });
            }
            else
            {
                var data = DataBase.SelectWhere("Shop", limitBuyGoodsId);
                // Price comes from the Shop row through ShopPrice, the same formula used to check
                // affordability below.
                var price = ShopPrice(data);
                UIManager.Confirm(
                                    string.Format(
@"{2}不足了！
您可以花费<img atlasPath=""UI/Common/LayoutAtlas"" spriteName=""zjm_tubiao_zuanshi""/><font color='#FF6934'>{0}</font>购买<font color='#FF6934'>1个</font>{2},恢复全部{3}
确定要购买吗？
<font color='#53E82B'>(今日还可以购买</font><font color='#FF6934'>{1}</font><font color='#53E82B'>次</font>)", price, restLimitBuyNum, itemName, name),
                                    null,
                                    (res) =>
                                    {
                                        if (res)
                                        {
                                            // Listeners are registered by BuyCallback before the
                                            // request is sent, so the GOODS_BUY response cannot
                                            // arrive unhandled; the bought item is then used
                                            // automatically in HttpRequestEventHandler.
                                            if (Global.Player.Money >= price)
                                            {
                                                FastConsume.BuyCallback(limitUseItemId);
                                                Global.Http.Request(Protocol.PackGoodsBuy(limitBuyGoodsId, 1, price));
                                            }
                                            else
                                            {
                                                // Not enough Money: the charge dialog leads to the
                                                // recharge shop only when accepted.
                                                UIManager.Charge(res1 =>
                                                {
                                                    if (res1)
                                                    {
                                                        GotoShop(callback);
                                                    }
                                                });
                                            }
                                        }
                                    });
            }
        }
    }
    //酒馆招募商城
    static void GotoShop(System.Action callback)
    {
        // The callback runs before the shop replaces the current UI.
        if (callback != null)
        {
            callback.Invoke();
        }
        UIManager.Replace<UIShop>().InitShopPage(ShopPage.SHOP_RECH);
    }

    /// <summary>
    /// Flow for the limited item; restLimitUseNum selects the branch: -1 skips the count text, 0
    /// shows the VIP upsell, any other value asks for confirmation showing remaining uses and
    /// stock.
    /// </summary>
    static void LimitConsume(int itemId, string name, string itemName, int cNum, int limitUseItemId, int restLimitUseNum, ItemType useItemType, bool isInBag, Action callback)
    {
        var tabs = DataBase.SelectWhere("Props", itemId);
        var count = Global.Player.GetItemCount(itemId);
        if (restLimitUseNum == -1)
        {
            // isInBag true skips the first confirmation and goes straight to LimitCheck.
            if (!isInBag)
            {
                UIManager.Confirm(string.Format(
@"亲:
    背包中还有{0},是否吃掉补充<font color='#FF6934'>全部</font>{1}？
    <font color='#53E82B'>(背包中{0}存量:</font><font color='#FF6934'>{2}</font><font color='#53E82B'>)</font>", itemName, name, count),
                    null,
                    (res) =>
                    {
                        if (res)
                        {
                            LimitCheck(limitUseItemId, name, cNum);
                        }
                    },
                    null, null, UIRichText.Direction.Left);
            }
            else
            {
                LimitCheck(limitUseItemId, name, cNum);
            }
        }
        else if (restLimitUseNum == 0)
        {
            // Same VIP handling as the buy branch in ConsumeHandler, but comparing daily use
            // limits through GetVipDUseLimit.
            if (Global.Player.VipLevel == 7)
            {
                UIManager.Alert(string.Format(@"亲:
    今天使用{0}的次数已用尽了哟~请休息一下吧~
", itemName), null, null, null, UIRichText.Direction.Left);
                return;
            }
            var res2 = DataBase.SelectWhere("VIP", Global.Player.VipLevel + 1);
            var num = int.Parse(res2[3]);
            UIManager.Confirm(
                              string.Format(
@"当前无法再使用{3}了哟~
<font color='#53E82B'>(只要再充值</font><img atlasPath=""UI/Common/LayoutAtlas"" spriteName=""zjm_tubiao_zuanshi""/><font color='#FF6934'>{0}</font><font color='#53E82B'>,就可以升至</font><font color='#FF6934'>VIP{1}</font><font color='#53E82B'>,每天可以额外使用</font><font color='#FF6934'>{2}次</font>{3}<font color='#53E82B'>哟~</font>)", num - Global.Player.VipExp, Global.Player.VipLevel + 1, Vip.GetVipDUseLimit(Global.Player.VipLevel + 1, useItemType, limitUseItemId) - Vip.GetVipDUseLimit(Global.Player.VipLevel, useItemType, limitUseItemId), itemName),
                              null,
                              (res) =>
                              {
                                  if (res)
                                  {
                                      GotoShop(callback);
                                  }
                              });
        }
        else
        {
            UIManager.Confirm(
                                string.Format(
@"使用{1}可以恢复全部{2}哟~
确定要使用?
<font color='#53E82B'>(今日还可以使用{1}</font><font color='#FF6934'>{0}</font><font color='#53E82B'>次</font><font color='#53E82B'>,剩余{1}</font><font color='#FF6934'>{3}</font><font color='#53E82B'>个</font><font color='#53E82B'>)</font>"
                                , restLimitUseNum, itemName, name, count),
                                null,
                                (res) =>
                                {
                                    if (res)
                                    {
                                        LimitCheck(limitUseItemId, name, cNum);
                                    }
                                });
        }
    }

    /// <summary>
    /// Sends one use of itemId; when cNum is nonzero the player must first confirm topping up a
    /// value that is not used up, while cNum 0 sends at once.
    /// </summary>
    static void LimitCheck(int itemId, string name, int cNum)
    {
        if (cNum != 0)
        {
            UIManager.Confirm(string.Format(
@"亲:
    当前{0}未用尽,你仍然要补充{0}吗?(最高恢复至上限)", name),
                null,
                (res1) =>
                {
                    if (res1)
                    {
                        Global.Http.Request(Protocol.PackGoodsUseItem(itemId, 1));
                    }
                },
                null, null, UIRichText.Direction.Left);
        }
        else
        {
            Global.Http.Request(Protocol.PackGoodsUseItem(itemId, 1));
        }
    }

    /// <summary>
    /// Flow for items outside the daily limit; column 17 of the Props row holds the amount restored
    /// and is shown as text and parsed later in NotLimitCheck.
    /// </summary>
    static void NotLimitConsume(int itemId, string name, int cNum, int maxNum, bool isInBag)
    {
        string[] tabs = DataBase.SelectWhere("Props", itemId);
        int count = Global.Player.GetItemCount(itemId);
        string itemName = tabs[2];
        string giveStr = tabs[17];
        // As in LimitConsume, isInBag true skips the stock confirmation.
        if (!isInBag)
        {
            UIManager.Confirm(string.Format(
@"亲:
    背包中还有{0},是否吃掉补充<font color='#FF6934'>{1}点</font>{2}？
    <font color='#53E82B'>(背包中{0}存量:</font><font color='#FF6934'>{3}</font><font color='#53E82B'>)</font>", itemName, giveStr, name, count),
            null,
            (res) =>
            {
                if (res)
                {
                    NotLimitCheck(itemId, name, itemName, cNum, maxNum, giveStr);
                }
            },
            null, null, UIRichText.Direction.Left);
        }
        else
        {
            NotLimitCheck(itemId, name, itemName, cNum, maxNum, giveStr);
        }
    }

    /// <summary>
    /// int.Parse throws FormatException if the give column is not numeric.
    /// </summary>
    static void NotLimitCheck(int itemId, string name, string itemName, int cNum, int maxNum, string giveStr)
    {
        int give = int.Parse(giveStr);
        // Asks before wasting points: cNum 80, give 30, maxNum 100 gives 110 > 100 and a warning,
        // while cNum 60 gives 90 and sends directly.
        if (cNum + give > maxNum)
        {
            UIManager.Confirm(string.Format(
@"亲:
    使用{0}恢复<font color='#FF6934'>{1}点</font>{2}后将超出{2}上限(最高恢复至上限,超出部分不返还),你确定使用吗？", itemName, giveStr, name),
            null,
            (res) =>
            {
                if (res)
                {
                    Global.Http.Request(Protocol.PackGoodsUseItem(itemId, 1));
                }
            },
            null, null, UIRichText.Direction.Left);
        }
        else
        {
            Global.Http.Request(Protocol.PackGoodsUseItem(itemId, 1));
        }
    }

    /// <summary>
    /// Returns true when item i is owned, after starting its dialog, so the caller's loop stops at
    /// the first owned item and at most one flow starts.
    /// </summary>
    static bool Execute(Dictionary<int, int> dict, List<int> list, int i, string name, string itemName, int cNum, int maxNum, int limitUseItemId, int restLimitUseNum, ItemType useItemType, bool isInBag, Action callback)
    {
        if (dict[list[i]] > 0)
        {
            // Only the id equal to limitUseItemId goes through the daily-limit path; every other
            // owned id uses the point-based path.
            if (list[i] == limitUseItemId)
            {
                LimitConsume(list[i], name, itemName, cNum, limitUseItemId, restLimitUseNum, useItemType, isInBag, callback);
            }
            else
            {
                NotLimitConsume(list[i], name, cNum, maxNum, isInBag);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ceiling of the product of Shop columns 7 and 14 divided by 100, e.g. 55 and 75 give 41.25,
    /// rounded up to 42.
    /// </summary>
    public static int ShopPrice(string[] data)
    {
        return Mathf.CeilToInt(int.Parse(data[7]) * int.Parse(data[14]) * 0.01f);
    }



    /// <summary>
    /// 副本是否可以挑战
    /// </summary>
    public static bool isDungeonTimesAttack(int dungeonid, System.Action shopCalBack, Action buyCallBackto)
    {
        // A dungeon absent from InstancesFighted counts as playable; the nested if is the whole
        // body of this if.
        if (Global.Player.InstancesFighted.ContainsKey(dungeonid))

            if (Global.Player.InstancesFighted[dungeonid].lastTime <= 0)
            {
                // These statics must be set before the reset request so HttpRequestEventHandler
                // knows which dungeon to update and what to call.
                sendDungeonid = dungeonid;
                buyCallBack = buyCallBackto;
                BuyDungeonAttacks(dungeonid, shopCalBack);
                return false;
            }

        return true;
    }



    /// <summary>
    /// 购买副本挑战次数
    /// </summary>
    static void BuyDungeonAttacks(int dungeonid, System.Action shopCalBack)
    {
        // refresh is both the price shown and the value compared with Money.
        var refresh = DataBase.SelectWhereInt("Dungeon", 18, dungeonid);
        UIManager.Confirm(string.Format("副本剩余挑战次数不足，是否花费<img atlasPath=\"UI/Common/LayoutAtlas\" spriteName=\"zjm_tubiao_zuanshi\"/><font color='#FF6934'>{0}</font>重置？", refresh), (obj) =>
        {
            if (obj)
            {
                if (Global.Player.Money < refresh)
                {
                    UIManager.Confirm(string.Format("亲:\n    您的钻石不足啦，无法购买呢.充值后可以获得大量钻石哦！"),
                                      "钻石不足",
                                      (nobj) =>
                                      {
                                          if (nobj)
                                          {
                                              GotoShop(shopCalBack);
                                          }
                                      },
                                      "充值", "取消", UIRichText.Direction.Left);

                }
                else
                {
                    // The listener is added only when a reset request is actually sent, and
                    // removed again by the handler on the response.
                    Global.Http.AddEventListener(Protocol.BATTLE_RESETTIMES, HttpRequestEventHandler);
                    Global.Http.Request(Protocol.PackBattleResetTimes(dungeonid));
                }
            }
        });

    }

    /// <summary>
    /// Shared handler for purchase and reset responses, dispatched on request.Type.
    /// </summary>
    protected static void HttpRequestEventHandler(BaseEvent e)
    {
        var request = (HttpRequestEvent)e;
        if (request.Type == Protocol.GOODS_BUY)
        {
            // Listeners are removed only after the bought item is found and used; if the count is
            // still zero they stay registered for the next GOODS_BUY event.
            if (Global.Player.GetItemCount(ItemId) > 0)
            {
                Global.Http.Request(Protocol.PackGoodsUseItem(ItemId, 1));
                Global.Http.RemoveEventListener(Protocol.GOODS_BUY, HttpRequestEventHandler);
                Global.Http.RemoveEventListener(Protocol.GOODS_BUY_ERROR, HttpRequestEventHandler);
            }
        }
        else if (request.Type == Protocol.GOODS_BUY_ERROR)
        {
            Global.Http.RemoveEventListener(Protocol.GOODS_BUY, HttpRequestEventHandler);
            Global.Http.RemoveEventListener(Protocol.GOODS_BUY_ERROR, HttpRequestEventHandler);
        }
        else if (request.Type == Protocol.BATTLE_RESETTIMES)
        {
            Global.Http.RemoveEventListener(Protocol.BATTLE_RESETTIMES, HttpRequestEventHandler);
            UIManager.Alert("副本重置完毕!!");
            // The response data is cast to Hashtable and applied to the dungeon stored in
            // sendDungeonid.
            Global.Player.UpdateBattleFighted(sendDungeonid, (Hashtable)request.data);
            if (buyCallBack != null)
            {
                buyCallBack();
            }
        }
    }

    /// <summary>
    /// Must be called before sending the purchase request; stores the item to use afterwards and
    /// subscribes to both success and error events.
    /// </summary>
    public static void BuyCallback(int limitUseItemId)
    {
        ItemId = limitUseItemId;
        Global.Http.AddEventListener(Protocol.GOODS_BUY, HttpRequestEventHandler);
        Global.Http.AddEventListener(Protocol.GOODS_BUY_ERROR, HttpRequestEventHandler);
    }

    /// <summary>
    /// 检测是否还可继续消费金币
    /// </summary>
    public static bool CanUseGold<T>(int num) where T : UIBase
    {
        // With Gold 500 and num 800 a dialog opens and false is returned; callers should only
        // proceed on true.
        if (Global.Player.Gold < num)
        {
            // Looks for the best-quality owned gold item; the first lambda offers the bag when one
            // exists, the second offers dungeons when none do.
            FastConsume.CanUseItemByType(ItemType.Gold, e =>
            {
                UIManager.Confirm(string.Format("此次操作所需金币不足，背包中仍有<font color='{0}'>{1}</font>尚未使用，是否前往背包使用<font color='{0}'>{1}</font>？",
                 Global.GetQualityHexColor(e.Quality), e.Name), "提示", bl =>
                 {
                     if (bl)
                     {
                         UIManager.Replace<T, UIBagUse>();
                     }
                 }, "前往", "关闭", UIRichText.Direction.Left);
            }, () =>
            {
                UIManager.Confirm(string.Format("此次操作所需金币不足，可以通过酒馆招募商城购买核桃，通关带有金币标识的副本等途径获得大量金币。现在是否前往野外副本？"), "提示", bl =>
                 {
                     if (bl)
                     {
                         // The homeworld menu is closed before T is replaced by the dungeon UI.
                         UIManager.Close<UIHomeworldMenu>(); UIManager.Replace<T, UIDungeon>();
                     }
                 }, "前往", "关闭", UIRichText.Direction.Left);
            });
            return false;
        }
        return true;
    }

    /// <summary>
    /// 检测是否还可继续消费钻石
    /// </summary>
    public static bool CanUseMoney<T>(int num, Action action = null) where T : UIBase
    {
        // When Money falls short the charge dialog opens and false returns immediately, before the
        // player answers.
        if (Global.Player.Money < num)
        {
            UIManager.Charge(result =>
           {
               if (result)
               {
                   // The optional action runs before the shop replaces T.
                   if (action != null)
                       action();
                   UIManager.Replace<T, UIShop>().InitShopPage(ShopPage.SHOP_RECH);
               }
           });
            return false;
        }
        return true;
    }

    /// <summary>
    /// 检测道具能否使用满
    /// </summary>
    public static bool CanUseItem(int entryId, int useNum = 1)
    {
        var data = DataBase.SelectWhere("Props", entryId);
        UseEntity entity;
        entity.EntryId = entryId;
        entity.Name = data[2];
        if (Global.Player.GetItemCount(entryId) >= useNum)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 检测对应类型的道具是否足够
    /// </summary>
    /// <param name="itemType"></param>
    /// <param name="callBack1">存在时的回调</param>
    /// <param name="callBack2">不存在时的回调</param>
    /// <returns></returns>
    public static bool CanUseItemByType(ItemType itemType, Action<UseEntity> callBack1 = null, Action callBack2 = null)
    {
        var list = new List<UseEntity>();
        var alls = DataBase.GetTabList("Props");
        foreach (string[] strs in alls)
        {
            // Column 3 of each Props row is read as the ItemType and column 6 as quality;
            // int.Parse throws on non-numeric cells.
            var tempType = (ItemType)int.Parse(strs[3]);
            if (tempType == itemType)
            {
                UseEntity entity;
                entity.EntryId = int.Parse(strs[0]);
                entity.Name = strs[2];
                entity.Quality = int.Parse(strs[6]);
                list.Add(entity);
            }
        }
        // Sorts by descending quality so the first owned entry is the best; List.Sort is not
        // stable, so order among equal qualities is not guaranteed.
        list.Sort((x, y) => { return y.Quality.CompareTo(x.Quality); });

        foreach (var iter in list)
        {
            if (Global.Player.GetItemCount(iter.EntryId) > 0)
            {
                if (callBack1 != null)
                {
                    callBack1(iter);
                }
                return true;
            }
        }
        if (callBack2 != null)
        {
            callBack2();
        }
        return false;
    }
}
