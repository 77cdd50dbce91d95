/*
 * Runs the game through GameRun, mostly as the homebody account, and checks dumps of the home and
 * account screens plus saved account data read back through game.Account. The Home prefix clears
 * homebody's notice screen before each flow. Tests on other accounts, or on the login itself, use
 * GameRun.Home or their own start. Several tests call Run twice on one GameRun, and the second run
 * sees what the first saved, such as settings and the finished guide. Output is split on "> show",
 * so screens[n] is the n-th dump.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>The account and home jobs: notices, settings, log out, gift code, profile, the home's 3D view, the tutorial, from the start command.</summary>
    public class HomeTests
    {
        /// <summary>
        /// Environment setting that selects the homebody account for a run.
        /// </summary>
        const string Homebody = "GAME_SDK_USER=homebody";
        /// <summary>Homebody has a new notice, so the notice screen opens first; its button goes on to the home.</summary>
        const string Home = GameRun.Home + "; click btnHome; wait 2";

        [Fact]
        public void NewNoticeOpensBeforeTheHomeAndAgainFromSettings()
        {
            using var game = new GameRun();
            // The first show comes before btnHome is clicked, so it captures the notice that opens
            // ahead of the home menu.
            var screens = game.Run(GameRun.Home + "; show; click btnHome; wait 2; click BtnMenuSetting; wait 1; click systemBtn; wait 1; show",
                Homebody).Split("> show");
            Assert.Contains("UINotice(Clone)/TitleLabel: text \"新版本公告\"", screens[1]);
            Assert.Contains("UINotice(Clone)/ScrollView/ContentLabel: text \"营地新开放了兑换码功能。\"", screens[1]);
            // Only the new notice opens by itself; the older notice named in this check must be
            // absent.
            Assert.DoesNotContain("旧活动公告", screens[1]);
            Assert.DoesNotContain("UIHomeworldMenu", screens[1]);
            Assert.Contains("UINotice_List_Cell(Clone)_0/TitleLabel: text \"新版本公告\"", screens[2]);
        }

        [Fact]
        public void SettingsSwitchMusicSoundAndFpsAndKeepThemForTheNextStart()
        {
            using var game = new GameRun();
            // The first run changes all three settings and quits; the second run on the same
            // GameRun reopens settings to see whether the changes were kept.
            var first = game.Run(Home + "; click BtnMenuSetting; wait 1; show; click musicBtn; click audioBtn; click battery; wait 0.5; quit", Homebody);
            var next = game.Run(Home + "; click BtnMenuSetting; wait 1; show", Homebody).Split("> show");
            var before = first.Split("> show")[1];
            // Before the toggles, music and audio show their sprites; after the restart, neither
            // sprite line may appear.
            Assert.Contains("musicBtn/music: sprite", before);
            Assert.Contains("audioBtn/audio: sprite", before);
            // The battery shows at 30 fps, the default of a player with an odd id (App.DefaultFPS).
            bool thirty = (int)game.Account("homebody")["userId"] % 2 == 1;
            // Example: a userId of 7 gives 7 % 2 == 1, so thirty is true and the battery sprite
            // must show before the toggle and be gone after it; an even id reverses both checks.
            Assert.Equal(thirty, before.Contains("battery/batter: sprite"));
            Assert.DoesNotContain("musicBtn/music:", next[1]);
            Assert.DoesNotContain("audioBtn/audio:", next[1]);
            Assert.Equal(!thirty, next[1].Contains("battery/batter: sprite"));
        }

        [Fact]
        public void ReturnLogsOutAndTheUserCenterSwitchesAccount()
        {
            using var game = new GameRun();
            var screens = game.Run(Home + "; click BtnMenuSetting; wait 1; click returnBtn; wait 2; show; click MaskLayer; wait 2; click StartButton; wait 3; " +
                "click btnHome; wait 2; show; click BtnMenuSetting; wait 1; click btnUserCenter; wait 2; show; " +
                "click MaskLayer; wait 2; click StartButton; wait 3; click Card4; wait 3; click EnterButton; wait 6; show",
                Homebody, "GAME_SDK_SWITCH_USER=veteran").Split("> show");
            Assert.Contains("UILogin(Clone)", screens[1]);
            // The first and third dumps must show the login screen without the home's parts, so
            // both exits ended the session.
            Assert.DoesNotContain("UIHomeworldMenu", screens[1]);
            // After the plain return, starting again brings homebody back.
            Assert.Contains("txtName: text \"Homebody\"", screens[2]);
            Assert.Contains("UILogin(Clone)", screens[3]);
            Assert.DoesNotContain("UIHomeworldProps", screens[3]);
            Assert.Contains("txtName: text \"Veteran\"", screens[4]);
        }

        [Fact]
        public void GiftCodeGivesItsRewardsOnceAndUnknownCodesAreRefused()
        {
            using var game = new GameRun();
            // The same code is entered twice in one run, then an unknown code; the btnOk after the
            // first show closes the reward screen before the second try.
            var screens = game.Run(Home + "; click BtnMenuSetting; wait 1; click exchangeCodeBtn; wait 1; type Input HOME-GIFT-1; click btnOk; wait 2; show; " +
                "click btnOk; wait 1; click exchangeCodeBtn; wait 1; type Input HOME-GIFT-1; click btnOk; wait 2; show; type Input NOPE; click btnOk; wait 2; show",
                Homebody).Split("> show");
            Assert.Contains("UIReward(Clone)/txtTitle: text \"领取成功\"", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"1000\"", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_1/IconBox/iconSprite: sprite \"0_item74\"", screens[1]);
            // The third dump carries the refusal for a code already used and the fourth carries
            // the one for an unknown code; the two texts differ.
            Assert.Contains("txtContent: text \"兑换码已被使用\"", screens[2]);
            Assert.Contains("txtContent: text \"兑换码无效\"", screens[3]);
            // The server's saved record must mark the first gift code as used.
            Assert.True((bool)game.Account("homebody")["cdkeys"][0]["used"]);
        }

        [Fact]
        public void ProfileShowsThePlayerAndATeamHeroBecomesTheAvatar()
        {
            using var game = new GameRun();
            // Script: open the profile from the icon, open the avatar list, pick its first cell,
            // then go back home.
            var screens = game.Run(Home + "; click IconBox; wait 2; show; click UnSelected/IconBox; wait 1; click UIPlayerInfo_List_Cell(Clone)_0; wait 2; show; " +
                "click btnBack; wait 2; show", Homebody).Split("> show");
            Assert.Contains("UnSelected/txtName: text \"Homebody\"", screens[1]);
            Assert.Contains("UnSelected/txtLv: text \"LV.10\"", screens[1]);
            Assert.Contains("UnSelected/txtVip: text \"VIP1\"", screens[1]);
            Assert.Contains("UnSelected/IconBox/iconSprite: sprite \"1_315\"", screens[1]);
            Assert.Contains("txtContent: text \"更换头像成功！\"", screens[2]);
            // The avatar goes from 1_315 to 1_304 once the first list cell is picked, and the
            // home's top bar shows 1_304 after going back.
            Assert.Contains("UnSelected/IconBox/iconSprite: sprite \"1_304\"", screens[2]);
            Assert.Contains("UIHomeworldProps(Clone)/TopMiddle/IconBox/iconSprite: sprite \"1_304\"", screens[3]);
        }

        [Fact]
        public void TappingAHeroModelShowsItAndLookOpensItInTheHeroList()
        {
            using var game = new GameRun();
            // Clicking the object named 1 selects a hero model; BtnLook then opens the hero list
            // on that same hero.
            var screens = game.Run(Home + "; click 1; wait 1; show; click BtnLook; wait 2; show", Homebody).Split("> show");
            Assert.Contains("HeroSelected/Hero/txtHeroName: text \"格罗姆\"", screens[1]);
            Assert.Contains("HeroSelected/Hero/txtHeroLv: text \"Lv.10\"", screens[1]);
            Assert.Contains("UIHeroList(Clone)/heroInfo/content1/txtHeroName: text \"格罗姆\"", screens[2]);
            Assert.Contains("UIHeroList(Clone)/heroInfo/content1/txtHeroLevel: text \"Lv.10\"", screens[2]);
        }

        [Fact]
        public void TappingTheTransformerModelShowsItAndLookOpensTheTransformerList()
        {
            using var game = new GameRun();
            // Runs as the mechanic account and starts from GameRun.Home, without the notice step
            // that Home adds for homebody.
            var screens = game.Run(GameRun.Home + "; click 6; wait 1; show; click BtnTLook; wait 2; show", "GAME_SDK_USER=mechanic").Split("> show");
            Assert.Contains("TransformerSelected/Transformer/txtTransformerName: text \"机械兽\"", screens[1]);
            Assert.Contains("TransformerSelected/Transformer/txtTransformerLv: text \"LV.2\"", screens[1]);
            Assert.Contains("UITransformerList(Clone)/TempTranformerInfo/IconBox/txtValue: label \"LV.2\"", screens[2]);
        }

        [Fact]
        public void EmptySlotsOfTheHomeTakeBenchHeroesUpToTheLimitAndChangeTakesOneOut()
        {
            using var game = new GameRun();
            // pos3 and pos4 each take the first bench hero, and pos5 is refused; then the hero at
            // 3 is selected and Change swaps in the first bench hero.
            var screens = game.Run(Home + "; click pos3; wait 1; show; click UIHeroSelect_List_Cell(Clone)_0; wait 2; click pos4; wait 1; " +
                "click UIHeroSelect_List_Cell(Clone)_0; wait 2; click pos5; wait 1; show; click 3; wait 1; show; " +
                "click BtnChange; wait 1; click UIHeroSelect_List_Cell(Clone)_0; wait 2; show", Homebody).Split("> show");
            Assert.Contains("UIHeroSelect_List_Cell(Clone)_0/heroInfo/txtName: text \"雷恩\"", screens[1]);
            Assert.Contains("UIHeroSelect_List_Cell(Clone)_1/heroInfo/txtName: text \"亚瑟\"", screens[1]);
            // Homebody shows LV.10 in its profile, below the 15 this message names, so pos5 stays
            // closed.
            Assert.Contains("txtContent: text \"五人上阵开放条件:\\n角色等级达到'15'级\"", screens[2]);
            Assert.Contains("HeroSelected/Hero/txtHeroName: text \"雷恩\"", screens[3]);
            Assert.DoesNotContain("UIHeroSelect", screens[4]);
            Assert.Contains("UIHomeworldMenu(Clone)/BottomLeft", screens[4]);
            // Saved heroes are mapped from heroId to position; a repeated heroId would keep its
            // last position.
            var positions = new Dictionary<int, int>();
            foreach (JsonNode hero in (JsonArray)game.Account("homebody")["userData"]["heros"])
                positions[(int)hero["heroId"]] = (int)hero["position"];
            // After the change, 301 holds position 4 and 310 holds 0.
            Assert.Equal(4, positions[301]);
            Assert.Equal(0, positions[310]);
        }

        [Fact]
        public void NewAccountsFirstGuideRunsToItsEndAndIsNotShownAgain()
        {
            using var game = new GameRun();
            // Same path to the start button as in LoginTests; trainee is a new account, so the
            // nickname and EnterButton lead into character creation.
            const string ToStart = "wait 2; click btnOk; wait 4; click MaskLayer; wait 2; click StartButton; wait 3";
            // Script: create the character, pick a hero, then follow the guide through look,
            // upgrade and two btnHome clicks back to the home.
            var screens = game.Run(ToStart + "; type NicknameInput Trainee; click EnterButton; wait 25; click btnChoose1; wait 1; click RightButton; wait 4; show; " +
                "click 1; wait 1; click BtnLook; wait 2; click btnUpgrade; wait 1; click btnOk; wait 1; click btnHome; wait 1; click btnHome; wait 2; show",
                "GAME_SDK_USER=trainee").Split("> show");
            Assert.Contains("UIGuide(Clone)/Talk/TalkLabel: text \"点击给我升级\"", screens[1]);
            Assert.Contains("UIHomeworldMenu", screens[2]);
            Assert.DoesNotContain("点击给我升级", screens[2]);
            // A second Run on the same GameRun logs in again and must land on the home with no
            // guide talk.
            var next = game.Run(ToStart + "; wait 3; show", "GAME_SDK_USER=trainee").Split("> show");
            Assert.Contains("UIHomeworldMenu", next[1]);
            Assert.DoesNotContain("点击给我升级", next[1]);
            // newGuide is a comma list, so "16" must be a whole entry: "3,16" splits into "3" and
            // "16" and passes, while "160" alone does not.
            Assert.Contains("16", game.Account("trainee")["userData"]["extend"]["newGuide"].ToString().Split(','));
        }

        [Fact]
        public void TeamGuideLeadsToAnEmptySlotAndEndsOnTheWayHome()
        {
            using var game = new GameRun();
            // Select hero2, then list cell 0 on the formation screen; the guide talk is expected
            // right after.
            var screens = game.Run(Home + "; click BtnMenuFormation; wait 1; click hero2; wait 1; click UITeam_List_Cell(Clone)_0; wait 2; show; click btnHome; wait 2; show",
                Homebody).Split("> show");
            Assert.Contains("UIGuide(Clone)/Talk/TalkLabel: text \"带着强力小伙伴继续战斗吧！\"", screens[1]);
            Assert.DoesNotContain("带着强力小伙伴继续战斗吧！", screens[2]);
            // Here newGuide must equal "12" as a whole string, unlike the list check in the
            // first-guide test.
            Assert.Equal("12", game.Account("homebody")["userData"]["extend"]["newGuide"].ToString());
        }

        [Fact]
        public void LoginIntroFadesTheLoginScreenInDuringTheFlight()
        {
            using var game = new GameRun();
            // The three dumps fall 1.5, 3 and 5 seconds after btnOk, during and after the intro
            // flight.
            var screens = game.Run("wait 2; click btnOk; wait 1.5; show; wait 1.5; show; wait 2; show", Homebody).Split("> show");
            // Carriage returns are dropped so the "\n" after alpha 0 matches on either line
            // ending; the newline also stops a value such as alpha 0.5 from passing.
            Assert.Contains("Camera/Anchor/UILogin(Clone): alpha 0\n", screens[1].Replace("\r", ""));
            // The pattern needs a digit after "alpha 0.", so a fully hidden screen fails this
            // check.
            Assert.Matches("UILogin\\(Clone\\): alpha 0\\.\\d", screens[2]);
            Assert.Contains("UILogin(Clone)", screens[3]);
            // At five seconds the login screen carries no alpha line at all.
            Assert.DoesNotContain("alpha", screens[3]);
        }

        [Fact]
        public void TopBarCountsWhatThePlayerHoldsAndOpensMailNewsDiamondAndRank()
        {
            using var game = new GameRun();
            var screens = game.Run(Home + "; show; click btnMail; wait 2; show; click btnHome; wait 2; click btnNews; wait 2; show; click CancelButton; wait 2; " +
                "click btnDiamond; wait 2; show; click BackButton; wait 2; click btnRank; wait 2; show; click btnHome; wait 2; show",
                Homebody, "GAME_SERVER_HOUR=12").Split("> show");
            // The top bar counts 1 new mail, while the mail screen's count reads 2/50.
            Assert.Contains("TopMiddle/newMailTag/txtNewMail: text \"1\"", screens[1]);
            Assert.Contains("btnNews/txtNews: text \"1\"", screens[1]);
            Assert.Contains("btnDiamond/txtDiamond: text \"2\"", screens[1]);
            Assert.Contains("BtnMenuShop/NewNumber: label \"3\"", screens[1]);
            Assert.Contains("UIMail_List_Cell(Clone)_0/TitleLabel: text \"营地来信\"", screens[2]);
            Assert.Contains("UIMail(Clone)/CountLabel: text \"2/50\"", screens[2]);
            Assert.Contains("UIAssistant_List_Cell(Clone)_0/NameLabel: text \"午餐体力\"", screens[3]);
            Assert.Contains("UIDiamond_List_Cell(Clone)_0/NameLabel: text \"登录奖励\"", screens[4]);
            // The rank cell's index is matched by pattern, since only the name on some cell
            // matters.
            Assert.Matches("UIRank_List_Cell\\(Clone\\)_\\d+/txtName: text \"Homebody\"", screens[5]);
            // Leaving the rank screen with btnHome must return to the home menu, with homebody's
            // name in the top bar.
            Assert.DoesNotContain("UIRank", screens[6]);
            Assert.Contains("UIHomeworldMenu(Clone)/BottomLeft", screens[6]);
            Assert.Contains("UIHomeworldProps(Clone)/TopMiddle/txtName: text \"Homebody\"", screens[6]);
        }
    }
}
