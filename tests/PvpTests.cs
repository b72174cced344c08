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

		static string[] Ranking()
		{
			return Object.FindObjectsOfType<PvpRankItem>().OrderBy(r => r.rank.text).Select(r => r.rank.text + " " + r.playerName.text).ToArray();
		}

		[Fact]
		public void ThePvpScreenRanksTheStoredPlayersAndATeamAndARivalStartTheBattle()
		{
			using (var play = new Play().ToMenu())
			{
				play.Run("tap MainMenuButton PVP_SHOW", "wait 1", "tap PVPNavigationButton TEAM");
				play.Run("tap SelectUnitPVPItem Knight", "tap SelectUnitPVPItem Archer", "tap SelectUnitPVPItem Mage", "tap SelectUnitPVPItem Levanti");
				play.Run("tap PVPNavigationButton RANKING", "tap PVPNavigationButton BATTLE", "wait 1");
				Assert.Empty(Ranking());
				Assert.False(LoadingController.IsLoading);

				File.WriteAllText(Path.Combine(play.Folder, "parse.json"), Rivals);
				play.Run("tap MainMenuButton PVP_CLOSE", "wait 1", "tap MainMenuButton PVP_SHOW", "wait 1");
				Assert.Equal(new[] { "1 Bo", "2 Ana" }, Ranking());
				play.Run("tap PvpRankItem 2", "tap PVPNavigationButton BATTLE", "wait 0.1");
				Assert.True(LoadingController.IsLoading);
				Assert.True(Communicator.IsPVP);
				Assert.Equal("1:0|2:0|3:0|9:0", Communicator.PlayerTeam);
				Assert.Equal("1:0|2:0|3:0|9:0", Data.LoadPvpTeam());
				Assert.Equal("9:0|10:0|1:0|2:0", Communicator.RivalTeam);
				Assert.Equal("HP:5|DMG:0|EVA:0|ACC:0", Communicator.RivalBonus);
				for (int i = 0; i < 50 && play.Scene != "BattleSimulator"; i++)
					play.Run("wait 0.1");
				Assert.Equal("BattleSimulator", play.Scene);
			}
		}
	}
}
