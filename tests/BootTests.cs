/*
 * Boots the game through a scripted Play session and checks the title screen, the loading screen,
 * the back key and the outside services by reading UI labels, the save and the prompts and
 * requests each service records. Each test opens the session in a using block so it is disposed
 * when the test ends. ToTitle brings up the title screen, and Run feeds commands such as tap,
 * wait, key, answer, pause and resume. Static state such as Data, LoadingController.IsLoading,
 * AndroidNativePrompts.Pending and GoogleAnalyticsV3.Requests is read after each step.
 */
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J01–J04: the title screen, the loading screen, the back key and the services.</summary>
	public class BootTests
	{
		[Fact]
		public void TitleScreenLoadsEveryUnitThenATapGrantsTheStartAndOpensTheMainMenu()
		{
			using (var play = new Play().Start())
			{
				play.ToTitle();
				Assert.Equal("v. 1.5", Play.Find<UILabel>("versionLabel").text);
				Assert.Equal("100%", Play.Find<UILabel>("percentageLabel").text);
				Assert.Equal(1f, Play.Find<UISprite>("loadingBar").fillAmount);

				// The tap leaves the title screen, and five seconds of simulated time let the menu
				// scene finish loading before the scene and the fresh save are checked.
				play.Run("tap", "wait 5");
				Assert.Equal("MainMenu", play.Scene);
				Assert.Equal(300, Data.LoadEmerald());
				Assert.Equal(30, Data.LoadSapphire());
				Assert.Equal(1, Data.LoadEquipments()[23]);
				// The equipment dictionary holds no key 4 at all, not a zero count, so ContainsKey
				// is the check rather than a lookup.
				Assert.False(Data.LoadEquipments().ContainsKey(4));
			}
		}

		[Fact]
		public void ANewStartBeforeTheTutorialEndsWipesTheSaveButAFinishedTutorialKeepsIt()
		{
			using (var play = new Play().Start())
			{
				play.ToTitle().Run("tap", "wait 5");
				Data.SaveEmerald(999);
				// Start restarts the session on the same save; because the tutorial is not
				// finished, the 999 emeralds are replaced by the starting 300.
				play.Start().ToTitle().Run("tap", "wait 5");
				Assert.Equal(300, Data.LoadEmerald());
				Assert.Equal(30, Data.LoadSapphire());

				Data.SaveEmerald(999);
				Data.FinishTutorial();
				play.Start().ToTitle().Run("tap", "wait 5");
				Assert.Equal(999, Data.LoadEmerald());
				Assert.Equal("MainMenu", play.Scene);
			}
		}

		[Fact]
		public void WithoutTheArtworkTheErrorPanelShowsAndTheMenuNeverLoads()
		{
			using (var play = new Play().Start())
			{
				// Pointing the streaming assets path at the session's own folder is the
				// missing-artwork case this test names; the tap then cannot leave SplashSetup and
				// no save is loadable.
				Application.streamingAssetsPath = play.Folder;
				play.Run("wait 10", "tap", "wait 5");
				Assert.True(Host.Find("errorPanel").activeInHierarchy);
				Assert.Equal("SplashSetup", play.Scene);
				Assert.False(Data.CanLoad());
			}
		}

		[Fact]
		public void TheLoadingScreenShowsATipAndProgressAndDropsASecondRequest()
		{
			using (var play = new Play().Start())
			{
				// Waiting only 1.2 seconds after the tap stops mid-load, so IsLoading is still
				// true and a tip is on screen.
				play.ToTitle().Run("tap", "wait 1.2");
				Assert.True(LoadingController.IsLoading);
				string tip = Play.Find<UILabel>("tipsText").text;
				Assert.NotEqual("", tip);
				Assert.Contains(tip, play.Run("show").Output.ToString());
				// This second request arrives while loading, and the scene still ends on MainMenu,
				// so the request is dropped.
				LoadingController.LoadLevel("SplashSetup");
				var bar = Play.Find<UISprite>("progressBar");
				float seen = 0f;
				// Polls at most 30 steps of 0.1 seconds and keeps the highest fill seen, so a bar
				// that resets after loading still shows that it reached 1.
				for (int i = 0; i < 30 && LoadingController.IsLoading; i++)
				{
					play.Run("wait 0.1");
					seen = System.Math.Max(seen, bar.fillAmount);
				}
				Assert.Equal(1f, seen);
				play.Run("wait 5");
				Assert.Equal("MainMenu", play.Scene);
				Assert.False(LoadingController.IsLoading);
				Assert.False(Host.Find("_Loading").transform.GetChild(0).gameObject.activeSelf);
			}
		}

		[Fact]
		public void EscapeOnTheTitleAsksToQuitNoGoesBackAndYesQuits()
		{
			using (var play = new Play().Start())
			{
				play.ToTitle().Run("key escape");
				Assert.Equal("Notice: Are you sure want to quit the game?", AndroidNativePrompts.Pending);
				play.Run("answer NO");
				Assert.False(play.Ended);
				Assert.True(AndroidBackButtonController.instance.isActive);

				play.Run("key escape", "answer YES");
				Assert.True(play.Ended);
			}
		}

		[Fact]
		public void AnalyticsRemindersAndThePhoneStatePermissionGoThroughTheirServices()
		{
			GoogleAnalyticsV3.Clear();
			using (var play = new Play().Start())
			{
				play.Run("wait 1");
				Assert.Contains("StartSession", GoogleAnalyticsV3.Requests);
				Assert.StartsWith("Permission:", AndroidNativePrompts.Pending);
				// Two YES answers are given before the phone state permission is checked as
				// granted.
				play.Run("answer YES", "answer YES");
				Assert.True(PermissionsManager.IsPermissionGranted(AN_Permission.READ_PHONE_STATE));

				play.Run("pause");
				Assert.Equal("StopSession", GoogleAnalyticsV3.Requests.Last());
				var reminder = Assert.Single(AndroidNotificationManager.Scheduled);
				// 5 × 24 × 60 × 60 = 432000 seconds, so the reminder is set five days ahead.
				Assert.Equal(5 * 24 * 60 * 60, reminder.Seconds);
				Assert.Equal("Warrior, your kingdom awaits you!", reminder.Message);

				// Resuming starts a new session and leaves no reminder scheduled.
				play.Run("resume");
				Assert.Equal("StartSession", GoogleAnalyticsV3.Requests.Last());
				Assert.Empty(AndroidNotificationManager.Scheduled);
			}
		}
	}
}
