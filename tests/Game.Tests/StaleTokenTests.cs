using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A login with a stale token, run in this process so the test can make the server forget the
    /// token between two logins of one session (the only test here that builds the first scene).
    /// </summary>
    [Collection("in-process")]
    public class StaleTokenTests
    {
        [Fact]
        public void StaleTokenBringsTheLoginScreenBack()
        {
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
            Engine.DataPath = data;
            Engine.AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets");
            StandInServers.Start(new StandInSettings { AssetsPath = Engine.AssetsPath, DataFolder = data, SdkUser = "veteran" });
            try
            {
                FirstScene.Build();
                string Run(string commands)
                {
                    string output = "";
                    foreach (string line in commands.Split("; "))
                        output += GameConsole.Execute(line);
                    return output;
                }
                Run("wait 2; click btnOk; wait 4; click MaskLayer; wait 2; click StartButton; wait 3; click Card4; wait 3; click EnterButton; wait 4");
                Assert.Contains("TopMiddle/txtName: text \"Veteran\"", Run("show"));
                StandInServers.Game.ExpireToken("veteran");
                string output = Run("click BtnMenuSetting; wait 2; click returnBtn; wait 3; click MaskLayer; wait 2; click StartButton; wait 4");
                Assert.Contains("登录已失效，请重新登录", output);
                string screen = Run("show");
                Assert.Contains("UILogin(Clone)/TipsLabel", screen);
                Assert.DoesNotContain("UIHomeworldProps", screen);
            }
            finally
            {
                StandInServers.Stop();
            }
        }
    }
}
