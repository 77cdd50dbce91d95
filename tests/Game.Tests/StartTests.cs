/*
 * Runs the start sequence through GameRun's console as a new player would, from the update check
 * through login and server choice. Each test uses a fresh GameRun, and two of them call Run a
 * second time to check what the first start left behind.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The start sequence, run from the start command as a new player would.</summary>
    public class StartTests
    {
        const string ToLogin = "wait 2; click btnOk; wait 4";

        [Fact]
        public void FirstStartDownloadsTheTablesAndLogsInThroughTheSdk()
        {
            using var game = new GameRun();
            // Substring(8) drops the eight characters of "wait 2; " so a show fits before the
            // click: screens[1] is the update prompt, screens[2] the login screen and screens[3]
            // the screen after MaskLayer.
            string output = game.Run("wait 2; show; " + ToLogin.Substring(8) + "; show; click MaskLayer; wait 2; show");
            var screens = output.Split("> show");
            Assert.Contains("有新的资源包版本可更新", screens[1]);
            Assert.Contains("UILogin(Clone)/TipsLabel", screens[2]);
            Assert.DoesNotContain("StartButton", screens[2]);
            Assert.Contains("State1/StartButton/label: text \"开始游戏\"", screens[3]);
            Assert.Contains("State1/ChangeButton/ServerLabel: text \"本地二服\"", screens[3]);
        }

        [Fact]
        public void SecondStartFindsTheBundleCachedAndAsksNothing()
        {
            using var game = new GameRun();
            // The first Run gets through the update; the second, with the same GameRun, must reach
            // login without the prompt.
            game.Run(ToLogin);
            string output = game.Run("wait 3; show");
            Assert.DoesNotContain("有新的资源包版本可更新", output);
            Assert.Contains("UILogin(Clone)/TipsLabel", output);
        }

        [Fact]
        public void ChosenServerIsShownAndKeptForTheNextStart()
        {
            using var game = new GameRun();
            string output = game.Run(ToLogin + "; click MaskLayer; wait 2; click ChangeButton; wait 2; show; " +
                "click UILoginServers_List_Cell(Clone)_1/ServerButton; wait 1; show");
            var screens = output.Split("> show");
            Assert.Contains("UILoginServers_List_Cell(Clone)_0/ServerButton/NameLabel: text \"本地二服\"", screens[1]);
            Assert.Contains("UILoginServers_List_Cell(Clone)_1/ServerButton/NameLabel: text \"本地一服\"", screens[1]);
            Assert.Contains("ServerLabel: text \"本地一服\"", screens[2]);
            Assert.DoesNotContain("UILoginServers", screens[2]);
            // A new Run with the same data must still show the server picked in the previous one.
            output = game.Run("wait 3; click MaskLayer; wait 2; show");
            Assert.Contains("ServerLabel: text \"本地一服\"", output);
        }

        [Fact]
        public void UnreachableUpdateServerAsksToRetry()
        {
            using var game = new GameRun();
            // With GAME_NO_UPDATE_SERVER=1 the update check fails, so the retry prompt is shown.
            string output = game.Run("wait 3; show", "GAME_NO_UPDATE_SERVER=1");
            Assert.Contains("检测更新失败，重试一下？", output);
        }
    }
}
