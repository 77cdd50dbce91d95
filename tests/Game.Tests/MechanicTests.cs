using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>The transformer ("mb") and totem screens, from the start command.</summary>
    public class MechanicTests
    {
        const string Mechanic = "GAME_SDK_USER=mechanic";
        const string List = "; click BtnTLook; wait 2";

        /// <summary>The mechanic account's stored userData, as the stand-in server kept it.</summary>
        static JsonNode Stored(GameRun game)
        {
            var state = JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")));
            return state["accounts"].AsArray().First(a => (string)a["person"] == "mechanic")["userData"];
        }

        [Fact]
        public void ListShowsTheTransformersAndTheInfoOpensTheSkills()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + List + "; show; " +
                "click Camera/Anchor/UITransformerList(Clone)/TempTranformerInfo/bxSkill/trigger; wait 1; show CameraForward", Mechanic).Split("> show");
            Assert.Contains("TList_Cell(Clone)_0/iconBox/txtValue: label \"Lv.2\"", screens[1]);
            Assert.Contains("TList_Cell(Clone)_1/txtCore: text \"内核等级:初级-3\"", screens[1]);
            Assert.Contains("TList_Cell(Clone)_3/txtWhite", screens[1]);
            Assert.Contains("TempTranformerInfo/Props/txtAttack: text \"120\"", screens[1]);
            Assert.Contains("TempTranformerInfo/txtEXPNum: text \"50/300\"", screens[1]);
            Assert.Contains("txtName: text \"机械冲撞\"", screens[2]);
            Assert.Contains("触发条件:内核等级达到初级,第2形态可释放", screens[2]);
        }

        [Fact]
        public void BattleTransformerIsPickedFromTheHomeSlotAndFromTheList()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + "; click pos6; wait 2; click UITransformerSelect_List_Cell(Clone)_2; wait 3; " +
                "show Camera/Anchor/UIHomeworldMenu(Clone)/BottomCenter/TransformerSelected" + List +
                "; click UITransformerList_TList_Cell(Clone)_1; wait 1; click btnJoinin; wait 2; show Camera/Anchor/UITransformerList(Clone)/TempTransformerList", Mechanic).Split("> show");
            Assert.Contains("txtTransformerLv: text \"LV.1\"", screens[1]);
            Assert.Contains("txtCore: text \"内核等级：初级\"", screens[1]);
            Assert.Contains("TList_Cell(Clone)_0/sprUsing", screens[2]);
            Assert.Contains("TList_Cell(Clone)_0/txtCore: text \"内核等级:初级-3\"", screens[2]);
            var mbs = Stored(game)["mb"].AsArray();
            Assert.Equal(new[] { 0, 1, 0 }, mbs.Select(m => (int)m["status"]).ToArray());
        }

        [Fact]
        public void LevelUpSpendsPartsAndOffersTheShopWhenNoneAreLeft()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + List + "; click btnLevelup; wait 2; click btnMax; click btnOk; wait 6; " +
                "show Camera/Anchor/UITransformerLevelUp(Clone)/Props; click btnOk; wait 1; show CameraForward", Mechanic).Split("> show");
            Assert.Contains("TweenPanelOld/txtLv: text \"LV.5\"", screens[1]);
            Assert.Contains("txtExpBar: text \"550/900\"", screens[1]);
            Assert.Contains("txtAtk: text \"150\"", screens[1]);
            Assert.Contains("背包中没有足够的机械零件，是否前往商城购买？", screens[2]);
            var data = Stored(game);
            Assert.Equal(2150, (int)data["mb"][0]["exp"]);
            Assert.Equal(202000 - 20 * 2, (int)data["user"]["gold"]);
        }
    }
}
