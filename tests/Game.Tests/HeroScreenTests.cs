/*
 * Drives the hero screens through GameRun, mostly with the hero-keeper account, splitting the
 * output on "> show" and checking UI texts and sprites. It then reads the account's userData from
 * server-state.json to confirm that gold, heroes, equips and runes were saved. The final test
 * calls GameServer.Process directly. It uses Refusal to send one op with name and value fields and
 * read back its error code, then checks that the refused calls left heroes and equips unchanged.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>The hero list, skills, selling, compounding, equips, refining and runes, from the start command.</summary>
	public class HeroScreenTests
	{
		/// <summary>
		/// Most tests use this account; the hero, equip and rune ids they assert on belong to it.
		/// </summary>
		const string Keeper = "GAME_SDK_USER=hero-keeper";
		/// <summary>
		/// Full path up to the cell suffix, so appending an index and a child name names one hero
		/// list cell.
		/// </summary>
		const string List = "Camera/Anchor/UIHeroList(Clone)/heroListContainer/heroList/Grid/UIHeroList_HeroList_Cell(Clone)_";

		[Fact]
		public void HeroListSortsByQualityThenStarAndShowsTheTappedHero()
		{
			using var game = new GameRun();
			// The pieces are the list, the list after btnSort, the tapped hero, the view after one
			// drag and the view after a second identical drag.
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; show; click btnSort; wait 0.5; show; " +
				"click UIHeroList_HeroList_Cell(Clone)_3; wait 0.5; show; drag heroInfo/Texture -200 0; wait 0.5; show; drag heroInfo/Texture -200 0; wait 0.5; show", Keeper).Split("> show");
			Assert.Contains("layout/btnRune/label: text \"符石\"", screens[1]);
			Assert.Contains("layout/btnCompound/label: text \"合成\"", screens[1]);
			// Before sorting, cell 3 holds one hero and cell 4 the other; after btnSort the second
			// moves up to cell 3.
			Assert.Contains(List + "3/txtName: text \"雷恩\"", screens[1]);
			Assert.Contains(List + "4/txtName: text \"潘达\"", screens[1]);
			Assert.Contains("btnSort/label: text \"星级排序\"", screens[2]);
			Assert.Contains(List + "3/txtName: text \"潘达\"", screens[2]);
			Assert.Contains("content1/txtHeroName: text \"潘达\"", screens[3]);
			Assert.Contains("content1/txtHeroLevel: text \"Lv.20\"", screens[3]);
			Assert.Contains("content1/heroStar/stars/1: sprite \"zjm_xingxing_1\"", screens[3]);
			// The first page shows content1 alone; one drag swaps it for content2 with the stat
			// texts, and the second drag brings content1 back.
			Assert.DoesNotContain("heroInfo/content2", screens[3]);
			Assert.DoesNotContain("heroInfo/content1", screens[4]);
			Assert.Contains("content2/heroProps/txtAttack: text \"417\"", screens[4]);
			Assert.Contains("content2/heroProps/txtDefense: text \"444\"", screens[4]);
			Assert.Contains("content2/heroProps/txtHp: text \"3360\"", screens[4]);
			Assert.Contains("content1/txtHeroName: text \"潘达\"", screens[5]);
		}

		[Fact]
		public void SkillTriggerListsTheHerosSkillsAndLowLevelsHideLockedButtons()
		{
			using var game = new GameRun();
			// The veteran account's third hero is opened and its skill trigger tapped.
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click UIHeroList_HeroList_Cell(Clone)_2; wait 0.5; " +
				"click trigger; wait 1; show", "GAME_SDK_USER=veteran").Split("> show");
			Assert.Contains("UIHeroSkillInfo_Cell(Clone)/txtName: text \"潘达之击\"", screens[1]);
			Assert.Contains("UIHeroSkillInfo_Cell(Clone)/txtDesc: text \"对单个敌人造成150%伤害。\"", screens[1]);
			Assert.Contains("layout/btnEquip/label", screens[1]);
			// Rune and compound buttons are absent for this account, while the equip button stays.
			Assert.DoesNotContain("layout/btnRune", screens[1]);
			Assert.DoesNotContain("layout/btnCompound", screens[1]);
		}

		[Fact]
		public void SellingTwoBenchHeroesAsksForTheHighQualityOneAndPaysTheirPrice()
		{
			using var game = new GameRun();
			// Cells 0 and 4 are picked; the first btnOk raises the high-quality warning and the
			// second confirms it.
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click btnSell; wait 1; show; " +
				"click UIHeroSell_HeroList_Cell(Clone)_0; wait 0.3; click UIHeroSell_HeroList_Cell(Clone)_4; wait 0.5; show; " +
				"click btnOk; wait 1; show; click btnOk; wait 2; show", Keeper).Split("> show");
			// The page count drops from 5 to 3 after the two heroes are sold.
			Assert.Contains("txtPage: text \"5/50\"", screens[1]);
			Assert.DoesNotContain("格罗姆", screens[1]);
			// The price shown for the two picked heroes is 1800, matching the 400 + 1400 added to
			// gold below.
			Assert.Contains("txtMoney: text \"1800\"", screens[2]);
			Assert.Contains("txtCount: text \"2\"", screens[2]);
			Assert.Contains("txtContent: text \"您要出售的是高品质伙伴，是否仍要继续？\"", screens[3]);
			Assert.Contains("txtPage: text \"3/50\"", screens[4]);
			Assert.DoesNotContain("雷恩", screens[4]);
			JsonObject data = (JsonObject)game.Account("hero-keeper")["userData"];
			// 50000 + 2000 is the 52000 the other tests start from, plus the 1800 sale.
			Assert.Equal(50000 + 2000 + 400 + 1400, (int)data["user"]["gold"]);
			// The account holds 8 heroes (see the server test) and keeps 6 after selling two.
			Assert.Equal(6, data["heros"].AsArray().Count);
		}

		[Fact]
		public void CompoundTakesATeamHeroOffThenTurnsTwoHeroesAndTheScrollIntoANewHero()
		{
			using var game = new GameRun();
			// The team hero in cell 2 triggers the take-off dialog. After it is accepted, the
			// compound screen's btnOk is clicked before a second hero is picked; only then is cell
			// 0 chosen and the compound confirmed.
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click UIHeroList_HeroList_Cell(Clone)_2; wait 0.5; " +
				"click btnCompound; wait 1; show; click btnOk; wait 2; click btnCompound; wait 1; click btnOk; wait 1; " +
				"click UIHeroCompound_HeroList_Cell(Clone)_0; wait 1; show; click btnOk; wait 3; show", Keeper).Split("> show");
			Assert.Contains("txtContent: text \"上阵的伙伴不能用来合成，是否下阵？", screens[1]);
			// This disabled-click report comes from the btnOk pressed before cell 0 is picked, and
			// it lands in screens[1] because each piece runs up to the next show.
			Assert.Contains("click: Camera/Anchor/UIHeroCompound(Clone)/btnOk is disabled", screens[1]);
			Assert.Contains("UIHeroCompound(Clone)/heroInfo/txtHeroName: text \"凯特\"", screens[2]);
			Assert.Contains("hero2/iconBox2/txtValue: label \"Lv.1\"", screens[2]);
			// The card's sprite matches heroId 320, which the saved heroes must now hold.
			Assert.Contains("UIRewardCard(Clone)/IconBox/iconSprite: sprite \"1_320\"", screens[3]);
			JsonObject data = (JsonObject)game.Account("hero-keeper")["userData"];
			var heroIds = data["heros"].AsArray().Select(h => (int)h["heroId"]).ToList();
			// Hero 301 is used up, 320 is added, and the scroll leaves the bag with no items.
			Assert.DoesNotContain(301, heroIds);
			Assert.Contains(320, heroIds);
			Assert.Empty(data["bag"]["items"].AsArray());
		}

		[Fact]
		public void EquipScreenPutsOnAndTakesOffGearAndSavesItOnLeaving()
		{
			using var game = new GameRun();
			// Cell 1 of the equip list is put on, the weapon in slot 0 is dropped, and btnHome
			// leaves the screen so the changes are saved.
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; show; click btnEquip; wait 1; " +
				"click UIHeroEquip_EquipList_Cell(Clone)_1; wait 1; show; click UIHeroEquip_EquippedList_Cell(Clone)_0/bxSelected/btnDrop; wait 1; show; " +
				"click btnHome; wait 2; show", Keeper).Split("> show");
			Assert.Contains("content1/txtPower: text \"战力:1216\"", screens[1]);
			Assert.Contains("UIHeroEquip_EquippedList_Cell(Clone)_2/iconBox/iconSprite: sprite \"0_equip1003\"", screens[2]);
			Assert.Contains("heroProps/txtEffects: text \"防御 +23\\n生命 +50\"", screens[2]);
			Assert.Contains("UIHeroEquip_EquippedList_Cell(Clone)_0/iconBox/txtTip: text \"武器\"", screens[3]);
			Assert.Contains("UIDialogMessage(Clone)/txtContent: text \"攻击-25\"", screens[3]);
			// Power rises from 1216 to 1232 only after the equip screen is left.
			Assert.Contains("content1/txtPower: text \"战力:1232\"", screens[4]);
			JsonObject data = (JsonObject)game.Account("hero-keeper")["userData"];
			var wearer = data["bag"]["equips"].AsArray().ToDictionary(e => (int)e["id"], e => (int)e["heroId"]);
			// Equip 80101 is off (heroId 0) and 80103 is worn by hero 80001.
			Assert.Equal(0, wearer[80101]);
			Assert.Equal(80001, wearer[80103]);
		}

		[Fact]
		public void RefiningRaisesTheEquipLevelForItsGoldAndAShortfallAsksToGoEarnGold()
		{
			using var game = new GameRun();
			// The first btnUpgrade opens the refine screen and the second refines at cost 100; a
			// further refine on cell 1 fails for lack of gold.
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click btnEquip; wait 1; click btnUpgrade; wait 1; show; " +
				"click btnUpgrade; wait 2; show; click UIHeroEquipUpgrade_EquipList_Cell(Clone)_1; wait 0.5; click btnUpgrade; wait 1; show", Keeper).Split("> show");
			Assert.Contains("UIHeroEquipUpgrade(Clone)/txtCost: text \"100\"", screens[1]);
			Assert.Contains("heroInfo/txtLevel: text \"LV.1\"", screens[1]);
			Assert.Contains("heroInfo/txtLevel: text \"LV.2\"", screens[2]);
			Assert.Contains("bxProps/txtEffectMain: text \"攻击+30\"", screens[2]);
			Assert.Contains("UIHeroEquipUpgrade(Clone)/txtCost: text \"200\"", screens[2]);
			Assert.Contains("此次操作所需金币不足，可以通过酒馆招募商城购买核桃", screens[3]);
			JsonObject data = (JsonObject)game.Account("hero-keeper")["userData"];
			// Only the single 100-gold refine is charged; the failed one costs nothing.
			Assert.Equal(52000 - 100, (int)data["user"]["gold"]);
			// Equip 80104, the one the failed refine picked, stays at level 1, and the server test
			// gets user.goldNotEnough for it as well.
			Assert.Equal(1, (int)data["bag"]["equips"].AsArray().First(e => (int)e["id"] == 80104)["level"]);
		}

		[Fact]
		public void RuneScreenSetsARuneInASlotAndSavesItOnLeaving()
		{
			using var game = new GameRun();
			// Tapping rune cell 0 sets it in the first slot, and btnHome leaves the screen, which
			// saves the change.
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click btnRune; wait 1; " +
				"click UIHeroRune_RuneList_Cell(Clone)_0; wait 1; show; click btnHome; wait 2; show", Keeper).Split("> show");
			Assert.Contains("UIHeroRune_EquippedList_Cell(Clone)_0/iconBox/iconSprite: sprite \"0_rune2002\"", screens[1]);
			Assert.Contains("heroProps/txtRuneName: text \"守护符石\"", screens[1]);
			// Power after leaving differs from the equip test's 1216 start, showing the rune's
			// effect was applied.
			Assert.Contains("content1/txtPower: text \"战力:1231\"", screens[2]);
			JsonObject data = (JsonObject)game.Account("hero-keeper")["userData"];
			// The rune set in the slot is saved with hero 80001 as its wearer.
			Assert.Equal(80001, (int)data["bag"]["runes"].AsArray().First(r => (int)r["id"] == 80202)["heroId"]);
		}

		[Fact]
		public void RuneScreenRefusesASecondRuneOfAKindWithItsMessage()
		{
			using var game = new GameRun();
			// The same rune cell is tapped twice, so the second tap tries a rune of a kind already
			// set.
			string output = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click btnRune; wait 1; " +
				"click UIHeroRune_RuneList_Cell(Clone)_2; wait 1; click UIHeroRune_RuneList_Cell(Clone)_2; wait 1; show", Keeper);
			Assert.Contains("Anchor/UIDialogMessage(Clone)/txtContent: text \"已镶嵌相同的符石\"", output.Split("> show")[1]);
		}

		[Fact]
		public void RuneUpgradeWithAZeroOddsStuffFailsUsesItUpAndRaisesTheLuck()
		{
			using var game = new GameRun();
			// The stuff picked from cell 0 has zero odds, so the upgrade fails; btnOk confirms it.
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click btnRune; wait 1; click btnUpgrade; wait 1; show; " +
				"click btnUpgrade; wait 1; click UIHeroRuneUpgrade_RuneList_Cell(Clone)_0; wait 1; show; click btnOk; wait 2; show", Keeper).Split("> show");
			Assert.Contains("UIHeroRuneList(Clone)/heroInfo/txtName: text \"守护符石\"", screens[1]);
			Assert.Contains("txtStuffTip: text \"升级成功率：0.00%（幸运+0.00%）\"", screens[2]);
			Assert.Contains("UIHeroRuneUpgrade(Clone)/txtCost: text \"400\"", screens[2]);
			// The failure message names a 1% luck gain, which is saved as runeOdds 100.
			Assert.Contains("txtContent: text \"升级失败\\n下次升级成功率+1%\"", screens[3]);
			Assert.Contains("effectPanel/txtLevel: text \"LV.1\"", screens[3]);
			JsonObject data = (JsonObject)game.Account("hero-keeper")["userData"];
			Assert.Equal(100, (int)data["extend"]["runeOdds"]);
			Assert.Equal(52000 - 400, (int)data["user"]["gold"]);
			// The failed upgrade uses up the stuff, leaving three runes.
			Assert.Equal(3, data["bag"]["runes"].AsArray().Count);
		}
			/// <summary>
			/// The hero-lucky account starts with full luck, so the same steps end in success.
			/// </summary>
			[Fact]
		public void RuneUpgradeOnFullLuckSucceedsAndRaisesTheLevelAndCost()
		{
			using var game = new GameRun();
			var screens = game.Run(GameRun.Home + "; click BtnMenuHero; wait 1; click btnRune; wait 1; click btnUpgrade; wait 1; " +
				"click btnUpgrade; wait 1; click UIHeroRuneUpgrade_RuneList_Cell(Clone)_0; wait 1; show; click btnOk; wait 3; show", "GAME_SDK_USER=hero-lucky").Split("> show");
			// The base odds and the full luck are both shown; the upgrade still succeeds.
			Assert.Contains("txtStuffTip: text \"升级成功率：28.80%（幸运+100.00%）\"", screens[1]);
			Assert.Contains("effectPanel/txtLevel: text \"LV.2\"", screens[2]);
			Assert.Contains("effectPanel/txtEffects: text \"防御 +12\"", screens[2]);
			Assert.Contains("UIHeroRuneUpgrade(Clone)/txtCost: text \"600\"", screens[2]);
			// No rune list cells are shown after the successful upgrade.
			Assert.DoesNotContain("UIHeroRuneUpgrade_RuneList_Cell", screens[2]);
		}

		/// <summary>
		/// Fields alternate name and value, so an odd count would index past the end; the returned
		/// value is the response's error code.
		/// </summary>
		static string Refusal(GameServer.GameServer server, string token, int op, params string[] fields)
		{
			var request = new Dictionary<string, string> { ["op"] = op.ToString(), ["token"] = token };
			for (int i = 0; i < fields.Length; i += 2) request[fields[i]] = fields[i + 1];
			return (string)server.Process(request)["error"];
		}

		[Fact]
		public void ServerRefusesGearAndHeroesTheRulesForbid()
		{
			// Builds the server in process over the repository's Assets; its Account reads the
			// same in-memory state the requests change.
			var server = new GameServer.GameServer(new GameServer.StandInSettings { AssetsPath = Path.Combine(GameRun.RepoRoot, "Assets") }, () => 0, () => 0);
			string token = (string)server.Process(new Dictionary<string, string> { ["op"] = "101", ["person"] = "hero-keeper" })["data"]["token"];
			// A rune cannot devour itself, two runes of one kind cannot go on one hero, and a sale
			// cannot include a team hero.
			Assert.Equal("rune.devourErr", Refusal(server, token, 1801, "runeId", "80202", "devourIds", "80202"));
			Assert.Equal("rune.sameKind", Refusal(server, token, 1803, "heroId", "80005", "runeIds", "80203,80204"));
			Assert.Equal("hero.inTeam", Refusal(server, token, 304, "sellIds", "80006,80001"));
			// Formula 90 with these two heroes is refused, and an equip list holding an unknown id
			// is refused as not found.
			Assert.Equal("hero.formulaErr", Refusal(server, token, 303, "formulaId", "90", "composeIds", "80004,80006"));
			Assert.Equal("equip.notFound", Refusal(server, token, 501, "heroId", "80002", "equipIds", "80101,99999"));
			Assert.Equal("user.goldNotEnough", Refusal(server, token, 502, "equipId", "80104"));
			JsonObject data = (JsonObject)server.Account("hero-keeper")["userData"];
			// After all the refusals the account still has its 8 heroes, and 80104 is still
			// unworn.
			Assert.Equal(8, data["heros"].AsArray().Count);
			Assert.Equal(0, (int)data["bag"]["equips"].AsArray().First(e => (int)e["id"] == 80104)["heroId"]);
		}
	}
}
