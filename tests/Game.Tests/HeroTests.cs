/*
 * Drives the game through GameRun with scripted clicks, waits and show commands as the veteran
 * account, then checks the text each show dumped. Every test splits the output on "> show", so
 * index 0 holds what came before the first show and screens[n] is the n-th dump. The tests cover
 * team slots, hero level-up, star-up and a friend's totem tip, each in a fresh GameRun.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The team, hero level-up and star-up screens and a friend's totem tip, from the start command.</summary>
    public class HeroTests
    {
        /// <summary>
        /// Environment setting passed to each Run to pick the veteran account for the session.
        /// </summary>
        const string Veteran = "GAME_SDK_USER=veteran";

        [Fact]
        public void TeamSlotsTakeAndDropHeroesButKeepTheLast()
        {
            using var game = new GameRun();
            // The script fills slot 2 from list cell 0, then clicks that same cell with hero1 and
            // later hero2 selected, and finally selects hero0 to look at the last hero left.
            var screens = game.Run(GameRun.Home + "; click BtnMenuFormation; wait 1; show; click hero2; wait 1; show; " +
                "click UITeam_List_Cell(Clone)_0; wait 2; show; click hero1; wait 1; click UITeam_List_Cell(Clone)_0; wait 2; show; " +
                "click hero2; wait 1; click UITeam_List_Cell(Clone)_0; wait 2; click hero0; wait 1; show", Veteran).Split("> show");
            Assert.Contains("txtName0: text \"格罗姆\"", screens[1]);
            Assert.Contains("txtName2: text \"点击上阵\"", screens[1]);
            // Two of four team places are taken before any change is made.
            Assert.Contains("txtTeamCount: text \"2/4\"", screens[1]);
            Assert.Contains("UITeam_List_Cell(Clone)_0/heroInfo/txtName: text \"潘达\"", screens[2]);
            Assert.Contains("txtName2: text \"潘达\"", screens[3]);
            // Slot 1 is back to the empty-slot text after hero1 went through list cell 0.
            Assert.Contains("txtName1: text \"点击上阵\"", screens[4]);
            // With a single hero remaining, the asserted label may not appear anywhere in the
            // final dump.
            Assert.DoesNotContain("下阵", screens[5]);
        }

        [Fact]
        public void LevelUpPreviewsTheMaterialsAndTakesTheServersResult()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click UIHeroList_HeroList_Cell(Clone)_1; wait 0.5; " +
                "click btnUpgrade; wait 1; click btnOk; wait 0.3; show; click UIHeroUpgrade_HeroList_Cell(Clone)_0; wait 1; " +
                "click UIHeroUpgrade_HeroList_Cell(Clone)_0; wait 1; show; click btnOk; wait 3; show", Veteran).Split("> show");
            Assert.Contains("请在下方列表中选择用来升级的伙伴", screens[1]);
            // Worked preview: 800 exp onto 0/500 fills level 5 with 500, so the preview reads Lv.5
            // → Lv.6, and the remaining 300 shows as 300/600 once the server's result arrives.
            Assert.Contains("txtExp: text \"0/500 +800\"", screens[2]);
            Assert.Contains("txtHeroLevel: text \"Lv.5 → Lv.6\"", screens[2]);
            Assert.Contains("txtCost: text \"800\"", screens[2]);
            Assert.Contains("txtHeroLevel: text \"Lv.6\"", screens[3]);
            Assert.Contains("txtExp: text \"300/600\"", screens[3]);
            Assert.DoesNotContain("UIHeroUpgrade_HeroList_Cell(Clone)_1", screens[3].Replace("[off]", ""));
        }

        [Fact]
        public void StarUpConsumesTheMaterialAndAddsAStar()
        {
            using var game = new GameRun();
            var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click UIHeroList_HeroList_Cell(Clone)_2; wait 0.5; show; " +
                "click btnStar; wait 1; click UIHeroStarUpgrade_HeroList_Cell(Clone)_0; wait 1; show; click btnOk; wait 3; " +
                "click btnHome; wait 2; show", Veteran).Split("> show");
            // The hero count falls from 5/50 here to 4/50 after the star-up, because one hero was
            // spent as material.
            Assert.Contains("txtPage: text \"5/50\"", screens[1]);
            Assert.Contains("stuffIconBox/iconSprite: sprite \"1_304\"", screens[2]);
            Assert.Contains("txtCost: text \"5000\"", screens[2]);
            Assert.Contains("txtPage: text \"4/50\"", screens[3]);
            // The first star sprite of the upgraded hero shows that a star was added.
            Assert.Contains("stars/1: sprite \"zjm_xingxing_1\"", screens[3]);
        }

        [Fact]
        public void FriendsTotemTipShowsItsNameLevelAndEffects()
        {
            using var game = new GameRun();
            // The script opens the first friend's profile from its icon, then taps the object
            // named 7 to bring up the totem tip.
            string output = game.Run(GameRun.Home + "; click BtnMenuFriend; wait 2; click UIFriend_AllList_Cell(Clone)_0/UserSelectionCell/IconBox; wait 4; " +
                "click 7; wait 1; show", Veteran);
            Assert.Contains("txtName: text \"Rival\"", output);
            Assert.Contains("txtItemName: text \"白银图腾\"", output);
            Assert.Contains("txtItemLevel: text \"Lv 3\"", output);
            Assert.Contains("txtName0: text \"攻击\"", output);
            Assert.Contains("txtValue2: text \"+120\"", output);
        }
    }
}
