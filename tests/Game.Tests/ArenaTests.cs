/*
 * Each test drives the game from its home screen with a script of clicks, waits and shows, then
 * splits the printed output on "> show" so that screens[n] holds the text of the n-th show. The
 * checks run against both those screens and the account the server keeps, read through
 * game.Account. Every test starts with the shared Arena route, and the GAME_SDK_USER account fixes
 * the starting state that the numbers build on, such as 52000 gold, a score of 90 and five
 * attempts. One fight test also parses the server's state file to read the fight record.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The arena: opponents, attempts, rank reward, lottery and fights, from the start command.</summary>
    public class ArenaTests
    {
        const string Champion = "GAME_SDK_USER=champion";
        /// <summary>
        /// Home is followed by the battle menu and the arena entry. The waits give each screen time
        /// to open before the next click, and each test appends its own steps after this.
        /// </summary>
        const string Arena = GameRun.Home + "; click btnBattle; wait 4; click jingjichang; wait 3";

        [Fact]
        public void SearchListsTheRanksFromThePlayersAndCampOpensTheTeam()
        {
            using var game = new GameRun();
            // Index 0 of the split is everything before the first show. So screens[1] is the
            // arena's search button, screens[2] the rank list, and screens[3] the team screen
            // opened from the camp button.
            var screens = game.Run(Arena + "; show UIArena(Clone)/btnSearch; click btnSearch; wait 2; show UIRank(Clone)/List; click btnHome; wait 2; " +
                "click campbtn; wait 2; show UITeam(Clone)", Champion).Split("> show");
            // The player's own rank is read from the search button's label, so the list check
            // below does not depend on how many accounts the server holds.
            string rank = System.Text.RegularExpressions.Regex.Match(screens[1], "我的竞技排行:(\\d+)").Groups[1].Value;
            // Cell 0 must be the champion with that same number, which ties the list's first row
            // to the button's rank.
            Assert.Contains("UIRank_List_Cell(Clone)_0/txtName: text \"Champion\"", screens[2]);
            Assert.Contains("UIRank_List_Cell(Clone)_0/txtRank: text \"" + rank + "\"", screens[2]);
            Assert.Contains("UITeam(Clone)/txtTeamCount: text", screens[3]);
        }

        [Fact]
        public void ArenaShowsGradeRankAttemptsAndOpponentsAndPaysTheRankReward()
        {
            using var game = new GameRun();
            // screens[1] is the arena before the claim, screens[2] the whole scene after the rank
            // reward button, and screens[3] the button once the reward dialog is closed.
            var screens = game.Run(Arena + "; show UIArena(Clone); click btnRank; wait 2; show; click btnOk; wait 1; show UIArena(Clone)/btnRank", Champion).Split("> show");
            Assert.Contains("player/playerAreanLevel: label \"学徒\"", screens[1]);
            Assert.Contains("player/playerAreanScores: label \"90\"", screens[1]);
            Assert.Contains("vs/Right/rightAreanLevel: label \"学士\"", screens[1]);
            Assert.Contains("challenge/challengeCount: text \"5\"", screens[1]);
            // The rank is among all accounts of the server, by score (SportsJL row 1: 10 gold + 1 / rank).
            var rank = System.Text.RegularExpressions.Regex.Match(screens[1], "btnSearch/label: text \"我的竞技排行:(\\d+)\"");
            Assert.True(rank.Success, screens[1]);
            Assert.Contains("ui/4/name: text", screens[1]);
            Assert.Contains("btnRank/times: text \"(点击领奖)\"", screens[1]);
            Assert.Contains("txtContent: text \"奖品领取成功\"", screens[2]);
            Assert.Contains("txtGold: text \"5W\"", screens[2]);
            // Once the reward is claimed, the button shows a countdown in h:mm:ss form instead of
            // the claim prompt.
            Assert.Matches("btnRank/times: text \"\\(\\d+:\\d\\d:\\d\\d领取\\)\"", screens[3]);
            // 1 / rank is integer division, so the extra unit comes only at rank 1. On a start of
            // 52000, rank 1 gives 52011 and rank 3 gives 52010.
            Assert.Equal(52010 + 1 / int.Parse(rank.Groups[1].Value), (int)game.Account("champion")["userData"]["user"]["gold"]);
        }

        [Fact]
        public void RefreshIsFreeThreeTimesThenCostsDiamonds()
        {
            using var game = new GameRun();
            var screens = game.Run(Arena + "; show UIArena(Clone)/ui; click refresh; wait 1; show UIArena(Clone)/ui; click refresh; wait 1; click refresh; wait 1; " +
                "show UIArena(Clone)/refresh; click refresh; wait 1; show UIDialog(Clone); click btnOk; wait 2; show UIArena(Clone)/refresh", Champion).Split("> show");
            // Only the text after each screen's first line is compared, so the check is that the
            // listed opponents changed after one refresh.
            Assert.NotEqual(screens[1].Substring(screens[1].IndexOf('\n')), screens[2].Substring(screens[2].IndexOf('\n')));
            // After three refreshes the free ones are spent, and the counter shows the price of
            // 20.
            Assert.Contains("refreshNum: label \"20\"", screens[3]);
            Assert.Contains("花费20", screens[4]);
            // 180 is the start less the single paid refresh of 20; the three free refreshes took
            // nothing.
            Assert.Equal(180, (int)game.Account("champion")["userData"]["account"]["coin"]);
            // refreshTimes counts all four refreshes, free and paid alike.
            Assert.Equal(4, (int)game.Account("champion")["userData"]["arena"]["refreshTimes"]);
        }

        [Fact]
        public void BuyingAttemptsRaisesThemAndTheirPrice()
        {
            using var game = new GameRun();
            // The first buy is confirmed without showing its dialog. The second dialog is shown so
            // its price can be checked, and then a third buy follows.
            var screens = game.Run(Arena + "; click challengeAddButton; wait 1; click btnOk; wait 2; show UIArena(Clone)/challenge; " +
                "click challengeAddButton; wait 1; show UIDialog(Clone); click btnOk; wait 2; click challengeAddButton; wait 1; click btnOk; wait 2; show UIArena(Clone)/challenge", Champion).Split("> show");
            Assert.Contains("challengeCount: text \"6\"", screens[1]);
            Assert.Contains("花费20增加一次挑战机会", screens[2]);
            // Three buys take the attempts from 5 to 8.
            Assert.Contains("challengeCount: text \"8\"", screens[3]);
            // Together the three buys take 60 diamonds: 200 - 60 = 140, with the second priced at
            // 20 as its dialog states.
            Assert.Equal(140, (int)game.Account("champion")["userData"]["account"]["coin"]);
        }

        [Fact]
        public void BeatingAnOpponentAddsScoreSpendsAnAttemptAndRaisesTheGrade()
        {
            using var game = new GameRun();
            // Opponent 0 is fought with the time scale raised so the 45-second wait covers the
            // fight. screens 3 to 5 are the arena's player panel, the attempts and the grade
            // screen that the win opens.
            var screens = game.Run(Arena + "; click ui/0; wait 4; show UIBattle(Clone)/upRegion/TopLeft; click TimeScaleButton; wait 45; show UIBattleWin(Clone); " +
                "click btnCancel; wait 4; show UIArena(Clone)/player; show UIArena(Clone)/challenge; show UIArenaLevel(Clone)", Champion).Split("> show");
            Assert.Contains("vsName: text \"木桩学员\"", screens[1]);
            Assert.Contains("txtVsInfo: text \"你战胜了木桩学员,积分+30\"", screens[2]);
            // A win gives 100 gold a player level (the champion's 42).
            Assert.Contains("rewardGold/playerGold: text \"+4200\"", screens[2]);
            // 90 + 30 = 120 moves the grade up one step, which is stored below as grade 2.
            Assert.Contains("playerAreanScores: label \"120\"", screens[3]);
            Assert.Contains("playerAreanLevel: label \"学士\"", screens[3]);
            Assert.Contains("challengeCount: text \"4\"", screens[4]);
            Assert.Contains("LeftProps/leftLevel: text \"学徒\"", screens[5]);
            Assert.Contains("CurrentLevel: text \"学士\"", screens[5]);
            var arena = game.Account("champion")["userData"]["arena"];
            // Only the beaten opponent, entry 0 of the stored list, is checked as won.
            Assert.Equal(1, (int)arena["enemies"][0]["win"]);
            Assert.Equal(2, (int)arena["grade"]);
            Assert.Equal(52000 + 4200, (int)game.Account("champion")["userData"]["user"]["gold"]);
            // The first attack of each new round is marked in the fight's record (a hero attack: [2, skill, camp, index, round change, ...]).
            var state = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(game.DataDir, "server-state.json")));
            // The report is kept as a JSON string inside the state, so it is parsed a second time
            // into the array of fight events.
            var report = System.Text.Json.Nodes.JsonNode.Parse((string)state["reports"][0]["report"]).AsArray();
            // An event of type 2 whose field 4 is 1 is an attack that opens a new round.
            Assert.Contains(report, r => (int)r[0] == 2 && (int)r[4] == 1);
        }

        [Fact]
        public void LosingToAPlayerOpponentSpendsAnAttemptAndKeepsTheScore()
        {
            using var game = new GameRun();
            // The last three screens are the lose screen, the player panel and the attempts, so
            // they are indexed from the end.
            var screens = game.Run(Arena + "; click ui/1; wait 4; show UIBattle(Clone)/upRegion/TopLeft; click TimeScaleButton", "Camera/Anchor", "BattleEndBtn/btnOpreater/btnCancel",
                "wait 2; show UIBattleLose(Clone); click btnCancel; wait 4; show UIArena(Clone)/player; show UIArena(Clone)/challenge", Champion).Split("> show");
            Assert.Contains("vsName: text \"Ally\"", screens[1]);
            // The score change is 0, and screens[^2] confirms the 90 points are kept.
            Assert.Contains("txtVsInfo: text \"你挑战Ally失败了,积分-0\"", screens[^3]);
            // A loss gives 50 gold a player level.
            Assert.Contains("rewardGold/playerGold: text \"+2100\"", screens[^3]);
            // 52000 + 50 × 42 = 54100.
            Assert.Equal(52000 + 2100, (int)game.Account("champion")["userData"]["user"]["gold"]);
            Assert.Contains("playerAreanScores: label \"90\"", screens[^2]);
            Assert.Contains("challengeCount: text \"4\"", screens[^1]);
        }

        [Fact]
        public void ArenaRecordsListTheFightAndReplayIt()
        {
            using var game = new GameRun();
            // After the win, btnOk dismisses the dialog that follows the battle before the record
            // button is reached.
            var screens = game.Run(Arena + "; click ui/0; wait 4; click TimeScaleButton; wait 45; click btnCancel; wait 4; click btnOk; wait 1; " +
                "click recordbtn; wait 2; show UIRecordDialog(Clone); click play; wait 40; show UIBattleWin(Clone)", Champion).Split("> show");
            // The first row of the record list describes the fight just fought, and screens[2] is
            // the win screen of its replay.
            Assert.Contains("_Cell(Clone)_0/text: text \"刚刚 您挑战玩家木桩学员胜利了\"", screens[1]);
            Assert.Contains("pvpReply/txtEnemyName: text \"木桩学员\"", screens[2]);
            Assert.Contains("btnOk/label: text \"再看一遍\"", screens[2]);
        }

        [Fact]
        public void WithEveryOpponentBeatenTheLotteryDealsItsPrizeAndNewOpponents()
        {
            using var game = new GameRun();
            // The champion-lucky account opens the arena straight into the lottery. Two cards are
            // clicked one after the other with no wait between them.
            var screens = game.Run(Arena + "; show UIArenaLottery(Clone); click UIArenaLottery_CardList_Cell(Clone)_2; click UIArenaLottery_CardList_Cell(Clone)_3; wait 1; " +
                "show UIRewardCard(Clone); show UIArenaLottery(Clone)", "GAME_SDK_USER=champion-lucky").Split("> show");
            // Cell 4 is still face down before any pick.
            Assert.Contains("_Cell(Clone)_4/bg: sprite \"pai1\"", screens[1]);
            Assert.Contains("IconBox/iconSprite: sprite \"0_jinbi\"", screens[2]);
            Assert.Contains("IconBox/txtValue: label \"1200\"", screens[2]);
            // Only the first card picked is turned over.
            Assert.Contains("_Cell(Clone)_2/bg: sprite \"pai2\"", screens[3]);
            Assert.Contains("_Cell(Clone)_3/bg: sprite \"pai1\"", screens[3]);
            var data = game.Account("champion-lucky")["userData"];
            // The stored gold after the 1200 prize is 4200, and every opponent is reset to not
            // won.
            Assert.Equal(4200, (int)data["user"]["gold"]);
            Assert.All(data["arena"]["enemies"].AsArray(), e => Assert.False((bool)e["win"]));
        }
    }
}
