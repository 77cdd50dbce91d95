/*
 * Runs the whole game through GameRun, feeding it console commands and splitting the printed
 * output on each "> show". After the split, screens[n] holds the nth show's output plus whatever
 * later commands print before the next show, and screens[0] is everything before the first show.
 * Assertions check UI node paths, texts and sprites in those pieces, and the server-state.json
 * that the run's server writes into DataDir. GAME_SDK_USER picks a premade account for each test.
 * GAME_BATTLE_BOSS and GAME_BATTLE_ALLY, set to 0 or 100 here, keep away or bring on a meeting
 * after a win. The last test skips the process and calls GameServer.Process directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>The world map, a stage's choice and its battle to the win or loss screen, the stage-star energy and a stage's reset, from the start command.</summary>
    public class BattleTests
    {
        /// <summary>
        /// Each constant picks a premade account; what state an account starts in shows only
        /// through the assertions of the tests that use it.
        /// </summary>
        const string Fighter = "GAME_SDK_USER=fighter";
        const string Starred = "GAME_SDK_USER=fighter2";
        const string BeforeTheBoss = "GAME_SDK_USER=fighter3";
        const string Tired = "GAME_SDK_USER=fighter4";
        /// <summary>
        /// Begins with "; " so it can be appended straight to GameRun.Home, which ends without a
        /// separator; GameRun turns every "; " into a new command line.
        /// </summary>
        const string Map = "; click btnBattle; wait 3";
        /// <summary>
        /// Begins with a space because GameRun splits each extra environment string on spaces, so
        /// Fighter + NoneMet sets three variables.
        /// </summary>
        const string NoneMet = " GAME_BATTLE_BOSS=0 GAME_BATTLE_ALLY=0";

        [Fact]
        public void WorldMapShowsOpenStagesGatesFeaturesAndGoesHome()
        {
            // Disposing deletes the run's temporary DataDir, so each test starts from fresh server
            // state.
            using var game = new GameRun();
            // screens[1] is the map, screens[2] the dialog raised by the arena button, and
            // screens[3] the home screen after btnHome.
            var screens = game.Run(GameRun.Home + Map + "; show; click UIbtn/jingjichang; wait 1; show; click btnOk; wait 1; " +
                "click btnHome; wait 3; show", Fighter).Split("> show");
            Assert.Contains("UIbtn/fuben0/icon: sprite \"baobao\"", screens[1]);
            // The "suo" sprite marks a building that is not open yet, as fuben2 does in a later
            // test.
            Assert.Contains("UIbtn/fuben1/icon: sprite \"suo\"", screens[1]);
            Assert.Contains("角色等级达到'32'级后开放", screens[2]);
            Assert.Contains("UIHomeworldMenu(Clone)", screens[3]);
            Assert.DoesNotContain("UIDungeon(Clone)", screens[3]);
        }

        [Fact]
        public void StageWonInABattleKeepsItsStarsAndOpensTheNext()
        {
            using var game = new GameRun();
            // The pieces are the stage list, the battle 4 s after go, the win screen after
            // TimeScaleButton and 50 s, and the stage list again once btnCancel leaves the win
            // screen.
            var screens = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; show heroList; click go; wait 4; show; " +
                "click TimeScaleButton; wait 50; show; click btnCancel; wait 4; show heroList", Fighter + NoneMet).Split("> show");
            Assert.Contains("Cell(Clone)_1/txtName: text \"幽暗小径\"", screens[1]);
            Assert.Contains("UIBattle(Clone)/upRegion/TopRight/btnOperate/label: text \"必杀\"", screens[2]);
            Assert.Contains("playerSubBlood/0/TempIconBox/iconSprite: sprite \"1_315\"", screens[2]);
            Assert.Contains("UIBattleWin(Clone)/rewardExp/playerExp: text \"exp+50\"", screens[3]);
            Assert.Contains("UIBattleWin(Clone)/rewardExp/playerLevel: text \"lv.10\"", screens[3]);
            // A third cell appearing in the list after the win is what shows the next stage
            // opened.
            Assert.Contains("Cell(Clone)_2/txtName: text \"狼王巢穴\"", screens[4]);
            string state = File.ReadAllText(Path.Combine(game.DataDir, "server-state.json"));
            // Any of one to three stars is accepted because the count depends on how the fight
            // went; times is 1 for this single entry.
            Assert.Matches("\"id\": 102,\\s*\"star\": [123],\\s*\"times\": 1", state);
        }

        [Fact]
        public void EscapedBattleShowsTheLossAndItsSuggestionsOpenTheirScreens()
        {
            using var game = new GameRun();
            // btn2 is one of the loss screen's suggestion buttons; the second show checks that it
            // leads to the hero list.
            var screens = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click go; wait 4; click btnEscape; wait 4; show; " +
                "click btn2; wait 4; show", Fighter).Split("> show");
            Assert.Contains("UIBattleLose(Clone)/enemy/txtReturnValue: text \"返还6点体力值\"", screens[1]);
            Assert.Contains("lossContainer/btn2", screens[1]);
            Assert.Contains("UIHeroList(Clone)", screens[2]);
        }

        [Fact]
        public void StageWithoutTheEnergyItCostsOffersBreadAndStaysOnTheMap()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click go; wait 2; show", Tired).Split("> show");
            Assert.Contains("面包不足了！", screens[1]);
            Assert.DoesNotContain("UIBattle(Clone)", screens[1]);
            // No battleNow key in the saved state means the server never recorded an entry to the
            // stage.
            Assert.DoesNotContain("battleNow", File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")));
        }

        [Fact]
        public void StageWithItsTimesUsedUpIsResetForDiamonds()
        {
            using var game = new GameRun();
            // Stage 101 has no entries left for this account (the server test below gets
            // battle.timesOut for it), so go raises the reset dialog and btnOk pays for the reset.
            var screens = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click UIDungeonSelect_HeroList_Cell(Clone)_0; wait 1; " +
                "click go; wait 1; show; click btnOk; wait 2; show", Fighter).Split("> show");
            Assert.Contains("重置", screens[1]);
            Assert.Contains("副本重置完毕", screens[2]);
            string state = File.ReadAllText(Path.Combine(game.DataDir, "server-state.json"));
            // The reset keeps the stars at 3 and sets times back to 0.
            Assert.Matches("\"id\": 101,\\s*\"star\": 3,\\s*\"times\": 0", state);
        }

        [Fact]
        public void FullStarsOfAGroupGiveTheirEnergyOnce()
        {
            using var game = new GameRun();
            // The go button of cell 3 claims the group's energy; after btnOk closes the message,
            // the list shows the reward as already claimed.
            var screens = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click UIDungeonSelect_HeroList_Cell(Clone)_3/go; wait 2; show; " +
                "click btnOk; wait 1; show heroList", Starred).Split("> show");
            Assert.Contains("体力领取完毕", screens[1]);
            Assert.Contains("奖品已经领取过", screens[2]);
            Assert.Contains("\"lastEnergy\": 59", File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")));
        }

        [Fact]
        public void StageWithAFilmPlaysItWaitsForATapAndEndsInItsRewardGame()
        {
            using var game = new GameRun();
            // The ten repeated "wait 3; show CameraForward" steps each add a piece while the fight
            // runs, so the final win screen is screens[^1].
            var screens = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click go; wait 8; show FilmSpeak; click FilmMask; " +
                "click TimeScaleButton; wait 24" + string.Concat(System.Linq.Enumerable.Repeat("; wait 3; show CameraForward", 10)) + "; show", BeforeTheBoss + NoneMet).Split("> show");
            Assert.Contains("FilmSpeak/txtSpeak: text \"出发吧，伙伴们！\"", screens[1]);
            // The reward card can appear in any poll piece, so all pieces are searched together.
            Assert.Contains("UIRewardCard(Clone)/IconBox/iconSprite: sprite \"0_item74\"", string.Concat(screens));
            Assert.Contains("UIBattleWin(Clone)/rewardExp/playerExp: text \"exp+50\"", screens[^1]);
            // Item 74: one of the first win (Dungeon column 7), one of the film's event (Event 3002), and the drops the win screen lists.
            int dropped = System.Text.RegularExpressions.Regex.Matches(screens[^1], "ItemLessList_Cell\\(Clone\\)_\\d+/TempIconBox/txtValue: label \"(\\d+)\"")
                .Sum(m => int.Parse(m.Groups[1].Value));
            // Reads the account back from server-state.json once the process has quit.
            var data = game.Account("fighter3")["userData"];
            Assert.Equal(2 + dropped, (int)data["bag"]["items"].AsArray().First(i => (int)i["itemId"] == 74)["itemNum"]);
            // Only a lower bound on gold is checked, not an exact sum.
            Assert.True((int)data["user"]["gold"] >= 52000 + 50 + 100);
        }

        [Fact]
        public void ALockedBuildingTellsWhatOpensItAndAClearedGroupOpensTheNext()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + Map + "; show UIbtn; click UIbtn/fuben2; wait 1; show UIDialog(Clone); click btnOk; wait 1; " +
                "click UIbtn/fuben1; wait 2; show heroList", Starred).Split("> show");
            Assert.Contains("UIbtn/fuben1/icon: sprite \"jinbi\"", screens[1]);
            Assert.Contains("UIbtn/fuben2/icon: sprite \"suo\"", screens[1]);
            Assert.Contains("txtContent: text \"通关幽暗沼泽守卫普通本后开放\"", screens[2]);
            Assert.Contains("Cell(Clone)_0/txtName: text \"幽暗沼泽入口\"", screens[3]);
        }

        [Fact]
        public void AllyMetInAWonStageIsAskedToBeAFriend()
        {
            using var game = new GameRun();
            // This overload shows UIDialogMessage(Clone) every two game seconds until the text
            // appears, then runs the last string's commands; because the number of polls varies,
            // the pieces are indexed from the end.
            var screens = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click go; wait 4; click TimeScaleButton", "UIDialogMessage(Clone)", "已完成",
                "wait 8; show UIFriendRecommend(Clone); click btnOk; wait 3; show", Fighter + " GAME_BATTLE_BOSS=0 GAME_BATTLE_ALLY=100").Split("> show");
            // The win is the third stage fight of the day: the daily task is done (push 605).
            Assert.Contains("txtContent: text \"每日副本已完成!\"", screens[^3]);
            Assert.Contains("UIFriendRecommend(Clone)/txtName: label", screens[^2]);
            Assert.Contains("已发送好友申请！", screens[^1]);
            Assert.Matches("\"person\": \"fighter\",\\s*\"status\": 1", File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")));
        }

        [Fact]
        public void BossMetInAWonStageIsFoughtWithTheFriendsAskedToHelp()
        {
            using var game = new GameRun();
            // BtnAttackAndAskHelp both starts the boss fight and sends the help request whose
            // helper ids are checked in the saved state.
            var screens = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click go; wait 4; click TimeScaleButton; wait 50; " +
                "show UIEncounterBoss(Clone); click BtnAttackAndAskHelp; wait 6; show", Fighter + " GAME_BATTLE_BOSS=100").Split("> show");
            Assert.Contains("UIEncounterBoss(Clone)", screens[1]);
            Assert.Contains("UIBattle(Clone)", screens[2]);
            Assert.Matches("\"helpers\": \\[\\s*10002", File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")));
        }

        [Fact]
        public void StageWithABattleTransformerIsFoughtToTheWin()
        {
            using var game = new GameRun();
            // Polling stops once the win screen's gold label is shown; the empty after string
            // leaves only quit to send.
            string output = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click go; wait 4; click TimeScaleButton", "UIBattleWin(Clone)", "playerGold", "",
                "GAME_SDK_USER=mechanic" + NoneMet);
            Assert.Contains("UIBattleWin(Clone)/rewardGold/playerGold: text", output);
            // The output also holds the process's standard error, which Run appends, so an
            // exception printed there fails this check too.
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void BossMetWithTooLittleBossEnergyCannotBeAttacked()
        {
            using var game = new GameRun();
            // The console reports a click on a disabled node instead of acting on it, and that
            // report is what is asserted.
            string output = game.Run(GameRun.Home + Map + "; click UIbtn/fuben0; wait 2; click go; wait 4; click TimeScaleButton; wait 50; click BtnAttack",
                "GAME_SDK_USER=boss-keeper GAME_BATTLE_BOSS=100 GAME_BATTLE_ALLY=0");
            Assert.Contains("/BtnAttack is disabled", output);
        }

        [Fact]
        public void ServerOpensStagesInTurnAndStarsTheWinByTheHeroesLeft()
        {
            // Builds the server in process over the repository's Assets, with no console run and
            // so no GameRun to dispose.
            var server = new GameServer.GameServer(new StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets") }, () => 0, () => 0);
            // Op 101 with a person logs in; the returned token goes into every later request.
            string token = (string)server.Process(new Dictionary<string, string> { ["op"] = "101", ["person"] = "fighter" })["data"]["token"];
            // Send fills op, token, id and an empty friendIds list, adding report only when one is
            // given.
            JsonObject Send(int op, int id, string report = null)
            {
                var fields = new Dictionary<string, string> { ["op"] = op.ToString(), ["token"] = token, ["id"] = id.ToString(), ["friendIds"] = "" };
                if (report != null) fields["report"] = report;
                return server.Process(fields);
            }
            // Stage 103 is refused as locked before 102 is won, and 101 as out of entries.
            Assert.Equal("battle.locked", (string)Send(201, 103)["error"]);
            Assert.Equal("battle.timesOut", (string)Send(201, 101)["error"]);
            // Sending a result (op 202) without first entering the stage (op 201) is refused.
            Assert.Equal("battle.noEntry", (string)Send(202, 102, "[]")["error"]);
            Assert.Equal(2, Send(201, 102)["data"]["info"].AsArray().Count);
            // This report wins 102 with two stars, which opens 103 and drops 102 from nextBattles.
            JsonNode won = Send(202, 102, "[[2,1001,1,0],[1,1,0,1,5]]")["data"];
            Assert.Equal(2, (int)won["battle"]["star"]);
            Assert.Contains("103", won["nextBattles"].ToJsonString());
            Assert.DoesNotContain("102", won["nextBattles"].ToJsonString());
            // After entering again, a report the server cannot verify comes back as data.verifyErr
            // rather than as a top-level error.
            Send(201, 102);
            Assert.NotNull(Send(202, 102, "[[1,2,0,0,5]]")["data"]["verifyErr"]);
        }
    }
}
