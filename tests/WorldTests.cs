using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J18–J21: map select, the world's start and resume, turns, and the map under the finger.</summary>
	public class WorldTests
	{
		[Fact]
		public void TheMapListMarksLockedMapsAndTheFirstMapOpensItsWorld()
		{
			using (var play = new Play().ToMenu())
			{
				play.Run("tap MainMenuButton SHOW_BATTLE_TOP", "wait 1", "tap MainMenuButton SHOW_MAPS", "wait 1");
				Assert.False(Host.Find("SelectMapItem TUTORIAL").transform.Find("lockIcon").gameObject.activeSelf);
				Assert.True(Host.Find("SelectMapItem STAGE2/lockIcon").activeSelf);
				play.Run("tap SelectMapItem STAGE2", "wait 1");
				Assert.Equal("MainMenu", play.Scene);
				play.Run("tap SelectMapItem TUTORIAL", "wait 8");
				Assert.Equal("WorldMap1", play.Scene);
				Assert.Equal(0, Data.GetLastStage());
			}
		}

		static readonly string[] ToMaps = { "tap MainMenuButton SHOW_BATTLE_TOP", "wait 1", "tap MainMenuButton SHOW_MAPS", "wait 1" };

		/// <summary>A new campaign on the first map, past its opening and the tactics intro (a tap per page).</summary>
		static Play NewCampaign(Play play)
		{
			return play.Run(ToMaps).Run("tap SelectMapItem TUTORIAL", "wait 10", "tap", "wait 1", "tap", "wait 1", "tap", "wait 1", "tap", "wait 1");
		}

		[Fact]
		public void TheCampaignResumesAsSavedAndTheOptionsQuitWithOrWithoutSaving()
		{
			using (var play = NewCampaign(new Play().ToMenu()))
			{
				string saved = Data.LoadCampaign();
				string gold = Play.Find<UILabel>("TopBarController/gold").text;
				Assert.Equal(saved, WorldController.Instance.ToString());

				play.Start().ToTitle().Run("tap", "wait 5").Run(ToMaps).Run("tap SelectMapItem TUTORIAL", "wait 10");
				Assert.Equal("WorldMap1", play.Scene);
				Assert.Equal(saved, WorldController.Instance.ToString());
				Assert.Equal(gold, Play.Find<UILabel>("TopBarController/gold").text);

				WorldController.Instance.GetRuler(0).AddResources(new Resource(100, 0));
				play.Run("tap OptionButton Option", "wait 1", "tap OptionButton MainMenu", "wait 1", "tap ConfirmExitButton YES", "wait 5");
				Assert.Equal("MainMenu", play.Scene);
				string kept = Data.LoadCampaign();
				Assert.NotEqual(saved, kept);

				play.Run(ToMaps).Run("tap SelectMapItem TUTORIAL", "wait 10");
				WorldController.Instance.GetRuler(0).AddResources(new Resource(100, 0));
				play.Run("tap OptionButton Option", "wait 1", "tap OptionButton MainMenuNoSave", "wait 5");
				Assert.Equal("MainMenu", play.Scene);
				Assert.Equal(kept, Data.LoadCampaign());
			}
		}

		[Fact]
		public void EndingTheTurnLetsTheComputerRulersActThenPaysIncomeRefreshesEPAndMovesTheClock()
		{
			using (var play = NewCampaign(new Play().ToMenu()))
			{
				WorldController world = WorldController.Instance;
				Ruler player = world.GetRuler(0);
				int ep = player.EP;
				Resource before = player.TotalResources;
				string[] others = world.GetRulers().Skip(1).Select(r => r.ToString()).ToArray();
				string clock = Data.LoadWeather().Split('|')[0];
				player.ReduceEP(3);

				play.Run("tap ConfirmShowButton END_TURN", "wait 1");
				Assert.Equal("Are you sure want to end your turn?", Play.Find<UILabel>("ConfirmPanel/text").text);
				play.Run("tap ConfirmButton CONFIRM", "wait 1");
				Assert.False(world.IsPlayerTurn);
				play.Run("wait 30");

				Assert.True(world.IsPlayerTurn);
				Assert.All(world.GetRulers().Skip(1).Select((r, i) => r.ToString() != others[i]), Assert.True);
				Assert.Equal(ep, player.EP);
				Assert.Equal(ep.ToString(), Play.Find<UILabel>("TopBarController/ep").text);
				// The income, and what the leprechaun may add.
				Resource paid = before + player.GetIncome();
				Assert.True(player.TotalResources.gold >= paid.gold && player.TotalResources.stone >= paid.stone);
				Assert.Equal(player.TotalResources.gold.ToString(), Play.Find<UILabel>("TopBarController/gold").text);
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
				Assert.True(camera.position.x > start.x && camera.position.y > start.y);
				play.Run("drag screen -5000 -5000");
				Assert.Equal(960f - 240f * 1280f / 720f, camera.position.x, 2);
				Assert.Equal(640f - 240f, camera.position.y, 2);

				Fortress capital = WorldController.Instance.GetPlayerCapital(0);
				play.Run("tap " + capital.name, "wait 2");
				Assert.Equal(capital, WorldController.Instance.SelectedFortress);
				Assert.Equal("LEVEL 1", Play.Find<UILabel>(capital.name + "/LevelUnitLabel 1/panel/level").text);
				Assert.Equal(capital.Units.Count(u => u != null).ToString(), Play.Find<UILabel>(capital.name + "/LevelUnitLabel 1/panel/unit").text);
				Assert.True(Host.Find("OrganizeButton SHOW_OR_END").activeInHierarchy);
			}
		}
	}
}
