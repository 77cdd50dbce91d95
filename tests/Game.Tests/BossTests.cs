/*
 * The friend boss, world boss and sky tower screens are tested by driving the game with click
 * scripts, each test from a prepared account. In several tests a second account acts on the same
 * server over HTTP while the game runs. For those, the game script is started on a background
 * task, and an OtherPlayer waits until the server's state file shows the watched account logged
 * in, then reads the port, logs in and posts ops whose replies are checked. The task's result is
 * read last and holds the screens the game printed meanwhile. The remaining checks read the kept
 * state file or the account through GameRun.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

namespace Game.Tests
{
    /// <summary>Friend bosses, the world boss and the sky tower, from the start command.</summary>
    public class BossTests
    {
        const string Champion = "GAME_SDK_USER=champion";
        /// <summary>
        /// The keeper account has a second friend boss that is dead, no friends, a finished first
        /// tower layer and 3 of 10 boss energy, as the tests using it show.
        /// </summary>
        const string Keeper = "GAME_SDK_USER=boss-keeper";
        /// <summary>
        /// The trailing "; " lets each test append its steps directly.
        /// </summary>
        const string FriendBoss = GameRun.Home + "; click btnBattle; wait 4; click qingbaochu; wait 3; ";

        /// <summary>Another player of the same server, acting through the game server's ops while the game runs.</summary>
        internal sealed class OtherPlayer
        {
            /// <summary>
            /// One client and one login token serve every op this player posts.
            /// </summary>
            readonly HttpClient http = new HttpClient();
            readonly string url;
            /// <summary>
            /// Null until the login reply sets it; Post sends an empty token meanwhile.
            /// </summary>
            string token;

            /// <summary>
            /// player is the account whose login is awaited, and person is the account this
            /// instance logs in as.
            /// </summary>
            public OtherPlayer(GameRun game, string person, string player = "champion")
            {
                // The game's login reward (op 106) is taken on the way home: from then on the
                // server keeps its port and the player's state in the data folder.
                string file = Path.Combine(game.DataDir, "server-state.json");
                // Polls up to 600 times at 200 ms, about two minutes, until the watched player's
                // login reward status reads 0. A missing file, account or field reads as null,
                // which keeps the loop going.
                for (int i = 0; i < 600 && (int?)Account(file, player)?["userData"]?["userLoginReward"]?["status"] != 0; i++)
                    Thread.Sleep(200);
                // The port is read from the same file once the login wait is over.
                url = "http://127.0.0.1:" + JsonNode.Parse(File.ReadAllText(file))["gamePort"] + "/";
                // Op 101 logs in with the person name as both person and sso. The token from its
                // reply goes on every later post.
                token = (string)Post(101, "person", person, "sso", person)["data"]["token"];
            }

            /// <summary>
            /// Returns the state file's account whose person matches. A read that meets the file
            /// mid-write raises an IO or JSON error, which becomes null so the caller simply polls
            /// again.
            /// </summary>
            static JsonNode Account(string file, string person)
            {
                try
                {
                    foreach (var a in JsonNode.Parse(File.ReadAllText(file))["accounts"].AsArray())
                        if ((string)a["person"] == person) return a;
                }
                catch (IOException) { }
                catch (System.Text.Json.JsonException) { }
                return null;
            }

            /// <summary>The server's kept state while the game runs, or null while it is being written.</summary>
            public static JsonNode Kept(GameRun game)
            {
                try { return JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataDir, "server-state.json"))); }
                catch (IOException) { }
                catch (System.Text.Json.JsonException) { }
                return null;
            }

            public JsonNode Post(int op, params object[] fields)
            {
                // The token travels in the form beside op, so Post sends it for every op.
                var form = new Dictionary<string, string> { ["op"] = op.ToString(), ["token"] = token ?? "" };
                // fields are taken as name, value pairs. For example, Post(1106, "bossId", 3,
                // "HP", 3000) adds bossId=3 and HP=3000, each value through ToString.
                for (int i = 0; i < fields.Length; i += 2) form[(string)fields[i]] = fields[i + 1].ToString();
                // The call blocks on its result, so the posts run one after another in the test's
                // order.
                var reply = http.PostAsync(url, new FormUrlEncodedContent(form)).Result;
                // The reply body is parsed as JSON, and the tests then read data, changes or error
                // from it.
                return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void FriendBossPushesShowOnTheHome()
        {
            using var game = new GameRun();
            // The game runs on a task so the ally can act while the three spaced shows wait for
            // the push alerts.
            var run = System.Threading.Tasks.Task.Run(() => game.Run(GameRun.Home + "; wait 2; show UIPushAlert(Clone); wait 5; show UIPushAlert(Clone); wait 5; show UIPushAlert(Clone)", Champion));
            var ally = new OtherPlayer(game, "champion-ally");
            var bosses = ally.Post(1101)["data"];
            // help.bossId is the ally's own boss. The loop keeps the id and creator of the last
            // userBoss entry with another id, which the later ops use as the champion's boss.
            int own = (int)bosses["help"]["bossId"], champions = 0, champion = 0;
            foreach (var boss in bosses["userBoss"].AsArray())
                if ((int)boss["bossId"] != own) (champions, champion) = ((int)boss["bossId"], (int)boss["createId"]);
            // The 7 s pause equals the game script's first two waits (2 + 5) and comes before the
            // ops that cause the pushes.
            Thread.Sleep(7000);
            // The ally asks the champion for help (1103), then drains the first stage of the
            // champion's boss, which wakes it (1104), then kills it with a paid hit (1105).
            Assert.Equal(champion, (int)ally.Post(1102, "bossId", own, "friendIds", champion)["data"]["friendIds"][0]);
            // The first, unpaid hit of 3000 equals the first stage's HP, and the reply reports an
            // update.
            Assert.Equal(1, (int)ally.Post(1106, "bossId", champions, "HP", 3000, "isPay", 0)["data"]["update"]);
            var paid = ally.Post(1106, "bossId", champions, "HP", 6000, "isPay", 1);
            // The paid 6000 hit takes the second stage, of 6000 HP, to 0.
            Assert.Equal(0, (int)paid["data"]["header"]["HP"]);
            // Each hit takes 6 boss energy; the paid one also 50 diamonds.
            Assert.Equal(20 - 6 - 6, (int)paid["changes"]["user"]["lastBEnergy"]);
            Assert.Equal(500 - 50, (int)paid["changes"]["account"]["coin"]);
            // Result blocks until the game script ends. Its three shows hold the help request, the
            // awakening and the kill, in that order.
            var screens = run.Result.Split("> show");
            Assert.Contains("txtContent: text \"Ally:\\nhelp\"", screens[1]);
            Assert.Contains("txtContent: text \"Champion 的 魔王 魔王发怒了", screens[2]);
            Assert.Contains("txtContent: text \"Champion 的 魔王 魔王被杀死了", screens[3]);
        }

        [Fact]
        public void FriendBossScreenListsTheBossAndAsksAFriendForHelp()
        {
            using var game = new GameRun();
            // screens[3] is a whole-scene show taken after the first helper cell is clicked.
            var screens = game.Run(GameRun.Home + "; click btnBattle; wait 4; click qingbaochu; wait 3; show UIFriendBoss(Clone); click BtnInvite; wait 2; show UIAskForHelp(Clone); " +
                "click UIAskForHelp_List_Cell(Clone)_0; wait 2; show", Champion).Split("> show");
            Assert.Contains("BossBg1/txtMonsterName: text \"魔王\"", screens[1]);
            Assert.Contains("txtBossHp: text \"3000/3000\"", screens[1]);
            Assert.Contains("txtInfo: text \"你 发现了 魔王\"", screens[1]);
            Assert.Contains("_Cell(Clone)_0/TxtPlayerName: label \"Rival\"", screens[2]);
            Assert.Contains("_Cell(Clone)_1/RTxtMsgDesc: text \"1次求援,0次回应\"", screens[2]);
            Assert.Contains("txtContent: text \"成功发送求援!\"", screens[3]);
            // The stored helpers are compared in order: the ally first, then the rival picked from
            // cell 0.
            Assert.Equal(new[] { (int)game.Account("champion-ally")["userId"], (int)game.Account("npc-rival")["userId"] },
                game.Account("champion")["friendBosses"][0]["helpers"].AsArray().Select(id => (int)id));
        }

        [Fact]
        public void AskingForHelpWithNoFriendsLeadsToTheFriendScreen()
        {
            using var game = new GameRun();
            // With no friends the invite opens the no-friend alert, whose confirm button leads to
            // the friend screen.
            var screens = game.Run(FriendBoss + "click UIFriendBoss_List_Cell(Clone)_1; wait 1; click BtnInvite; wait 1; show UIFriendNoneAlert(Clone); " +
                "click UIFriendNoneAlert(Clone)/btnOk; wait 3; show", Keeper).Split("> show");
            Assert.Contains("txtContent: text \"暂无好友\\n出门在外靠朋友快去加一些吧\"", screens[1]);
            Assert.Contains("UIFriend(Clone)/None/btnNoneAdd/label: text \"添加好友\"", screens[2]);
            Assert.DoesNotContain("UIFriendBoss(Clone)", screens[2]);
        }

        [Fact]
        public void WorldBossShowsItsHpTheRankingAndPaysThePrizeDue()
        {
            using var game = new GameRun();
            var run = System.Threading.Tasks.Task.Run(() => game.Run(GameRun.Home + "; wait 2; click btnBattle; wait 4; click meiriweituo; wait 3; click UIActivity_List_Cell(Clone)_0; wait 3; " +
                "show UIWorldBoss(Clone); click btnRank; wait 2; show UIWorldBossRank(Clone); click BtnCancel; wait 1; click btnPrize; wait 2; show UIReward(Clone)", Champion));
            // Another player hits the round's boss first.
            var ally = new OtherPlayer(game, "champion-ally");
            // Op 1109 with bossId 0 returns the round's boss, whose id the later ops use.
            int boss = (int)ally.Post(1109, "bossId", 0)["data"]["res"]["swboss"]["bossId"];
            // Op 1112 opens an attack, and 1110 then reports 5000 damage: 200000 - 5000 = 195000
            // left.
            ally.Post(1112, "bossId", boss, "isPay", 0);
            Assert.Equal(195000, (int)ally.Post(1110, "bossId", boss, "hp", 5000)["data"]["res"]["swboss"]["HP"]);
            // A second 1112 posted straight after is refused with the coolDown error.
            Assert.Equal("boss.coolDown", (string)ally.Post(1112, "bossId", boss, "isPay", 0)["error"]);
            var screens = run.Result.Split("> show");
            Assert.Contains("txtName: text \"暗影魔龙  LV.1\"", screens[1]);
            // 195000 shows as 19W in whole tens of thousands, and 97.5% of the 20W shows as 98%.
            Assert.Contains("txtBossHp: text \"19W/20W (98%)\"", screens[1]);
            Assert.Contains("txtPlayers: text \"当前参与玩家人数:1\"", screens[1]);
            Assert.Contains("_Cell(Clone)_0/TxtPlayerName: label \"Ally\"", screens[2]);
            // 5000 of 200000 is 2.50%, and it puts the ally first in the ranking.
            Assert.Contains("_Cell(Clone)_0/txtDmgP: text \"伤害：2.50%\"", screens[2]);
            Assert.Contains("txtTitle: text \"领取成功\"", screens[3]);
            Assert.Contains("_Cell(Clone)_1/IconBox/txtValue: label \"30\"", screens[3]);
            // Rank 2's gold as WorldBoss.RewardGold gives it: 50000000 / 52 in whole numbers, + 100000.
            Assert.Contains("_Cell(Clone)_0/IconBox/txtValue: label \"106W\"", screens[3]);
            // The 1061538 prize, shown above as 106W, is added to the stored start of 52000.
            Assert.Equal(50000 + 2000 + 1061538, (int)game.Account("champion")["userData"]["user"]["gold"]);
        }

        [Fact]
        public void AttackingTheWorldBossFightsAndShowsItsHpOurDamageAndRank()
        {
            using var game = new GameRun();
            // The damage line is taken from the lose screen's text in the returned output.
            string output = game.Run(GameRun.Home + "; wait 2; click btnBattle; wait 4; click meiriweituo; wait 3; click UIActivity_List_Cell(Clone)_0; wait 3; click btnAtk; wait 5; click TimeScaleButton",
                "UIBattleLose(Clone)/boss", "点伤害\"", "wait 2; show UIBattleLose(Clone)/rewardGold; click btnCancel; wait 4; show UIWorldBoss(Clone)", Champion);
            // The test does not fix the damage dealt, so it is read from the screen and every
            // later value is derived from it.
            var damage = System.Text.RegularExpressions.Regex.Match(output, "txtBossDamage: text \"对暗影魔龙造成(\\d+)点伤害\"");
            Assert.True(damage.Success, output);
            int dealt = int.Parse(damage.Groups[1].Value);
            string screen = output.Substring(output.LastIndexOf("> show UIWorldBoss(Clone)"));
            // HP is shown in whole tens of thousands: with 5000 dealt, 195000 / 10000 gives
            // 19W/20W.
            Assert.Contains("txtBossHp: text \"" + (200000 - dealt) / 10000 + "W/20W", screen);
            // The share is dealt / 200000 × 100 with two decimals, so 5000 dealt gives 2.50%. The
            // rank is 1 because the champion is the only attacker.
            Assert.Contains("txtDamage: text \"我的伤害：" + (dealt / 200000f * 100f).ToString("F2") + "%\\n我的排行：1\"", screen);
            Assert.Contains("txtPlayers: text \"当前参与玩家人数:1\"", screen);
            Assert.Contains("ConAtk/txtCD: text \"(剩余CD：", screen);
            // The server's kept HP must match the value derived from the screen.
            Assert.Equal(200000 - dealt, (int)OtherPlayer.Kept(game)["worldBoss"]["HP"]);
            // A hit that does not kill gives 50 gold a player level (the champion's 42).
            Assert.Contains("rewardGold/playerGold: text \"+2100\"", output);
            // 52000 + 50 × 42 = 54100.
            Assert.Equal(52000 + 2100, (int)game.Account("champion")["userData"]["user"]["gold"]);
        }

        [Fact]
        public void AWorldBossKilledDuringTheFightEndsInTheAlertAndTheWorldMap()
        {
            using var game = new GameRun();
            // The run waits for the boss-destroyed dialog, then clicks OK and shows the whole
            // scene.
            var run = System.Threading.Tasks.Task.Run(() => game.Run(GameRun.Home + "; wait 2; click btnBattle; wait 4; click meiriweituo; wait 3; click UIActivity_List_Cell(Clone)_0; wait 3; click btnAtk; wait 3",
                "UIDialog(Clone)", "Boss已被消灭", "click btnOk; wait 4; show", Champion));
            var ally = new OtherPlayer(game, "champion-ally");
            // Once the champion's attack (1112) is kept, the ally kills the boss while the champion fights.
            JsonNode boss = null;
            // Polls the kept state up to 600 times at 200 ms until the world boss lists exactly
            // one attacker, the champion's 1112. boss keeps the last value read.
            for (int i = 0; i < 600 && (boss = OtherPlayer.Kept(game)?["worldBoss"])?["attackers"]?.AsArray().Count != 1; i++)
                Thread.Sleep(200);
            int id = (int)boss["bossId"];
            ally.Post(1112, "bossId", id, "isPay", 0);
            // One 200000 hit takes the boss's full HP to 0 while the champion is still fighting.
            Assert.Equal(0, (int)ally.Post(1110, "bossId", id, "hp", 200000)["data"]["res"]["swboss"]["HP"]);
            string output = run.Result;
            Assert.Contains("txtContent: text \"Boss已被消灭!\\n(点击按钮离开战斗)\"", output);
            // Only the final whole-scene show is checked: the dungeon screen is open and no battle
            // screen is left.
            string screen = output.Substring(output.LastIndexOf("> show\n"));
            Assert.Contains("UIDungeon(Clone)", screen);
            Assert.DoesNotContain("UIBattle", screen);
        }

        [Fact]
        public void FightingAFriendBossTakesItsDamageOffAndCostsBossEnergy()
        {
            using var game = new GameRun();
            // screens[^3] is the lose screen, screens[^2] the boss panel, and screens[^1] the
            // fight report.
            var screens = game.Run(FriendBoss + "click BtnAttack; wait 5; click TimeScaleButton", "UIBattleLose(Clone)/boss", "点伤害\"",
                "click btnCancel; wait 5; show UIFriendBoss(Clone)/Main; click BtnReport; wait 2; show UIFightReport(Clone)", Champion).Split("> show");
            var damage = System.Text.RegularExpressions.Regex.Match(screens[^3], "txtBossDamage: text \"对魔王造成(\\d+)点伤害\"");
            Assert.True(damage.Success, screens[^3]);
            // The HP left is 3000 less the damage read, for example 3000 - 1200 = 1800.
            int hp = 3000 - int.Parse(damage.Groups[1].Value);
            Assert.Contains("txtBossHp: text \"" + hp + "/3000\"", screens[^2]);
            Assert.Contains("RTxtAttackCount: text \"已被攻击1次\"", screens[^2]);
            Assert.Contains("txtMagic: label \"魔能：4/10\"", screens[^2]);
            Assert.Contains("Champion", screens[^1]);
            // friendBosses[0] is the champion's boss, and its stored HP must match the panel.
            Assert.Equal(hp, (int)game.Account("champion")["friendBosses"][0]["HP"]);
        }

        [Fact]
        public void AnAwakenedFriendBossShowsItsSecondStageHpInTheFight()
        {
            using var game = new GameRun();
            // The whole output is searched: it holds the boss panel's 6000/6000 before the fight
            // and the fight's progress bar readings.
            string output = game.Run(FriendBoss + "show UIFriendBoss(Clone)/Main; click BtnAttack; wait 5; click TimeScaleButton", "Camera/Anchor", "UIBattleLose(Clone)/boss/txtBossDamage", "",
                "GAME_SDK_USER=boss-woken");
            Assert.Contains("txtBossHp: text \"6000/6000\"", output);
            // Last() takes the progress bar's final reading, whose current HP must be below its
            // 6000 maximum after the hits.
            var hp = System.Text.RegularExpressions.Regex.Matches(output, "friendBossProgress/txtBossHp: text \"(\\d+)/(\\d+)\"").Last();
            Assert.Equal("6000", hp.Groups[2].Value);
            Assert.True(int.Parse(hp.Groups[1].Value) < 6000, output);
        }

        [Fact]
        public void BuyingBossEnergyBuysThePotionThenUsesIt()
        {
            using var game = new GameRun();
            var screens = game.Run(FriendBoss + "show UIFriendBoss(Clone)/Main/MagicPower; click BtnBuy; wait 1; show UIDialog(Clone); click btnOk; wait 2; " +
                "show UIFriendBoss(Clone)/Main/MagicPower", Keeper).Split("> show");
            Assert.Contains("txtMagic: label \"魔能：3/10\"", screens[1]);
            Assert.Contains("您可以花费50购买1个魔能药剂,恢复全部魔能", screens[2]);
            Assert.Contains("txtMagic: label \"魔能：10/10\"", screens[3]);
            var data = game.Account("boss-keeper")["userData"];
            // 50 diamonds paid for the potion leave 150. The bag is empty because the bought
            // potion is drunk at once.
            Assert.Equal(150, (int)data["account"]["coin"]);
            Assert.Empty(data["bag"]["items"].AsArray());
        }

        [Fact]
        public void BossEnergyFromAPotionOwnedIsUsedWithoutBuying()
        {
            using var game = new GameRun();
            // Two dialogs are confirmed: the first offers the potion already in the bag, and the
            // second asks again because the energy is not used up.
            var screens = game.Run(FriendBoss + "click BtnBuy; wait 1; show UIDialog(Clone); click btnOk; wait 1; show UIDialog(Clone); click btnOk; wait 2; " +
                "show UIFriendBoss(Clone)/Main/MagicPower", "GAME_SDK_USER=boss-stocked").Split("> show");
            Assert.Contains("背包中还有魔能药剂,是否吃掉补充全部魔能？", screens[1]);
            Assert.Contains("当前魔能未用尽,你仍然要补充魔能吗?", screens[2]);
            Assert.Contains("txtMagic: label \"魔能：10/10\"", screens[3]);
            var data = game.Account("boss-stocked")["userData"];
            // No diamonds are spent, and one potion stays in the bag.
            Assert.Equal(200, (int)data["account"]["coin"]);
            Assert.Equal(1, (int)data["bag"]["items"][0]["itemNum"]);
        }

        [Fact]
        public void ADeadFriendBossPrizeIsClaimedOnce()
        {
            using var game = new GameRun();
            var screens = game.Run(FriendBoss + "show UIFriendBoss(Clone)/Bottom; click BtnPrize; wait 2; show UIReward(Clone); click btnOk; wait 1; " +
                "show UIFriendBoss(Clone)/Main/ListArea", Keeper).Split("> show");
            Assert.Contains("IconGold/txtValue: label \"300\"", screens[1]);
            Assert.Contains("txtTitle: text \"领取成功\"", screens[2]);
            Assert.Contains("_Cell(Clone)_0/IconBox/txtValue: label \"300\"", screens[2]);
            // After the claim the list area has no second row, so the claimed boss leaves the
            // list.
            Assert.DoesNotContain("_Cell(Clone)_1", screens[3]);
            var keeper = game.Account("boss-keeper");
            // The keeper's user id is recorded in the prized list of friendBosses[1], the dead
            // boss.
            Assert.Equal((int)keeper["userId"], (int)keeper["friendBosses"][1]["prized"][0]);
        }

        [Fact]
        public void SkyTowerFloorIsFoughtThenItsAwardTaken()
        {
            using var game = new GameRun();
            // Once the floor is won, the same fight button reads the award label, and pressing it
            // again claims the reward.
            var screens = game.Run(GameRun.Home + "; click btnBattle; wait 4; click tongtianta; wait 3; show UISkyTower(Clone); click btnFight; wait 5; click TimeScaleButton",
                "UIBattleWin(Clone)/sky", "挑战成功", "click btnCancel; wait 5; show UISkyTower(Clone)/downRegion; click btnFight; wait 2; show UIReward(Clone)", Champion).Split("> show");
            Assert.Contains("txtLayerName: text \"第1层 试炼之塔\"", screens[1]);
            Assert.Contains("txtLevelName: text \"第1关 塔底守卫\"", screens[1]);
            Assert.Contains("btnFight/label: text \"战斗\"", screens[1]);
            Assert.Contains("skyName: text \"挑战成功！", screens[^3]);
            Assert.Contains("btnFight/label: text \"领奖\"", screens[^2]);
            Assert.Contains("txtContent: text \"恭喜你战胜'塔底守卫'获得丰厚的奖励！\"", screens[^1]);
            var extend = game.Account("champion")["userData"]["extend"];
            // towerId 1 and towerAward 0 are the stored results of the win and the claim.
            Assert.Equal(1, (int)extend["towerId"]);
            Assert.Equal(0, (int)extend["towerAward"]);
        }

        [Fact]
        public void ALayerFinishedOpensItsChest()
        {
            using var game = new GameRun();
            // The keeper's first layer is already finished, so the fight button opens the layer's
            // chest directly.
            var screens = game.Run(GameRun.Home + "; click btnBattle; wait 4; click tongtianta; wait 3; show UISkyTower(Clone); click btnFight; wait 2; show UIReward(Clone)", Keeper).Split("> show");
            Assert.Contains("txtLayerName: text \"第1层 试炼之塔 已通关\"", screens[1]);
            Assert.Contains("btnFight/label: text \"领奖\"", screens[1]);
            Assert.Contains("txtContent: text \"恭喜你通关'试炼之塔'获得丰厚的奖励！\"", screens[2]);
            Assert.Contains("_Cell(Clone)_0/IconBox/txtValue: label \"5000\"", screens[2]);
            Assert.Contains("_Cell(Clone)_1/IconBox/iconSprite: sprite \"0_item74\"", screens[2]);
            var extend = game.Account("boss-keeper")["userData"]["extend"];
            // Taking the chest leaves towerReward at 0 and moves towerId to 2.
            Assert.Equal(0, (int)extend["towerReward"]);
            Assert.Equal(2, (int)extend["towerId"]);
        }
    }
}
