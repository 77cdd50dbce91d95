using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>The account and home jobs: notices, settings, log out, gift code, profile, the home's 3D view, the tutorial, from the start command.</summary>
    public class HomeTests
    {
        const string Homebody = "GAME_SDK_USER=homebody";
        /// <summary>Homebody has a new notice, so the notice screen opens first; its button goes on to the home.</summary>
        const string Home = GameRun.Home + "; click btnHome; wait 2";

        [Fact]
        public void NewNoticeOpensBeforeTheHomeAndAgainFromSettings()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + "; show; click btnHome; wait 2; click BtnMenuSetting; wait 1; click systemBtn; wait 1; show",
                Homebody).Split("> show");
            Assert.Contains("UINotice(Clone)/TitleLabel: text \"新版本公告\"", screens[1]);
            Assert.Contains("UINotice(Clone)/ScrollView/ContentLabel: text \"营地新开放了兑换码功能。\"", screens[1]);
            Assert.DoesNotContain("旧活动公告", screens[1]);
            Assert.DoesNotContain("UIHomeworldMenu", screens[1]);
            Assert.Contains("UINotice_List_Cell(Clone)_0/TitleLabel: text \"新版本公告\"", screens[2]);
        }

        [Fact]
        public void SettingsSwitchMusicSoundAndFpsAndKeepThemForTheNextStart()
        {
            using var game = new GameRun();
            var first = game.Run(Home + "; click BtnMenuSetting; wait 1; show; click musicBtn; click audioBtn; click battery; wait 0.5; quit", Homebody);
            var next = game.Run(Home + "; click BtnMenuSetting; wait 1; show", Homebody).Split("> show");
            var before = first.Split("> show")[1];
            Assert.Contains("musicBtn/music: sprite", before);
            Assert.Contains("audioBtn/audio: sprite", before);
            Assert.DoesNotContain("battery/batter:", before);
            Assert.DoesNotContain("musicBtn/music:", next[1]);
            Assert.DoesNotContain("audioBtn/audio:", next[1]);
            Assert.Contains("battery/batter: sprite", next[1]);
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
            Assert.DoesNotContain("UIHomeworldMenu", screens[1]);
            Assert.Contains("txtName: text \"Homebody\"", screens[2]);
            Assert.Contains("UILogin(Clone)", screens[3]);
            Assert.DoesNotContain("UIHomeworldProps", screens[3]);
            Assert.Contains("txtName: text \"Veteran\"", screens[4]);
        }

        [Fact]
        public void GiftCodeGivesItsRewardsOnceAndUnknownCodesAreRefused()
        {
            using var game = new GameRun();
            var screens = game.Run(Home + "; click BtnMenuSetting; wait 1; click exchangeCodeBtn; wait 1; type Input HOME-GIFT-1; click btnOk; wait 2; show; " +
                "click btnOk; wait 1; click exchangeCodeBtn; wait 1; type Input HOME-GIFT-1; click btnOk; wait 2; show; type Input NOPE; click btnOk; wait 2; show",
                Homebody).Split("> show");
            Assert.Contains("UIReward(Clone)/txtTitle: text \"领取成功\"", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_0/IconBox/txtValue: label \"1000\"", screens[1]);
            Assert.Contains("UIReward_List_Cell(Clone)_1/IconBox/iconSprite: sprite \"0_item74\"", screens[1]);
            Assert.Contains("txtContent: text \"兑换码已被使用\"", screens[2]);
            Assert.Contains("txtContent: text \"兑换码无效\"", screens[3]);
            Assert.Contains("\"used\": true", File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")));
        }
    }
}
