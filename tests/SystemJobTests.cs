using System;
using System.Collections;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs no button starts: resume after the background, local notifications, the heartbeat, controller
	/// input, and the error popups of the server's answers.
	/// </summary>
	public class SystemJobTests
	{
		/// <summary>
		/// Creates the account that later runs on the same data folder log back into.
		/// </summary>
		private static readonly string[] NEW_ACCOUNT = LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray();
		/// <summary>
		/// Used once an account exists: the title's start button, then time for the lobby and its
		/// first server calls to finish.
		/// </summary>
		private static readonly string[] TO_LOBBY = { "wait 6", "tap BtnStart", "wait 12" };

		[Fact]
		public void ALongBackgroundGoesBackToTheTitleWithItsNotice_AShortOneStays_InARaceThePauseOpens()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				// the new account's tutorial race, between two tutorial messages
				string race = GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 14", "tap BtnOk", "wait 0.3", "background 30", "wait 3", "screen" }).ToArray());
				Assert.Contains("PanelGamePauseStage(Clone)", race);
				// A 30 s background leaves the game in the lobby, while a 700 s one sends it back
				// to the title with the notice, so the limit lies between the two.
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "background 30", "wait 3", "screen", "background 700", "wait 1.5", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				// StartsWith relies on each screen's text beginning with a space and its scene
				// name in parentheses.
				Assert.StartsWith(" (UI_004_Lobby)", screens[1]);
				Assert.StartsWith(" (UI_003_Title)", screens[2]);
				Assert.Contains("lblMessage: label \"@AD_0316\"", screens[2]);
			}
		}

		[Fact]
		public void NotificationsAreSetInTheBackgroundAndCancelledOnResume()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				// two normal keys used: the next one comes in 600 s
				object key = ((IDictionary)GameRun.GetServerUser(10001, "regen"))[4];
				// The dictionary entry is changed by reflection on its cnt field, so a key refill
				// is pending when the next run goes to the background.
				key.GetType().GetField("cnt").SetValue(key, 3);
				GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "background 30", "wait 1" }).ToArray());
				string log = File.ReadAllText(Path.Combine(data, "host.log"));
				// CancelAll is searched for only after the set call, so the check covers the order
				// as well: set in the background, cancelled on resume. A missing set call gives -1
				// and fails the check.
				int set = log.IndexOf("LocalNotification.SetNotification(0, ");
				Assert.True(set > 0);
				Assert.Contains("LocalNotification.CancelAll()", log.Substring(set));
			}
		}

		[Fact]
		public void TheHeartbeatSendsPingWhileTheSessionRuns()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "wait 250" }).ToArray());
				// 250 s leaves pingAt at 0 and 310 s sets it, so the first ping falls between the
				// two.
				Assert.Equal(0L, GameRun.GetServerUser(10001, "pingAt"));
				GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "wait 310" }).ToArray());
				Assert.NotEqual(0L, GameRun.GetServerUser(10001, "pingAt"));
				// the server's clock kept with the device's: no speed hack reported
				Assert.Empty((System.Collections.Generic.List<int>)GameRun.GetServerUser(10001, "abusingLogs"));
			}
		}

		[Fact]
		public void AServerClockAheadOfTheDeviceIsReportedAsATimeSpeedHack()
		{
			using (GameRun.Server("GAME_SERVER_CLOCK_AHEAD=10"))
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				// the fourth answer in a row whose clock gained more than 2 s on the device's reports the time type
				Assert.Contains(2, (System.Collections.Generic.List<int>)GameRun.GetServerUser(10001, "abusingLogs"));
			}
		}

		[Fact]
		public void AControllerMovesTheMarkAndPressesTheLoginButton_InTheRaceTheTutorialsOk()
		{
			// With STANDIN_CONTROLLER set, JoystickButton14 presses the marked button and the
			// arrow keys move the mark, as the checks below rely on.
			using (GameRun.Server("STANDIN_CONTROLLER=1"))
			{
				string data = GameRun.NewDataFolder();
				// the login panel's first buttons belong to its hidden variants: pressed there, nothing happens
				string output = GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[] { "key JoystickButton14", "wait 3", "screen",
					"key RightArrow", "wait 1", "key RightArrow", "wait 1", "key RightArrow", "wait 1", "key JoystickButton14", "wait 12",
					"screen", "key JoystickButton14", "wait 1", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("Sprite: sprite SelectMark", screens[1]);
				// screens[0] holds everything before the first print, so the cutscene's absence
				// there and presence in screens[1] tie its load to the press after the three
				// RightArrow moves.
				Assert.DoesNotContain("-- scene UI_002_Cutscene", screens[0]);
				Assert.Contains("-- scene UI_002_Cutscene", screens[1]);
				// the tutorial race's first message: the mark on its OK, pressed it closes
				Assert.Contains("PanelTutoIngame_0001(Clone)", screens[2]);
				Assert.Contains("Sprite: sprite SelectMark", screens[2]);
				Assert.DoesNotContain("PanelTutoIngame_0001(Clone)", screens[3]);
			}
		}

		[Fact]
		public void APopupTheControllerOpensFromALaterButtonGetsTheMark_ItsButtonIsPressedNext()
		{
			using (GameRun.Server("STANDIN_CONTROLLER=1"))
			{
				string data = LoginTests.NewAccount();
				// the settings' Account tab (third button), then its Google Play logout (ninth): the confirm has one button
				string[] right = Enumerable.Repeat(new[] { "key RightArrow", "wait 1" }, 6).SelectMany(e => e).ToArray();
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap Setting", "wait 2", "key RightArrow", "wait 1", "key RightArrow", "wait 1",
					"key JoystickButton14", "wait 2" }).Concat(right).Concat(new[] { "key JoystickButton14", "wait 2", "screen", "key JoystickButton14", "wait 3" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("logout: label \"@UI_SOCIAL_LOGOUT\"", screens[1]);
				// its button logs out: back to the title
				Assert.Contains("-- scene UI_003_Title", screens[1]);
			}
		}

		[Fact]
		public void AnHttpFailureIsRetriedFromItsPopup()
		{
			// The LOBBY_CHAPTER call fails with 500 once, so the retry from the popup succeeds and
			// the lobby's events panel opens.
			using (GameRun.Server("GAME_SERVER_FAIL=LOBBY_CHAPTER=500*1"))
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				string output = GameRun.Play(data, TO_LOBBY.Concat(new[] { "screen", "tap btnYes", "wait 6", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("lblMessage: label \"@UI_DYN_ERROR_DESC_3\"", screens[1]);
				Assert.Contains("btnNo: [button]", screens[1]);
				Assert.DoesNotContain("Panel00_CommonError", screens[2]);
				Assert.Contains("PanelEvents(Clone)", screens[2]);
			}
		}

		[Fact]
		public void ServerAnswersOpenTheirErrorPopups_UpdateOpensTheStore_RestartGoesToTheSplash_BadRequestToTheTitle()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				string[] cases = { "GAME_SERVER_UPDATE=1", "GAME_SERVER_FAIL=LOBBY_CHAPTER=kick*1", "GAME_SERVER_FAIL=LOBBY_CHAPTER=success*1" };
				string[] outputs = new string[cases.Length];
				for (int i = 0; i < cases.Length; i++)
				{
					// The count of 2 keeps any further '=' in the value, as in the FAIL cases.
					// Each setting is cleared after its run, so the next run sees only its own.
					string[] kv = cases[i].Split('=', 2);
					Environment.SetEnvironmentVariable(kv[0], kv[1]);
					outputs[i] = GameRun.Play(data, TO_LOBBY.Concat(new[] { "screen", "tap btnOk", "wait 2", "screen" }).ToArray());
					Environment.SetEnvironmentVariable(kv[0], null);
					// Only the update case is expected to open the store page.
					if (i == 0) Assert.Contains("Application.OpenURL: " + GameServer.Server.BaseUrl + "udw/page.php?p=store", File.ReadAllText(Path.Combine(data, "host.log")));
				}
				Assert.Contains("lblMessage: label \"A new version is out.\"", outputs[0]);
				Assert.Contains("lblMessage: label \"@AD_0256\"", outputs[1]);
				// The search starts at the lobby, so the splash found must come after the kick,
				// not at the run's start.
				Assert.Contains("-- scene UI_001_Splash", outputs[1].Substring(outputs[1].IndexOf("UI_004_Lobby")));
				Assert.Contains("lblMessage: label \"@AD_0255\"", outputs[2]);
				// The text before the last printed screen must end with the title scene: after OK,
				// the bad-request answer sent the game to the title.
				Assert.EndsWith("-- scene UI_003_Title", outputs[2].Substring(0, outputs[2].LastIndexOf("== screen")).Trim());
			}
		}
	}
}
