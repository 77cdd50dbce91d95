/*
 * Drives the client by scripted clicks and checks the screens it prints and the account it saves,
 * for the daily activities and for formulas, pieces and their robbery. Most tests build a GameRun,
 * run a script for the champion account and split the output on "> show". Index 0 holds what came
 * before the first show, so element 1 is the first screen shown and ^1 the last. The saved account
 * is then read back through Account. One test calls an in-process server directly, and the revenge
 * test plays a second account against the server while the client script is still running.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>Pieces of war (formulas and ore) and the daily activities, from the start command.</summary>
    public class OreTests
    {
        /// <summary>
        /// Passed to every run as the user setting, so the client logs in as the champion account
        /// that the asserts later read back through Account("champion").
        /// </summary>
        const string Champion = "GAME_SDK_USER=champion";
        /// <summary>
        /// Shared prefix of the scripts here: from GameRun.Home it clicks btnBattle and waits, and
        /// each test's own clicks follow it.
        /// </summary>
        const string Map = GameRun.Home + "; click btnBattle; wait 4";

        [Fact]
        public void ActivitiesListWhatIsOpenAndOpenTheirStages()
        {
            using var game = new GameRun();
            // screens[1] is the activity list and screens[2] the stage list of cell 2, which is
            // the list that cell 2's click opens.
            var screens = game.Run(Map + "; click meiriweituo; wait 3; show UIActivity(Clone); click UIActivity_List_Cell(Clone)_2; wait 2; show UIActivitySelect(Clone)", Champion).Split("> show");
            // Cells 0, 2 and 3 are checked by title and by open text, so both the list order and
            // each activity's opening rule are pinned.
            Assert.Contains("_Cell(Clone)_0/title: text \"世界BOSS\"", screens[1]);
            Assert.Contains("_Cell(Clone)_2/title: text \"经验试炼\"", screens[1]);
            Assert.Contains("_Cell(Clone)_2/openText: text \"全天开放\"", screens[1]);
            Assert.Contains("_Cell(Clone)_3/openText: text \"周一开放\"", screens[1]);
            Assert.Contains("Cell/title: text \"经验试炼\"", screens[2]);
            Assert.Contains("_Cell(Clone)_2/text: text \"开始战斗\"", screens[2]);
        }

        [Fact]
        public void AnActivityStageIsFoughtForItsRewardsAndATime()
        {
            using var game = new GameRun();
            // The script picks stage cell 0 of activity 2, confirms and fights; the last show,
            // after btnCancel, re-reads the stage info so the remaining count can be checked.
            string output = game.Run(Map + "; click meiriweituo; wait 3; click UIActivity_List_Cell(Clone)_2; wait 2; click UIActivitySelect_List_Cell(Clone)_0; wait 1; click btnOk; wait 3",
                "Camera/Anchor", "playerExp: text", "click btnCancel; wait 3; show UIActivitySelect(Clone)/Info", Champion);
            var screens = output.Split("> show");
            Assert.Contains("playerSubBlood/0/TempIconBox/iconSprite: sprite \"1_315\"", output);
            // screens[^2] is the victory screen, so the exp label is read before the script leaves
            // it.
            Assert.Contains("UIBattleWin(Clone)/rewardExp/playerExp: text \"exp+50\"", screens[^2]);
            // After one fight the stage cell shows 9, while the server records battle 901 with
            // times 1.
            Assert.Contains("_Cell(Clone)_0/times: text \"9\"", screens[^1]);
            var data = game.Account("champion")["userData"];
            Assert.Equal(54, (int)data["user"]["lastEnergy"]);
            // The exp the champion holds before the run plus the 50 shown on the victory screen:
            // 172200 + 50 = 172250.
            Assert.Equal(172200 + 50, (int)data["user"]["exp"]);
            Assert.Contains(data["battles"].AsArray(), b => (int)b["id"] == 901 && (int)b["times"] == 1);
        }

        [Fact]
        public void AFriendChosenForAFriendStageBringsHisTeamIntoTheFight()
        {
            using var game = new GameRun();
            // Activity 1 is a friend stage: none2 opens the helper picker, the picker's cell 2 is
            // chosen, and BtnOk starts the fight with that friend.
            string output = game.Run(Map + "; click meiriweituo; wait 3; click UIActivity_List_Cell(Clone)_1; wait 2; click UIActivitySelect_List_Cell(Clone)_0; wait 1; click btnOk; wait 1; " +
                "click none2; wait 1; show UIActivityForHelp(Clone); click UIActivityForHelp_List_Cell(Clone)_2; wait 1; click BtnOk; wait 3",
                "Camera/Anchor", "playerExp: text", "", Champion);
            // output.Split("> show")[1] is the picker as first shown, so the name is read before
            // the choice is made.
            Assert.Contains("_Cell(Clone)_2/friends/Head/TxtPlayerName: label \"Ally\"", output.Split("> show")[1]);
            // Both player slots must show icons: player0 with the champion's own sprite (as in the
            // stage fight above) and player1 with the friend's, which proves the helper's team was
            // brought in.
            Assert.Contains("activityPlayer/player0/iconSprite: sprite \"1_315\"", output);
            Assert.Contains("activityPlayer/player1/iconSprite: sprite \"1_341\"", output);
            var ally = game.Account("champion-ally");
            // The server keeps the chosen helper under activityInvites, keyed "3" here; its first
            // entry must be the ally's own userId, compared as JSON text.
            Assert.Equal(ally["userId"].ToJsonString(), game.Account("champion")["userData"]["activityInvites"]["3"][0].ToJsonString());
        }

        [Fact]
        public void WithNoFriendsTheHelperPickerLeadsToTheFriendScreen()
        {
            using var game = new GameRun();
            // boss-stocked is an account without friends, so the picker has no cell to choose and
            // its aBtnOk leads on to the friend screen.
            var screens = game.Run(Map + "; click meiriweituo; wait 3; click UIActivity_List_Cell(Clone)_1; wait 2; click UIActivitySelect_List_Cell(Clone)_0; wait 1; click btnOk; wait 1; " +
                "click none2; wait 1; show UIActivityForHelp(Clone); click aBtnOk; wait 2; show UIFriend(Clone)", "GAME_SDK_USER=boss-stocked").Split("> show");
            // No _Cell(Clone)_1 in the picker means the list holds no friend.
            Assert.DoesNotContain("_Cell(Clone)_1", screens[1]);
            Assert.Contains("Button/aBtnOk/label", screens[1]);
            Assert.Contains("UIFriend(Clone)/None/btnNoneAdd/label: text \"添加好友\"", screens[2]);
        }

        [Fact]
        public void AFriendStageTakesNoOneButFriends()
        {
            // A server built in this process, so the request can name a player who is no friend
            // without going through the client.
            var server = new global::GameServer.GameServer(new global::GameServer.StandInSettings { AssetsPath = System.IO.Path.Combine(GameRun.RepoRoot, "Assets"), VersionCheck = null }, () => 0, () => 0);
            // Op 101 logs the champion in; its token is needed by every later request.
            string token = (string)server.Process(new() { ["op"] = "101", ["person"] = "champion" })["data"]["token"];
            string stranger = server.Account("socialfan")["userId"].ToString();
            // Op 201 asks for stage 904 with a friendIds list whose second id belongs to
            // socialfan, an account the champion has no friendship with.
            var reply = server.Process(new() { ["op"] = "201", ["token"] = token, ["id"] = "904", ["friendIds"] = "0," + stranger });
            Assert.Equal("friend.notFriend", (string)reply["error"]);
            // A refused request must leave no battle started, so battleNow stays null.
            Assert.Null(server.Account("champion")["userData"]["battleNow"]);
        }

        [Fact]
        public void FormulasListThePiecesHeldAndComposeAFullOne()
        {
            using var game = new GameRun();
            var screens = game.Run(Map + "; click suipianzhan; wait 3; show UIFormula(Clone)/bxFormula; click UIFormula_FormulaList_Cell(Clone)_1; wait 1; show UIFormula(Clone)/bxFormula; " +
                "click btnCompose; wait 4; show UIRewardCard(Clone); click MaskLayer; wait 2; show UIFormula(Clone)/bxFormula/formulaList", Champion).Split("> show");
            Assert.Contains("Item0/iconSprite: sprite \"chip104\"", screens[1]);
            // The red 0 marks a piece of the formula the champion does not hold, so the first
            // formula screen offers the fight.
            Assert.Contains("Item1/txtValue: label \"[ff0000]0[-]\"", screens[1]);
            Assert.Contains("btnFight/label: text \"战斗\"", screens[1]);
            Assert.Contains("target/iconSprite: sprite \"0_totem2\"", screens[2]);
            Assert.Contains("btnCompose/label: text \"合成\"", screens[2]);
            // screens[3] is the reward card, which must show the composed totem.
            Assert.Contains("IconBox/iconSprite: sprite \"0_totem2\"", screens[3]);
            // Once composed, the formula drops out of the list, so cell 1 is gone from screens[4].
            Assert.DoesNotContain("_Cell(Clone)_1", screens[4]);
            var data = game.Account("champion")["userData"];
            // Composing uses up the pieces, so the count of chip 101 falls to 0.
            Assert.Equal(0, (int)data["chips"]["101"]);
            Assert.Equal(2, (int)data["bag"]["totems"][0]["totemId"]);
        }

        /// <summary>
        /// Joins every name label of a screen with commas, such as "A lv.1,B lv.2" for two holders,
        /// so two holder lists can be compared as one string.
        /// </summary>
        static string Names(string screen) => string.Join(",", System.Text.RegularExpressions.Regex.Matches(screen, "/name: text \"([^\"]*)\"").Select(m => m.Groups[1].Value));

        [Fact]
        public void FightingForAPieceListsItsHoldersAndARefreshCostsPKEnergy()
        {
            using var game = new GameRun();
            // screens[1] is the ore screen for the piece and screens[2] the same screen after one
            // refresh.
            var screens = game.Run(Map + "; click suipianzhan; wait 3; click btnFight; wait 3; show UIOre(Clone); click refreshBtn; wait 2; show UIOre(Clone)", Champion).Split("> show");
            Assert.Contains("aimIconBox/iconSprite: sprite \"0_totem3\"", screens[1]);
            Assert.Contains("oreicon/iconSprite: sprite \"chip105\"", screens[1]);
            Assert.Contains("txtPKEnergy: label \"活力：10/10\"", screens[1]);
            // One refresh takes one point: 10/10 becomes 9/10, and the saved lastPKEnergy agrees.
            Assert.Contains("txtPKEnergy: label \"活力：9/10\"", screens[2]);
            Assert.Equal(9, (int)game.Account("champion")["userData"]["user"]["lastPKEnergy"]);
            // After a refresh the first holder is either the ally at lv.30 or a generated holder
            // whose name starts with the piece prefix.
            Assert.Matches("ui/0/name: text \"(Ally lv.30|碎片\\w+ lv.\\d+)\"", screens[2]);
            // Unequal name lists show that the refresh really changed the holders.
            Assert.NotEqual(Names(screens[1]), Names(screens[2]));
        }

        [Fact]
        public void ARefreshWithoutPKEnergyOffersThePotionWhoseBuyRefillsIt()
        {
            using var game = new GameRun();
            // Ten refreshes spend the 10 points, so the eleventh finds none and opens the potion
            // dialog.
            var screens = game.Run(Map + "; click suipianzhan; wait 3; click btnFight; wait 3" + string.Concat(Enumerable.Repeat("; click refreshBtn; wait 1", 11)) +
                "; show UIDialog(Clone)/txtContent; click btnOk; wait 3; show UIOre(Clone)/aimOre/txtPKEnergy", Champion).Split("> show");
            Assert.Contains("txtContent: text \"活力药水不足了！\\n您可以花费50购买1个活力药水,恢复全部活力", screens[1]);
            // Buying the potion refills the bar to 10/10, and the saved lastPKEnergy matches.
            Assert.Contains("txtPKEnergy: label \"活力：10/10\"", screens[2]);
            // No shown screen may carry an exception text left by the empty refresh or the buy.
            Assert.DoesNotContain("Exception", string.Join("", screens));
            var data = game.Account("champion")["userData"];
            Assert.Equal(10, (int)data["user"]["lastPKEnergy"]);
            // The potion cost 50, which leaves 150 diamonds in the saved account.
            Assert.Equal(150, (int)data["account"]["coin"]);
        }

        [Fact]
        public void ARobberyIsFoughtToItsResultAndCostsPKEnergy()
        {
            using var game = new GameRun();
            // Clicks the first holder in the list to start the robbery fight, whose opponent's
            // name is read first from screens[1].
            var screens = game.Run(Map + "; click suipianzhan; wait 3; click btnFight; wait 3; show UIOre(Clone)/ui/0/name; click ui/0; wait 3",
                "Camera/Anchor", "BattleEndBtn/btnOpreater/btnCancel", "", Champion).Split("> show");
            // Takes the text before " lv" in the first holder label as the opponent's name.
            string name = System.Text.RegularExpressions.Regex.Match(screens[1], "name: text \"(\\S+) lv").Groups[1].Value;
            Assert.Contains("vsInfo/vsName: text \"" + name + "\"", string.Join("", screens));
            // A robbery may be won or lost, so the last screen may be either the win screen with
            // the ore result or the lose screen.
            Assert.Matches("UIBattleWin\\(Clone\\)/ore/ore(Success|Lose)|UIBattleLose\\(Clone\\)/BattleEndBtn", screens[^1]);
            // From the 10 points shown at the start in the refresh test, one robbery leaves 4.
            Assert.Equal(4, (int)game.Account("champion")["userData"]["user"]["lastPKEnergy"]);
        }

        [Fact]
        public void AnOreFightIsListedInTheRecordsAndReplayed()
        {
            using var game = new GameRun();
            // The fight is left at once, so its replay is short.
            var screens = game.Run(Map + "; click suipianzhan; wait 3; click btnFight; wait 3; show UIOre(Clone)/ui/0/name; click ui/0; wait 5; click btnEscape; wait 1", "Camera/Anchor", "BattleEndBtn/btnOpreater/btnCancel",
                "click btnCancel; wait 3; click recordbtn; wait 2; show UIRecordDialog(Clone)/List; click play; wait 15; show Camera/Anchor", Champion).Split("> show");
            // The opponent's name, read as in the robbery test, must appear both in the record
            // line and in the replay header.
            string name = System.Text.RegularExpressions.Regex.Match(screens[1], "name: text \"(\\S+) lv").Groups[1].Value;
            // screens[^2] is the records dialog; its newest cell names the robbed player and the
            // piece.
            Assert.Contains("_Cell(Clone)_0/text: text \"刚刚 您抢夺玩家" + name + "的黄金图腾碎片·二碎片\"", screens[^2]);
            Assert.Contains("pvpReply/txtEnemyName: text \"" + name + "\"", screens[^1]);
            // The replay ends on its finish screen, whose button offers to watch it again.
            Assert.Contains("btnOk/label: text \"再看一遍\"", screens[^1]);
        }

        [Fact]
        public void APieceRobbedShowsItsRobberForRevenge()
        {
            using var game = new GameRun();
            // The client script runs on another thread, because the other player's robbery has to
            // reach the server while the champion is still logged in.
            var run = System.Threading.Tasks.Task.Run(() => game.Run(GameRun.Home + "; wait 3; click btnNews; wait 2; show UIAssistant(Clone); click CancelButton; wait 2; " +
                "click btnBattle; wait 4; click suipianzhan; wait 3; click UIFormula_FormulaList_Cell(Clone)_1; wait 1; " +
                "show UIFormula(Clone)/bxFormula/GameObject; click Item2; wait 1; show UIFormulaRevenge(Clone); click btnOk; wait 6; show UIBattle(Clone)/upRegion/TopLeft", Champion));
            // Another player, who lacks only piece 103 of formula 1, robs it from the champion (push 1210 to the champion).
            var ally = new BossTests.OtherPlayer(game, "champion-ally");
            JsonNode robbed = null;
            // Up to 20 tries: the first asks for the holder list with op 1203, later ones refresh
            // it with op 1206, until the champion is listed and one robbery succeeds.
            for (int i = 0; i < 20 && robbed == null; i++)
            {
                var list = ally.Post(i == 0 ? 1203 : 1206, "formulaId", 1)["data"]["enemys"].AsArray();
                var champion = list.FirstOrDefault(e => (string)e["name"] == "Champion");
                // When the champion is not among the holders this time, the next try refreshes the
                // list.
                if (champion == null) continue;
                // Op 1204 starts the fight against the champion for piece 103, and op 1205 sends
                // the fight's report; only a reply with success set stops the loop.
                ally.Post(1204, "formulaId", 1, "chipId", 103, "type", 1, "enemyId", champion["id"]);
                if ((bool)ally.Post(1205, "formulaId", 1, "chipId", 103, "type", 1, "enemyId", champion["id"], "report", "[[1,1,0,2,0]]")["data"]["success"])
                    robbed = champion;
            }
            // Fails when 20 tries brought no successful robbery.
            Assert.NotNull(robbed);
            // Result waits for the client script to finish before its screens are read.
            var screens = run.Result.Split("> show");
            // The assistant lists the robbery pushed (1210), and again after a new login (oreReports).
            Assert.Contains("NameLabel: text \"碎片争夺\"", screens[1]);
            // screens[2] is formula 1 after the robbery; its Item2 now shows the robber's icon and
            // level instead of the piece.
            Assert.Contains("Item2/iconSprite: sprite \"1_341\"", screens[2]);
            Assert.Contains("Item2/txtValue: label \"Lv.30\"", screens[2]);
            // screens[3] is the revenge dialog, naming the robber and the piece taken.
            Assert.Contains("LV.30\\nAlly", screens[3]);
            Assert.Contains("该玩家成功抢夺了您的白银图腾碎片·三。是否对该玩家进行复仇？", screens[3]);
            // Accepting revenge opens a fight against the robber.
            Assert.Contains("vsName: text \"Ally\"", screens[4]);
            // A second run on the same game logs in again; the assistant must still list the
            // robbery, now loaded with the login data.
            Assert.Contains("NameLabel: text \"碎片争夺\"", game.Run("wait 2; click MaskLayer; wait 2; click StartButton; wait 4; click btnNews; wait 2; show UIAssistant(Clone)", Champion));
        }
    }
}
