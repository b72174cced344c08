/*
 * Plays the world map's side panels: the capital upgrade, the unit menu, guild quests, the
 * leprechaun's events and the victory at a campaign's end. Two setups reach the map. NewCampaign
 * starts the tutorial map and taps through its opening pages. NewStage1Campaign records a tutorial
 * win, restarts the program on the same save so that STAGE1 is open, and starts that map. Tests
 * then set resources or state directly through Ruler and Data, tap the panel, and assert the exact
 * cost taken from TotalResources together with the labels that result. Random outcomes are read
 * from the screen and checked against the state they leave.
 */
using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J24–J27, J29: the world's unit menu, fortress upgrade, guild quest, leprechaun events and campaign end.</summary>
	public class WorldPanelTests
	{
		/// <summary>
		/// Tap script from the main menu to the map list, shared by both setups and run after each
		/// restart.
		/// </summary>
		static readonly string[] ToMaps = { "tap MainMenuButton SHOW_BATTLE_TOP", "wait 1", "tap MainMenuButton SHOW_MAPS", "wait 1" };

		/// <summary>A new campaign on the first map, past its opening and the tactics intro (a tap per page).</summary>
		static Play NewCampaign(Play play)
		{
			// After the map loads, four taps one second apart close the opening and tactics pages.
			return play.Run(ToMaps).Run("tap SelectMapItem TUTORIAL", "wait 10", "tap", "wait 1", "tap", "wait 1", "tap", "wait 1", "tap", "wait 1");
		}

		/// <summary>
		/// A new campaign on an ordinary map (STAGE1, open after a tutorial win): a new start whose new-map notice
		/// a tap closes, then the world's stage popup (a tap), its opening and the first turn.
		/// </summary>
		static Play NewStage1Campaign(Play play)
		{
			// The tutorial win is written into the save before Start, so the new run's menu sees
			// STAGE1 open; the tap with wait 3 closes the new-map notice that the next line
			// checks.
			Data.IncreaseVictory(ZenvonixConstants.STAGES.TUTORIAL);
			play.Start().ToTitle().Run("tap", "wait 8", "tap", "wait 3");
			Assert.False(Host.Find("NewMapNotifController").transform.Find("panel").gameObject.activeInHierarchy);
			// After STAGE1 is chosen, one tap closes its stage popup, and the second 10-second
			// wait covers its opening and first turn.
			return play.Run(ToMaps).Run("tap SelectMapItem STAGE1", "wait 10", "tap", "wait 10");
		}

		[Fact]
		public void UpgradingTheCapitalTakesItsCostAndRaisesItsLevelIncomeAndSprite()
		{
			using (var play = NewCampaign(new Play().ToMenu()))
			{
				Ruler player = WorldController.Instance.GetRuler(0);
				Fortress capital = player.Capital;
				// Adds Resource(1000, 1000) so the level-up is affordable; the cost and the next
				// income are read before the upgrade so they can be compared after it.
				player.AddResources(new Resource(1000, 1000));
				Resource before = player.TotalResources, cost = capital.GetLevelUpCost(), next = capital.NextIncome;
				string sprite = capital.sprite.CurrentSprite.name;

				play.Run("tap " + capital.name, "wait 2", "tap upgradeButton", "wait 1");
				// The panel shows the level the upgrade leads to, LEVEL 2 for a level-1 capital,
				// and the gold part of GetLevelUpCost.
				Assert.Equal("LEVEL 2", Play.Find<UILabel>("UpgradeFortressController/panel/fortressName").text);
				Assert.Equal(cost.gold.ToString(), Play.Find<UILabel>("UpgradeFortressController/panel/costGold").text);
				play.Run("tap UpgradeFortressController UPGRADE", "wait 3");

				// The whole Resource difference is compared; the NextIncome read at level 1
				// becomes the income at level 2, and the sprite name changes with the level.
				Assert.Equal(before - cost, player.TotalResources);
				Assert.Equal(2, capital.Level);
				Assert.Equal(next, capital.Income);
				Assert.NotEqual(sprite, capital.sprite.CurrentSprite.name);
				Assert.False(Host.Find("UpgradeFortressController").transform.Find("panel").gameObject.activeSelf);
			}
		}

		[Fact]
		public void TheUnitMenuHiresExpelsRevivesAndUpgradesForTheirCosts()
		{
			using (var play = NewCampaign(new Play().ToMenu()))
			{
				Ruler player = WorldController.Instance.GetRuler(0);
				player.AddResources(new Resource(5000, 5000));
				HeroPair hero = player.Hero2;
				// Life is set to 0 on the local hero and assigned back to Hero2, making it dead;
				// the local value keeps the hero as set here, so its ReviveCost is read from it
				// later.
				hero.life = 0;
				player.Hero2 = hero;
				player.PickUnit(hero.heroID);
				int count = player.GetTotalUnitCount(1);
				Resource before = player.TotalResources;

				// Closed while it fades in, the menu fades out; opened while it fades out, it fades in.
				play.Run("tap " + player.Capital.name, "wait 2", "tap OrganizeButton SHOW_OR_END");
				UIPanel menu = Play.Find<UIPanel>("UnitMenuController");
				play.Run("tap UnitMenuController CLOSE", "wait 1");
				Assert.Equal(0f, menu.alpha);
				// The second open is closed and reopened in the same frame, so the menu ends at
				// full alpha.
				play.Run("tap OrganizeButton SHOW_OR_END", "wait 1", "tap UnitMenuController CLOSE", "tap OrganizeButton SHOW_OR_END", "wait 1");
				Assert.Equal(1f, menu.alpha);
				// Hiring unit 1 adds one and takes UNIT_COST[1]: a count of 2 becomes 3, and the
				// label reads "HIRED: 3".
				play.Run("tap UnitItem 1/UnitMenuButton UNIT_BUY", "wait 1");
				Assert.Equal(count + 1, player.GetTotalUnitCount(1));
				Assert.Equal(before - ZenvonixConstants.UNIT_COST[1], player.TotalResources);
				Assert.Equal("HIRED: " + (count + 1), Play.Find<UILabel>("UnitItem 1/totalUnit").text);

				play.Run("tap UnitItem 1/UnitMenuButton UNIT_EXPEL", "wait 1");
				// Expel only asks for a confirm; UNIT_EXPEL_OK removes the unit and brings the
				// count back to where it started.
				Assert.True(Host.Find("UnitMenuButton UNIT_EXPEL_OK").activeInHierarchy);
				play.Run("tap UnitMenuButton UNIT_EXPEL_OK", "wait 1");
				Assert.Equal(count, player.GetTotalUnitCount(1));

				before = player.TotalResources;
				// Revive makes Hero2 alive and charges the ReviveCost of the hero as it was set up
				// above.
				play.Run("tap UnitItemHero HERO2/UnitMenuButton UNIT_REVIVE", "wait 2");
				Assert.False(player.Hero2.IsDead());
				Assert.Equal(before - hero.ReviveCost, player.TotalResources);

				before = player.TotalResources;
				// The upgrade cost is indexed by unit and then by current level: from level 1 it
				// is UNIT_UPGRADE_COST[1][1], and the level becomes 2.
				play.Run("tap UnitItem 1/UnitMenuButton UNIT_INFO", "wait 1", "tap UnitStatusMenuButton CONFIRM_UNIT", "wait 1", "tap UnitStatusMenuButton CONFIRM_OK", "wait 1");
				Assert.Equal(2, player.GetCurrentUnitLevel(1));
				Assert.Equal(before - ZenvonixConstants.UNIT_UPGRADE_COST[1][1], player.TotalResources);
				Assert.Equal("LEVEL 2", Play.Find<UILabel>("UnitStatusMenuController/unitLevel").text);

				before = player.TotalResources;
				// The skill cost is indexed by unit 1's Skill1 ID and by the skill's level read
				// before the tap.
				int skill = ZenvonixData.UnitDictionary[1].Skill1, level = player.GetCurrentSkill1Level(1);
				play.Run("tap UnitStatusMenuButton CONFIRM_SKILL", "wait 1", "tap UnitStatusMenuButton CONFIRM_OK", "wait 1");
				Assert.Equal(level + 1, player.GetCurrentSkill1Level(1));
				Assert.Equal(before - ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skill][level], player.TotalResources);

				// A hero's second skill, on its own tab.
				int hero1 = player.Hero1ID;
				level = player.GetCurrentSkill2Level(hero1);
				// TAB_SKILL2 shows the hero's second skill, named from SkillDictionary through the
				// unit's Skill2 ID.
				play.Run("tap UnitItemHero HERO1/UnitMenuButton UNIT_INFO", "wait 1", "tap UnitStatusMenuButton TAB_SKILL2", "wait 1");
				Assert.Equal(ZenvonixData.SkillDictionary[ZenvonixData.UnitDictionary[hero1].Skill2].Name.Capitalize(), Play.Find<UILabel>("UnitStatusMenuController/page skills/skillName").text);
				play.Run("tap UnitStatusMenuButton CONFIRM_SKILL", "wait 1", "tap UnitStatusMenuButton CONFIRM_OK", "wait 1");
				Assert.Equal(level + 1, player.GetCurrentSkill2Level(hero1));
			}
		}

		[Fact]
		public void AGuildQuestTakesOneEPAndPaysItsOutcomeAndWithoutEPTheNotEnoughEPPopupShows()
		{
			using (var play = NewStage1Campaign(new Play().ToMenu()))
			{
				Ruler player = WorldController.Instance.GetRuler(0);
				int ep = player.EP, units = player.Population, items = player.Items.Values.Sum();
				Resource before = player.TotalResources;

				// Beginning a quest with hero slot 1 costs one EP at once, before the outcome is
				// known.
				play.Run("tap CommandButton GUILD", "wait 1", "tap GuildQuestSelectHeroButton 1", "tap GuildQuestBeginButton", "wait 2");
				Assert.Equal(ep - 1, player.EP);
				play.Run("tap", "wait 4");
				string result = Host.Find("result").GetComponent<UILabel>().text;
				play.Run("tap", "wait 3", "tap", "wait 2");
				// The outcome is random: SUCCESSFUL must come with a gain in gold, stone, items or
				// population, and FAILED with none of these.
				bool paid = player.TotalResources.gold > before.gold || player.TotalResources.stone > before.stone || player.Items.Values.Sum() > items || player.Population > units;
				Assert.Equal(result == "SUCCESSFUL", paid);
				Assert.Contains(result, new[] { "SUCCESSFUL", "FAILED" });

				// At 0 EP the begin tap is refused: EP stays 0 and the not-enough-EP panel is
				// active.
				player.ReduceEP(player.EP);
				play.Run("tap GuildQuestBeginButton", "wait 1");
				Assert.Equal(0, player.EP);
				Assert.True(Host.Find("NotEnoughEPController/panel").activeSelf);
				play.Run("tap NotEnoughCloseButton", "wait 1", "tap GuildQuestController CLOSE", "wait 1");
				Assert.False(Host.Find("GuildQuestController").transform.Find("panel").gameObject.activeSelf);
			}
		}

		/// <summary>
		/// Sums both heroes' first and second skill levels, so a potion that moves one skill by one
		/// moves this total by exactly one.
		/// </summary>
		static int Skills(Ruler player)
		{
			return new[] { player.Hero1ID, player.Hero2ID }.Sum(h => player.GetCurrentSkill1Level(h) + player.GetCurrentSkill2Level(h));
		}

		/// <summary>
		/// Finds the T event in the scene and reads its public "panel" field by reflection; the
		/// event counts as open while that panel is active.
		/// </summary>
		static bool Open<T>() where T : RandomEventModule
		{
			var panel = (UIPanel)typeof(T).GetField("panel").GetValue(Object.FindObjectOfType<T>());
			return panel.gameObject.activeSelf;
		}

		/// <summary>
		/// End turn, confirm, then 30 seconds for the computer rulers' turns to run.
		/// </summary>
		static readonly string[] EndTurn = { "tap ConfirmShowButton END_TURN", "wait 1", "tap ConfirmButton CONFIRM", "wait 30" };

		[Fact]
		public void TheLeprechaunDoublesTheIncomeWhereItSitsAndSellsAPotionAndABox()
		{
			using (var play = NewStage1Campaign(new Play().ToMenu()))
			{
				Ruler player = WorldController.Instance.GetRuler(0);
				int skills = Skills(player);
				play.Run(EndTurn);
				// Its first appearance shows the hint once (two pages), and saves that it was seen.
				Assert.True(Host.Find("TutorialLeprechaun/panel").activeSelf);
				play.Run("tap", "wait 1", "tap", "wait 10");
				Assert.True(Data.LoadLeprechaunInfo());
				Fortress capital = player.Capital;
				Assert.True(LeprechaunController.IsLeprechaunInPlayer());
				// The saved leprechaun string ends with ∞ followed by the index of the fortress it
				// sits at, here the capital.
				Assert.EndsWith("∞" + WorldController.Instance.GetFortressIndex(capital), Data.LoadLeprechaun());

				// The potion: drunk, it raises or lowers a hero's skill, or does nothing, as it says.
				Assert.True(Open<RandomEventMysteriousPotion>());
				play.Run("tap RandomEventButton YES", "wait 7");
				string said = Play.Find<UILabel>("RandomEventMysteriousPotion/panel/description").text;
				Assert.DoesNotContain("Should I drink it?", said);
				// The description gives the expected change against the Skills total taken before
				// the turn: "increased" gives +1, "decreased" gives −1, anything else 0.
				Assert.Equal(said.Contains("increased") ? 1 : said.Contains("decreased") ? -1 : 0, Skills(player) - skills);
				play.Run("tap", "wait 2");
				Assert.False(Open<RandomEventMysteriousPotion>());

				play.Run("tap " + capital.name, "wait 2");
				// Where the leprechaun sits, the panel shows double gold income after a color tag;
				// an income of 15 shows "[00FB10]30".
				Assert.Equal("[00FB10]" + capital.Income.gold * 2, Play.Find<UILabel>("LeprechaunController/resourceGold").text);

				// The box, as the leprechaun's other turn-start event: 50 gold for a bundle of items.
				Object.FindObjectOfType<RandomEventMysteriousBox>().Trigger();
				play.Run("wait 1");
				int gold = player.TotalResources.gold, items = player.Items.Values.Sum();
				play.Run("tap RandomEventButton YES", "wait 5");
				// Accepting costs exactly 50 gold and adds at least one item.
				Assert.Equal(gold - 50, player.TotalResources.gold);
				Assert.True(player.Items.Values.Sum() > items);
				play.Run("tap", "wait 2");
				Assert.False(Open<RandomEventMysteriousBox>());
			}
		}

		[Fact]
		public void DefeatingEveryRulerShowsTheVictoryAsksForARatingAndTheMenuPaysTheReward()
		{
			using (var play = NewCampaign(new Play().ToMenu()))
			{
				WorldController world = WorldController.Instance;
				int exp = Data.LoadEXP();
				// Won battles over the rulers' forts, their capitals last, as the battle saves them.
				foreach (int fort in world.GetFortresses().Where(f => f.Owner > 1).OrderBy(f => f.IsCapital).Select(world.GetFortressIndex).ToList())
				{
					// The ruler is fetched again on each pass, because every reload builds a new
					// world.
					Ruler player = WorldController.Instance.GetRuler(0);
					var none = new List<Character> { null, null, null, null, null, null };
					// A winning BattleResult for this fort index is saved, and the reload below
					// applies it.
					Data.SaveBattleResult(new BattleResult(true, new List<Character> { new Character(1, player), null, null, null, null, null }, none, new List<Character>(), new List<Character>(), fort, 0, false, false, player.Items));
					LoadingController.LoadLevel("WorldMap1");
					play.Run("wait 12");
				}
				play.Run("wait 15");
				// After the last capital the victory count for the tutorial is 1, and the panel
				// shows 100 earned points.
				Assert.Equal(1, Data.GetVictoryCount(ZenvonixConstants.STAGES.TUTORIAL));
				Assert.Equal("100", Play.Find<UILabel>("WorldVictoryController/panel/exp/earnedGP").text);
				Assert.Equal("I just finished Tutorial skirmish map. Can you do the same?", Object.FindObjectOfType<FBShareButton>().description);
				Assert.StartsWith("Congratulation for winning the skirmish!", AndroidNativePrompts.Pending);
				play.Run("answer RATED");
				Assert.Contains("market://details", play.Output.ToString());
				Assert.False(Data.ShouldRate());

				play.Run("tap WorldVictoryController OK", "wait 8");
				Assert.Equal("MainMenu", play.Scene);
				// OK returns to the menu and pays the 100 experience, and the stored campaign
				// reward is cleared to null.
				Assert.Equal(exp + 100, Data.LoadEXP());
				Assert.Null(Data.LoadCampaignReward());
			}
		}
	}
}
