/*
 * Checks the main menu: a campaign reward paid at boot, screens opening and closing, currency
 * labels, rank boosts, achievement claims and the parts tied to ads and promos. Each test starts
 * from ToMenu, and some change the save and then restart through Start().ToTitle(), so the menu is
 * rebuilt from the saved data. The Showing helper decides whether a panel is visible.
 */
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J05–J11: the main menu's start, navigation, currencies, rank, boosts, achievements, ads and promos.</summary>
	public class MenuTests
	{
		/// <summary>
		/// A panel counts as showing only while its alpha is above zero, since it can be active yet
		/// faded out.
		/// </summary>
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
				// With a start of 300 emeralds, the reward's 100 makes 400 and its 150 becomes the
				// EXP; the one box adds one item.
				Data.SaveCampaignReward(new CampaignReward(100, 150) { Boxes = new[] { 1 } });
				Data.IncreaseVictory(ZenvonixConstants.STAGES.TUTORIAL);
				Data.IncreaseVictory(ZenvonixConstants.STAGES.STAGE2);
				// Restarting makes the boot pay the saved reward; ten seconds leave room for the
				// loading and the rank window.
				play.Start().ToTitle().Run("tap", "wait 10");
				Assert.Equal(400, Data.LoadEmerald());
				Assert.Equal(150, Data.LoadEXP());
				Assert.Equal(items + 1, Data.LoadEquipments().Values.Sum());
				// The stored reward is cleared after payout, so a later boot pays nothing again.
				Assert.Null(Data.LoadCampaignReward());

				// The rank goes up: the level-up window shows the new rank and bonus, then the one-time
				// hint; the notices wait until the window is closed.
				Assert.Equal("2", Play.Find<UILabel>("RankInfoController/panel/infoLevel").text);
				Assert.Equal("+10", Play.Find<UILabel>("RankInfoController/panel/infoHP").text);
				Assert.True(Showing("RankInfoController/panel") && Showing("TutorialLevelUp/panel"));
				// The taps pass through the one-time hint; the rank window must be closed before
				// the new-map notice appears.
				play.Run("tap", "wait 1", "tap", "wait 2", "tap MainMenuButton CLOSE_RANK_INFO", "wait 3");
				Assert.True(Data.LoadLevelUpInfo());

				Assert.True(Play.Find<UIPanel>("NewMapNotifController/panel").gameObject.activeInHierarchy);
				play.Run("tap", "wait 3", "tap", "wait 3");
				// Once both notices are dismissed, the last unlocked map is saved as an empty
				// string.
				Assert.Equal("", Data.LoadLastUnlockedMap());
				Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.STAGE1));
				Assert.Equal(ZenvonixData.UnitDictionary[5].Name.Capitalize(), Play.Find<UILabel>("NewUnitNotifController/panel/label").text);
				play.Run("tap NewUnitNotifButton", "wait 2");
				Assert.False(Data.IsUnitUnlockedShouldBeShown(5));
			}
		}

		[Fact]
		public void MenuButtonsShowAndHideTheirScreensAndTheDungeonCosts135Sapphire()
		{
			using (var play = new Play().ToMenu())
			{
				// On the plain menu the back key asks to quit, and no background covers the menu.
				play.Run("key escape");
				Assert.Equal("Notice: Are you sure want to quit the game?", AndroidNativePrompts.Pending);
				play.Run("answer NO");
				Assert.False(play.Ended);
				UIPanel background = Object.FindObjectOfType<MainMenuController>().backgroundPanel;
				Assert.False(background.gameObject.activeSelf);

				// A drag on the city tilts it up to its limit, then it springs back.
				play.Run("drag City 600 0", "wait 1");
				// A 600-pixel drag is clamped, so the tilt value stops at 10.
				Assert.Equal(10f, Object.FindObjectOfType<MainMenuRotator>().t);

				play.Run("tap MainMenuButton SHOW_ACHIEVEMENT", "wait 1");
				Assert.True(Showing("AchievementController/panel"));
				// Opening any screen brings the shared background to full alpha.
				Assert.Equal(1f, background.alpha);
				play.Run("tap MainMenuButton HIDE_ACHIEVEMENT", "wait 1");
				// The screen counts as hidden when it is inactive or faded to zero.
				Assert.False(Host.Find("AchievementController").transform.Find("panel").gameObject.activeSelf && Play.Find<UIPanel>("AchievementController/panel").alpha > 0f);

				// The start of 30 sapphires is short of the dungeon's price, so the not-enough
				// panel shows and the stage stays locked.
				play.Run("tap MainMenuButton SHOW_BATTLE_TOP", "wait 1", "tap MainMenuButton SHOW_UNLOCK_DUNGEON", "wait 1", "tap MainMenuButton UNLOCK_DUNGEON", "wait 1");
				Assert.True(Showing("NotEnoughJewelController/panel"));
				Assert.False(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
				play.Run("tap NotEnoughJewelButton CLOSE", "wait 1");

				PlayerController.Instance.AddSapphire(200);
				play.Run("tap MainMenuButton UNLOCK_DUNGEON", "wait 2");
				Assert.True(Data.IsStageUnlocked(ZenvonixConstants.STAGES.DUNGEON));
				// 30 + 200 = 230 sapphires, minus the 135 price, leaves 95.
				Assert.Equal(95, Data.LoadSapphire());
				Assert.Equal("95", Play.Find<UILabel>("sapphireAmount").text);

				play.Run("tap MainMenuButton HIDE_BATTLE_TOP", "wait 1", "tap ResetButton", "wait 1");
				Assert.Equal("SplashSetup", play.Scene);
				// The reset button returns to SplashSetup with no save left to load.
				Assert.False(Data.CanLoad());
			}
		}
	
		[Fact]
		public void TheCurrencyLabelsShowTheSavedTotalsAndFollowASpend()
		{
			using (var play = new Play().ToMenu())
			{
				Assert.Equal("300", Play.Find<UILabel>("emeraldAmount").text);
				Assert.Equal("30", Play.Find<UILabel>("sapphireAmount").text);
				play.Run("tap MainMenuButton RANK_INFO", "wait 3", "tap UpgradeBonusButton HP", "wait 1", "tap UpgradeBonusConfirmButton CONFIRM", "wait 7");
				// The label uses the "#,#" format, so the expected text is 300 less the level 1 HP
				// cost, formatted the same way.
				Assert.Equal((300 - UpgradeBonus.GetEmeraldCost(UpgradeBonus.STATS.HP, 1)).ToString("#,#"), Play.Find<UILabel>("emeraldAmount").text);
			}
		}

		[Fact]
		public void TheRankWindowShowsTheRankAndBoostsAreBoughtUntilMaxedOrUnaffordable()
		{
			using (var play = new Play().ToMenu())
			{
				play.Run("tap MainMenuButton RANK_INFO", "wait 3");
				Assert.Equal(ZenvonixData.RankDictionary[1].TitleName, Play.Find<UILabel>("infoTitle").text);
				Assert.Equal("0%", Play.Find<UILabel>("progressLabel").text);
				string before = Play.Find<UILabel>("infoHP").text;

				play.Run("tap UpgradeBonusButton HP", "wait 1", "tap UpgradeBonusConfirmButton CONFIRM", "wait 7");
				Assert.Equal(1, Data.GetUpgradeBonusLevel(UpgradeBonus.STATS.HP));
				play.Run("tap MainMenuButton CLOSE_RANK_INFO", "wait 2", "tap MainMenuButton RANK_INFO", "wait 3");
				Assert.NotEqual(before, Play.Find<UILabel>("infoHP").text);

				int emerald = Data.LoadEmerald();
				// A second HP boost costs more than what remains, so the level stays 1 and no
				// emeralds are taken.
				play.Run("tap UpgradeBonusButton HP", "wait 1", "tap UpgradeBonusConfirmButton CONFIRM", "wait 2");
				Assert.True(Showing("NotEnoughJewelController/panel"));
				Assert.Equal(1, Data.GetUpgradeBonusLevel(UpgradeBonus.STATS.HP));
				Assert.Equal(emerald, Data.LoadEmerald());
				play.Run("tap NotEnoughJewelButton CLOSE", "wait 1", "tap UpgradeBonusConfirmButton CANCEL", "wait 1");

				// With accuracy saved at level 5, which this test treats as the maximum, tapping
				// its button opens no upgrade panel.
				Data.SaveUpgradeBonus(UpgradeBonus.STATS.ACC, 5);
				play.Start().ToTitle().Run("tap", "wait 5", "tap MainMenuButton RANK_INFO", "wait 3", "tap UpgradeBonusButton ACC", "wait 1");
				Assert.False(Host.Find("UpgradeBonusController").transform.Find("panel").gameObject.activeSelf);
			}
		}

		[Fact]
		public void ACompletedAchievementIsClaimedOnce()
		{
			using (var play = new Play().ToMenu())
			{
				var ox = ZenvonixAchievement.Achievement.OxSlayer;
				ZenvonixAchievement.Report(ox);
				play.Run("tap MainMenuButton SHOW_ACHIEVEMENT", "wait 2");
				int n = ZenvonixAchievement.GetCompleteCount(ox);
				Assert.Equal(n + "/" + n, Host.Find("AchievementItem OxSlayer").transform.Find("progressBox/progress").GetComponent<UILabel>().text);
				Assert.True(Host.Find("MainMenuButton SHOW_ACHIEVEMENT/notif").activeSelf);

				int emerald = Data.LoadEmerald(), sapphire = Data.LoadSapphire();
				play.Run("tap AchievementItem OxSlayer/claimButton", "wait 2");
				var reward = ZenvonixAchievement.Rewards[ox];
				// A reward whose Key is true pays Value in emeralds, and otherwise in sapphires.
				Assert.Equal(emerald + (reward.Key ? reward.Value : 0), Data.LoadEmerald());
				Assert.Equal(sapphire + (reward.Key ? 0 : reward.Value), Data.LoadSapphire());
				Assert.True(ZenvonixAchievement.IsClaimed(ox));
				Assert.False(Host.Find("AchievementItem OxSlayer").transform.Find("claimButton").gameObject.activeSelf);
				// A second Claim on an already claimed achievement returns a value of 0.
				Assert.Equal(0, ZenvonixAchievement.Claim(ox).Value);
			}
		}

		[Fact]
		public void AdsOnlyPartsHideWithoutAdsAndThePromoBadgeShowsUntilUsed()
		{
			using (var play = new Play().ToMenu())
			{
				Assert.True(Host.Find("Menu/RemoveAdsChecker").activeSelf);
				play.Run("tap MainMenuButton SHOW_SHOP_JEWEL", "wait 2");
				Assert.True(Host.Find("PromoSapphireInjector/promo").activeSelf);
				// The promo shows twice the sapphire amount of the SAPPHIRE4 pack.
				Assert.Equal((2 * ZenvonixConstants.IAPJewel[ShopJewelButton.ACTION.SAPPHIRE4]).ToString(), Play.Find<UILabel>("PromoSapphireInjector/value").text);

				Data.SetNoMoreAds();
				Data.SavePromo2();
				play.Start().ToTitle().Run("tap", "wait 5", "tap MainMenuButton SHOW_SHOP_JEWEL", "wait 2");
				// With ads removed, these objects no longer exist, so Host.Find throws
				// ArgumentException.
				Assert.Throws<System.ArgumentException>(() => Host.Find("Menu/RemoveAdsChecker"));
				Assert.Throws<System.ArgumentException>(() => Host.Find("Menu/MainMenuEventStore"));
				Assert.False(Host.Find("PromoSapphireInjector").transform.Find("promo").gameObject.activeSelf);
			}
		}
	}
}
