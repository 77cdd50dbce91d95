using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>The bag and shop jobs from the start command: using, selling and opening items, recruits, buying, VIP, month card and energy.</summary>
    public class ShopTests
    {
        const string Shopper = "GAME_SDK_USER=shopper";
        const string Bag = "UIBagUse_List_Cell(Clone)_";

        static JsonNode Kept(GameRun game) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")))["accounts"].AsArray()
                .First(a => (string)a["person"] == "shopper")["userData"];

        [Fact]
        public void UsingEnergyBagSlotAndMonthCardShowsWhatEachGives()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click " + Bag + "7/btnUse; wait 0.5; show; click btnOk; wait 1.5; show; " +
                "click btnOk; wait 0.3; click " + Bag + "7/btnUse; wait 1.5; show; click btnOk; wait 0.3; click " + Bag + "5/btnUse; wait 1.5; show", Shopper).Split("> show");
            Assert.Contains("背包中还有小面包,是否吃掉补充20点体力？", screens[1]);
            Assert.Contains("txtContent: text \"成功增加20点体力\"", screens[2]);
            Assert.Contains("txtContent: text \"成功扩充5格背包栏\"", screens[3]);
            Assert.Contains("Numbers: text \"7/55\"", screens[3]);
            Assert.Contains("成功使用月卡,月卡持续30天", screens[4]);
            var kept = Kept(game);
            Assert.Equal(40, (int)kept["user"]["lastEnergy"]);
            Assert.True((int)kept["extend"]["mcExpire"] > 0);
        }

        [Fact]
        public void SellingTwoItemsPaysTheirPricesAndTakesThemOut()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click btnSell; wait 1; click UIBagSell_List_Cell(Clone)_1; wait 0.3; " +
                "click UIBagSell_List_Cell(Clone)_2; wait 0.3; click btnOk; wait 0.5; show; click CameraForward/Anchor/UIDialog(Clone)/btnOk; wait 1.5; show", Shopper).Split("> show");
            Assert.Contains("出售已选的2件物品将获得40金币，是否继续？", screens[1]);
            Assert.Contains("Numbers: text \"7/50\"", screens[2]);
            Assert.DoesNotContain("葡萄酒", screens[2]);
            Assert.DoesNotContain("装备图纸", screens[2]);
            Assert.Equal(52040, (int)Kept(game)["user"]["gold"]);
        }

        [Fact]
        public void BatchOpeningTwoChestsGivesTheirDropsTwice()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + "; click BtnMenuBag; wait 1; click " + Bag + "4/btnUse; wait 1; show; click btnPlus; wait 0.3; " +
                "click btnOk; wait 1.5; show", Shopper).Split("> show");
            Assert.Contains("UIBatchUse(Clone)/IconBox/txtValue: label \"3\"", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"10000\"", screens[2]);
            Assert.Contains("iconSprite: sprite \"0_item74\"", screens[2]);
            var kept = Kept(game);
            Assert.Equal(62000, (int)kept["user"]["gold"]);
            Assert.Contains(kept["bag"]["items"].AsArray(), i => (int)i["itemId"] == 88 && (int)i["itemNum"] == 1);
        }
            [Fact]
        public void TavernRecruitsFreeWithAnItemWithDiamondsAndTenTimes()
        {
            using var game = new GameRun();
            const string Wine = "click UIShop_ShopList_Cell(Clone)_1/bar/barBtn; wait 1.5; ";
            var screens = game.Run(GameRun.Home + "; click BtnMenuShop; wait 1.5; " + Wine + "show; click btnCancel; wait 0.5; show; click btnCancel; wait 0.3; " +
                Wine + "click btnCancel; wait 0.3; click btnCancel; wait 0.3; " + Wine + "show; click btnOk; wait 2; show; click btnCancel; wait 0.3; click btnCancel; wait 0.3; " +
                "click UIShop_ShopList_Cell(Clone)_2/bar/barBtn; wait 1; click UIShopCard_ShopCardList_Cell(Clone)_1/bar/barBtn; wait 1.5; show", Shopper).Split("> show");
            Assert.Contains("UIShopRewardBar(Clone)/txtTitle: text \"请酒成功\"", screens[1]);
            Assert.Contains("赠你一个亚瑟(lv5)！！", screens[1]);
            Assert.Contains("Layout/single/IconBox/iconSprite: sprite \"1_3", screens[1]);
            Assert.Contains("UIShopRewardBar(Clone)/txtTitle: text \"神秘商人\"", screens[2]);
            Assert.Contains("葡萄酒已经用完了，您是否要花费钻石100购买1瓶葡萄酒并使用吗？", screens[3]);
            Assert.Contains("UIShopRewardBar(Clone)/txtTitle: text \"请酒成功\"", screens[4]);
            Assert.Contains("UIShopRewardBar_List_Cell(Clone)_9/IconBox/txtValue: label \"lv.1\"", screens[5]);
            var kept = Kept(game);
            Assert.Equal(400, (int)kept["account"]["coin"]);
            Assert.Equal(2 + 3 * 2 + 11, kept["heros"].AsArray().Count);
            Assert.DoesNotContain(kept["bag"]["items"].AsArray(), i => (int)i["itemId"] == 7 || (int)i["itemId"] == 8);
        }
    }
}
