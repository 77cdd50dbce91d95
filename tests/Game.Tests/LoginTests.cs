/*
 * Covers the start of a session through GameRun: the path to the start button, naming a new
 * character, picking a hero, and later logins that reuse the server's state. ToStart reaches the
 * start button, and Create runs character creation with a show at the hero choice and another at
 * the home. A second Run on the same GameRun sees the account the first one created. Output is
 * split on "> show", so screens[n] is the n-th dump.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    /// <summary>Log in, create a character, reach the home screen, from the start command.</summary>
    public class LoginTests
    {
        /// <summary>
        /// Opening steps: the first dialog's btnOk, the mask, then the start button.
        /// </summary>
        const string ToStart = "wait 2; click btnOk; wait 4; click MaskLayer; wait 2; click StartButton; wait 3";
        /// <summary>
        /// Starts with ';' so it can be appended straight after ToStart; the 25-second wait comes
        /// before the hero choice is dumped.
        /// </summary>
        const string Create = "; type NicknameInput Hero One; click EnterButton; wait 25; show; click btnChoose1; wait 1; click RightButton; wait 4; show";

        [Fact]
        public void NewAccountNamesItselfPicksAHeroAndReachesHome()
        {
            using var game = new GameRun();
            string output = game.Run(ToStart + "; show" + Create);
            var screens = output.Split("> show");
            // Checked over the whole output, so any exception text printed during the run fails
            // the test.
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("pageCreate/NicknameInput: input", screens[1]);
            Assert.Contains("target0/HeroNameLabel: text \"莉娜\"", screens[2]);
            Assert.Contains("target1/HeroNameLabel: text \"格罗姆\"", screens[2]);
            Assert.Contains("target2/HeroNameLabel: text \"潘达\"", screens[2]);
            Assert.DoesNotContain("UICreateUser", screens[3]);
            Assert.Contains("TopMiddle/txtName: text \"Hero One\"", screens[3]);
            Assert.Contains("txtLv: text \"LV.1\"", screens[3]);
            // A new account's top bar shows 10000 gold and 100 money.
            Assert.Contains("TopLeft/txtGold: text \"10000\"", screens[3]);
            Assert.Contains("TopLeft/txtMoney: text \"100\"", screens[3]);
        }

        [Fact]
        public void TakenNameShowsTheErrorAndANewNameIsAccepted()
        {
            using var game = new GameRun();
            // Veteran is the veteran account's nickname, so the first name is taken; btnOk closes
            // the error and the second name goes through.
            var screens = game.Run(ToStart + "; type NicknameInput Veteran; click EnterButton; wait 2; show; " +
                "click btnOk; wait 1; type NicknameInput Hero Two; click EnterButton; wait 25; show").Split("> show");
            Assert.Contains("UIDialog(Clone)/txtContent: text \"该昵称已被使用，请换一个\"", screens[1]);
            Assert.Contains("target1/HeroNameLabel: text \"格罗姆\"", screens[2]);
        }

        [Fact]
        public void ReturningAccountGoesStraightHomeWithTheStateTheServerKept()
        {
            using var game = new GameRun();
            // The first Run creates "Hero One"; the second script has no btnOk or nickname steps
            // and must open the home directly with that name.
            game.Run(ToStart + Create);
            string home = game.Run("wait 2; click MaskLayer; wait 2; click StartButton; wait 4; show");
            Assert.DoesNotContain("UICreateUser", home);
            Assert.Contains("TopMiddle/txtName: text \"Hero One\"", home);
            // Along with the name, the avatar sprite is checked.
            Assert.Contains("IconBox/iconSprite: sprite \"1_315\"", home);
        }

        [Fact]
        public void DueLoginRewardComesFirstAndItsFlipSends106()
        {
            using var game = new GameRun();
            // Card4 is the card flipped for the reward; EnterButton then leaves the reward screen
            // for the home.
            var screens = game.Run(ToStart + "; wait 1; show; click Card4; wait 3; show; click EnterButton; wait 3; show",
                "GAME_SDK_USER=veteran").Split("> show");
            Assert.Contains("UILoginReward(Clone)/MessageLabel: text \"连续登陆1天，奖励您1次翻牌机会\"", screens[1]);
            Assert.Contains("txtValue: label \"2000\"", screens[2]);
            Assert.Contains("TopMiddle/txtName: text \"Veteran\"", screens[3]);
            Assert.DoesNotContain("UILoginReward", screens[3]);
            // The saved server state in DataDir must show 52000 gold after the 2000 card; spaces
            // are removed so the JSON layout cannot affect the match.
            Assert.Contains("\"gold\":52000", File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")).Replace(" ", ""));
        }
    }
}
