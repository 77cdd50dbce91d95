using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>The adventure hub and what it leads to, achievements, the ways to earn diamonds and the reminders, from the start command.</summary>
    public class AdventureTests
    {
        /// <summary>
        /// Default environment for RunAt; tests that need another player pass a GAME_SDK_USER
        /// assignment of their own instead, and RunAt appends the hour after it with a space.
        /// </summary>
        const string Adventurer = "GAME_SDK_USER=adventurer";
        /// <summary>
        /// Every hub test starts from this prefix. The invite test edits it with Replace, so it
        /// depends on GameRun.Home containing "click StartButton; wait 3" verbatim.
        /// </summary>
        const string Hub = GameRun.Home + "; click BtnMenuQiYu; wait 2";

        /// <summary>Runs the game with the stand-in server's clock at that local hour (GAME_SERVER_HOUR).</summary>
        static string RunAt(GameRun game, int hour, string commands, string env = Adventurer) =>
            game.Run(commands, env + " GAME_SERVER_HOUR=" + hour);

        /// <summary>
        /// At hour 16 there is no meal slot, so the energy cell shows its not-meal-time label.
        /// Claiming the finished daily dungeon (3/3) shows the reward popup and removes that
        /// mission from the list.
        /// </summary>
        [Fact]
        public void HubListsTheMissionsAndClaimsAFinishedOne()
        {
            using var game = new GameRun();
            // Three shows give screens[1] (the hub list), screens[2] (after the claim and its
            // popup) and screens[3] (the energy screen).
            var screens = RunAt(game, 16, Hub + "; show; click UIAdventure_List_Cell(Clone)_5; wait 2; show; click btnOk; wait 1; " +
                "click UIAdventure_List_Cell(Clone)_8; wait 1; show").Split("> show");
            Assert.Contains("_5/NameLabel: text \"每日副本\"", screens[1]);
            Assert.Contains("_5/CountLabel: text \"3/3\"", screens[1]);
            Assert.Contains("_5/Border: sprite \"item_border1\"", screens[1]);
            Assert.Contains("_11/NameLabel: text \"每日合成\"", screens[1]);
            Assert.Contains("_11/CountLabel: text \"0/1\"", screens[1]);
            Assert.Contains("_9/NameLabel: text \"爱心便当\"", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"5000\"", screens[2]);
            // screens[2] must not mention the claimed mission, so a claimed mission stays off the
            // list.
            Assert.DoesNotContain("每日副本", screens[2]);
            Assert.Contains("UIAdventureEnergy(Clone)/Item/NameLabel: text \"没到饭点\"", screens[3]);
        }

        /// <summary>
        /// Two runs share one GameRun: champion enters the adventurer's code, then adventurer tries
        /// a bad code and a good one.
        /// </summary>
        [Fact]
        public void InviteCodeOfAnotherPlayerIsKeptAndCountedForItsOwnerAndAWrongOneRefused()
        {
            using var game = new GameRun();
            // champion (level 42) logs in with the features it has open already: no unlock popup.
            string champion = RunAt(game, 16, Hub.Replace("click StartButton; wait 3", "click StartButton; wait 1; show; wait 2") +
                "; click UIAdventure_List_Cell(Clone)_5; wait 1; type InviteIdInput ADVENTURE; click ConfirmButton; wait 1; click btnOk; wait 2",
                "GAME_SDK_USER=champion");
            // Proves the Replace above found its target; otherwise the check on the next line
            // would pass trivially.
            Assert.Contains("> show", champion);
            Assert.DoesNotContain("功能已开放", champion);
            // screens[1] covers the hub cell plus the WRONGCODE attempt, because its popup text
            // comes before the next show.
            var screens = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_10; wait 1; show; type InviteIdInput WRONGCODE; click ConfirmButton; " +
                "wait 1; click btnOk; wait 2; type InviteIdInput I00010001; click ConfirmButton; wait 1; click btnOk; wait 2; show").Split("> show");
            Assert.Contains("CopyLabel: text \"快来和我一起冒险吧！我的邀请码是 ADVENTURE \"", screens[1]);
            Assert.Contains("InviteCountLabel: text \"0/1\"", screens[1]);
            Assert.Contains("邀请码不存在 invite.codeInvalid", screens[1]);
            // After the good code is accepted the input is gone, so the code can be entered only
            // once.
            Assert.DoesNotContain("InviteIdInput", screens[2]);
            // Checks the saved account as well as the screen: the accepted code is stored as
            // invitedCode.
            Assert.Equal("I00010001", (string)game.Account("adventurer")["userData"]["user"]["invitedCode"]);
        }

        /// <summary>
        /// Hour 13 falls in the lunch slot, unlike the hour 16 used elsewhere.
        /// </summary>
        [Fact]
        public void MealEnergyAtLunchRaisesTheEnergyOnce()
        {
            using var game = new GameRun();
            string output = RunAt(game, 13, Hub + "; click UIAdventure_List_Cell(Clone)_5; wait 1; show; click EatButton; wait 2");
            Assert.Contains("UIAdventureEnergy(Clone)/Item/NameLabel: text \"午餐时段\"", output);
            JsonObject data = (JsonObject)game.Account("adventurer")["userData"];
            // The stored energy and a daily limit entry with typeId 13 record the meal.
            Assert.Equal(50, (int)data["user"]["lastEnergy"]);
            Assert.Equal(13, (int)data["userLimit"]["daily"][0]["typeId"]);
        }

        [Fact]
        public void LevelUpRewardIsGivenOnce()
        {
            using var game = new GameRun();
            // screens[1] shows the grade button before the claim; screens[2] shows the popup with
            // two rewards.
            var screens = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_8; wait 1; show; click GradeButton; wait 2; show").Split("> show");
            Assert.Contains("UIAdventureGrade(Clone)/State1/GradeButton", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"10000\"", screens[2]);
            Assert.Contains("UIReward_List_Cell(Clone)_1/IconBox/txtValue: label \"100\"", screens[2]);
            // extend.grade moves to 1 after one claim.
            Assert.Equal(1, (int)game.Account("adventurer")["userData"]["extend"]["grade"]);
        }

        [Fact]
        public void MapBoxCoordinatesGiveARemarkableHeroAndAllNineAnother()
        {
            using var game = new GameRun();
            // The first coordinate is already activated and is refused. The ninth completes the
            // set and yields a hero in screens[2].
            var screens = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_7; wait 1; show; type LocaltionInput 100000000001; click SearchButton; wait 2; " +
                "click btnOk; type LocaltionInput 100000000009; click SearchButton; wait 3; show").Split("> show");
            Assert.Contains("UIAdventureHero(Clone)/State1/LocaltionInput", screens[1]);
            Assert.Contains("该坐标已经被激活 box.accepted", screens[1]);
            // The hero awarded here is one of two names, so a regex alternation is used instead of
            // an exact match.
            Assert.Matches("UIAdventureHeroInfo\\(Clone\\)/TempHeroInfo/content1/txtHeroName: text \"(莉娜|格罗姆)\"", screens[2]);

            // The keeper of those coordinates, all nine now activated, collects its own hero.
            using var keeper = new GameRun();
            // A fresh GameRun for box-keeper is seeded with the first game's server-state.json so
            // that it sees all nine activations. The folder must exist before File.Copy.
            Directory.CreateDirectory(keeper.DataDir);
            File.Copy(Path.Combine(game.DataDir, "server-state.json"), Path.Combine(keeper.DataDir, "server-state.json"));
            string output = RunAt(keeper, 16, Hub + "; click UIAdventure_List_Cell(Clone)_0; wait 1; click JoinButton; wait 3; show", "GAME_SDK_USER=box-keeper");
            Assert.Contains("UIAdventureHeroInfo(Clone)/TempHeroInfo/content1/txtHeroName: text \"雷恩\"", output);
        }

        [Fact]
        public void ACoordinateActivatedByAnotherPlayerShowsActivatedToItsOwner()
        {
            using var game = new GameRun();
            // The keeper plays on a background task so another player can act on the server
            // mid-run. The extra wait before opening the cell leaves time for that post to arrive
            // before the show.
            var run = System.Threading.Tasks.Task.Run(() => RunAt(game, 16, Hub + "; wait 2; click UIAdventure_List_Cell(Clone)_0; wait 1; show UIAdventureHero(Clone)", "GAME_SDK_USER=box-keeper"));
            // The adventurer activates the keeper's last coordinate while the keeper plays (push 1304).
            var adventurer = new BossTests.OtherPlayer(game, "adventurer", "box-keeper");
            // A null error means op 1302 accepted the activation; run.Result then blocks until the
            // keeper's run ends.
            Assert.Null(adventurer.Post(1302, "code", "100000000009")["error"]);
            Assert.Contains("UIAdventureHero(Clone)/State2/JoinButton", run.Result);
        }

        [Fact]
        public void MysterySellerSellsItsGoodsThenLeavesItsRewardDoubledForBoughtMelons()
        {
            using var game = new GameRun();
            // Four shows: the seller's offer, after buying, the double-reward prompt, then the
            // reward popup after confirming.
            var screens = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_14; wait 1; show; click BuyButton; wait 2; show; click DoubleGetButton; wait 1; show; " +
                "click btnOk; wait 3; show").Split("> show");
            Assert.Contains("State1/BuyButton/label: text \"140\"", screens[1]);
            Assert.Contains("State1/BuyIconBox/iconSprite: sprite \"0_item8\"", screens[1]);
            Assert.Contains("购买成功，烈酒+1", screens[2]);
            Assert.Contains("State0/GetIconBox/txtValue: label \"100\"", screens[2]);
            // The double reward needs melons the player lacks, so a buy prompt with its price
            // appears.
            Assert.Contains("爽口的西瓜不足，是否需要购买？（将花费20）", screens[3]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"200\"", screens[4]);
            JsonObject data = (JsonObject)game.Account("adventurer")["userData"];
            // Once the doubled reward is taken the seller list is empty and no item 28 is left in
            // the bag.
            Assert.Empty((JsonArray)data["sseller"]);
            Assert.DoesNotContain(data["bag"]["items"].AsArray(), i => (int)i["itemId"] == 28);
        }

        [Fact]
        public void MelonsToBuyForADoubledRewardAreTheNeededItemsMissing()
        {
            using var game = new GameRun();
            // The melon-holder account already has melons, yet the prompt still asks to buy; the
            // comment below gives the reason.
            var output = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_6; wait 1; click BuyButton; wait 2; click DoubleGetButton; wait 1; show UIDialog(Clone)",
                "GAME_SDK_USER=melon-holder");
            // MyBusinessman row 11 needs one of item 6; the three melons held don't count.
            Assert.Contains("爽口的西瓜不足，是否需要购买？（将花费10）", output);
        }

        [Fact]
        public void SevenDayLoginRewardOfTheFirstDay()
        {
            using var game = new GameRun();
            // Claims day one of the seven-day login; day two's button is still claimable
            // afterward.
            var screens = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_0; wait 1; click UIAdventureLogin_List_Cell(Clone)_0/GetButton; wait 2; show").Split("> show");
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"1000\"", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_1/IconBox/txtValue: label \"10\"", screens[1]);
            Assert.Contains("UIAdventureLogin_List_Cell(Clone)_0/GotLabel", screens[1]);
            Assert.Contains("UIAdventureLogin_List_Cell(Clone)_1/GetButton", screens[1]);
        }

        [Fact]
        public void CompoundRewardsAreClaimedOneByOneOrSendToCompounding()
        {
            using var game = new GameRun();
            var screens = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_4; wait 1; show; click UIAdventureCompound_List_Cell(Clone)_0/GetButton; wait 2; show; " +
                "click btnOk; wait 1; click UIAdventureCompound_List_Cell(Clone)_1/GoButton; wait 1; show").Split("> show");
            // The first compound row starts with two claims; one claim leaves one.
            Assert.Contains("_0/GetButton/GetLabel: text \"可领取2次\"", screens[1]);
            Assert.Contains("_0/GetButton/GetLabel: text \"可领取1次\"", screens[2]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"50\"", screens[2]);
            // The second row's go button refuses with a hint when the player has no blue sealed
            // partner.
            Assert.Contains("您需要有蓝色封印伙伴才能进行合成，去副本看看吧", screens[3]);
        }

        [Fact]
        public void GrowthFundIsBoughtThenPaysByLevel()
        {
            using var game = new GameRun();
            // Buys the growth fund, confirms, then claims its first level payout.
            var screens = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_1; wait 1; show; click btnReturnPay; wait 2; show; click btnOk; wait 1; " +
                "click UIAdventureFund_List_Cell(Clone)_0/GetButton; wait 2; show").Split("> show");
            Assert.Contains("txtCondition: text \"(VIP2以上可以购买)\"", screens[1]);
            Assert.Contains("恭喜你获得了成长基金，这是回本+赚翻的节奏啊~", screens[2]);
            Assert.Contains("UIAdventureFund_List_Cell(Clone)_0/GotLabel", screens[3]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"100\"", screens[3]);
            JsonObject data = (JsonObject)game.Account("adventurer")["userData"];
            // Account balances and the consume counter after the purchase and the payout, read
            // from the saved JSON.
            Assert.Equal(400, (int)data["account"]["coin"]);
            Assert.Equal(100, (int)data["account"]["coupon"]);
            Assert.NotEqual(0, (int)data["extend"]["fund"]);
            Assert.Equal(120 + 100, (int)data["counts"]["consume"]);
        }

        [Fact]
        public void ChargeRewardIsClaimedAndThePayButtonOpensTheTopUpTab()
        {
            using var game = new GameRun();
            // Claims the first charge tier, then follows the second tier's charge button into the
            // shop's top-up list.
            var screens = RunAt(game, 16, Hub + "; click UIAdventure_List_Cell(Clone)_2; wait 1; click UIAdventureCharge_List_Cell(Clone)_0/btnGet; wait 2; show; " +
                "click btnOk; wait 1; click UIAdventureCharge_List_Cell(Clone)_1/btnCharge; wait 2; show").Split("> show");
            Assert.Contains("txtCurrent: text \"当前累计充值   100\"", screens[1]);
            Assert.Contains("UIAdventureCharge_List_Cell(Clone)_0/txtGot", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"50\"", screens[1]);
            Assert.Contains("UIShop(Clone)/shopList/Grid/UIShop_ShopList_Cell(Clone)_0/other/text: text \"充值6元获得60钻石\"", screens[2]);
        }

        [Fact]
        public void AchievementIsClaimedAndItsNextOneOpens()
        {
            using var game = new GameRun();
            // Claims the first achievement, which shows its points, completes another achievement
            // and replaces the row with the next one; then opens the rank screen.
            var screens = RunAt(game, 16, Hub + "; click AchievementButton; wait 2; show; click UITask_AchievementList_Cell(Clone)_0; wait 3; show; click btnRank; wait 2; show").Split("> show");
            Assert.Contains("_0/txtName: text \"初出茅庐\"", screens[1]);
            Assert.Contains("_0/txtProgressNum: text \"20/20\"", screens[1]);
            Assert.Contains("txtProgressNum: text \"1/5\"", screens[1]); // 广交好友 counts the one friend
            Assert.Contains("恭喜您获得10点成就", screens[2]);
            Assert.Matches("成就达人.*已完成!", screens[2]); // the 10 points finish 2002 (push 605)
            Assert.Contains("txtAchPoint: text \"10\"", screens[2]);
            Assert.Contains("txtName: text \"小有名气\"", screens[2]);
            Assert.DoesNotContain("初出茅庐", screens[2]);
            Assert.Contains("UIRank(Clone)", screens[3]);
        }

        [Fact]
        public void DiamondWaysListTheirCountsAndLeadToTheLoginReward()
        {
            using var game = new GameRun();
            // Starts from the home screen, not the hub: the diamond button lists ways to earn and
            // the first leads to the login reward.
            var screens = RunAt(game, 16, GameRun.Home + "; click btnDiamond; wait 2; show; click UIDiamond_List_Cell(Clone)_0/GoButton; wait 2; show").Split("> show");
            Assert.Contains("UIDiamond_List_Cell(Clone)_0/NameLabel: text \"登录奖励\"", screens[1]);
            Assert.Contains("UIDiamond_List_Cell(Clone)_1/GoButton/CountBox/CountLabel: text \"2\"", screens[1]);
            Assert.Contains("UIAdventureLogin(Clone)/DescLabel: text \"第2天登录奖励\"", screens[2]);
        }

        [Fact]
        public void RemindersListWhatIsDueAndJumpToIt()
        {
            using var game = new GameRun();
            // The reminder list shows three due items; the first one's go button opens the task
            // screen.
            var screens = RunAt(game, 16, GameRun.Home + "; click btnNews; wait 2; show; click UIAssistant_List_Cell(Clone)_0/GoButton; wait 2; show").Split("> show");
            Assert.Contains("UIAssistant_List_Cell(Clone)_0/NameLabel: text \"成就奖励\"", screens[1]);
            Assert.Contains("UIAssistant_List_Cell(Clone)_1/NameLabel: text \"神秘商人\"", screens[1]);
            Assert.Contains("UIAssistant_List_Cell(Clone)_2/NameLabel: text \"奇遇伙伴\"", screens[1]);
            Assert.Contains("UITask(Clone)", screens[2]);
        }

        [Fact]
        public void ServerRefusesWhatIsNotDue()
        {
            // Builds the server directly with the repository's Assets folder and a fixed hour of
            // 16; no game client takes part.
            var server = new GameServer.GameServer(new StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets"), ClockHour = 16 }, () => 0, () => 0);
            // Op 101 logs in as adventurer; later calls send the returned token.
            JsonObject login = server.Process(new Dictionary<string, string> { ["op"] = "101", ["person"] = "adventurer" });
            string token = (string)login["data"]["token"];
            var missions = new Dictionary<int, string>();
            // Maps each mission's taskId to its instance id, because op 602 takes the instance id
            // and not the task id.
            foreach (JsonNode m in (JsonArray)login["data"]["userData"]["missions"])
                missions[(int)m["taskId"]] = ((int)m["id"]).ToString();
            // Sends op, token and the extra fields given as key/value pairs in order; an odd count
            // of pairs would index past the array.
            string Error(string op, params string[] pairs)
            {
                var fields = new Dictionary<string, string> { ["op"] = op, ["token"] = token };
                for (int i = 0; i < pairs.Length; i += 2) fields[pairs[i]] = pairs[i + 1];
                return (string)server.Process(fields)["error"];
            }
            // The order of the calls below matters, since each successful call changes server
            // state. Mission 1060 succeeds once and then reports mission.earned.
            Assert.Equal("mission.notFinished", Error("602", "id", missions[1094]));
            Assert.Null(Error("602", "id", missions[1060]));
            Assert.Equal("mission.earned", Error("602", "id", missions[1060]));
            // The fund mission is refused until the fund is bought, as it is not in this test.
            Assert.Equal("mission.fundNotBought", Error("602", "id", missions[5001]));
            Assert.Equal("energy.notMealTime", Error("117"));
            Assert.Equal("seller.notReady", Error("1703", "index", "0", "x2", "0"));
            Assert.Equal("box.notAll", Error("1303"));
            // ADVENTURE is the adventurer's own code, and the server refuses it as invalid.
            Assert.Equal("invite.codeInvalid", Error("105", "inviteCode", "ADVENTURE"));
            // Op 113 succeeds twice in a row; the third call is refused with user.loginRewardGot.
            Assert.Null(Error("113"));
            Assert.Null(Error("113"));
            Assert.Equal("user.loginRewardGot", Error("113"));
        }
    }
}
