/*
 * Drives the client through the bag and shop screens and checks the texts they show and the
 * account the server keeps afterwards. Most tests start a GameRun from home for one of the shopper
 * accounts, split the printed output on "> show" so that element 1 is the first shown screen, and
 * read the saved data through Account. The last two tests skip the client: the nested Shop class
 * logs the shopper in to an in-process server and sends bare requests, so the refusals for price,
 * limit, diamonds and missing items can be checked by their error codes. Worked sums in the
 * asserts start from the shopper's 500 diamonds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>The bag and shop jobs from the start command: using, selling and opening items, recruits, buying, VIP, month card and energy.</summary>
    public class ShopTests
    {
        /// <summary>
        /// The shopper account holds the bag items, gold and diamonds that the sums below start
        /// from.
        /// </summary>
        const string Shopper = "GAME_SDK_USER=shopper";
        /// <summary>
        /// A variant of the shopper used by the slot-charm and tips tests.
        /// </summary>
        const string ShopperBag = "GAME_SDK_USER=shopper-bag";
        /// <summary>
        /// Prefix of the bag list cells; a cell index follows it, as in Bag + "7/btnUse".
        /// </summary>
        const string Bag = "UIBagUse_List_Cell(Clone)_";

        [Fact]
        public void UsingEnergyBagSlotAndMonthCardShowsWhatEachGivesAndATotemGoesToItsScreenOnceOpen()
        {
            using var game = new GameRun();
            // Uses cell 7 twice (the first use asks, the second confirms), then cell 5, then cell
            // 6, and finally shows the home top bar twice because its label alternates.
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click " + Bag + "7/btnUse; wait 0.5; show; click btnOk; wait 1.5; show; " +
                "click btnOk; wait 0.3; click " + Bag + "7/btnUse; wait 1.5; show; click btnOk; wait 0.3; click " + Bag + "5/btnUse; wait 2.5; show; " +
                "click btnOk; wait 0.3; click " + Bag + "6/btnUse; wait 0.5; show; click btnHome; wait 2; show UIHomeworldProps(Clone)/TopLeft; wait 2; show UIHomeworldProps(Clone)/TopLeft", Shopper).Split("> show");
            Assert.Contains("背包中还有小面包,是否吃掉补充20点体力？", screens[1]);
            Assert.Contains("txtContent: text \"成功增加20点体力\"", screens[2]);
            Assert.Contains("txtContent: text \"成功扩充5格背包栏\"", screens[3]);
            // Using the bag slot item raises the bag cap by 5: 50 + 5 = 55, with the 8 items held
            // unchanged.
            Assert.Contains("Numbers: text \"8/55\"", screens[3]);
            // 30 days from the server's second, counted from the client's, which may be a second later.
            Assert.Matches("成功使用月卡,月卡持续(30天|29天23小时59分)", screens[4]);
            // Cell 6 is a totem, which cannot open before the level in the message, so it gets the
            // notice instead of its screen.
            Assert.Contains("UIDialogMessage(Clone)/txtContent: text \"图腾开放条件:\\n角色等级达到'34'级\"", screens[5]);
            // The card raises the energy cap by 12 while it lasts (the label shows the count 5 s of every 6.5).
            Assert.Contains("TopLeft/txtEnergy: label \"40/72\"", screens[6] + screens[7]);
            var kept = game.Account("shopper")["userData"];
            Assert.Equal(40, (int)kept["user"]["lastEnergy"]);
            // A positive mcExpire shows the month card was saved as active.
            Assert.True((int)kept["extend"]["mcExpire"] > 0);
        }

        [Fact]
        public void SellingTwoItemsPaysTheirPricesAndTakesThemOut()
        {
            using var game = new GameRun();
            // Ticks sell cells 1 and 2, confirms, and shows the bag again after the dialog's
            // btnOk.
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click btnSell; wait 1; click UIBagSell_List_Cell(Clone)_1; wait 0.3; " +
                "click UIBagSell_List_Cell(Clone)_2; wait 0.3; click btnOk; wait 0.5; show; click CameraForward/Anchor/UIDialog(Clone)/btnOk; wait 1.5; show", Shopper).Split("> show");
            // The two items are paid for together: 40 gold for both.
            Assert.Contains("出售已选的2件物品将获得40金币，是否继续？", screens[1]);
            Assert.Contains("Numbers: text \"8/50\"", screens[2]);
            Assert.DoesNotContain("葡萄酒", screens[2]);
            Assert.DoesNotContain("装备图纸", screens[2]);
            // 52000 gold at the start plus the 40 from the sale.
            Assert.Equal(52040, (int)game.Account("shopper")["userData"]["user"]["gold"]);
        }

        [Fact]
        public void BatchOpeningTwoChestsGivesTheirContentsForEach()
        {
            using var game = new GameRun();
            // The chest cell holds 3; btnPlus raises the count from 1 to 2 before opening.
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click " + Bag + "4/btnUse; wait 1; show; click btnPlus; wait 0.3; " +
                "click btnOk; wait 1.5; show", Shopper).Split("> show");
            Assert.Contains("UIBatchUse(Clone)/IconBox/txtValue: label \"3\"", screens[1]);
            // The reward list sums the two chests, such as 2 × 5000 gold shown as 10000.
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"10000\"", screens[2]);
            Assert.Contains("iconSprite: sprite \"0_item74\"", screens[2]);
            var kept = game.Account("shopper")["userData"];
            // 52000 + 10000 = 62000 gold, and one of the 3 chests (item 88) is left.
            Assert.Equal(62000, (int)kept["user"]["gold"]);
            Assert.Contains(kept["bag"]["items"].AsArray(), i => (int)i["itemId"] == 88 && (int)i["itemNum"] == 1);
        }

        [Fact]
        public void BatchUsingTwoOfThreeSlotCharmsTakesTheCountAndAddsTheirSlots()
        {
            using var game = new GameRun();
            // shopper-bag holds 3 of item 94; the batch count starts at 1 and btnPlus makes it 2.
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click " + Bag + "1/btnUse; wait 1; show CameraForward; click btnPlus; wait 0.3; " +
                "click btnOk; wait 1.5; show", ShopperBag).Split("> show");
            Assert.Contains("UIBatchUse(Clone)/Counter/txtCount: text \"1\"", screens[1]);
            Assert.Contains("UIBatchUse(Clone)/IconBox/iconSprite: sprite \"0_item94\"", screens[1]);
            // Two charms add 2 partner slots: heroSize 50 + 2 = 52, and 3 − 2 = 1 charm is left in
            // cell 1.
            Assert.Contains("UIDialog(Clone)/txtContent: text \"成功扩充2格伙伴栏\"", screens[2]);
            Assert.Contains(Bag + "1/IconBox/txtValue: label \"1\"", screens[2]);
            // The batch dialog closes once the use is done.
            Assert.DoesNotContain("UIBatchUse(Clone)", screens[2]);
            var kept = game.Account("shopper-bag")["userData"];
            Assert.Equal(52, (int)kept["extend"]["heroSize"]);
            Assert.Contains(kept["bag"]["items"].AsArray(), i => (int)i["itemId"] == 94 && (int)i["itemNum"] == 1);
        }
            [Fact]
        public void TavernRecruitsFreeWithAnItemWithDiamondsAndTenTimes()
        {
            using var game = new GameRun();
            // Clicks the shop's cell 1 recruit, the one that uses wine; the script runs it three
            // times.
            const string Wine = "click UIShop_ShopList_Cell(Clone)_1/bar/barBtn; wait 1.5; ";
            // First run: free recruit, shown, then closed twice. Second: uses the wine item.
            // Third: no wine is left, so the diamond offer is shown and accepted. Last, cell 2 of
            // the shop opens the card list and its cell 1 recruits ten times.
            var screens = game.Run(GameRun.Home + "; click BtnMenuShop; wait 1.5; " + Wine + "show; click btnCancel; wait 0.5; show; click btnCancel; wait 0.3; " +
                Wine + "click btnCancel; wait 0.3; click btnCancel; wait 0.3; " + Wine + "show; click btnOk; wait 2; show; click btnCancel; wait 0.3; click btnCancel; wait 0.3; " +
                "click UIShop_ShopList_Cell(Clone)_2/bar/barBtn; wait 1; click UIShopCard_ShopCardList_Cell(Clone)_1/bar/barBtn; wait 1.5; show", Shopper).Split("> show");
            Assert.Contains("UIShopRewardBar(Clone)/txtTitle: text \"请酒成功\"", screens[1]);
            Assert.Contains("赠你一个亚瑟(lv5)！！", screens[1]);
            Assert.Contains("Layout/single/IconBox/iconSprite: sprite \"1_3", screens[1]);
            Assert.Contains("UIShopRewardBar(Clone)/txtTitle: text \"神秘商人\"", screens[2]);
            Assert.Contains("葡萄酒已经用完了，您是否要花费钻石100购买1瓶葡萄酒并使用吗？", screens[3]);
            Assert.Contains("UIShopRewardBar(Clone)/txtTitle: text \"请酒成功\"", screens[4]);
            // The ten-times recruit shows at least ten result cells, the tenth at lv.1.
            Assert.Contains("UIShopRewardBar_List_Cell(Clone)_9/IconBox/txtValue: label \"lv.1\"", screens[5]);
            var kept = game.Account("shopper")["userData"];
            // The wine bought for 100 diamonds leaves 500 − 100 = 400.
            Assert.Equal(400, (int)kept["account"]["coin"]);
            // Two heroes held at the start, two from each of the three single recruits, and 11
            // from the ten-times recruit.
            Assert.Equal(2 + 3 * 2 + 11, kept["heros"].AsArray().Count);
            // Both wine items have been used up.
            Assert.DoesNotContain(kept["bag"]["items"].AsArray(), i => (int)i["itemId"] == 7 || (int)i["itemId"] == 8);
        }
            [Fact]
        public void BuyingTheMonthCardAPackAndABatchThenTooFewDiamondsLeadToTopUp()
        {
            using var game = new GameRun();
            const string Cell = "click UIShop_ShopList_Cell(Clone)_";
            // In order: buy and use the month card, buy item 4 of the same list twice with
            // btnPlus, buy cell 1 of list 3, then try the month card again.
            var screens = game.Run(GameRun.Home + "; click BtnMenuShop; wait 1.5; click UIShop_NavList_Cell(Clone)_2; wait 1; " + Cell + "0/other/rechBtn; wait 0.5; show; " +
                "click btnOk; wait 1.5; show; click btnOk; wait 1.5; show; click btnOk; wait 0.3; " + Cell + "4/other/rechBtn; wait 1; click btnPlus; wait 0.2; click btnOk; wait 1.5; show; " +
                "click btnOk; wait 0.3; click UIShop_NavList_Cell(Clone)_3; wait 1; " + Cell + "1/other/rechBtn; wait 0.5; click btnOk; wait 1.5; click btnOk; wait 0.3; show; " +
                "click UIShop_NavList_Cell(Clone)_2; wait 1; " + Cell + "0/other/rechBtn; wait 0.5; show; click btnOk; wait 1; " + Cell + "0/other/rechBtn; wait 0.5; show", Shopper).Split("> show");
            Assert.Contains("txtContent: text \"是否花费300购买月卡\"", screens[1]);
            Assert.Contains("购买成功，你现在要使用月卡吗？", screens[2]);
            Assert.Contains("txtContent: text \"月卡使用成功\"", screens[3]);
            Assert.Contains("txtContent: text \"购买成功\"", screens[4]);
            Assert.Contains("shoptext: text \"一袋金币\"", screens[5]);
            // screens[5] is list 3 after its buy, which must not offer the VIP chest.
            Assert.DoesNotContain("小巧神秘礼盒", screens[5]);
            // With 120 diamonds left, the second month card at 300 is refused and leads to the
            // top-up screen.
            Assert.Contains("txtTitle: text \"钻石不足\"", screens[6]);
            Assert.Contains("shoptext: text \"60钻石\"", screens[7]);
            // The top-up list shows its items, but buying them only shows the notice that the
            // feature is not open.
            Assert.Contains("txtContent: text \"功能暂未开通!\"", screens[7]);
            var kept = game.Account("shopper")["userData"];
            // 500 − 300 for the card − 2 × 10 for the batch − 60 for the list 3 buy = 120
            // diamonds.
            Assert.Equal(500 - 300 - 2 * 10 - 60, (int)kept["account"]["coin"]);
            Assert.True((int)kept["extend"]["mcExpire"] > 0);
            Assert.Contains(kept["bag"]["items"].AsArray(), i => (int)i["itemId"] == 21 && (int)i["itemNum"] == 5);
            // A limit of kind life records the one-time buy, id 202 with count 1.
            Assert.Contains(kept["userLimit"]["life"].AsArray(), l => (int)l["limitId"] == 202 && (int)l["limitNum"] == 1);
        }
            [Fact]
        public void TopBarEnergyUsesTheOwnedFoodThenBuysAndUsesAPotion()
        {
            using var game = new GameRun();
            const string Bar = "show Camera/Anchor/UIHomeworldProps(Clone)/TopLeft; ";
            // The first click on the energy area eats the bread held in the bag, the second buys
            // and uses the potion; the top bar is shown before, between and after.
            var screens = game.Run(GameRun.Home + "; " + Bar + "click BuyEnergyArea; wait 0.5; show; click btnOk; wait 1.5; " + Bar +
                "click BuyEnergyArea; wait 0.5; show; click btnOk; wait 2; " + Bar, Shopper).Split("> show");
            Assert.Contains("txtEnergy: label \"20/60\"", screens[1]);
            Assert.Contains("背包中还有小面包,是否吃掉补充20点体力？", screens[2]);
            Assert.Contains("txtEnergy: label \"40/60\"", screens[3]);
            Assert.Contains("您可以花费50购买1个面包,恢复全部体力", screens[4]);
            // The dialog tells how many buys are left today, and after the buy the daily limit 12
            // holds a count of 1.
            Assert.Contains("(今日还可以购买4次)", screens[4]);
            Assert.Contains("txtEnergy: label \"60/60\"", screens[5]);
            // The potion cost 50 diamonds: 500 − 50 = 450.
            Assert.Contains("txtMoney: text \"450\"", screens[5]);
            var kept = game.Account("shopper")["userData"];
            Assert.Contains(kept["userLimit"]["daily"].AsArray(), l => (int)l["limitId"] == 12 && (int)l["limitNum"] == 1);
            // Both the bread and the potion are gone from the bag after use.
            Assert.DoesNotContain(kept["bag"]["items"].AsArray(), i => (int)i["itemId"] == 3 || (int)i["itemId"] == 74);
        }
            [Fact]
        public void VipScreenListsTheLevelsShowsTheChestAndSellsIt()
        {
            using var game = new GameRun();
            const string Vip = "show Camera/Anchor/UIVip(Clone); ";
            // Opens the VIP screen from the player info, shows the chest detail, buys the chest,
            // then pages right to the next level.
            var screens = game.Run(GameRun.Home + "; click TopMiddle/IconBox; wait 1.5; click btnVipInfo; wait 1.5; " + Vip + "click btnDetail; wait 1; show; " +
                "click btnCancel; wait 0.5; click btnBuy; wait 1.5; show; click btnOk; wait 0.5; " + Vip + "click btnRight; wait 0.5; " + Vip, Shopper).Split("> show");
            // The account's current VIP level and what is still missing are shown as the upgrade
            // text.
            Assert.Contains("txtVipUpgrade: text \"再充值200即可升级为VIP2\"", screens[1]);
            Assert.Contains("txtVipChest: text \"小巧神秘礼盒\"", screens[1]);
            Assert.Contains("btnBuy/label: text \"100\"", screens[1]);
            Assert.Contains("UIChest(Clone)/txtTitle: text \"礼包详情\"", screens[2]);
            Assert.Contains("UIChest_List_Cell(Clone)_1/IconBox/txtValue: label \"5000\"", screens[2]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/iconSprite: sprite \"0_item88\"", screens[3]);
            // After the buy the button shows it as bought instead of a price.
            Assert.Contains("btnBuy/label: text \"已购买\"", screens[4]);
            Assert.Contains("txtVipIntro: text \"VIP2特权\"", screens[5]);
            Assert.Contains("btnBuy/label: text \"200\"", screens[5]);
            // The chest cost 100 diamonds: 500 − 100 = 400.
            Assert.Equal(400, (int)game.Account("shopper")["userData"]["account"]["coin"]);
        }

        [Fact]
        public void MonthCardInfoOpensFromThePlayerInfoAndGoesBackToIt()
        {
            using var game = new GameRun();
            // btnMcInfo opens the month card info from the player info, and btnBack must return to
            // it.
            var screens = game.Run(GameRun.Home + "; click TopMiddle/IconBox; wait 1.5; click btnMcInfo; wait 1; show; click btnBack; wait 1; show", Shopper).Split("> show");
            Assert.Contains("UIMonthCard(Clone)/txtContent2: text \"30天内每天领取100钻石\\n\"", screens[1]);
            Assert.Contains("UIPlayerInfo(Clone)/Content/txtMoney: text \"钻石:500\"", screens[2]);
            // Going back closes the card screen instead of stacking the player info over it.
            Assert.DoesNotContain("UIMonthCard", screens[2]);
        }
            [Fact]
        public void TappingAChestIconPreviewsItsDropsAndOpensOne()
        {
            using var game = new GameRun();
            // Tapping the chest icon rather than its use button opens the preview; its btnOk opens
            // one chest.
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click " + Bag + "4/IconBox; wait 1; show; click btnOk; wait 1.5; show", Shopper).Split("> show");
            Assert.Contains("UIChest(Clone)/txtTitle: text \"礼包详情\"", screens[1]);
            Assert.Contains("UIChest_List_Cell(Clone)_0/IconBox/iconSprite: sprite \"0_item74\"", screens[1]);
            Assert.Contains("UIChest_List_Cell(Clone)_1/IconBox/txtValue: label \"5000\"", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"5000\"", screens[2]);
            // The preview closes once the chest is opened, and 3 − 1 = 2 chests stay in the bag.
            Assert.DoesNotContain("UIChest(Clone)", screens[2]);
            Assert.Contains(game.Account("shopper")["userData"]["bag"]["items"].AsArray(), i => (int)i["itemId"] == 88 && (int)i["itemNum"] == 2);
        }

        [Fact]
        public void TappingItemEquipTotemRuneAndHeroIconsOpensTheirTips()
        {
            using var game = new GameRun();
            // Taps the icons of bag cells 0, 2, 3 and 4 (item, equipment, totem, rune) and closes
            // each tip with its own button, then recruits from the shop and taps the new hero's
            // icon.
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click " + Bag + "0/IconBox; wait 1; show CameraForward; click btnOk; wait 0.5; " +
                "click " + Bag + "2/IconBox; wait 1; show CameraForward; click btnOk2; wait 0.5; click " + Bag + "3/IconBox; wait 1; show CameraForward; click btnOk2; wait 0.5; " +
                "click " + Bag + "4/IconBox; wait 1; show CameraForward; click btnOk2; wait 0.5; click btnHome; wait 2; click BtnMenuShop; wait 1.5; " +
                "click UIShop_ShopList_Cell(Clone)_0/bar/barBtn; wait 1.5; click UIShopRewardBar(Clone)/Layout/single/IconBox; wait 1; show Camera/Anchor/UIAdventureHeroInfo(Clone)", ShopperBag).Split("> show");
            Assert.Contains("UITipsItem(Clone)/txtName: text \"小面包\"", screens[1]);
            Assert.Contains("UITipsItem(Clone)/txtEffect: text \"恢复20点体力。\"", screens[1]);
            Assert.Contains("UITipsItem(Clone)/IconBox/iconSprite: sprite \"0_item74\"", screens[1]);
            Assert.Contains("UITipsEquipOrRune(Clone)/Single/txtTitle2: label \"装备详情\"", screens[2]);
            Assert.Contains("TipsMain2/txtName2: text \"银戒指\"", screens[2]);
            // The equipment tip shows the base value and the gain per level as one text with a
            // line break.
            Assert.Contains("TipsMain2/txtEffect2: text \"基础：生命 +120 \\n(每提升一级，基础属性+20) \"", screens[2]);
            Assert.Contains("UITipsTotem(Clone)/Single/IconBox2/iconSprite: sprite \"0_totem1\"", screens[3]);
            Assert.Contains("UITipsTotem(Clone)/Single/txtEffect2: text \"45\"", screens[3]);
            Assert.Contains("UITipsTotem(Clone)/Single/txtName2: text \"青铜图腾\"", screens[3]);
            Assert.Contains("UITipsTotem(Clone)/Single/totemInfo2/txtValue2: text \"+50\"", screens[3]);
            Assert.Contains("UITipsEquipOrRune(Clone)/Single/txtTitle2: label \"符文详情\"", screens[4]);
            Assert.Contains("TipsMain2/txtName2: text \"力量符石\"", screens[4]);
            Assert.Contains("TipsMain2/txtEffect2: text \"基础：攻击 +12 \\n每提升一级，基础属性+2 \"", screens[4]);
            // screens[5] is the hero info opened from the recruit reward.
            Assert.Contains("TitleLabel: text \"伙伴信息\"", screens[5]);
            Assert.Contains("content1/txtHeroLevel: text \"Lv.1\"", screens[5]);
        }
            [Fact]
        public void FullRosterAndBagAlertsExpandByBuyingOrWithTheItemAndClearToTheBag()
        {
            using var game = new GameRun();
            const string Bread = "click UIShop_ShopList_Cell(Clone)_1/other/rechBtn; wait 1; ";
            // shopper-full has a full roster and a full bag; the first recruit shows the roster
            // alert and btnBuy its offer, the bread buy shows the bag alert, btnClear opens the
            // bag, and the second bread buy after home checks that no alert is left.
            var screens = game.Run(GameRun.Home + "; click BtnMenuShop; wait 1.5; click UIShop_ShopList_Cell(Clone)_0/bar/barBtn; wait 1; show CameraForward; click btnBuy; wait 0.5; show CameraForward; " +
                "click CameraForward/Anchor/UIDialog(Clone)/btnOk; wait 1.5; click UIShop_NavList_Cell(Clone)_2; wait 1; " + Bread + "show CameraForward; click btnClear; wait 1; show; " +
                "click btnHome; wait 2; click BtnMenuShop; wait 1.5; " + Bread + "click btnBuy; wait 1.5; show CameraForward", "GAME_SDK_USER=shopper-full").Split("> show");
            Assert.Contains("txtContent: text \"亲~你携带的伙伴数量已达上限！\\n你可以进行以下操作：\"", screens[1]);
            Assert.Contains("txtContent: text \"确定要花费50扩充5个伙伴位吗？\"", screens[2]);
            Assert.Contains("txtContent: text \"亲~你携带的道具数量已达上限！\\n你可以进行以下操作：\"", screens[3]);
            // btnClear leads to the bag, which shows the 3 held at its cap of 3.
            Assert.Contains("UIBagUse(Clone)/Numbers: text \"3/3\"", screens[4]);
            Assert.DoesNotContain("UIFullAlert", screens[5]);
            var kept = game.Account("shopper-full")["userData"];
            // The 5 partner slots bought raise the roster cap to 7, and the bag cap of 3 goes up
            // to 8.
            Assert.Equal(7, (int)kept["extend"]["heroSize"]);
            Assert.Equal(8, (int)kept["extend"]["bagSize"]);
            // Only the 50 diamonds for the slots were spent, leaving 450.
            Assert.Equal(450, (int)kept["account"]["coin"]);
        }

        /// <summary>Runs requests of the shopper on an in-process stand-in server; returns each reply's error code or null.</summary>
        sealed class Shop
        {
            /// <summary>
            /// Each Shop has its own server, so each test starts from the shopper's saved data.
            /// </summary>
            readonly global::GameServer.GameServer server = new global::GameServer.GameServer(
                new global::GameServer.StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets"), VersionCheck = null }, () => 0, () => 0);
            readonly string token;

            /// <summary>
            /// Op 101 logs the shopper in; the token is added to every later request.
            /// </summary>
            public Shop() => token = (string)server.Process(new Dictionary<string, string> { ["op"] = "101", ["person"] = "shopper" })["data"]["token"];

            /// <summary>
            /// Builds the request from op, token and the fields, each value turned to text; returns
            /// the reply's error code, which is null when the request succeeded.
            /// </summary>
            public string Send(int op, params (string key, object value)[] fields)
            {
                var request = new Dictionary<string, string> { ["op"] = op.ToString(), ["token"] = token };
                foreach (var (key, value) in fields) request[key] = value.ToString();
                return (string)server.Process(request)["error"];
            }

            /// <summary>
            /// Read again from the server on each access, so it shows the state after the latest
            /// request.
            /// </summary>
            public JsonNode Kept => server.Account("shopper")["userData"];
        }

        [Fact]
        public void BuyingChecksThePriceTheDailyLimitAndTheDiamonds()
        {
            var shop = new Shop();
            // A price of 49 against the price of 50 is refused as a parameter error.
            Assert.Equal("core.paramError", shop.Send(401, ("goodsId", 12), ("num", 1), ("cprice", 49)));
            for (int i = 0; i < 4; i++)
                Assert.Null(shop.Send(401, ("goodsId", 12), ("num", 1), ("cprice", 50)));
            // Four buys of goods 12 succeed; the fifth hits the buy limit.
            Assert.Equal("shop.buyLimit", shop.Send(401, ("goodsId", 12), ("num", 1), ("cprice", 50)));
            Assert.Null(shop.Send(401, ("goodsId", 18), ("num", 1), ("cprice", 300)));
            // 4 × 50 + 300 = 500 spends every diamond, so goods 50 at 100 finds too few.
            Assert.Equal("user.coinNotEnough", shop.Send(401, ("goodsId", 50), ("num", 1), ("cprice", 100)));
            Assert.Equal(0, (int)shop.Kept["account"]["coin"]);
            // The four buys of goods 12 put 4 of item 3 in the bag.
            Assert.Contains(shop.Kept["bag"]["items"].AsArray(), i => (int)i["itemId"] == 3 && (int)i["itemNum"] == 4);
            // Loads the tables in this process to read the text shown for the limit error.
            Global.AssetBundleCsv = UnityEngine.AssetBundle.CreateFromMemoryImmediate(new global::GameServer.UpdateServer(
                new global::GameServer.StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets") }).BuildCsvBundle());
            DataBase.LoadDataBase();
            int type;
            Assert.Equal("购买次数已用完", Global.GetErrorMsg("shop.buyLimit", out type));
            Assert.Equal(1, type);
        }

        [Fact]
        public void UsingSellingAndRecruitingRefuseWhatThePlayerCannotDo()
        {
            var shop = new Shop();
            // Item 75 is not held, and 4 of item 88 is more than the bag holds.
            Assert.Equal("item.notEnough", shop.Send(404, ("itemId", 75), ("num", 1)));
            Assert.Equal("item.notEnough", shop.Send(404, ("itemId", 88), ("num", 4)));
            Assert.Equal("item.cannotUse", shop.Send(404, ("itemId", 6), ("num", 1)));
            int wine = shop.Kept["bag"]["items"].AsArray().First(i => (int)i["itemId"] == 7)["id"].GetValue<int>();
            // Names the same wine twice in one sale, in the form kind,id;kind,id.
            Assert.Equal("item.cannotSell", shop.Send(402, ("items", "2," + wine + ";2," + wine)));
            Assert.Null(shop.Send(403, ("dropId", 101), ("isPay", 0)));
            // A second free recruit right after the first is refused while the bar cools down.
            Assert.Equal("shop.barCooling", shop.Send(403, ("dropId", 101), ("isPay", 0)));
            Assert.Null(shop.Send(403, ("dropId", 101), ("isPay", 1)));
            Assert.Null(shop.Send(403, ("dropId", 101), ("isPay", 1)));
            // Two paid recruits use the held wine, so the third finds none.
            Assert.Equal("item.notEnough", shop.Send(403, ("dropId", 101), ("isPay", 1)));
            // Two heroes held at the start and two from each of the three accepted recruits.
            Assert.Equal(2 + 3 * 2, shop.Kept["heros"].AsArray().Count);
        }
    }
}
