/*
 * Drives the PvP screen end to end through Play on a save that has reached the menu. First the
 * rank bonus and the rank are raised and a team is picked. The ranking is then read before and
 * after two rivals are written into parse.json. Choosing a rival and pressing battle hands both
 * teams and the rival's bonus to Communicator and loads the battle scene. The rivals are weakened
 * so the battle ends in a win, and the saved result, the medals and the return to the PvP screen
 * are checked. Steps of varying length are waited out in bounded polling loops.
 */
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J35: the PvP screen's ranking, team and rival, up to the PvP battle's loading.</summary>
	public class PvpTests
	{
		/// <summary>Two rival players as the Parse stand-in stores users: a JSON list of their fields.</summary>
		const string Rivals = @"[
			{""username"": ""ana"", ""password"": ""a"", ""playerName"": ""Ana"", ""playerLevel"": 3, ""point"": 40, ""win"": 4, ""lose"": 1,
			 ""formation"": ""9:0|10:0|1:0|2:0"", ""bonus"": ""HP:5|DMG:0|EVA:0|ACC:0"", ""ticket"": 5, ""lastTicket"": 0},
			{""username"": ""bo"", ""password"": ""b"", ""playerName"": ""Bo"", ""playerLevel"": 5, ""point"": 90, ""win"": 9, ""lose"": 2,
			 ""formation"": ""3:0|4:0|5:0|6:0"", ""bonus"": ""HP:0|DMG:3|EVA:0|ACC:0"", ""ticket"": 5, ""lastTicket"": 0}]";

		/// <summary>
		/// Lists every PvpRankItem in the scene as "rank name", sorted by the rank label's text as
		/// a string; with ranks 1 and 2 this gives "1 Bo" before "2 Ana".
		/// </summary>
		static string[] Ranking()
		{
			return Object.FindObjectsOfType<PvpRankItem>().OrderBy(r => r.rank.text).Select(r => r.rank.text + " " + r.playerName.text).ToArray();
		}

		[Fact]
		public void ThePvpScreenRanksTheStoredPlayersAndATeamAndARivalStartTheBattle()
		{
			using (var play = new Play().ToMenu())
			{
				// An HP boost bought, and rank 2 reached: both reach the player's units in the battle.
				play.Run("tap MainMenuButton RANK_INFO", "wait 3", "tap UpgradeBonusButton HP", "wait 1", "tap UpgradeBonusConfirmButton CONFIRM", "wait 7", "tap MainMenuButton CLOSE_RANK_INFO", "wait 2");
				// Writes rank 2's required experience straight into the save, so the rank applies
				// without playing battles; the MaxHealth check later expects two +10 additions on
				// the first ally.
				Data.SaveEXP(ZenvonixData.RankDictionary[2].RequiredEXP);
				play.Run("tap MainMenuButton PVP_SHOW", "wait 1", "tap PVPNavigationButton TEAM");
				play.Run("tap SelectUnitPVPItem Knight", "tap SelectUnitPVPItem Archer", "tap SelectUnitPVPItem Mage", "tap SelectUnitPVPItem Levanti");
				play.Run("tap PVPNavigationButton RANKING", "tap PVPNavigationButton BATTLE", "wait 1");
				// With no rivals stored the ranking is empty, and BATTLE must not start any
				// loading.
				Assert.Empty(Ranking());
				Assert.False(LoadingController.IsLoading);

				// The rivals are written after the screen has been opened once, so the close and
				// reopen on the next line is what brings them into the ranking.
				File.WriteAllText(Path.Combine(play.Folder, "parse.json"), Rivals);
				play.Run("tap MainMenuButton PVP_CLOSE", "wait 1", "tap MainMenuButton PVP_SHOW", "wait 1");
				// Bo has 90 points and 9 wins against Ana's 40 points and 4 wins, and is listed
				// first.
				Assert.Equal(new[] { "1 Bo", "2 Ana" }, Ranking());
				// Rank item 2 is Ana, so the rival team and bonus asserted below are her formation
				// and her HP:5 bonus.
				play.Run("tap PvpRankItem 2", "tap PVPNavigationButton BATTLE", "wait 0.1");
				Assert.True(LoadingController.IsLoading);
				Assert.True(Communicator.IsPVP);
				// The player's team goes both to Communicator and into the save, as "id:level"
				// pairs joined by "|".
				Assert.Equal("1:0|2:0|3:0|9:0", Communicator.PlayerTeam);
				Assert.Equal("1:0|2:0|3:0|9:0", Data.LoadPvpTeam());
				Assert.Equal("9:0|10:0|1:0|2:0", Communicator.RivalTeam);
				Assert.Equal("HP:5|DMG:0|EVA:0|ACC:0", Communicator.RivalBonus);
				// Scene loading takes a varying number of frames, so this polls in 0.1-second
				// steps up to 50 times (5 seconds) before the hard assertion.
				for (int i = 0; i < 50 && play.Scene != "BattleSimulator"; i++)
					play.Run("wait 0.1");
				Assert.Equal("BattleSimulator", play.Scene);

				// Won (the rival's units fall to their poison): the result is saved, the medals show, and the PvP screen opens again.
				InGameInputController battle = InGameInputController.Instance;
				// Waits up to 120 × 0.25 = 30 seconds, until the state is NONE and input is
				// enabled.
				for (int i = 0; i < 120 && (battle.State != InGameInputController.STATE.NONE || !battle.IsInputEnabled); i++)
					play.Run("wait 0.25");
				Assert.Equal(new[] { 1, 2, 3, 9 }, battle.allies.Where(u => u.IsExist).Select(u => u.BaseChar.ID));
				Assert.Equal(new[] { 9, 10, 1, 2 }, battle.enemies.Where(u => u.IsExist).Select(u => u.BaseChar.ID));
				// The ally's MaxHealth is its base plus 10 and 10, and the enemy's is its base
				// plus Ana's HP:5; a base of 100 gives 120 and 105.
				Assert.Equal((int)battle.allies[0].BaseChar.MaxHealth + 10 + 10, battle.allies[0].MaxHealth);
				Assert.Equal((int)battle.enemies[0].BaseChar.MaxHealth + 5, battle.enemies[0].MaxHealth);
				foreach (InGameCharacter u in battle.enemies.Where(u => !u.IsDead))
				{
					// Health - 1 leaves each living enemy at exactly 1 (37 health loses 36), so
					// the poison applied next is enough to finish it.
					u.ReduceHealth(u.Health - 1);
					u.ApplyPoison(2);
					u.ApplyStun(2);
				}
				play.Run("tap ButtonSkip");
				for (int i = 0; i < 60 && !BattleMiddleTextAnimation.IsPlaying; i++)
					play.Run("wait 0.25");
				Assert.Equal("VICTORIOUS", Play.Find<UILabel>("BattleMiddleTextAnimation/panel/label").text);
				// A PvP result of 1 is the saved win, and it is already stored when the victory
				// text shows.
				Assert.Equal(1, Data.LoadPvpResult());
				for (int i = 0; i < 60 && !InGamePVPResultAnimation.IsPlaying; i++)
					play.Run("wait 0.25");
				play.Run("wait 2");
				// Read after an extra 2-second wait past the start of the result animation.
				Assert.Equal("10", Play.Find<UILabel>("InGamePVPResultAnimation/panel/medalLabel").text);
				for (int i = 0; i < 60 && play.Scene != "MainMenu"; i++)
					play.Run("wait 0.25");
				play.Run("wait 3");
				Assert.Equal("VICTORY", Play.Find<UILabel>("PVPController/panel/resultLabel").text);
				Assert.Equal(new[] { "1 Bo", "2 Ana" }, Ranking());
				// The flag that sends the menu to PvP is false again once the PvP screen has been
				// shown.
				Assert.False(Communicator.ShouldGoToPVP);
			}
		}
	}
}
