using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>The hero list, skills, selling, compounding, equips, refining and runes, from the start command.</summary>
	public class HeroScreenTests
	{
		const string Keeper = "GAME_SDK_USER=hero-keeper";
		const string List = "Camera/Anchor/UIHeroList(Clone)/heroListContainer/heroList/Grid/UIHeroList_HeroList_Cell(Clone)_";

		static JsonObject KeeperState(GameRun game)
		{
			var state = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(game.DataDir, "server-state.json")));
			return (JsonObject)state["accounts"].AsArray().First(a => (string)a["person"] == "hero-keeper")["userData"];
		}

		[Fact]
		public void HeroListSortsByQualityThenStarAndShowsTheTappedHero()
		{
			using var game = new GameRun();
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; show; click btnSort; wait 0.5; show; " +
				"click UIHeroList_HeroList_Cell(Clone)_3; wait 0.5; show", Keeper).Split("> show");
			Assert.Contains("layout/btnRune/label: text \"符石\"", screens[1]);
			Assert.Contains("layout/btnCompound/label: text \"合成\"", screens[1]);
			Assert.Contains(List + "3/txtName: text \"雷恩\"", screens[1]);
			Assert.Contains(List + "4/txtName: text \"潘达\"", screens[1]);
			Assert.Contains("btnSort/label: text \"星级排序\"", screens[2]);
			Assert.Contains(List + "3/txtName: text \"潘达\"", screens[2]);
			Assert.Contains("content1/txtHeroName: text \"潘达\"", screens[3]);
			Assert.Contains("content1/txtHeroLevel: text \"Lv.20\"", screens[3]);
			Assert.Contains("content1/heroStar/stars/1: sprite \"zjm_xingxing_1\"", screens[3]);
		}

		[Fact]
		public void SkillTriggerListsTheHerosSkillsAndLowLevelsHideLockedButtons()
		{
			using var game = new GameRun();
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click UIHeroList_HeroList_Cell(Clone)_2; wait 0.5; " +
				"click trigger; wait 1; show", "GAME_SDK_USER=veteran").Split("> show");
			Assert.Contains("UIHeroSkillInfo_Cell(Clone)/txtName: text \"潘达之击\"", screens[1]);
			Assert.Contains("UIHeroSkillInfo_Cell(Clone)/txtDesc: text \"对单个敌人造成150%伤害。\"", screens[1]);
			Assert.Contains("layout/btnEquip/label", screens[1]);
			Assert.DoesNotContain("layout/btnRune", screens[1]);
			Assert.DoesNotContain("layout/btnCompound", screens[1]);
		}

		[Fact]
		public void SellingTwoBenchHeroesAsksForTheHighQualityOneAndPaysTheirPrice()
		{
			using var game = new GameRun();
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click btnSell; wait 1; show; " +
				"click UIHeroSell_HeroList_Cell(Clone)_0; wait 0.3; click UIHeroSell_HeroList_Cell(Clone)_4; wait 0.5; show; " +
				"click btnOk; wait 1; show; click btnOk; wait 2; show", Keeper).Split("> show");
			Assert.Contains("txtPage: text \"5/50\"", screens[1]);
			Assert.DoesNotContain("格罗姆", screens[1]);
			Assert.Contains("txtMoney: text \"1800\"", screens[2]);
			Assert.Contains("txtCount: text \"2\"", screens[2]);
			Assert.Contains("txtContent: text \"您要出售的是高品质伙伴，是否仍要继续？\"", screens[3]);
			Assert.Contains("txtPage: text \"3/50\"", screens[4]);
			Assert.DoesNotContain("雷恩", screens[4]);
			JsonObject data = KeeperState(game);
			Assert.Equal(50000 + 2000 + 400 + 1400, (int)data["user"]["gold"]);
			Assert.Equal(6, data["heros"].AsArray().Count);
		}
	}
}
