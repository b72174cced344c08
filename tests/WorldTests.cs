/*
 * Drives the world map through whole runs. The runs cover choosing maps, saving and resuming a
 * campaign, ending turns, panning the camera and tapping forts, attacks and battle results, the
 * three tactics, and the weather clock. The same two setups as in the panel tests reach a map.
 * Continue restarts the program on the same save and re-enters a map, which is how resumed state
 * is checked. Battles are not played: results are written through Data.SaveBattleResult and
 * applied by a world reload, so the world's handling of wins, losses and rewards is tested on its
 * own. Random outcomes are checked against the state they leave.
 */
using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J18–J23, J28: map select, the world's start and resume, turns, the map under the finger, attacks, tactics and the weather clock.</summary>
	public class WorldTests
	{
		[Fact]
		public void TheMapListMarksLockedMapsAndTheFirstMapOpensItsWorld()
		{
			using (var play = new Play().ToMenu())
			{
				play.Run("tap MainMenuButton SHOW_BATTLE_TOP", "wait 1", "tap MainMenuButton SHOW_MAPS", "wait 1");
				// The tutorial map shows no lock icon, while STAGE2, with no wins yet, shows its
				// lock.
				Assert.False(Host.Find("SelectMapItem TUTORIAL").transform.Find("lockIcon").gameObject.activeSelf);
				Assert.True(Host.Find("SelectMapItem STAGE2/lockIcon").activeSelf);
				play.Run("tap SelectMapItem STAGE2", "wait 1");
				// Tapping a locked map leaves the main menu in place.
				Assert.Equal("MainMenu", play.Scene);
				play.Run("tap SelectMapItem TUTORIAL", "wait 8");
				Assert.Equal("WorldMap1", play.Scene);
				// Choosing the tutorial map saves 0 as the last stage.
				Assert.Equal(0, Data.GetLastStage());
			}
		}

		/// <summary>
		/// Tap script from the main menu to the map list, shared by the setups and by Continue.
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
			// The tutorial win is saved before the restart so STAGE1 is open; the tap with wait 3
			// closes the new-map notice.
			Data.IncreaseVictory(ZenvonixConstants.STAGES.TUTORIAL);
			play.Start().ToTitle().Run("tap", "wait 8", "tap", "wait 3");
			Assert.False(Host.Find("NewMapNotifController").transform.Find("panel").gameObject.activeInHierarchy);
			// One tap closes the stage popup, and the 10-second wait covers the opening and first
			// turn.
			return play.Run(ToMaps).Run("tap SelectMapItem STAGE1", "wait 10", "tap", "wait 10");
		}

		[Fact]
		public void TheCampaignResumesAsSavedAndTheOptionsQuitWithOrWithoutSaving()
		{
			using (var play = NewCampaign(new Play().ToMenu()))
			{
				string saved = Data.LoadCampaign();
				string gold = Play.Find<UILabel>("TopBarController/gold").text;
				// The campaign saved on entry equals WorldController's ToString, so string
				// equality compares whole worlds here.
				Assert.Equal(saved, WorldController.Instance.ToString());

				play.Start().ToTitle().Run("tap", "wait 5").Run(ToMaps).Run("tap SelectMapItem TUTORIAL", "wait 10");
				Assert.Equal("WorldMap1", play.Scene);
				// A restart and the same map choice restore the saved world, and its gold label,
				// unchanged.
				Assert.Equal(saved, WorldController.Instance.ToString());
				Assert.Equal(gold, Play.Find<UILabel>("TopBarController/gold").text);

				WorldController.Instance.GetRuler(0).AddResources(new Resource(100, 0));
				play.Run("tap OptionButton Option", "wait 1", "tap OptionButton MainMenu", "wait 1", "tap ConfirmExitButton YES", "wait 5");
				Assert.Equal("MainMenu", play.Scene);
				string kept = Data.LoadCampaign();
				// Quitting through MainMenu saves, so the 100 added gold makes the stored campaign
				// differ from the first one.
				Assert.NotEqual(saved, kept);

				play.Run(ToMaps).Run("tap SelectMapItem TUTORIAL", "wait 10");
				WorldController.Instance.GetRuler(0).AddResources(new Resource(100, 0));
				play.Run("tap OptionButton Option", "wait 1", "tap OptionButton MainMenuNoSave", "wait 5");
				Assert.Equal("MainMenu", play.Scene);
				// MainMenuNoSave drops the second 100 gold, and the stored campaign stays as kept.
				Assert.Equal(kept, Data.LoadCampaign());
			}
		}

		[Fact]
		public void EndingTheTurnLetsTheComputerRulersActThenPaysIncomeRefreshesEPAndMovesTheClock()
		{
			using (var play = NewStage1Campaign(new Play().ToMenu()))
			{
				WorldController world = WorldController.Instance;
				Ruler player = world.GetRuler(0);
				int ep = player.EP;
				Resource before = player.TotalResources;
				// Snapshots of the other rulers and the clock's first field are taken to prove
				// later that they changed.
				string[] others = world.GetRulers().Skip(1).Select(r => r.ToString()).ToArray();
				string clock = Data.LoadWeather().Split('|')[0];
				// Three EP are spent so the check below shows EP refilled to its starting value.
				player.ReduceEP(3);

				play.Run("tap ConfirmShowButton END_TURN", "wait 1");
				Assert.Equal("Are you sure want to end your turn?", Play.Find<UILabel>("ConfirmPanel/text").text);
				play.Run("tap ConfirmButton CONFIRM", "wait 1");
				Assert.False(world.IsPlayerTurn);
				// End turn is off on the computer's turn.
				play.Run("tap ConfirmShowButton END_TURN", "wait 1");
				Assert.False(Object.FindObjectOfType<ConfirmWindowController>().ConfirmPanel.activeSelf);
				// At the round's end the leprechaun shows up, with its hint (two pages).
				play.Run("wait 30", "tap", "wait 1", "tap", "wait 10");

				Assert.True(world.IsPlayerTurn);
				// Each computer ruler's string must differ from its snapshot taken before the
				// turn.
				Assert.All(world.GetRulers().Skip(1).Select((r, i) => r.ToString() != others[i]), Assert.True);
				Assert.Equal(ep, player.EP);
				Assert.Equal(ep.ToString(), Play.Find<UILabel>("TopBarController/ep").text);
				// The income, and what the leprechaun may add.
				Resource paid = before + player.GetIncome();
				// Totals are checked with >= against before plus GetIncome; 100 gold before with
				// 20 income needs at least 120.
				Assert.True(player.TotalResources.gold >= paid.gold && player.TotalResources.stone >= paid.stone);
				Assert.Equal(player.TotalResources.gold.ToString(), Play.Find<UILabel>("TopBarController/gold").text);
				// The first field of the weather string changes as the turn passes.
				Assert.NotEqual(clock, Data.LoadWeather().Split('|')[0]);
			}
		}

		[Fact]
		public void DraggingPansWithinTheMapAndTappingAFortShowsItsLevelTroopsAndActions()
		{
			using (var play = NewCampaign(new Play().ToMenu()))
			{
				Transform camera = Camera.main.transform;
				Vector3 start = camera.position;
				play.Run("drag screen -100 -100");
				// A drag of −100, −100 moves the camera up on both axes.
				Assert.True(camera.position.x > start.x && camera.position.y > start.y);
				play.Run("drag screen -5000 -5000");
				// A huge drag stops at the map's edge: x = 960 − 240·1280/720 ≈ 533.33 and y = 640
				// − 240 = 400, within two decimals.
				Assert.Equal(960f - 240f * 1280f / 720f, camera.position.x, 2);
				Assert.Equal(640f - 240f, camera.position.y, 2);

				Fortress capital = WorldController.Instance.GetPlayerCapital(0);
				play.Run("tap " + capital.name, "wait 2");
				// Tapping the capital selects it; its label shows LEVEL 1 and the number of
				// non-null unit slots, and the organize button becomes active.
				Assert.Equal(capital, WorldController.Instance.SelectedFortress);
				Assert.Equal("LEVEL 1", Play.Find<UILabel>(capital.name + "/LevelUnitLabel 1/panel/level").text);
				Assert.Equal(capital.Units.Count(u => u != null).ToString(), Play.Find<UILabel>(capital.name + "/LevelUnitLabel 1/panel/unit").text);
				Assert.True(Host.Find("OrganizeButton SHOW_OR_END").activeInHierarchy);
			}
		}

		/// <summary>Continues the saved campaign after a new start of the program.</summary>
		static Play Continue(Play play, string map = "TUTORIAL")
		{
			// The 3-second wait only reaches the map, and callers add their own wait for any
			// result to be applied.
			return play.Start().ToTitle().Run("tap", "wait 5").Run(ToMaps).Run("tap SelectMapItem " + map, "wait 3");
		}

		[Fact]
		public void AnAttackLoadsTheBattleAndItsSavedResultIsAppliedOnTheNextWorldLoad()
		{
			using (var play = NewStage1Campaign(new Play().ToMenu()))
			{
				WorldController world = WorldController.Instance;
				Fortress capital = world.GetPlayerCapital(0), target = capital.GetEnemyNeighbors()[0];
				// target is the capital's first enemy neighbour, and far is an enemy fort that is
				// not adjacent to the capital.
				Fortress far = world.GetFortresses().First(f => !f.IsOwnedByPlayer && !capital.neighbors.Contains(f));
				play.Run("tap " + capital.name, "wait 1", "tap InvadeButton INVADE_ON", "wait 1", "tap " + far.name, "wait 1");
				Assert.Equal(-30f, target.transform.position.z);
				// In invade mode, tapping the far fort sets no target; the z of −30 is asserted on
				// the neighbour.
				Assert.Null(world.TargetFortress);
				play.Run("tap " + target.name, "wait 1");
				int[] defenders = target.Units.Where(u => u != null).Select(u => u.ID).ToArray();
				Assert.Equal(target.Units[0].PortraitName, Play.Find<UISprite>("EnemyInfoController/panel/slot 1/unit").spriteName);
				// Defender IDs and the fight's index, weather and type are read before the scene
				// changes, to compare with what Communicator carries into the battle.
				var fight = (world.GetFortressIndex(target), world.clockController.CurrentWeather, target.type);
				play.Run("tap FortressInfoButton ATTACK", "wait 6");
				Assert.Equal("BattleSimulator", play.Scene);
				// The capital's attackers are units 1 and 2.
				Assert.Equal(new[] { 1, 2 }, Communicator.Allies.Where(u => u != null).Select(u => u.ID));
				Assert.Equal(defenders, Communicator.Enemies.Where(u => u != null).Select(u => u.ID));
				Assert.Equal(fight, (Communicator.FortressIndex, Communicator.CurrentWeather, Communicator.FortressType));
				// The result saved while the battle is loading already marks the attacker as
				// losing.
				Assert.False(Data.LoadBattleResult().isAttackerWin);

				// Leaving the battle loses it: the attackers come home.
				Continue(play, "STAGE1").Run("wait 5");
				world = WorldController.Instance;
				Assert.Equal("Invasion failed", world.notifDesc.text);
				Assert.StartsWith(world.GetRuler(0).Population + "/", Play.Find<UILabel>("TopBarController/population").text);
				Assert.Null(Data.LoadBattleResult());
				Assert.Equal(2, world.GetPlayerCapital(0).Units.Count(u => u != null));

				// Won battles over a ruler's two forts, the capital last, as the battle saves them.
				Ruler player = world.GetRuler(0);
				// Expected gold is the current gold plus the capital claim reward plus 2 × 40 from
				// the two saved battle rewards, one per fort.
				Resource gold = player.TotalResources + ZenvonixConstants.CAPITAL_CLAIM_REWARD + new Resource(80, 0);
				// Hero1 survives in each saved result, and the check below expects one life lost
				// per battle: life − 2 after two forts.
				int life = player.Hero1.life;
				// Ruler 1's forts, non-capital first, as indices fixed by ToList before the
				// reloads.
				foreach (int fort in world.GetRuler(1).Forts.OrderBy(f => f.IsCapital).Select(world.GetFortressIndex).ToList())
				{
					var units = new List<Character> { new Character(1, player), null, null, null, null, null };
					var none = new List<Character> { null, null, null, null, null, null };
					Data.SaveBattleResult(new BattleResult(true, units, none, new List<Character> { new Character(player.Hero1ID, player) }, new List<Character>(), fort, 0, false, false, player.Items));
					Data.SaveBattleRewards(new BattleReward { ResourceReward = new Resource(40, 0) }, null);
					LoadingController.LoadLevel("WorldMap1");
					play.Run("wait 12");
					// World and player are fetched again from the reloaded scene.
					world = WorldController.Instance;
					player = world.GetRuler(0);
					Assert.Equal(1, world.GetFortresses()[fort].Owner);
				}
				Assert.StartsWith("Has defeated", world.notifDesc.text);
				Assert.True(world.GetRuler(1).IsDefeated);
				Assert.Equal(gold.gold, player.TotalResources.gold);
				Assert.Equal(life - 2, player.Hero1.life);
				Assert.Null(Data.LoadBattleResult());

				// An empty target is taken at once.
				Fortress from = player.Forts.First(f => f != world.GetPlayerCapital(0) && !f.IsEmpty), empty = from.GetEnemyNeighbors().First(world.CanAttackFortress);
				// An attackable enemy neighbour of a manned player fort is emptied and EP is set
				// to 3; the attack takes it without a battle and uses all three EP.
				empty.ClearUnits(true);
				player.EP = 3;
				play.Run("tap " + from.name, "wait 1", "tap InvadeButton INVADE_ON", "wait 1", "tap " + empty.name, "wait 1", "tap FortressInfoButton ATTACK", "wait 6");
				Assert.Equal(1, empty.Owner);
				Assert.Equal("Invasion Success", world.notifDesc.text);
				Assert.Equal(0, player.EP);
				Assert.StartsWith(player.Population + "/", Play.Find<UILabel>("TopBarController/population").text);
			}
		}

		[Fact]
		public void TacticsIntroduceThemselvesOnceSpendTheirEPAndChangeTheFortAsRolled()
		{
			using (var play = new Play().ToMenu())
			{
				foreach (var stage in new[] { ZenvonixConstants.STAGES.TUTORIAL, ZenvonixConstants.STAGES.STAGE1, ZenvonixConstants.STAGES.STAGE2, ZenvonixConstants.STAGES.STAGE3 })
					Data.IncreaseVictory(stage);
				// STAGE1 (open after the tutorial win): its stage popup closes on a tap; the intro follows the first turn.
				play.Run(ToMaps).Run("tap SelectMapItem STAGE1", "wait 10", "tap", "wait 10", "tap", "wait 1");
				var intro = Object.FindObjectOfType<TutorialTactics>();
				// The four dialogs appear in this order: quest, scout, riot, assassin, and each is
				// closed by two taps.
				foreach (UISprite dialog in new[] { intro.dialogQuest, intro.dialogScout, intro.dialogRiot, intro.dialogAssassin })
				{
					Assert.True(dialog.gameObject.activeInHierarchy);
					play.Run("tap", "wait 0.5", "tap", "wait 1");
				}
				Assert.False(intro.panel.gameObject.activeSelf);
				// Show returns null once the intro has been seen.
				Assert.Null(intro.Show());

				WorldController world = WorldController.Instance;
				Ruler player = world.GetRuler(0);
				Fortress[] enemies = world.GetFortresses().Where(f => !f.IsOwnedByPlayer && !f.IsEmpty).ToArray();
				play.Run("tap ScoutButton SCOUT_ON", "wait 1", "tap " + enemies[0].name, "wait 3");
				Assert.True(enemies[0].IsScouted);
				// Scouting the first manned enemy fort marks it as scouted, leaves 4 EP and shows
				// its units under the enemies title.
				Assert.Equal(4, player.EP);
				Assert.Equal("ENEmIES", Play.Find<UILabel>("UnitFormationController/panel/title").text);

				int held = enemies[1].Units.Count(u => u != null);
				play.Run("tap ScoutButton SCOUT_OFF", "wait 1", "tap CommandButton TACTICS", "wait 1", "tap RiotButton RIOT_ON", "wait 1", "tap " + enemies[1].name, "wait 5");
				// Riot spends 2 more EP (4 → 2), and its result text follows IsRioted.
				Assert.Equal(2, player.EP);
				Assert.Equal(enemies[1].IsRioted ? "RIOT" : "FAILED", Object.FindObjectOfType<RiotAnimationController>().resultText.text);

				play.Run("tap CommandButton TACTICS", "wait 1", "tap AssassinateButton ASSASSINATE_ON", "wait 1", "tap " + enemies[1].name, "wait 1");
				// At 2 EP the assassination does not go ahead: EP stays at 2 and hint 0 shows;
				// with EP set to 3, the next tap spends all three.
				Assert.Equal(2, player.EP);
				Assert.True(Host.Find("HintPanelController/panel/hint 0").activeInHierarchy);

				player.EP = 3;
				play.Run("tap " + enemies[1].name, "wait 5");
				// killed counts the unit slots emptied; SUCCESS means at least one, and the count
				// stays within 0 to 2.
				int killed = held - enemies[1].Units.Count(u => u != null);
				Assert.Equal(0, player.EP);
				Assert.Equal(killed > 0 ? "SUCCESS" : "FAILED", Object.FindObjectOfType<AssassinateAnimationController>().resultText.text);
				Assert.InRange(killed, 0, 2);
			}
		}

		[Fact]
		public void TheClockShowsTheStageWeathersAChangeIsAnnouncedAndTheInfoPopupsOpenOnPress()
		{
			using (var play = NewStage1Campaign(new Play().ToMenu()))
			{
				WorldController world = WorldController.Instance;
				ClockController clock = world.clockController;
				string[] weathers = Data.LoadWeather().Split('|').Skip(1).ToArray();
				// The weather string is the clock field followed by one weather per slot; STAGE1's
				// slots use only weathers 1 and 3, each drawn as a jewel_ sprite.
				Assert.Equal(new[] { "1", "3" }, weathers.Distinct().OrderBy(w => w));
				Assert.Equal(weathers.Select(w => "jewel_" + w), clock.jewels.Select(j => j.CurrentSprite.name));

				Fortress capital = world.GetPlayerCapital(0);
				play.Run("tap " + capital.name, "wait 1", "tap FortificationButton", "wait 0.2");
				// The fortification popup shows the level on a tap and closes itself within 2
				// seconds.
				Assert.Equal("LEVEL 1", Play.Find<UILabel>("FortificationButton/panel/level").text);
				play.Run("wait 2");
				Assert.False(Host.Find("FortificationButton").transform.Find("panel").gameObject.activeSelf);
				play.Run("tap WeatherInfoButton", "wait 0.2");
				// ACTIVE only when the capital's region is the current weather.
				Assert.Equal(capital.Region == clock.CurrentWeather ? "ACTIVE" : "INACTIVE", Play.Find<UILabel>("WeatherInfoButton/panel/activeLabel").text);
				play.Run("wait 2");
				Assert.False(Host.Find("WeatherInfoButton").transform.Find("panel").gameObject.activeSelf);

				// Three rounds on, the next one turns the clock to its second weather.
				for (int i = 0; i < 3; i++)
					clock.ProgressClock();
				// After the three ProgressClock calls, one more round reaches the second slot; the
				// two taps close the two-page hint that shows at the round's end, as in the turn
				// test.
				play.Run("tap fortressReleaseButton", "wait 1", "tap ConfirmShowButton END_TURN", "wait 1", "tap ConfirmButton CONFIRM", "wait 40", "tap", "wait 1", "tap", "wait 15");
				// weathers[1] is the clock's second slot. The icon, the notice built from its
				// phenomenon and region names, and the forts' particles all follow it.
				int weather = int.Parse(weathers[1]);
				Assert.Equal(weather, clock.CurrentWeather);
				Assert.Equal("weather_" + weather, clock.weatherIcon.CurrentSprite.name);
				Assert.Equal(ZenvonixConstants.WEATHER_PHENOMENON_NAME[weather] + " may occur in " + ZenvonixConstants.WEATHER_REGION_NAME[weather] + " region", world.notifDesc.text);
				// A fort's particle effect is active only in forts of that region.
				Assert.All(world.GetFortresses(), f => Assert.Equal(f.Region == weather, f.GetComponentInChildren<ParticleSystem>(true).gameObject.activeSelf));
			}
		}
	}
}
