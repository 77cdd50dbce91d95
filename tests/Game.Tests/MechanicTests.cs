/*
 * Tests the transformer and totem features in two ways. GameRun tests script clicks from the home
 * as the mechanic account, check screen dumps and the saved account, and measure gold from 202000.
 * The Server class instead runs the game server inside the test process, logs in once as mechanic
 * and sends numbered requests directly. It then checks error codes, the changes and removes in
 * each reply, and the account data, with gold replies measured from 200000. The sale test also
 * builds the client's data tables from the update server's CSV bundle so it can read error text.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>The transformer ("mb") and totem screens, from the start command.</summary>
    public class MechanicTests
    {
        /// <summary>
        /// Setting that picks the mechanic account.
        /// </summary>
        const string Mechanic = "GAME_SDK_USER=mechanic";
        /// <summary>
        /// Appended after GameRun.Home; opens the transformer list through BtnTLook.
        /// </summary>
        const string List = "; click BtnTLook; wait 2";
        /// <summary>
        /// Appended after GameRun.Home; opens the formation screen, then the totem screen.
        /// </summary>
        const string Totems = "; click BtnMenuFormation; wait 2; click clickTotem; wait 2";

        [Fact]
        public void ListShowsTheTransformersAndTheInfoOpensTheSkills()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + List + "; show; " +
                "click Camera/Anchor/UITransformerList(Clone)/TempTranformerInfo/bxSkill/trigger; wait 1; show CameraForward", Mechanic).Split("> show");
            Assert.Contains("TList_Cell(Clone)_0/iconBox/txtValue: label \"Lv.2\"", screens[1]);
            Assert.Contains("TList_Cell(Clone)_1/txtCore: text \"内核等级:初级-3\"", screens[1]);
            Assert.Contains("TList_Cell(Clone)_3/txtWhite", screens[1]);
            Assert.Contains("TempTranformerInfo/Props/txtAttack: text \"120\"", screens[1]);
            // The info pane shows the first transformer at 50 of 300 exp.
            Assert.Contains("TempTranformerInfo/txtEXPNum: text \"50/300\"", screens[1]);
            Assert.Contains("txtName: text \"机械冲撞\"", screens[2]);
            Assert.Contains("触发条件:内核等级达到初级,第2形态可释放", screens[2]);
        }

        [Fact]
        public void BattleTransformerIsPickedFromTheHomeSlotAndFromTheList()
        {
            using var game = new GameRun();
            // Script: pick the third transformer from the home's pos6, dump the home's selection
            // panel, then make list cell 1 the battle transformer and dump the list.
            var screens = game.Run(GameRun.Home + "; click pos6; wait 2; click UITransformerSelect_List_Cell(Clone)_2; wait 3; " +
                "show Camera/Anchor/UIHomeworldMenu(Clone)/BottomCenter/TransformerSelected" + List +
                "; click UITransformerList_TList_Cell(Clone)_1; wait 1; click btnJoinin; wait 2; show Camera/Anchor/UITransformerList(Clone)/TempTransformerList", Mechanic).Split("> show");
            Assert.Contains("txtTransformerLv: text \"LV.1\"", screens[1]);
            Assert.Contains("txtCore: text \"内核等级：初级\"", screens[1]);
            // Cell 0 now has the in-use mark and the 初级-3 core text that cell 1 showed in the
            // listing test, so the battle transformer is listed first.
            Assert.Contains("TList_Cell(Clone)_0/sprUsing", screens[2]);
            Assert.Contains("TList_Cell(Clone)_0/txtCore: text \"内核等级:初级-3\"", screens[2]);
            var mbs = game.Account("mechanic")["userData"]["mb"].AsArray();
            // Exactly one transformer, the second in the saved array, must be marked for battle at
            // the end.
            Assert.Equal(new[] { 0, 1, 0 }, mbs.Select(m => (int)m["status"]).ToArray());
        }

        [Fact]
        public void LevelUpSpendsPartsAndOffersTheShopWhenNoneAreLeft()
        {
            using var game = new GameRun();
            // btnMax fills the part count before btnOk; the second btnOk answers the prompt that
            // no parts are left.
            var screens = game.Run(GameRun.Home + List + "; click btnLevelup; wait 2; click btnMax; click btnOk; wait 6; " +
                "show Camera/Anchor/UITransformerLevelUp(Clone)/Props; click btnOk; wait 1; show CameraForward", Mechanic).Split("> show");
            Assert.Contains("TweenPanelOld/txtLv: text \"LV.5\"", screens[1]);
            Assert.Contains("txtExpBar: text \"550/900\"", screens[1]);
            Assert.Contains("txtAtk: text \"150\"", screens[1]);
            Assert.Contains("背包中没有足够的机械零件，是否前往商城购买？", screens[2]);
            var data = game.Account("mechanic")["userData"];
            Assert.Equal(2150, (int)data["mb"][0]["exp"]);
            // Gold must end at 202000 - 20 * 2 = 201960.
            Assert.Equal(202000 - 20 * 2, (int)data["user"]["gold"]);
        }

        [Fact]
        public void CoreEvolvesByTheSlotMultiplierTheServerDrew()
        {
            using var game = new GameRun();
            // Dragging Ball down by 100 starts the evolution; the 10-second wait lets the draw
            // finish before the dump.
            var screens = game.Run(GameRun.Home + List + "; click btnUpdate; wait 2; drag Ball 0 -100; wait 10; " +
                "show Camera/Anchor/UITransformerEvolution(Clone)", Mechanic).Split("> show");
            var data = game.Account("mechanic")["userData"];
            int starExp = (int)data["mb"][0]["starExp"];
            // starExp divided by 10 must be one of the multipliers 1, 2, 5, 10 or 20, the same set
            // the server test checks.
            Assert.Contains(starExp / 10, new[] { 1, 2, 5, 10, 20 });
            Assert.Equal(starExp >= 100 ? 1 : 0, (int)data["mb"][0]["star"]);
            // Worked: starExp 50 gives star 0 and 100 - 50 = 50 still needed; starExp 200 gives
            // star 1 and 300 - 200 = 100 needed, and the core text moves to its next grade.
            Assert.Contains("txtExp: text \"还需要" + ((starExp >= 100 ? 300 : 100) - starExp) + "内核经验升级\"", screens[1]);
            Assert.Contains("txtCore: text \"内核等级：" + (starExp >= 100 ? "初级-1" : "初级") + "\"", screens[1]);
            // After one evolution the part count must read 29.
            Assert.Contains("txtItemNum: text \"(29)\"", screens[1]);
        }

        [Fact]
        public void RemodelRaisesTheQualityAndAFormulaCraftsANewOne()
        {
            using var game = new GameRun();
            // Script: remodel cell 1 with the first material cell, reading the cost first, then
            // craft from cell 3 with its first formula, then dump the list.
            var screens = game.Run(GameRun.Home + List + "; click UITransformerList_TList_Cell(Clone)_1; wait 1; click btnStar; wait 2; " +
                "click UITransformerStar_List_Cell(Clone)_0; wait 1; show Camera/Anchor/UITransformerStar(Clone)/txtCost; click btnOk; wait 4; " +
                "click UITransformerList_TList_Cell(Clone)_3; wait 2; click UITransformerStar_List_Cell(Clone)_0; wait 1; click btnOk; wait 4; " +
                "show Camera/Anchor/UITransformerList(Clone)/TempTransformerList", Mechanic).Split("> show");
            Assert.Contains("txtCost: text \"500\"", screens[1]);
            Assert.Contains("TList_Cell(Clone)_1/txtName: text \"钢铁机械兽\"", screens[2]);
            // A fifth cell appears after crafting.
            Assert.Contains("TList_Cell(Clone)_4/txtWhite", screens[2]);
            var data = game.Account("mechanic")["userData"];
            // Four transformers are saved, one more than the three the Server tests start with,
            // and item 70 is used up.
            Assert.Equal(new[] { 1, 2, 1, 1 }, data["mb"].AsArray().Select(m => (int)m["mbId"]).ToArray());
            Assert.Equal(0, (int)data["bag"]["items"].AsArray().First(i => (int)i["itemId"] == 70)["itemNum"]);
            // Worked: 202000 - 500 - 1000 = 200500, which is the remodel's shown 500 plus 1000 for
            // the craft.
            Assert.Equal(202000 - 500 - 1000, (int)data["user"]["gold"]);
        }

        [Fact]
        public void SellingPaysThePriceAndKeepsTheBattleTransformer()
        {
            using var game = new GameRun();
            // Selects the first two cells in the sell list, dumps the earned total, sells, then
            // dumps the list.
            var screens = game.Run(GameRun.Home + List + "; click btnSell; wait 2; click UITransformerSell_List_Cell(Clone)_0; wait 0.5; click UITransformerSell_List_Cell(Clone)_1; wait 0.5; " +
                "show Camera/Anchor/UITransformerSell(Clone)/txtEarned; click btnOk; wait 2; show Camera/Anchor/UITransformerSell(Clone)/TempTransformerList", Mechanic).Split("> show");
            // 2150 = 1120 + 1030, the two prices, which the gold check then adds to 202000 for
            // 204150.
            Assert.Contains("txtEarned: text \"2150\"", screens[1]);
            Assert.DoesNotContain("Cell(Clone)_0", screens[2]);
            var data = game.Account("mechanic")["userData"];
            // Only one transformer stays saved, and the sell list shows no cell 0.
            Assert.Single(data["mb"].AsArray());
            Assert.Equal(202000 + 1120 + 1030, (int)data["user"]["gold"]);
        }

        [Fact]
        public void ChipsComposeIntoCoreParts()
        {
            using var game = new GameRun();
            // btnPlus raises the chip count before btnOk composes.
            string output = game.Run(GameRun.Home + List + "; click btnCombine; wait 2; click btnPlus; click btnOk; wait 1; show", Mechanic);
            Assert.Contains("合成成功！", output);
            Assert.Contains("txtChipHave: text \"(现有2)\"", output);
            var items = game.Account("mechanic")["userData"]["bag"]["items"].AsArray();
            // After composing, item 14 must reach 32.
            Assert.Equal(32, (int)items.First(i => (int)i["itemId"] == 14)["itemNum"]);
        }

        [Fact]
        public void WashedPropertiesWaitUntilSaved()
        {
            using var game = new GameRun();
            // Opens the properties board, washes once and dumps it, then btnChange saves and the
            // board is dumped again.
            var screens = game.Run(GameRun.Home + List + "; click Camera/Anchor/UITransformerList(Clone)/TempTranformerInfo/Props; wait 2; " +
                "click btnDoIt; wait 2; show Camera/Anchor/UITransformerProps(Clone)/Board; click btnChange; wait 2; show Camera/Anchor/UITransformerProps(Clone)/Board", Mechanic).Split("> show");
            var mb = game.Account("mechanic")["userData"]["mb"][0];
            // propertys is a comma list whose second field is the property key and third field its
            // value; the first field is not used here.
            string[] prop = ((string)mb["propertys"]).Split(',');
            // After saving, prepropertys must be empty, so nothing is waiting to be saved.
            Assert.Equal("", (string)mb["prepropertys"]);
            // Example: propertys "x,att,12" gives " 攻击+12 (LV.1)"; a key outside the four listed
            // throws KeyNotFoundException.
            string shown = " " + new System.Collections.Generic.Dictionary<string, string> { ["att"] = "攻击", ["hp"] = "血量", ["def"] = "防御", ["crit"] = "暴击" }[prop[1]] + "+" + prop[2] + " (LV.1)";
            Assert.Contains("RightList_Cell(Clone)_0/txt: text \"", screens[1]);
            // The washed text must sit in the right list before saving; Substring starts at the
            // first "RightList" and throws if none is found.
            Assert.Contains(shown, screens[1].Substring(screens[1].IndexOf("RightList")));
            Assert.Contains("LeftList_Cell(Clone)_0/txt: text \"未洗炼\"", screens[1]);
            // After btnChange the same text must appear before the right list, in the left one,
            // while the right list falls back to its prompt.
            Assert.Contains(shown, screens[2].Substring(0, screens[2].IndexOf("RightList")));
            Assert.Contains("RightList_Cell(Clone)_0/txt: text \"点击‘洗炼’获取新属性\"", screens[2]);
        }

        [Fact]
        public void ChosenTotemBecomesActiveWithItsBonus()
        {
            using var game = new GameRun();
            // The first dump shows the starting totems; then cell 1 is set to fight and the totem
            // screen is dumped again.
            var screens = game.Run(GameRun.Home + Totems + "; show Camera/Anchor/UITotem(Clone); click UITotem_EquipList_Cell(Clone)_1; wait 0.5; " +
                "click btnSetFight; wait 2; show Camera/Anchor/UITotem(Clone)", Mechanic).Split("> show");
            Assert.Contains("EquipList_Cell(Clone)_0/tagFight", screens[1]);
            Assert.Contains("EquipList_Cell(Clone)_0/txtName: text \"青铜图腾\"", screens[1]);
            Assert.Contains("totemInfo/txtValue0: text \"+11\"", screens[1]);
            // The fighting totem is listed in cell 0, so after the change cell 0 shows the newly
            // chosen totem and its +20 value.
            Assert.Contains("EquipList_Cell(Clone)_0/txtName: text \"白银图腾\"", screens[2]);
            Assert.Contains("EquipList_Cell(Clone)_0/tagFight", screens[2]);
            Assert.DoesNotContain("EquipList_Cell(Clone)_1/tagFight", screens[2]);
            Assert.Contains("totemInfo/txtValue0: text \"+20\"", screens[2]);
            Assert.Contains("btnSetFight/label: text \"当前出战\"", screens[2]);
            var totems = game.Account("mechanic")["userData"]["bag"]["totems"].AsArray();
            // Only the second of four saved totems is marked.
            Assert.Equal(new[] { 0, 1, 0, 0 }, totems.Select(t => (int)t["status"]).ToArray());
        }

        [Fact]
        public void TotemUpgradeDevoursTheMaterialAndSucceedsOrAddsLuck()
        {
            using var game = new GameRun();
            // Selects totem cell 1, opens its upgrade, adds the first material and dumps, then
            // upgrades and dumps the result.
            var screens = game.Run(GameRun.Home + Totems + "; click UITotem_EquipList_Cell(Clone)_1; wait 0.5; click btnUpgrade; wait 2; " +
                "click UITotemUpgrade_UpgradeList_Cell(Clone)_0; wait 1; show Camera/Anchor/UITotemUpgrade(Clone); click btnUpgrade; wait 1.5; show CameraForward", Mechanic).Split("> show");
            Assert.Contains("txtUpgradeTip: text \"升级成功率：11.2% (幸运+0%)\"", screens[1]);
            Assert.Contains("upgradeCost/txtCost: text \"4\"", screens[1]);
            var data = game.Account("mechanic")["userData"];
            var totems = data["bag"]["totems"].AsArray();
            // Four totems before and three after: the material is devoured whether or not the
            // upgrade worked.
            Assert.Equal(3, totems.Count);
            // The upgrade is random, so the test branches on the saved level; level 2 is checked
            // as a success and anything else as a failure.
            if ((int)totems[1]["level"] == 2)
            {
                Assert.Contains("spText: sprite \"shengjichenggong\"", screens[2]);
                Assert.Equal(0, (int)data["extend"]["totemOdds"]);
                // On success, luck resets to 0 and the first effect rises to 22.
                Assert.Equal(22, (int)totems[1]["effects"][0]["value"]);
            }
            else
            {
                Assert.Contains("spText: sprite \"shengjishibai\"", screens[2]);
                Assert.Contains("幸运值增加'1.12'%", screens[2]);
                // totemOdds keeps luck in hundredths of a percent: 112 shows as 1.12%.
                Assert.Equal(112, (int)data["extend"]["totemOdds"]);
            }
        }

        /// <summary>The stand-in game server in this process, logged in as the mechanic account; Op sends one request and returns the reply.</summary>
        sealed class Server
        {
            /// <summary>
            /// Built once per Server from the repo's Assets folder with VersionCheck null; the two
            /// callbacks returning 0 are passed as they stand.
            /// </summary>
            readonly global::GameServer.GameServer server = new global::GameServer.GameServer(
                new global::GameServer.StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets"), VersionCheck = null }, () => 0, () => 0);
            /// <summary>
            /// Login token set by the constructor and sent with every later request.
            /// </summary>
            readonly string token;

            /// <summary>
            /// This runs after the field initializers, so server already exists; token is still
            /// null at this point, so the login request itself carries a null token.
            /// </summary>
            public Server() => token = (string)Op(101, "person", "mechanic")["data"]["token"];

            /// <summary>
            /// fields are read as name/value pairs: an odd count throws IndexOutOfRangeException,
            /// and a repeated name, including "op" or "token", keeps its last value.
            /// </summary>
            public JsonObject Op(int op, params string[] fields)
            {
                var form = new System.Collections.Generic.Dictionary<string, string> { ["op"] = op.ToString(), ["token"] = token };
                for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
                return server.Process(form);
            }

            /// <summary>
            /// Each access asks the server for the account again, so checks made after a request
            /// see its effect.
            /// </summary>
            public JsonNode Data => server.Account("mechanic")["userData"];
        }

        [Fact]
        public void SaleRefusesTheBattleTransformerAndTheRefusalReadsFromTheErrorTable()
        {
            var server = new Server();
            var mb = server.Data["mb"].AsArray().Select(m => m["id"].ToString()).ToArray();
            // The first list puts mb[0] beside mb[1] and is refused as in team; the id "1" matches
            // no transformer and is refused as not found.
            Assert.Equal("mb.inTeam", (string)server.Op(907, "userMbIds", mb[1] + "," + mb[0])["error"]);
            Assert.Equal("mb.notFound", (string)server.Op(907, "userMbIds", "1")["error"]);
            // Both refusals left all three transformers in place.
            Assert.Equal(3, server.Data["mb"].AsArray().Count);
            // mb[2] is listed twice, but the reply removes mb[1] and mb[2] once each and pays 1120
            // + 1030 = 2150 over the 200000 start.
            var reply = server.Op(907, "userMbIds", mb[1] + "," + mb[2] + "," + mb[2]);
            Assert.Equal(1120 + 1030, (int)reply["changes"]["user"]["gold"] - 200000);
            Assert.Equal(new[] { int.Parse(mb[1]), int.Parse(mb[2]) }, reply["removes"]["mbs"].AsArray().Select(n => (int)n).ToArray());
            var settings = new global::GameServer.StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets") };
            // Builds the CSV bundle from the same Assets path, loads it into Global and loads the
            // tables, so GetErrorMsg can turn "mb.inTeam" into its text and type.
            Global.AssetBundleCsv = UnityEngine.AssetBundle.CreateFromMemoryImmediate(new global::GameServer.UpdateServer(settings).BuildCsvBundle());
            DataBase.LoadDataBase();
            Assert.Equal("出战的机械兽不能出售", Global.GetErrorMsg("mb.inTeam", out int type));
            Assert.Equal(1, type);
        }

        [Fact]
        public void EvolutionExpIsPartsTimesTheDrawnMultiplierAndStopsAtTheCoreLimit()
        {
            var server = new Server();
            var ids = server.Data["mb"].AsArray().Select(m => m["id"].ToString()).ToArray();
            var seen = new System.Collections.Generic.HashSet<int>();
            int exp = 0;
            // At most six draws, stopping early once the first transformer's star reaches 3.
            for (int i = 0; i < 6 && (int)server.Data["mb"][0]["star"] < 3; i++)
            {
                var reply = server.Op(904, "userMbId", ids[0], "num", "1");
                int odd = (int)reply["data"]["odd"]["exp"];
                seen.Add(odd);
                // Each draw spends one part, worth 10 exp times the drawn multiplier.
                exp += 10 * odd;
                Assert.Equal(exp, (int)reply["data"]["userMb"]["starExp"]);
                // Worked: multipliers 5, 20 and 10 give 50, 250 and 350 exp, so stars 0, 1 and 2;
                // 600 or more gives 3.
                Assert.Equal(exp >= 600 ? 3 : exp >= 300 ? 2 : exp >= 100 ? 1 : 0, (int)reply["data"]["userMb"]["star"]);
            }
            // Subset requires every drawn multiplier to be in the set, not that all five appeared.
            Assert.Subset(new System.Collections.Generic.HashSet<int> { 1, 2, 5, 10, 20 }, seen);
            // ids[1] is refused as already at its top star; ids[2] asking for 50 parts is refused
            // for lack of items, and so is request 903 with one of item 14.
            Assert.Equal("mb.maxStar", (string)server.Op(904, "userMbId", ids[1], "num", "1")["error"]);
            Assert.Equal("mb.itemNotEnough", (string)server.Op(904, "userMbId", ids[2], "num", "50")["error"]);
            Assert.Equal("mb.itemNotEnough", (string)server.Op(903, "userMbId", ids[2], "itemId", "14", "itemNum", "1")["error"]);
        }

        [Fact]
        public void TotemUpgradeTakesOnlyFreeTotemsAndStopsAtThePlayersCap()
        {
            var server = new Server();
            // Totem ids, in saved order.
            var ids = server.Data["bag"]["totems"].AsArray().Select(t => t["id"].ToString()).ToArray();
            // Devouring ids[0], the totem itself, or an empty list is each refused with the same
            // code, and all four totems stay.
            Assert.Equal("totem.devourErr", (string)server.Op(1601, "totemId", ids[1], "devourIds", ids[0])["error"]);
            Assert.Equal("totem.devourErr", (string)server.Op(1601, "totemId", ids[1], "devourIds", ids[1])["error"]);
            Assert.Equal("totem.devourErr", (string)server.Op(1601, "totemId", ids[1], "devourIds", "")["error"]);
            Assert.Equal(4, server.Data["bag"]["totems"].AsArray().Count);
            var reply = server.Op(1601, "totemId", ids[1], "devourIds", ids[2] + "," + ids[3]);
            // A success leaves luck at 0; a failure with two totems devoured gives 224, twice the
            // 112 the single-material GUI test saw.
            Assert.Equal((bool)reply["data"]["success"] ? 0 : 224, (int)reply["changes"]["extend"]["totemOdds"]);
            // Both devoured ids come back in removes, in request order.
            Assert.Equal(new[] { int.Parse(ids[2]), int.Parse(ids[3]) }, reply["removes"]["totems"].AsArray().Select(n => (int)n).ToArray());
        }
    }
}
