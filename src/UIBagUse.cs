/*
 * Item bag screen that lists runes, totems, equipment and plain items by tab, remembers the chosen
 * tab and each tab's list position in RuntimeConfig, and turns a click on an entry into either a
 * jump to a matching screen or a use-item request. Initialite registers the use and buy response
 * listeners and a grade-open handler, and Terminate removes them and saves the tab and list state.
 * Start restores that state and calls Refresh, which sorts the list through BagSort and updates
 * the bag count label. A use response refreshes the list and then shows one of three things: an
 * alert for certain single rewards, the month card summary, or the reward screen. The useMonthCard
 * and mSelected fields carry state from the click to that response.
 */
using System;
using UnityEngine;

/// <summary>
/// 道具背包.
/// </summary>
public class UIBagUse : BaseUIBagUse, IModal
{
    //是否是月卡
    private bool useMonthCard = false;
    //当前选择页签
    private int mCurSelectedTab;
    /// <summary>
    /// List position saved for the current tab, read back from RuntimeConfig under the tab index
    /// string. The as-cast makes it null when that tab was never saved.
    /// </summary>
    private UILoopDraggablePanel.SaveEntity mSelected;

    /// <summary>
    /// 初始化界面
    /// </summary>
    protected override void Initialite()
    {
        base.Initialite(UIBase.HomeButtonType.HOME);
        // Tab switches go through onPageIndexChanged, so each tab's list position is stored before
        // the next tab is loaded.
        mList.onPageIndexChanged = onPageIndexChanged;
        
        //注册网络回调事件
        mHttp.AddEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
        // Both protocols share one handler that branches on ev.Type. Terminate must remove them
        // with the same delegate.
        mHttp.AddEventListener(Protocol.GOODS_BUY, HttpRequestEventHandler);

        // Applies the current equip-system state at once; the handler registered next keeps the
        // shop button in step when a grade opens later, and Terminate unregisters it.
        RefreshBtns(GradOpenType.EQUIPSYSTEM);
        Global.Player.AddGradOpenedHandler(RefreshBtns);
    }

    /// <summary>
    /// 移除界面
    /// </summary>
    protected override void Terminate()
    {
        Global.Player.RemoveGradOpenedHandler(RefreshBtns);
        // The active tab is stored under "Tag", which Start reads to reopen the same tab.
        RuntimeConfig.Set<UIBagUse>("Tag", mList.pageTag.curPageIndex);
        // The list state is keyed by the tab index string, the same key that Start and
        // onPageIndexChanged read. For example, leaving on tab 2 stores it under "2".
        RuntimeConfig.Set<UIBagUse>(mList.pageTag.curPageIndex.ToString(), mList.Save());        

        //删除网络回调事件
        mHttp.RemoveEventListener(Protocol.GOODS_USEITEM, HttpRequestEventHandler);
        mHttp.RemoveEventListener(Protocol.GOODS_BUY, HttpRequestEventHandler);
        base.Terminate();
    }

    //刷新按钮显示
    public void RefreshBtns(GradOpenType type)
    {
        // Only EQUIPSYSTEM events change this screen; any other grade type passed by the
        // grade-open handler is ignored.
        if (type == GradOpenType.EQUIPSYSTEM)
        {
            NGUITools.SetActive(mBtnShop.gameObject, Global.Player.IsGradOpen(GradOpenType.EQUIPSYSTEM));
            // Layout is re-run so the remaining buttons reflow after the shop button is shown or
            // hidden.
            mLayout.Layout();
        }
    }

    /// <summary>
    /// 网络数据回调
    /// </summary>
    protected override void HttpRequestEventHandler(BaseEvent e)
    {
        HttpRequestEvent ev = e as HttpRequestEvent;
        if (ev.Type == Protocol.GOODS_USEITEM)
        {
            // jump is false here, so the list is re-sorted for the current tab but not scrolled
            // back to a saved position.
            Refresh(mCurSelectedTab, mSelected, false);

            AudioManager.PlaySound("UI_SoundNormal1003");
            var bag = Reward.rewards;
            // b records that a single-reward result already got its own feedback, so the month
            // card and generic reward paths below are skipped.
            bool b = false;
            // A specific alert is shown only when exactly one reward came back. With several
            // rewards, or a single reward of a type not listed below, b stays false and the
            // generic paths run.
            if (bag.Count == 1)
            {
                Reward item = bag[0];
                switch (item.type)
                {
                    // Each slot and resource case shows an alert carrying item.amount. For
                    // example, a single Energy reward of 50 shows the energy-added alert with 50
                    // and returns.
                    case ItemType.BagSlot:
                        b = true;
                        AudioManager.PlaySound("UI_SoundNormal22");
                        UIManager.Alert(
                            string.Format("成功扩充<font color='#53E82B'>{0}</font>格背包栏", item.amount),
                            "提示", null, "知道了");
                        break;
                    case ItemType.HeroSlot:
                        b = true;
                        AudioManager.PlaySound("UI_SoundNormal22");
                        UIManager.Alert(
                            string.Format("成功扩充<font color='#53E82B'>{0}</font>格伙伴栏", item.amount),
                            "提示", null, "知道了");
                        break;
                    case ItemType.Energy:
                        b = true;
                        AudioManager.PlaySound("UI_SoundNormal22");
                        UIManager.Alert(
                            string.Format("成功增加<font color='#53E82B'>{0}</font>点体力", item.amount),
                            "提示", null, "知道了");
                        break;
                    case ItemType.Magicka:
                        b = true;
                        AudioManager.PlaySound("UI_SoundNormal22");
                        UIManager.Alert(
                            string.Format("成功增加<font color='#53E82B'>{0}</font>点魔能", item.amount),
                            "提示", null, "知道了");
                        break;
                    case ItemType.PK:
                        b = true;
                        AudioManager.PlaySound("UI_SoundNormal22");
                        UIManager.Alert(
                            string.Format("成功增加<font color='#53E82B'>{0}</font>点活力", item.amount),
                            "提示", null, "知道了");
                        break;
                    // Gold and Coin open UIReward for just this one reward instead of an alert.
                    case ItemType.Gold:
                        b = true;
                        AudioManager.PlaySound("UI_SoundNormal22");
                        UIManager.Open<UIReward>().InitBaseInfo(item);
                        break;
                    case ItemType.Coin:
                        b = true;
                        AudioManager.PlaySound("UI_SoundNormal22");
                        UIManager.Open<UIReward>().InitBaseInfo(item);
                        break;
                }
            }
            if (b)
            {
                return;
            }
            // The month card alert shows the time left from Now.Seconds to Global.Player.McExpire
            // and the card's effect text. The flag is cleared so the next use is not taken for a
            // card.
            if (useMonthCard)
            {
                AudioManager.PlaySound("UI_SoundNormal22");
                useMonthCard = false;
                UIManager.Alert(
                   string.Format("成功使用月卡,月卡持续{0},获得如下效果:\n{1}",
                      TimeConverter.EncountTime(Now.Seconds, Global.Player.McExpire), UIMonthCard.MonthCardContent()),
                    "提示", null, "知道了", UIRichText.Direction.Left, 25);
            }
            else
            {
                AudioManager.PlaySound("UI_SoundNormal22");
                // Generic path: the whole reward list goes to UIReward, and its callback calls
                // Global.Player.CheckForUse<UIBagUse>.
                UIManager.Open<UIReward>().InitBaseInfo(bag, 
                    "领取成功", "恭喜你获得了新的奖励！", delegate
                    {
                        Global.Player.CheckForUse<UIBagUse>();
                    });
            }
        }
        else if (ev.Type == Protocol.GOODS_USEITEM_ERROR)
        {
            // Clears the month card flag so a failed card use does not change how a later success
            // response is shown.
            if (useMonthCard)
            {
                useMonthCard = false;
            }
        }
        else if (ev.Type == Protocol.GOODS_BUY)
        {
            //更新背包上限
            mNumbers.text = string.Format(Global.Player.BagSize < Global.Player.BagSizeMax?"{0}/{1}":"<font color='#ff0000'>{0}</font>/{1}", 
                Global.Player.BagSize, Global.Player.BagSizeMax);
        }
    }

    /// <summary>
    /// 读取上次页签并刷新
    /// </summary>
    void Start()
    {
        // Reads the saved tab, defaulting to 0. Init changes which tab opens only if it writes
        // "Tag" before this line runs.
        mCurSelectedTab = RuntimeConfig.GetInt<UIBagUse>("Tag", 0);
        mSelected = RuntimeConfig.GetObject<UIBagUse>(mCurSelectedTab.ToString()) as UILoopDraggablePanel.SaveEntity;
        // jump is true so the saved list position is applied when the screen opens.
        Refresh(mCurSelectedTab, mSelected, true);
    }

    /// <summary>
    /// 初始化页签
    /// </summary>
    public void Init(int index)
    {
        // Only stores the tab index for Start to read; nothing is refreshed here.
        RuntimeConfig.Set<UIBagUse>("Tag", index);
    }

    //刷新界面.
    public void Refresh()
    {
        // Reads the current tab's saved state, but with jump false that state is not loaded into
        // the list, so only sorting and the count label update.
        Refresh(mCurSelectedTab, RuntimeConfig.GetObject<UIBagUse>(mCurSelectedTab.ToString()) as UILoopDraggablePanel.SaveEntity, false);
    }

    /// <summary>
    /// 初始化页签
    /// </summary>
    public void Refresh(int tagIndex, UILoopDraggablePanel.SaveEntity selected, bool jump)
    {
        // tagIndex indexes BagSort.NAME directly, so it must be a valid tab index.
        mTxtTag.text = BagSort.NAME[tagIndex];
        // BagSort.Sort receives the list by ref and fills or orders it for the given tab.
        BagSort.Sort(ref mList, tagIndex);
        if (jump)
        {
            mList.Load(selected);
        }
        // Keeps the page tag highlight in line with the tab just shown.
        mPageTag.curPageIndex = tagIndex;

        //更新背包上限
        mNumbers.text = string.Format(Global.Player.BagSize < Global.Player.BagSizeMax ? "{0}/{1}" : "<font color='#ff0000'>{0}</font>/{1}",
            Global.Player.BagSize, Global.Player.BagSizeMax);

    }
    
    /// <summary>
    /// 按钮点击回调事件
    /// </summary>
    protected override void ButtonClickHandler(GameObject go)
    {
        if (go == mBtnSell.gameObject)
        {
            // The sell screen is opened on the tab currently shown, taken from the list's page
            // tag.
            UIManager.Replace<UIBagUse, UIBagSell>().Init(mList.pageTag.curPageIndex);
          
        }
        else if (go == mBtnHero.gameObject)
        {
            UIManager.Replace<UIBagUse, UIHeroList>();
        }
        else if (go == mBtnShop.gameObject)
        {
            // mBtnShop leads to UIHeroEquipUpgrade, but only when the equip system is open and the
            // player owns at least one equipment; otherwise a popup is shown instead.
            if ( Global.Player.IsGradOpen(GradOpenType.EQUIPSYSTEM))
            {
                if (Global.Player.Equips.Count>0)
                {
                    UIManager.Replace<UIBagUse, UIHeroEquipUpgrade>();
                }
                else
                {
                    UIManager.Popup("", 3000);
                }
            }
            else
            {
                UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.EQUIPSYSTEM), 3000);
            }
        }
    }

    /// <summary>
    /// 内容刷新回调函数
    /// </summary>
    protected override void OnContentUpdate(UILoopDraggablePanel panel, GameObject go)
    {
        // The entity is tested against Rune, Totem, Equip and Item in that order. The first match
        // fills the cell and returns, and an entity matching none leaves the cell as it was.
        var entity = mList.getData(go);
        // The same cell object can show different entities over time, so each branch sets or
        // clears every field it uses rather than relying on earlier values.
        var cell = PanelList.Get(go);

        var rune = entity as Rune;
        if (rune != null)
        {
            cell.IconBox.SetIcon(ItemType.Rune, rune.EntryId);
            cell.IconBox.SetTips(rune);
            cell.txtName.text = rune.Name;
            cell.txtLv.text = string.Format("LV.{0}", rune.Level);
            cell.txtProps.text = rune.EffectStr;
            // GetHero returning null means no owner is shown, so the owner text and hero icon are
            // cleared.
            var hero = Global.Player.GetHero(rune.HeroId);
            if (hero != null)
            {
                cell.txtOwner.text = string.Format("<font size='23' color ='#{1}'>{0}</font>", hero.Name, Global.GetQualityHexColor(hero.Quality));
                NGUITools.SetActiveSelf(cell.IconBox2.gameObject, true);
                cell.IconBox2.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality);
            }
            else
            {
                cell.txtOwner.text = string.Empty;
                NGUITools.SetActiveSelf(cell.IconBox2.gameObject, false);
            }
            NGUITools.SetActiveSelf(cell.SprFp.gameObject, true);
            cell.txtFp.text = (rune.FightPower).ToString();
            NGUITools.SetActiveSelf(cell.btnUse.gameObject, true);
            return;
        }

        var totem = entity as Totem;
        if (totem != null)
        {
            cell.IconBox.SetIcon(ItemType.Totem, totem.EntryId);
            cell.IconBox.SetTips(totem);
            cell.txtName.text = totem.Name;
            cell.txtLv.text = string.Format("LV.{0}", totem.Level);
            cell.txtProps.text = string.Empty;
            NGUITools.SetActiveSelf(cell.SprFp.gameObject, false);
            NGUITools.SetActiveSelf(cell.IconBox2.gameObject, false);
            cell.txtFp.text = string.Empty;
            // A totem whose Status is 1 shows the in-use label in the owner slot; any other status
            // leaves it blank.
            cell.txtOwner.text = totem.Status == 1?"<font size='25' color='#ff5400'>正在使用</font>":string.Empty;
            NGUITools.SetActiveSelf(cell.btnUse.gameObject, true);
            return;
        }

        var equip = entity as Equip;
        if (equip != null)
        {
            cell.IconBox.SetIcon(ItemType.Equip, equip.EntryId);
            cell.IconBox.SetTips(equip);
            cell.txtName.text = equip.Name;
            cell.txtLv.text = string.Format("LV.{0}", equip.Level);
            cell.txtProps.text = equip.EffectStr;
            var hero = Global.Player.GetHero(equip.HeroId);
            if (hero != null)
            {
                cell.txtOwner.text = string.Format("<font size='23' color ='#{1}'>{0}</font>", hero.Name, Global.GetQualityHexColor(hero.Quality));
                NGUITools.SetActiveSelf(cell.IconBox2.gameObject, true);
                cell.IconBox2.SetIcon(UIIconBox.IconType.HERO, hero.IconHead, hero.Quality);
            }
            else
            {
                cell.txtOwner.text = string.Empty;
                NGUITools.SetActiveSelf(cell.IconBox2.gameObject, false);
            }
            NGUITools.SetActiveSelf(cell.SprFp.gameObject, true);
            cell.txtFp.text =(equip.FightPower).ToString();
            NGUITools.SetActiveSelf(cell.btnUse.gameObject, true);
            return;
        }

        var item = entity as Item;
        if (item != null)
        {
            // Plain items pass their Amount as the icon's count text.
            cell.IconBox.SetIcon(ItemType.Item, item.EntryId, item.Amount.ToString());
            cell.IconBox.SetTips(item);
            cell.txtName.text = item.Name;
            cell.txtLv.text = string.Empty;
            cell.txtProps.text = item.Desc;
            cell.txtOwner.text = string.Empty;
            NGUITools.SetActiveSelf(cell.SprFp.gameObject, false);
            NGUITools.SetActiveSelf(cell.IconBox2.gameObject, false);
            cell.txtFp.text = string.Empty;
            // Gold, Coin, AchievePoint and Transformer items hide the use button; every other item
            // type shows it.
            switch (item.Type)
            {
                case ItemType.Gold:
                case ItemType.Coin:
                case ItemType.AchievePoint:
                case ItemType.Transformer:
                    NGUITools.SetActiveSelf(cell.btnUse.gameObject, false);
                    break;
                default:
                    NGUITools.SetActiveSelf(cell.btnUse.gameObject, true);
                    break;
            }
        }
    }

    void onPageIndexChanged(UILoopDraggablePanel panel, int index)
    {
        // The outgoing tab's state is saved under the old index before mCurSelectedTab changes;
        // done the other way round, it would overwrite the new tab's state. For example, going
        // from tab 0 to tab 2 saves under "0", then loads "2".
        RuntimeConfig.Set<UIBagUse>(mCurSelectedTab.ToString(), panel.Save());
        mCurSelectedTab = index;
        RuntimeConfig.Set<UIBagUse>("Tag", mCurSelectedTab);
        mSelected = RuntimeConfig.GetObject<UIBagUse>(mCurSelectedTab.ToString()) as UILoopDraggablePanel.SaveEntity;
        Refresh(mCurSelectedTab, mSelected, true);
    }

    /// <summary>
    /// 列表项点击事件
    /// </summary>
    protected override void OnContentClick(UILoopDraggablePanel panel, GameObject item, GameObject target)
    {
        // Each entity kind opens its own screen and returns when its feature is open; a locked
        // feature shows a popup and falls through to the remaining type checks.
        var entity = mList.getData(item) as Rune;        
        if (entity!=null)
        {
            if (Global.Player.IsGradOpen(GradOpenType.RUNE))
            {
                Hero hero;
                if (entity.HeroId!=0)
                {
                    hero = Global.Player.GetHero(entity.HeroId);
                }
                else
                {
                    // An unequipped rune opens on the first hero of the list sorted by the
                    // sortType that UIHeroList stored.
                    hero = Global.Player.GetSortedHeroList(RuntimeConfig.GetInt<UIHeroList>("sortType"))[0];
                }
                UIManager.Replace<UIBagUse, UIHeroRune>().SetHero(hero, entity);
                return;
            }
            else
            {
                UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.RUNE), 3000);
            }
        }
        var totem = mList.getData(item) as Totem;
        if (totem!=null)
        {
            if (Global.Player.IsGradOpen(GradOpenType.TOTEMS))
            {
                UIManager.Replace<UIBagUse, UIHeroTotem>().LockTotem(totem);
                return;
            }
            else
            {
                UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.TOTEMS), 3000);
            }
        }
        var equip = mList.getData(item) as Equip;
        if (equip != null)
        {
            if (Global.Player.IsGradOpen(GradOpenType.EQUIPSYSTEM))
            {
                Hero hero;
                if (equip.HeroId != 0)
                {
                    hero = Global.Player.GetHero(equip.HeroId);
                }
                else
                {
                    hero = Global.Player.GetSortedHeroList(RuntimeConfig.GetInt<UIHeroList>("sortType"))[0];
                }
                UIManager.Replace<UIBagUse, UIHeroEquip>().SetHero(hero, equip);
                return;
            }
            else
            {
                UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.EQUIPSYSTEM), 3000);
            }
        }
        var prop = mList.getData(item) as Item;
        if (prop != null)
        {
            switch (prop.Type)
            {
                case ItemType.MonthCard://使用月卡
                    // The flag is set before the request so the response handler shows the month
                    // card alert for it.
                    useMonthCard = true;
                    mHttp.Request(Protocol.PackGoodsUseItem(prop.EntryId, 1));
                    break;
                case ItemType.Energy: //体力
                    // Hands energy refilling to FastConsume with the current and maximum energy,
                    // this item's id and the remaining energy use count.
                    FastConsume.Consume("体力", Global.Player.Energy, Global.Player.EnergyMax, 
                        new int[] { prop.EntryId}, 3, 12, -1, Global.Player.RestEnergyNum);
                    break;
                case ItemType.Magicka://魔能
                    if (Global.Player.IsGradOpen(GradOpenType.FRIENDBOSS))
                    {
                        FastConsume.Consume("魔能", Global.Player.BossEnergy, Global.Player.BossEnergyMax, 
                            new int[] { prop.EntryId }, 4, 13, -1, Global.Player.RestBossEnergyPNum);
                    }
                    else
                    {
                        UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.FRIENDBOSS), 3000);
                    }
                    break;
                case ItemType.PK:
                    if (Global.Player.IsGradOpen(GradOpenType.PIECESOFWAR))
                    {
                        FastConsume.Consume("活力值", Global.Player.PKEnergy, Global.Player.PKEnergyMax,
                           new int[] { prop.EntryId }, 5, 14, -1, Global.Player.RestPKEnergyNum);
                    }
                    else
                    {
                        UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.PIECESOFWAR), 3000);
                    }
                    break;
                case ItemType.Hero:
                case ItemType.BagSlot:
                case ItemType.Gold:
                case ItemType.Coin:
                case ItemType.AchievePoint:
                case ItemType.Transformer://机械兽
                case ItemType.HeroSlot:
                case ItemType.ArenaTimes:
                case ItemType.Chip:
                    // A batch-usable item with more than one in stock opens UIBatchUseItem to
                    // choose a count; every other case uses exactly one.
                    if (prop.IsBatchUse)
                    {
                        if (prop.Amount>1)
                        {
                            UIManager.Open<UIBatchUseItem>().Init(prop.EntryId);
                        }
                        else
                        {
                            mHttp.Request(Protocol.PackGoodsUseItem(prop.EntryId, 1));
                        }
                    }
                    else
                    {
                        mHttp.Request(Protocol.PackGoodsUseItem(prop.EntryId, 1));
                    }
                    break;
                case ItemType.HeroComposeScroll:
                    if (Global.Player.IsGradOpen(GradOpenType.HEROFORMULA))
                    {
                        UIManager.Replace<UIBagUse, UIHeroCompound>().SetCompound(prop);
                    }
                    else
                    {
                        UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.HEROFORMULA), 3000);
                    }
                    break;
                case ItemType.ChestKey:
                    // Loads the Props rows for chests and scans all of them for chests whose
                    // column 16 names this key.
                    var chestprops =  DataBase.GetTabList("Props", 3, ((int)ItemType.Chest).ToString());
                    foreach (string[] chestcfg in chestprops)
                    {
                        string str = chestcfg[16];
                        // Column 16 is "0" for chests without a key requirement, otherwise
                        // "id_count". For example, "501_2" means two of item 501, and only the id
                        // is compared with this key here.
                        if (str != "0")
                        {
                            int needItemId = int.Parse(str.Split('_')[0]);
                            // The loop does not stop at the first match, so every chest using this
                            // key is processed and each can send its own request or dialog.
                            if (needItemId == prop.EntryId)
                            {
                                int chestEntryId = int.Parse(chestcfg[0]);
                                int chestNum = Global.Player.GetItemCount(chestEntryId);
                                if (chestNum > 0)
                                {
                                    // If the player holds only one key or only one such chest, a
                                    // single use is sent directly; otherwise UseChest opens the
                                    // count dialog.
                                    if (prop.Amount == 1||chestNum == 1)
                                    {
                                        UseChest(chestcfg, chestEntryId,prop.EntryId, prop.Type, true);
                                    }
                                    else
                                    {
                                        UseChest(chestcfg, chestEntryId, prop.EntryId, prop.Type);
                                    }
                                }
                                else
                                {
                                    // No such chest is owned, so the player is offered a trip to
                                    // the shop page, naming the chest from column 2 of its Props
                                    // row.
                                    UIManager.Confirm(string.Format("背包中 <font color='#53E82B'>{0}</font> 数量不足,是否前往商城购买？",
                                                          DataBase.SelectWhere("Props", chestEntryId)[2]),
                                        "提示", delegate(bool bl)
                                        {
                                            if (bl)
                                            {
                                                UIManager.Replace<UIBagUse, UIShop>().InitShopPage(ShopPage.SHOP_SHOP);
                                            }
                                        }, "前往", "关闭");
                                }
                            }
                        }
                    }
                    break;
                case ItemType.Chest://物品
                    // For batch-usable chests, more than one in stock goes to the count dialog and
                    // exactly one is sent as a single use; both go through UseChest, which checks
                    // the key requirement.
                    if (prop.IsBatchUse)
                    {
                        if (prop.Amount > 1)
                        {
                            UseChest(prop.Info, prop.EntryId, prop.EntryId, prop.Type);
                        }
                        else
                        {
                            UseChest(prop.Info, prop.EntryId, prop.EntryId, prop.Type, true);
                        }
                    }
                    else
                    {
                        // A chest that is not batch-usable skips the key check in UseChest and
                        // sends one use, but only when UIFullAlert.CanGetDrops allows it.
                        if (UIFullAlert.CanGetDrops(prop.EntryId, this))
                        {
                            mHttp.Request(Protocol.PackGoodsUseItem(prop.EntryId, 1));
                        }
                    }
                    break;
                case ItemType.TransUpgradeStuff://机械兽升级材料
                    if (Global.Player.IsGradOpen(GradOpenType.MACHINEPETLEVEL))
                    {
                        // Opens level-up for the battle transformer only when it exists and
                        // CheckCanLevelUp passes; otherwise the player is sent to the transformer
                        // list.
                        if (Global.Player.BattleTrans != null)
                        {
                            if (Global.Player.BattleTrans.CheckCanLevelUp())
                            {
                                UIManager.Replace<UIBagUse, UITransformerLevelUp>().Init(Global.Player.BattleTrans);
                            }
                            else
                            {
                                GotoTransformerList();
                            }
                        }
                        else
                        {
                            GotoTransformerList();
                        }
                    }
                    else
                    {
                        UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.MACHINEPETLEVEL), 3000);
                    }
                    break;
                case ItemType.TransRemakeStuff://机械兽重塑材料
                    if (Global.Player.IsGradOpen(GradOpenType.MACHINEPET))
                    {
                        // Only remake material of Quality 1 opens UITransformerStar; other
                        // qualities go to the transformer list.
                        if (prop.Quality == 1)
                        {
                            UIManager.Replace<UIBagUse, UITransformerStar>().Init();
                        }
                        else
                        {
                            GotoTransformerList();
                        }
                    }
                    else
                    {
                        UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.MACHINEPET), 3000);
                    }
                    break;
                case ItemType.TransCoreStuff://机械兽内核材料
                    if (Global.Player.IsGradOpen(GradOpenType.MACHINEPETREFORM))
                    {
                        if (Global.Player.BattleTrans != null)
                        {
                            // CheckCanEvolution is given a callback that offers the transformer
                            // list. The evolution screen opens only when it returns true.
                            if (Global.Player.BattleTrans.CheckCanEvolution(
                                () => UIManager.Confirm("当前机械兽内核等级已满，无法继续进化，内核零件也可以用来<font color='#00ff00'>合成</font>更高品质的β型兽魂，是否前往机械兽界面进行其他操作？",
                                    "提示", delegate(bool bl)
                                    {
                                        if (bl)
                                        {
                                            UIManager.Replace<UIBagUse, UITransformerList>();
                                        }
                                    }, "前往", "关闭", UIRichText.Direction.Left, 25)))
                            {
                                UIManager.Replace<UIBagUse, UITransformerEvolution>().Init(Global.Player.BattleTrans);
                            }
                        }
                        else
                        {
                            GotoTransformerList();
                        }
                    }
                    else
                    {
                        UIManager.Popup(Global.Player.GradOpenNotOpenTips(GradOpenType.MACHINEPETREFORM), 3000);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 前往机械兽列表
    /// </summary>
    void GotoTransformerList()
    {
        // The list screen opens only when the player owns at least one transformer; otherwise a
        // popup is shown.
        if (Global.Player.Transformers.Count>0)
        {
            UIManager.Replace<UIBagUse, UITransformerList>();
        }
        else
        {
            UIManager.Popup("", 3000);
        }
    }

    /// <summary>
    /// Opens one chest, or the UIBatchUse count dialog when isOnlyOne is false, after checking the
    /// key requirement in column 16 and CanGetDrops. showId and showType only choose the icon that
    /// UIBatchUse displays.
    /// </summary>
    void UseChest(string[] chestInfo, int chestEntryId, int showId, ItemType showType,bool isOnlyOne = false)
    {
        string str = chestInfo[16];
        if (str == "0")
        {
            if (UIFullAlert.CanGetDrops(chestEntryId, this))
            {
                if (isOnlyOne)
                {
                    mHttp.Request(Protocol.PackGoodsUseItem(chestEntryId, 1));
                }
                else
                {
                    UIManager.Open<UIBatchUse>().Init(chestEntryId, showId, showType);
                }
            }
        }
        else
        {
            // "id_count" is split into the key id and the keys needed per chest. For example,
            // "7_2" with three of item 7 owned passes the check below.
            int needItemId = int.Parse(str.Split('_')[0]);
            int needItemNum = int.Parse(str.Split('_')[1]);
            int num = Global.Player.GetItemCount(needItemId);
            if (num >= needItemNum)
            {
                if (UIFullAlert.CanGetDrops(chestEntryId, this))
                {
                    if (isOnlyOne)
                    {
                        mHttp.Request(Protocol.PackGoodsUseItem(chestEntryId, 1));
                    }
                    else
                    {
                        UIManager.Open<UIBatchUse>().Init(chestEntryId, showId, showType);
                    }
                }
            }
            else
            {
                // Too few keys: the key's name from column 2 of its Props row goes into a prompt
                // that can replace the bag with the shop page.
                var name = DataBase.SelectWhere("Props", needItemId)[2];
                UIManager.Confirm(string.Format("背包中 <font color='#53E82B'>{0}</font> 数量不足,是否前往商城购买？",
                                                     name),
                    "提示", delegate(bool bl)
                    {
                        if (bl)
                        {
                            UIManager.Replace<UIBagUse, UIShop>().InitShopPage(ShopPage.SHOP_SHOP);
                        }

                    }, "前往", "关闭");
                }
        }
    }
}
