using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The login panel: a guest login, the account states the server marks, and the cancel of a dormant account.
	/// </summary>
	public class LoginTests
	{
		/// <summary>
		/// A new install up to the login panel: the intro, the language list, the downloads.
		/// </summary>
		public static readonly string[] TO_LOGIN = StartTests.INTRO.Concat(new[] { "tap 00", "wait 5" }).ToArray();

		/// <summary>
		/// A new guest account (uid 10001 on a fresh server), logged in once up to the cutscene, so its next start goes to
		/// the lobby: its data folder.
		/// </summary>
		public static string NewAccount()
		{
			string data = GameRun.NewDataFolder();
			GameRun.Play(data, TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray());
			return data;
		}

		[Fact]
		public void GuestLogin_NewAccountGoesToTheCutscene_ExistingOneToTheLobby()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				string first = GameRun.Play(data, TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 3" }).ToArray());
				Assert.Contains("-- scene UI_002_Cutscene", first);
				Assert.DoesNotContain("-- scene UI_004_Lobby", first);

				string second = GameRun.Play(data, "wait 4", "tap BtnStart", "wait 3");
				Assert.Contains("-- scene UI_004_Lobby", second);
				Assert.DoesNotContain("-- scene UI_002_Cutscene", second);
			}
		}

		[Fact]
		public void BannedAccountShowsTheBanPanelAndGoesNoFurther()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STATUS=10001=B"))
			{
				string data = GameRun.NewDataFolder();
				string output = GameRun.Play(data,
					TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 3", "tap btnOk", "wait 14", "tap BtnStart", "wait 3", "screen", "tap btnClose", "wait 2", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelLoginBan", screens[1]);
				Assert.DoesNotContain("PanelLoginBan", screens[2]);
				Assert.Contains("Panel04_Login_AOS", screens[2]);
				Assert.DoesNotContain("-- scene UI_002_Cutscene", output);
				Assert.DoesNotContain("-- scene UI_004_Lobby", output);
			}
		}

		[Fact]
		public void CancellingADormantAccountContinuesTheLogin()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STATUS=10001=S"))
			{
				string data = GameRun.NewDataFolder();
				string output = GameRun.Play(data,
					TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 3", "tap btnOk", "wait 14", "tap BtnStart", "wait 3", "screen", "tap btnCancel", "wait 6" }).ToArray());
				Assert.Contains("PanelLoginSleep", output.Split("== screen")[1]);
				Assert.Contains("-- scene UI_004_Lobby", output);
			}
		}

		[Fact]
		public void DeletingTheAccountInKoreaGoesBackToTheTitleAndTheNextLoginShowsThePendingDeletion()
		{
			// The game's country comes from the device stand-in; the child processes inherit the setting.
			using (GameRun.Server("STANDIN_COUNTRY=KR"))
			{
				string data = GameRun.NewDataFolder();
				string[] agree = { "tap btnAgreement", "tap btnPrivacy", "tap BtnAgree", "wait 8" };
				GameRun.Play(data, StartTests.INTRO.Concat(new[] { "tap 00", "wait 5" }).Concat(agree).Concat(new[] { "tap BtnStart", "wait 6" }).ToArray());
				string delete = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap Setting", "wait 2", "tap TabAccount", "wait 1",
					"tap btnDeletingAccount", "wait 2", "screen", "tap BtnYes", "wait 5" }).ToArray());
				Assert.Contains("PanelUnregist(Clone)", delete);
				Assert.EndsWith("-- scene UI_003_Title", delete.Trim());

				string next = GameRun.Play(data, new[] { "wait 6" }.Concat(agree).Concat(new[] { "tap BtnStart", "wait 10", "screen" }).ToArray());
				Assert.Contains("PanelLoginUnregist(Clone)", next);
				Assert.DoesNotContain("-- scene UI_004_Lobby", next);
			}
		}
	}
}
