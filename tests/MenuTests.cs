using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J05–J11: the main menu's start, navigation, currencies, rank, boosts, achievements, ads and promos.</summary>
	public class MenuTests
	{
		static bool Showing(string path)
		{
			return Host.Find(path).GetComponent<UIPanel>().alpha > 0f;
		}

		[Fact]
		public void ASavedCampaignRewardIsPaidOnceAndNewMapsAreAnnounced()
		{
			using (var play = new Play().ToMenu())
			{
				int items = Data.LoadEquipments().Values.Sum();
				Data.SaveCampaignReward(new CampaignReward(100, 50) { Boxes = new[] { 1 } });
				Data.IncreaseVictory(ZenvonixConstants.STAGES.TUTORIAL);
				play.Start().ToTitle().Run("tap", "wait 8");
				Assert.Equal(400, Data.LoadEmerald());
				Assert.Equal(50, Data.LoadEXP());
				Assert.Equal(items + 1, Data.LoadEquipments().Values.Sum());
				Assert.Null(Data.LoadCampaignReward());

				Assert.True(Play.Find<UIPanel>("NewMapNotifController/panel").gameObject.activeInHierarchy);
				play.Run("tap", "wait 3");
				Assert.Equal("", Data.LoadLastUnlockedMap());
				Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.STAGE1));
			}
		}

		[Fact]
		public void MenuButtonsShowAndHideTheirScreensAndTheDungeonCosts135Sapphire()
		{
			using (var play = new Play().ToMenu())
			{
				play.Run("tap MainMenuButton SHOW_ACHIEVEMENT", "wait 1");
				Assert.True(Showing("AchievementController/panel"));
				play.Run("tap MainMenuButton HIDE_ACHIEVEMENT", "wait 1");
				Assert.False(Host.Find("AchievementController").transform.Find("panel").gameObject.activeSelf && Play.Find<UIPanel>("AchievementController/panel").alpha > 0f);

				play.Run("tap MainMenuButton SHOW_BATTLE_TOP", "wait 1", "tap MainMenuButton SHOW_UNLOCK_DUNGEON", "wait 1", "tap MainMenuButton UNLOCK_DUNGEON", "wait 1");
				Assert.True(Showing("NotEnoughJewelController/panel"));
				Assert.False(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
				play.Run("tap NotEnoughJewelButton CLOSE", "wait 1");

				PlayerController.Instance.AddSapphire(200);
				play.Run("tap MainMenuButton UNLOCK_DUNGEON", "wait 2");
				Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
				Assert.Equal(95, Data.LoadSapphire());
				Assert.Equal("95", Play.Find<UILabel>("sapphireAmount").text);

				play.Run("tap MainMenuButton HIDE_BATTLE_TOP", "wait 1", "tap ResetButton", "wait 1");
				Assert.Equal("SplashSetup", play.Scene);
				Assert.False(Data.CanLoad());
			}
		}
	}
}
