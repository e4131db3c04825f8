/*
 * Tests the settings popup opened from the lobby: slider and push settings that persist into the
 * next run, switching languages, and redeeming coupons. Each test creates account 10001 with
 * NEW_ACCOUNT in a new data folder. It then plays scripts built on SETTING or SUPPORT, which
 * extend LobbyTests.ENTER.
 */
using System.Collections;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The settings popup (lobby Setting button): game settings, the language, the coupon.
	/// </summary>
	public class SettingsTests
	{
		/// <summary>
		/// This script only creates the account; every later Play on the folder is a separate
		/// start.
		/// </summary>
		private static readonly string[] NEW_ACCOUNT = LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray();
		private static readonly string[] SETTING = LobbyTests.ENTER.Concat(new[] { "tap Setting", "wait 2" }).ToArray();
		private static readonly string[] SUPPORT = SETTING.Concat(new[] { "tap TabSupport", "wait 1" }).ToArray();

		private static string[] Coupon(params string[] _fields)
		{
			// Turns the fields into lblField1 and onward in order: ("gift","code","stan","din1")
			// gives "type lblField1 gift" through "type lblField4 din1", then a single dump.
			return new[] { "tap btnCoupon", "wait 2" }.Concat(_fields.Select((f, i) => "type lblField" + (i + 1) + " " + f)).Concat(new[] { "wait 3", "screen" }).ToArray();
		}

		[Fact]
		public void GameSettingsAreKeptAcrossStarts()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				GameRun.Play(data, SETTING.Concat(new[] { "slide Game/bgmBar/slider 0.3", "slide Game/sfxBar/slider 0.6",
					"slide Game/gameQualityBar/slider 0.5", "tap Game/Push/Btn", "wait 2", "tap BtnClose", "wait 2" }).ToArray());
				// USER_ALARM sent the push status of push off
				Assert.Equal(0, GameRun.GetServerUser(10001, "push"));

				string next = GameRun.Play(data, SETTING.Concat(new[] { "screen" }).ToArray());
				// The substring starts at the settings panel so that lobby lines earlier in the
				// dump cannot satisfy the asserts; if the panel is missing, IndexOf returns -1 and
				// Substring throws.
				string panel = next.Substring(next.IndexOf("PanelSetting(Clone)"));
				Assert.Contains("Toggle: toggle off", panel);
				// Slider values are dumped with two decimals, so 0.3 appears as 0.30.
				Assert.Contains("slider: bar 0.30", panel);
				Assert.Contains("slider: bar 0.60", panel);
				Assert.Contains("slider: bar 0.50", panel);
			}
		}

		[Fact]
		public void AnotherLanguageRunsTheTitleAgain_TheCurrentOneOnlyClosesTheList()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				// The script taps entry 00 on first opening the list, then scrolls to the end and
				// taps 00 again before a 10 s wait.
				string output = GameRun.Play(data, SUPPORT.Concat(new[] { "tap btnLanguage/btnLanguage", "wait 2", "screen", "tap 00", "wait 2", "screen",
					"tap btnLanguage/btnLanguage", "wait 2", "slide ScrollBar 1", "tap 00", "wait 10", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("Text: label \"Deutsch\"", screens[1]);
				Assert.Contains("languageName: label \"English\"", screens[2]);
				Assert.DoesNotContain("PanelLanguageSelection", screens[2]);
				Assert.Contains("-- scene UI_003_Title", screens[2]);
				// Cutting screens[0] at the lobby scene drops the title scene from login, so only
				// a title scene after picking the current language would fail this.
				Assert.DoesNotContain("-- scene UI_003_Title", screens[1] + screens[0].Substring(screens[0].IndexOf("UI_004_Lobby")));
				// the list's end, the 15th language
				Assert.Contains("WidTitleBI_zh-tw(Clone): sprite TitleBI_zh-tw", screens[3]);
			}
		}

		[Fact]
		public void ACouponIsRedeemedOnce_ItsRewardArrivesByMail()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				// Records the mail count before redeeming, because a new account may already hold
				// mail.
				int mails = ((ICollection)GameRun.GetServerUser(10001, "mails")).Count;
				// The same code is sent in lower case and then in upper case, and the second
				// attempt gets the used message.
				string output = GameRun.Play(data, SUPPORT.Concat(Coupon("gift", "code", "stan", "din1")).Concat(Coupon("GIFT", "CODE", "STAN", "DIN1")).ToArray());
				string[] screens = output.Split("== screen");
				Assert.DoesNotContain("PanelCoupon", screens[1]);
				Assert.DoesNotContain("Panel00_CommonError", screens[1]);
				// A single redemption adds exactly one mail on the server.
				Assert.Equal(mails + 1, ((ICollection)GameRun.GetServerUser(10001, "mails")).Count);
				// the same code again: used
				Assert.Contains("lblMessage: label \"@UDW_C302\"", screens[2]);
			}
		}

		[Fact]
		public void ACouponWithAShortFieldSendsNothing_AnUnknownCodeShowsItsMessage()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, NEW_ACCOUNT);
				// The fourth field is three letters long, then the popup is closed before an
				// unknown four-field code is tried.
				string output = GameRun.Play(data, SUPPORT.Concat(Coupon("gift", "code", "stan", "din")).Concat(new[] { "tap btnClose", "wait 2" })
					.Concat(Coupon("ABCD", "EFGH", "IJKL", "MNOP")).ToArray());
				string[] screens = output.Split("== screen");
				// The popup still holds "din" and shows no error, so nothing was sent.
				Assert.Contains("lblField4: input \"din\"", screens[1]);
				Assert.DoesNotContain("Panel00_CommonError", screens[1]);
				Assert.Contains("lblMessage: label \"@UDW_C301\"", screens[2]);
			}
		}
	}
}
