using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J36: the tutorial from a fresh save, through the menu, the tutorial map and its battle.</summary>
	public class TutorialTests
	{
		/// <summary>The saved step ("tutu"), where the next scene resumes.</summary>
		static int Saved
		{
			get { return ObscuredPrefs.GetInt("tutu", 1); }
		}

		static Play Taps(Play play, int count)
		{
			for (int i = 0; i < count; i++)
				play.Run("tap", "wait 1");
			return play;
		}

		[Fact]
		public void J36_TheTutorialWalksTheMenuTheMapAndTheBattleStepByStep()
		{
			using (var play = new Play().ToMenu(false))
			{
				// The greeting (two pages) gives the free box.
				play.Run("wait 2", "tap", "wait 1", "tap", "wait 2");
				Assert.Equal("chest3.psd", Play.Find<UISprite>("OpenBoxController/panel/chest").spriteName);
				play.Run("tap OpenBoxButton", "wait 1", "tap OpenBoxButton", "wait 3");
				Assert.Equal(2, TutorialController.LastModule);

				// Equip a hero: only the pointed button goes on.
				play.Run("tap", "wait 2", "tap MainMenuButton SHOW_BATTLE_TOP", "wait 1");
				Assert.False(Object.FindObjectOfType<BattleTopController>().panel.gameObject.activeSelf);
				play.Run("tap MainMenuButton SHOW_SELECT_HERO", "wait 2", "tap", "wait 2");
				foreach (string b in new[] { "SelectHeroButton Noistra", "SelectHeroDetailButton SHOW", "SelectHeroDetailButton EQUIP_UNEQUIP", "SelectHeroDetailButton EQUIP", "SelectHeroDetailButton HIDE", "MainMenuButton HIDE_SELECT_HERO" })
					play.Run("tap " + b, "wait 1");
				Assert.Equal(23, Data.LoadHeroEquipment(10));
				play.Run("wait 2");
				Assert.Equal(3, TutorialController.LastModule);

				// To the skirmish maps and the tutorial map: step 4 is saved.
				play.Run("tap", "wait 2", "tap MainMenuButton SHOW_BATTLE_TOP", "wait 2", "tap", "wait 2", "tap MainMenuButton SHOW_MAPS", "wait 2");
				Assert.Equal(2.8f, Object.FindObjectOfType<MainMenuRotator>().t, 3);
				play.Run("tap SelectMapItem TUTORIAL", "wait 10");
				Assert.Equal("WorldMap1", play.Scene);
				Assert.Equal(4, Saved);

				// Resources, fortress, fortress info and upgrade, guild (two pages each, a hand on each), then 42–44.
				Taps(play, 4);
				Assert.True(Object.FindObjectOfType<TutorialWorldFortressInfoUpgrade>().pointer.gameObject.activeInHierarchy);
				Taps(play, 2);
				Assert.True(Object.FindObjectOfType<TutorialWorldGuild>().pointer.gameObject.activeInHierarchy);
				Taps(play, 2);
				Assert.Equal(42, TutorialController.LastModule);
				Taps(play, 3);
				Assert.Equal(45, TutorialController.LastModule);

				// The march from the capital, the enemy capital, the attack: step 48 is saved.
				WorldController world = WorldController.Instance;
				play.Run("tap " + world.GetPlayerCapital(0).name, "wait 2", "tap InvadeButton INVADE_ON", "wait 2");
				Assert.Equal(46, TutorialController.LastModule);
				play.Run("tap", "wait 2");
				Assert.Same(world.GetPlayerCapital(1), world.TargetFortress);
				play.Run("tap FortressInfoButton ATTACK", "wait 10");
				Assert.Equal("BattleSimulator", play.Scene);
				Assert.Equal(48, Saved);

				// The battle resumes at the saved step: its talks, then select, attack and skill.
				Taps(play, 11);
				InGameInputController input = InGameInputController.Instance;
				play.Run("tap Ally 0", "wait 2");
				Assert.Equal(InGameInputController.STATE.ACTION, input.State);
				Assert.Same(Play.Find<InGameCharacter>("Ally 0"), input.SelectedCharacter);
				play.Run("tap", "wait 2");
				Assert.Equal(62, TutorialController.LastModule);
				play.Run("tap UIButton ATTACK", "wait 2");
				Assert.Equal(InGameInputController.STATE.TARGETING, input.State);
				int hp = Play.Find<InGameCharacter>("Enemy 0").Health;
				play.Run("tap Enemy 0", "wait 8", "tap", "wait 8");
				Assert.True(Play.Find<InGameCharacter>("Enemy 0").Health < hp);
				Assert.Equal(64, TutorialController.LastModule);
				play.Run("tap Ally 0", "wait 2", "tap ButtonSkill FIRST_SKILL", "wait 2");
				Assert.Equal(InGameInputController.STATE.TARGETING_SKILL, input.State);
				play.Run("tap Enemy 1", "wait 8");
				Assert.Equal(67, Saved);
				Assert.True(UICamera.eventHandler.useTouch);

				// The battle won (the last enemy weakened, as in J32): a tap on the result reloads the map.
				play.Run("wait 8");
				Play.Find<InGameCharacter>("Enemy 1").ReduceHealth(Play.Find<InGameCharacter>("Enemy 1").Health - 1);
				play.Run("tap Ally 0", "wait 1", "tap UIButton ATTACK", "wait 1", "tap Enemy 1", "wait 8");
				Assert.Equal(InGameInputController.STATE.RESULT, input.State);
				play.Run("tap", "wait 12");
				Assert.Equal("WorldMap1", play.Scene);

				// 67: the talk after the battle; 68 (the march) follows.
				play.Run("tap", "wait 2");
				Assert.Equal(68, TutorialController.LastModule);

				// The computer ruler's turn; then the march from the fort the army took (68), its other fort,
				// now its capital (69), and the attack (70): step 71 is saved.
				world = WorldController.Instance;
				Fortress taken = world.GetFortresses().Single(f => f.IsOwnedByPlayer && f != world.GetPlayerCapital(0));
				play.Run("tap fortressReleaseButton", "wait 1", "tap ConfirmShowButton END_TURN", "wait 1", "tap ConfirmButton CONFIRM", "wait 30");
				Assert.True(world.IsPlayerTurn);
				play.Run("tap " + taken.name, "wait 2", "tap InvadeButton INVADE_ON", "wait 2");
				Assert.Equal(69, TutorialController.LastModule);
				play.Run("tap", "wait 2");
				Assert.Equal(70, TutorialController.LastModule);
				Fortress last = world.GetPlayerCapital(1);
				Assert.Same(last, world.TargetFortress);
				// The computer ruler left it empty on its turn (seed 7): it is taken at once.
				Assert.True(last.IsEmpty);
				play.Run("tap FortressInfoButton ATTACK", "wait 6");
				Assert.Equal(71, Saved);
				Assert.Equal(1, last.Owner);
				Assert.True(world.GetRuler(1).IsDefeated);

				// The last ruler beaten: the tutorial is finished, its card shows, then the main menu.
				Assert.True(Data.IsFinishedTutorial());
				var victory = Object.FindObjectOfType<WorldVictoryController>();
				for (int i = 0; i < 20 && !victory.panel.gameObject.activeSelf; i++)
					play.Run("wait 0.5");
				Assert.True(victory.panel.gameObject.activeSelf);
				Assert.Equal("TUTOrIAL FINISHED", victory.label.text);
				Assert.False(Data.HasCampaign());
				play.Run("wait 12");
				Assert.Equal("MainMenu", play.Scene);

				// The next title screen keeps the save: the saved step and the hero's equipment.
				play.Start().ToTitle().Run("tap", "wait 5");
				Assert.Equal("MainMenu", play.Scene);
				Assert.True(Data.IsFinishedTutorial());
				Assert.Equal(71, Saved);
				Assert.Equal(23, Data.LoadHeroEquipment(10));
			}
		}
	}
}
