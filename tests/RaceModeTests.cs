using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The lobby's Race area (open from cleared stage 15): the five-player league race, the pause exit, the race records
	/// and their replay, the rank popup, the race key, the league notices.
	/// </summary>
	public class RaceModeTests
	{
		/// <summary>
		/// The first lobby entry of an account that has cleared stage 15: the first-entry popups, then the Race area's tutorial.
		/// </summary>
		static readonly string[] ENTER = LobbyTests.ENTER.Concat(new[] { "tap BtnNext", "wait 2", "tap BtnRace", "wait 2" }).ToArray();

		/// <summary>
		/// The bronze league's ready panel to the race's start (the loading panel closed with a tap).
		/// </summary>
		static readonly string[] START =
		{
			"tap BtnPvp5", "wait 3", "tap btnLeague1", "wait 3", "screen", "tap btnStart", "wait 10", "screen", "tap Screen", "wait 3",
		};

		/// <summary>
		/// Drives the race's square track to the goal: a touch every 0.1 s turns at each sign as soon as it is in reach.
		/// </summary>
		static readonly string[] DRIVE = Enumerable.Repeat(new[] { "touch", "wait 0.1" }, 100).SelectMany(e => e).ToArray();

		static string NewAccount(string _stage = "15")
		{
			string data = GameRun.NewDataFolder();
			GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray());
			return data;
		}

		[Fact]
		public void FivePlayerRaceIsDrivenToTheGoalAndTheResultShowsTheRankThenTheLobby()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=15"))
			{
				string data = NewAccount();
				string output = GameRun.Play(data, ENTER.Concat(START).Concat(DRIVE).Concat(new[] { "wait 12", "screen", "tap BtnClose", "wait 12", "screen" }).ToArray());
				System.IO.File.WriteAllText("/tmp/i10/t1.txt", output); string[] screens = output.Split("== screen");
				Assert.Contains("PanelGameReadyRace5B: panel", screens[1]);
				Assert.Contains("lblTitle: label \"@LEAGUE_1\"", screens[1]);
				Assert.Contains("Lbl: label \"5/5\"", screens[1]);
				Assert.Contains("PanelGameLoadingRace5(Clone)", screens[2]);
				Assert.Contains("LblName: label \"Bolt\"", screens[2]);
				Assert.Contains("-- scene UI_005_GamePvp", output);
				Assert.Contains("PanelGameClearRace5: panel", screens[3]);
				Assert.Contains("LblRank: label \"1\"", screens[3]);
				Assert.Contains("LblDelta: label \"+30\"", screens[3]);
				Assert.Contains("-- scene UI_004_Lobby", screens[3]);
				Assert.Contains("SprRace: sprite NavRaceOn", screens[4]);
				Assert.Contains("Lbl: label \"4/5\"", screens[4]);
			}
		}
	}
}
