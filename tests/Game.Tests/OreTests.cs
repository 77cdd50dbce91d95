using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>Pieces of war (formulas and ore) and the daily activities, from the start command.</summary>
    public class OreTests
    {
        const string Champion = "GAME_SDK_USER=champion";
        const string Map = GameRun.Home + "; click btnBattle; wait 4";

        [Fact]
        public void ActivitiesListWhatIsOpenAndOpenTheirStages()
        {
            using var game = new GameRun();
            var screens = game.Run(Map + "; click meiriweituo; wait 3; show UIActivity(Clone); click UIActivity_List_Cell(Clone)_1; wait 2; show UIActivitySelect(Clone)", Champion).Split("> show");
            Assert.Contains("_Cell(Clone)_0/title: text \"世界BOSS\"", screens[1]);
            Assert.Contains("_Cell(Clone)_1/title: text \"经验试炼\"", screens[1]);
            Assert.Contains("_Cell(Clone)_1/openText: text \"全天开放\"", screens[1]);
            Assert.Contains("_Cell(Clone)_2/openText: text \"周一开放\"", screens[1]);
            Assert.Contains("Cell/title: text \"经验试炼\"", screens[2]);
            Assert.Contains("_Cell(Clone)_2/text: text \"开始战斗\"", screens[2]);
        }
    }
}
