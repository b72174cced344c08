using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J34: the dungeon from the team screen through its waves, the revive and the game over to the wave rewards.</summary>
	public class DungeonTests
	{
		static InGameInputController Input
		{
			get { return InGameInputController.Instance; }
		}

		/// <summary>Runs the battle until the player may give a command.</summary>
		static void ToCommand(Play play)
		{
			play.Run("wait 0.5");
			for (int i = 0; i < 120 && (Input.State != InGameInputController.STATE.NONE || !Input.IsInputEnabled); i++)
				play.Run("wait 0.25");
			play.Run("wait 0.5");
		}

		/// <summary>A side's living units down to 1 health, poisoned and stunned; the player skips and the poison ends the wave.</summary>
		static void Fall(Play play, InGameCharacter[] side)
		{
			foreach (InGameCharacter u in side.Where(u => !u.IsDead))
			{
				u.ReduceHealth(u.Health - 1);
				u.ApplyPoison(2);
				u.ApplyStun(2);
			}
			play.Run("tap ButtonSkip", "wait 1");
		}

		static string Text(string path)
		{
			return Play.Find<UILabel>(path).text;
		}

		[Fact]
		public void J34_ATeamFightsWavesToABossIsRevivedForEmeraldsEndsWithItsScoreAndClaimsAWaveRewardOnce()
		{
			using (var play = new Play().ToMenu())
			{
				Data.UnlockStage(ZenvonixConstants.STAGES.DUNGEON);
				play.Run("tap MainMenuButton SHOW_BATTLE_TOP", "wait 1", "tap MainMenuButton SHOW_ASSEMBLE_DUNGEON", "wait 1");
				string[] team = { "Knight", "Archer", "Mage", "Thief", "Levanti", "Noistra" };
				play.Run(team.Take(5).Select(n => "tap SelectUnitDungeonItem " + n).ToArray());
				play.Run("tap SelectUnitDungeonButton BEGIN", "wait 0.1");
				Assert.False(LoadingController.IsLoading);
				play.Run("tap SelectUnitDungeonItem Noistra", "tap SelectUnitDungeonButton BEGIN", "wait 0.1");
				Assert.True(LoadingController.IsLoading);
				for (int i = 0; i < 60 && !(play.Scene == "BattleSimulator" && BattleMiddleTextAnimation.IsPlaying); i++)
					play.Run("wait 0.25");
				Assert.Equal(team, Input.allies.Select(u => ZenvonixData.UnitDictionary[u.BaseChar.ID].Name));
				Assert.Equal("wAVE 1", Text("BattleMiddleTextAnimation/panel/label"));
				ToCommand(play);
				Assert.False(Input.weatherIcon.gameObject.activeInHierarchy);

				// A won wave heals the team and brings the next; the fifth is a boss alone.
				InGameCharacter knight = Input.allies[0];
				for (int wave = 1; wave <= 5; wave++)
				{
					knight.ReduceHealth(100);
					int hp = knight.Health;
					Fall(play, Input.enemies);
					ToCommand(play);
					Assert.Equal(wave + 1, DungeonController.Wave);
					Assert.Equal(hp + 75, knight.Health);
					if (wave == 4)
					{
						Assert.Single(Input.enemies, u => u.IsExist);
						Assert.All(Input.enemies.Skip(1), u => Assert.Equal("", u.apLabel.text));
						Assert.Contains(Input.enemies[0].BaseChar.ID, new[] { 18, 20, 21, 27 });
					}
				}

				// Lost: the revive takes its emeralds only when there are enough.
				var player = PlayerController.Instance;
				player.ReduceEmerald(player.Emerald - 10);
				Fall(play, Input.allies);
				play.Run("wait 2");
				Assert.Equal("20", Text("DungeonGameOverController/revivePanel/reviveCost"));
				play.Run("tap DungeonGameOverButton REVIVE", "tap DungeonGameOverButton BUY_JEWEL", "wait 1", "answer OK");
				Assert.Equal(10, Data.LoadEmerald());
				Assert.All(Input.allies, u => Assert.True(u.IsDead));
				// A second press while the panel closes pays for no second revive.
				player.AddEmerald(30);
				play.Run("tap DungeonGameOverButton REVIVE", "tap DungeonGameOverButton REVIVE", "wait 6");
				Assert.Equal(20, Data.LoadEmerald());
				Assert.All(Input.allies, u => Assert.False(u.IsDead));

				// The game over: score, the saved best, the rewards of the waves won, once.
				ToCommand(play);
				int exp = Data.LoadEXP();
				Fall(play, Input.allies);
				play.Run("wait 2", "tap DungeonGameOverButton SHOW_GAMEOVER", "tap DungeonGameOverButton SHOW_GAMEOVER", "wait 6");
				Assert.Equal("5", Text("DungeonGameOverController/panel/score"));
				Assert.Equal("5", Text("DungeonGameOverController/panel/best"));
				Assert.Equal(5, Data.LoadDungeonBest());
				Assert.Equal(exp + 18, Data.LoadEXP());
				Assert.Equal(20 + 10, Data.LoadEmerald());
				play.Run("tap DungeonGameOverButton MAIN_MENU", "wait 5");
				Assert.Equal("MainMenu", play.Scene);

				// The wave 5 reward is claimed once: a chest opens, the index is saved; the next waits for wave 10.
				play.Run("tap MainMenuButton SHOW_BATTLE_TOP", "wait 1", "tap MainMenuButton SHOW_ASSEMBLE_DUNGEON", "wait 1");
				play.Run("tap SelectUnitDungeonButton REWARD_SHOW", "wait 1");
				Assert.Equal("WAVE 5", Text("currentBest"));
				int items = Data.LoadEquipments().Values.Sum();
				play.Run("tap SelectUnitDungeonButton REWARD_CLAIM", "wait 1", "tap SelectUnitDungeonButton REWARD_CLAIM", "wait 1");
				Assert.Equal(1, Data.GetRewardDungeonIndex());
				Assert.Equal(items + 1, Data.LoadEquipments().Values.Sum());
				play.Run("tap OpenBoxButton", "wait 1", "tap OpenBoxButton", "wait 2", "tap SelectUnitDungeonButton REWARD_CLAIM", "wait 1");
				Assert.Equal(1, Data.GetRewardDungeonIndex());
				Assert.Equal("Claimed", Text("reward 1"));
				Assert.Contains("reward 1: Claimed", Host.Show());
				Assert.Equal(3, Enumerable.Range(1, 3).Select(i => Play.Find<UILabel>("reward " + i).color).Distinct().Count());
			}
		}
	}
}
