using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The lobby's Race area (open from cleared stage 15): the five-player league race, the pause exit, the race records
	/// and their replay, the rank popup, the race key, the league notices, the one-on-one race and its race message.
	/// </summary>
	public class RaceModeTests
	{
		/// <summary>
		/// The first lobby entry of an account that has cleared stage 15: the first-entry popups, the Race area's tutorial, the Race area.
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

		/// <summary>
		/// The pause's Exit (confirmed) ends the race as the last one; the result's acts run, then its close returns to the lobby.
		/// </summary>
		static readonly string[] EXIT =
		{
			"tap BtnPause", "wait 1", "screen", "tap BtnExit", "wait 1", "tap BtnYes", "wait 8", "screen", "wait 8", "tap BtnClose", "wait 12",
		};

		/// <summary>
		/// A later lobby entry of the same day: the notices and the web notice are closed.
		/// </summary>
		static readonly string[] AGAIN = { "wait 6", "tap BtnStart", "wait 15", "tap BtnClose", "wait 2", "tap BtnClose", "wait 2", "tap btnClose", "wait 3" };

		/// <summary>
		/// Plays as a sign-in user of Google Play and Facebook (the stand-ins' local test user) with a Facebook friend.
		/// </summary>
		static string PlayAs(string _user, string _friend, string _data, params string[] _commands)
		{
			Environment.SetEnvironmentVariable("STANDIN_SOCIAL_USER", _user);
			Environment.SetEnvironmentVariable("STANDIN_FACEBOOK_FRIENDS", _friend);
			try { return GameRun.Play(_data, _commands); }
			finally
			{
				Environment.SetEnvironmentVariable("STANDIN_SOCIAL_USER", null);
				Environment.SetEnvironmentVariable("STANDIN_FACEBOOK_FRIENDS", null);
			}
		}

		[Fact]
		public void FivePlayerRaceIsDrivenToTheGoalAndTheResultShowsTheRankThenTheLobby()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=15"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, ENTER.Concat(START).Concat(DRIVE).Concat(new[] { "wait 12", "screen", "tap BtnClose", "wait 12", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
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

		[Fact]
		public void PauseExitIsTheLastRank_TheRecordReplaysAndReturnsToTheRankPopup_RankTabs()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=15"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, ENTER.Concat(START).Concat(EXIT).Concat(new[]
				{
					"tap BtnPvpRank", "wait 3", "screen", "tap TabReward", "wait 2", "screen", "tap TabRecord", "wait 2", "screen",
					"tap BtnReplay", "wait 10", "tap Screen", "wait 5", "screen", "wait 40", "screen",
				}).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelGamePauseRace(Clone)", screens[3]);
				Assert.Contains("PanelGameFailRace5: panel", screens[4]);
				Assert.Contains("LblRank: label \"5\"", screens[4]);
				// the league tab first (the player among the server's racers), then the rewards of the data file, then the records
				Assert.Contains("TabLeagueOn: sprite TabLeagueOn", screens[5]);
				Assert.Contains("LblName: label \"Bolt\"", screens[5]);
				Assert.Contains("MyRank: sprite SprMyRank", screens[5]);
				Assert.Contains("LblRank: label \"@RACE_REWARD_1\"", screens[6]);
				Assert.Contains("LblRank: label \"@AD_0326\"", screens[7]);
				Assert.Contains("BtnChallenge: sprite BtnChallenge [button]", screens[7]);
				Assert.Contains("-- scene UI_005_GamePvpReplay", output);
				Assert.Contains("PanelGameUiRaceReplay(Clone)", screens[8]);
				Assert.Contains("LblSpeed: label \"X 1.0\"", screens[8]);
				Assert.Contains("-- scene UI_004_Lobby", screens[8]);
				Assert.Contains("PanelRaceRank(Clone)", screens[9]);
			}
		}

		[Fact]
		public void NoRaceKeyOpensTheKeyPopup_LeagueNoticesShowOnceAWeek()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=15"))
			{
				string data = LoginTests.NewAccount();
				// one race key left: the race takes it
				object keys = ((System.Collections.IDictionary)GameRun.ServerUser(10001).GetType().GetField("regen").GetValue(GameRun.ServerUser(10001)))[6];
				keys.GetType().GetField("cnt").SetValue(keys, 1);
				string race = GameRun.Play(data, ENTER.Concat(START).Concat(EXIT).Concat(new[] { "tap BtnPvp5", "wait 2", "screen" }).ToArray());
				Assert.Contains("PanelBatteryRace(Clone)", race.Split("== screen").Last());

				// a new week: last week's league ends with 30 points, 4th of the server's racers
				GameRun.SetServerUser(10001, "racScore", 30);
				GameRun.SetServerUser(10001, "week", (int)GameRun.ServerUser(10001).GetType().GetField("week").GetValue(GameRun.ServerUser(10001)) - 1);
				string week = GameRun.Play(data, AGAIN.Concat(new[] { "screen", "tap BtnClose", "wait 3", "screen", "tap BtnClose", "wait 3", "screen" }).ToArray());
				string[] screens = week.Split("== screen");
				Assert.Contains("PanelLeagueRestartInfo(Clone)", screens[1]);
				Assert.Contains("LblDesc: label \"@UI_LEAGUE_RESTART_REWARD\"", screens[1]);
				Assert.Contains("PanelLeagueResultInfo(Clone)", screens[2]);
				Assert.Contains("LblPoint: label \"30\"", screens[2]);
				Assert.Contains("LblRank: label \"4\"", screens[2]);
				Assert.DoesNotContain("PanelLeague", screens[3]);

				string again = GameRun.Play(data, AGAIN.Concat(new[] { "screen" }).ToArray());
				Assert.DoesNotContain("PanelLeague", again);
			}
		}

		[Fact]
		public void OneOnOneWinAgainstAFacebookFriendOffersTheRaceMessage_TheFriendsRevengePaysItsBooster_ARevengeAgainstHisExitIsWon()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=15,10002=15"))
			{
				// two Facebook friends, each signed in with Facebook on the login panel: Bob (10001), then Alice (10002)
				string[] facebookStart = LoginTests.TO_LOGIN.Concat(new[] { "tap BtnFacebook", "wait 2", "tap BtnStart", "wait 6" }).ToArray();
				string bob = GameRun.NewDataFolder(), alice = GameRun.NewDataFolder();
				PlayAs("fb200", "fb100:Alice", bob, facebookStart);
				PlayAs("fb100", "fb200:Bob", alice, facebookStart);
				string challenge = PlayAs("fb100", "fb200:Bob", alice, ENTER.Concat(new[] { "tap BtnPvp2", "wait 3", "screen", "tap BtnChallenge", "wait 3", "screen", "tap btnStart", "wait 10", "screen", "tap Screen", "wait 3" })
					.Concat(DRIVE).Concat(new[] { "wait 12", "screen", "tap BtnOk", "wait 2", "screen", "tap BtnClose", "wait 12" }).ToArray());
				string[] screens = challenge.Split("== screen");
				Assert.Contains("LblName: label \"fb200\"", screens[1]);
				Assert.Contains("PanelGameReadyRace2B: panel", screens[2]);
				Assert.Contains("PanelGameLoadingRace2(Clone)", screens[3]);
				Assert.Contains("MsgChallenge: label", screens[3]);
				Assert.Contains("PanelGameClearRace2: panel", screens[4]);
				Assert.Contains("LblDelta: label \"+10\"", screens[4]);
				// the win offers the race message; OK sends it through Facebook and closes the offer
				Assert.Contains("PanelSendRace2Msg(Clone)", screens[4]);
				Assert.DoesNotContain("PanelSendRace2Msg(Clone)", screens[5]);

				// Bob gets Alice's race as a message: his revenge races her ghost with booster 1, bought for 300 coins, and he leaves it
				string revenge = PlayAs("fb200", "fb100:Alice", bob, ENTER.Concat(new[] { "tap BtnPvp2", "wait 3", "screen", "tap BtnRevenge", "wait 3", "tap Boost1", "tap btnStart", "wait 10", "screen", "tap Screen", "wait 3" })
					.Concat(EXIT).Concat(new[] { "screen" }).ToArray());
				screens = revenge.Split("== screen");
				Assert.Contains("LblName: label \"fb100\"", screens[1]);
				Assert.Contains("LblTurn: label \"Turn 2\"", screens[1]);
				Assert.Contains("LblName: label \"fb100\"", screens[2]);
				Assert.DoesNotContain("MsgChallenge: label", screens[2]);
				Assert.Contains("BarGauge: bar 1.00", screens[3]);
				Assert.Contains("PanelGameFailRace2: panel", screens[4]);
				Assert.Contains("Lbl: label \"3,000\"", screens[5]);

				// Alice's revenge: Bob left his race without a recording, so she wins it at the goal
				string won = PlayAs("fb100", "fb200:Bob", alice, AGAIN.Concat(new[] { "tap BtnRace", "wait 2", "tap BtnPvp2", "wait 3", "tap BtnRevenge", "wait 3", "tap btnStart", "wait 10", "tap Screen", "wait 3" })
					.Concat(DRIVE).Concat(new[] { "wait 12", "screen" }).ToArray());
				string clear = won.Split("== screen")[1];
				Assert.Contains("PanelGameClearRace2: panel", clear);
				Assert.Contains("LblRank: label \"1\"", clear);
			}
		}
	}
}
