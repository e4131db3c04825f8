using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The lobby of an existing account: the Home area with money and battery, a locked area, the pots, the back key.
	/// </summary>
	public class LobbyTests
	{
		/// <summary>
		/// Logs an existing account in and closes the first-entry popups (event stamps, reward, notices, web notice).
		/// </summary>
		public static readonly string[] ENTER =
		{
			"wait 6", "tap BtnStart", "wait 15", "tap BtnOk", "wait 1", "tap BtnClose", "wait 3", "tap BtnClose", "wait 2", "tap BtnClose", "wait 2", "tap btnClose", "wait 2",
		};

		[Fact]
		public void LobbyShowsHomeWithMoney_LockedCrazy_PotsAddCoins_BackKeyOpensExit()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray());
				// 20 stages cleared: Home and Race open, Crazy (25) locked; the pots have filled for 13 hours.
				GameRun.SetServerUser(10001, "finalCleared", 20);
				GameRun.SetServerUser(10001, "potAt", DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 13 * 3600);
				string output = GameRun.Play(data, ENTER.Concat(new[] { "screen", "tap BtnCrazy", "wait 2", "screen", "tap BtnHome", "wait 2",
					"tap RewardItemPlace", "wait 3", "screen", "tap BtnOk", "wait 4", "screen", "key Escape", "wait 2", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("-- scene UI_004_Lobby", output);
				Assert.Contains("  Home: panel", screens[1]);
				Assert.Contains("BtnGacha: sprite BtnGacha [button]", screens[1]);
				Assert.Contains("Lbl: label \"3,300\"", screens[1]);
				Assert.Contains("Lock: sprite Lock", screens[2]);
				Assert.Contains("Lbl: label \"5/5\"", screens[2]);
				Assert.Contains("lblItemAmount: label \"+130\"", screens[3]);
				Assert.Contains("Lbl: label \"3,430\"", screens[4]);
				Assert.Contains("Panel05B_PopExitApp", screens[5]);
			}
		}

		[Fact]
		public void EquippingAnotherCubieInTheInventoryIsSentAndKept()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray());
				// Home open, and a second cubie of the same collection as the one picked in the intro (16).
				GameRun.SetServerUser(10001, "finalCleared", 20);
				GameRun.AddToServerUser(10001, "cars", 21);
				string equip = GameRun.Play(data, ENTER.Concat(new[] { "tap BtnCharacter", "wait 3", "screen", "tap 00/Cell1", "wait 1", "tap btnSelect", "wait 1", "tap btnClose", "wait 3" }).ToArray());
				Assert.Contains("lblName: label \"@CAR_NAME_16\"", equip);

				string next = GameRun.Play(data, ENTER.Concat(new[] { "tap BtnCharacter", "wait 3", "screen" }).ToArray());
				Assert.Contains("lblName: label \"@CAR_NAME_21\"", next);
			}
		}

		[Fact]
		public void TheBatteryWidgetOpensTheKeyPopupOfItsArea()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray());
				GameRun.SetServerUser(10001, "finalCleared", 30);
				string output = GameRun.Play(data, ENTER.Concat(new[] { "tap BtnCrazy", "wait 2", "tap Btn", "wait 2", "screen", "tap btnClose", "wait 2",
					"tap BtnRace", "wait 2", "tap Btn", "wait 2", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelBatteryCrazy(Clone)", screens[1]);
				Assert.Contains("PanelBatteryRace(Clone)", screens[2]);
				Assert.DoesNotContain("PanelBatteryCrazy(Clone)", screens[2]);
			}
		}
	}
}
