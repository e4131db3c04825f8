using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The Home gacha, its result cards, the inventories' collection rewards and the share of a new card.
	/// </summary>
	public class GachaTests
	{
		/// <summary>
		/// A new account (cubie 16 from the intro) with Home open; it owns every cubie of the gacha but 31,
		/// so a cubie pull gives 31 new, then two duplicates.
		/// </summary>
		private static string NewAccountMissingCubie31()
		{
			// A fresh folder and a first login make a new guest, who becomes uid 10001 on the
			// newly started server and is left at the cutscene.
			string data = GameRun.NewDataFolder();
			GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray());
			// The edits land between plays, so the host only sees them at its next login through
			// LobbyTests.ENTER.
			GameRun.SetServerUser(10001, "finalCleared", 20);
			foreach (int pid in new[] { 1, 6, 21 })
				GameRun.AddToServerUser(10001, "cars", pid);
			return data;
		}

		/// <summary>
		/// Opens the gacha and pulls one cubie pack; the 7 s wait lets the result panel settle
		/// before the caller dumps it.
		/// </summary>
		private static readonly string[] PULL_CUBIE = { "tap BtnGacha", "wait 3", "tap BtnCubie", "wait 7" };

		[Fact]
		public void APulledCubieShowsOnTheResultAndItsCheckOpensTheInventoryOnIt()
		{
			using (GameRun.Server())
			{
				string data = NewAccountMissingCubie31();
				// BtnCheck1 is the check button on the first result card, the one holding the new
				// cubie.
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(PULL_CUBIE).Concat(new[] { "screen", "tap BtnCheck1", "wait 3", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelResultCardpackCar(Clone): panel", screens[1]);
				Assert.Contains("LblName: label \"@CAR_NAME_31\"", screens[1]);
				Assert.Contains("BtnCheck1: sprite BtnCheck [button]", screens[1]);
				Assert.Contains("PanelInvenCubie(Clone): panel", screens[2]);
				Assert.Contains("lblName: label \"@CAR_NAME_31\"", screens[2]);
				Assert.Contains("lblAmount: label \"3/4\"", screens[2]);
			}
		}

		[Fact]
		public void SelectOnTheResultEquipsThePulledCubie()
		{
			using (GameRun.Server())
			{
				string data = NewAccountMissingCubie31();
				// This run's output is dropped: only the equip that the server keeps is checked,
				// by a second start.
				GameRun.Play(data, LobbyTests.ENTER.Concat(PULL_CUBIE).Concat(new[] { "tap BtnSelect", "wait 3" }).ToArray());
				// the next start shows the equipped cubie, kept by the server
				string next = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnCharacter", "wait 3", "screen" }).ToArray());
				Assert.Contains("lblName: label \"@CAR_NAME_31\"", next);
				Assert.Contains("playingMark: sprite MarkPlaying", next);
			}
		}

		[Fact]
		public void ACompleteCollectionsRewardUnitIsClaimed()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[] { "tap BtnStart", "wait 6" }).ToArray());
				GameRun.SetServerUser(10001, "finalCleared", 20);
				// cubies 1 and 6 reach collection 1's condition (2): its reward unit is cubie 2
				GameRun.AddToServerUser(10001, "cars", 1);
				GameRun.AddToServerUser(10001, "cars", 6);
				// Group1 is collection 1 in the inventory; its reward button is tapped, then the
				// reward popup's OK closes it.
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnCharacter", "wait 3", "tap Group1", "wait 1", "screen",
					"tap btnReward", "wait 3", "screen", "tap BtnOk", "wait 2", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				// Before the claim the collection shows 2/3 with the button live; after it, 3/3
				// with the button disabled.
				Assert.Contains("lblLevel: label \"2/3\"", screens[1]);
				Assert.Contains("btnReward: [button]", screens[1]);
				Assert.Contains("PanelInvenReward(Clone): panel", screens[2]);
				Assert.Contains("Title: label \"@CAR_NAME_2\"", screens[2]);
				Assert.Contains("lblLevel: label \"3/3\"", screens[3]);
				Assert.Contains("btnReward: [button disabled]", screens[3]);
				Assert.Contains("lblName: label \"@CAR_NAME_2\"", screens[3]);

				// the server took the claim: the reward is not given twice
				string again = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnCharacter", "wait 3", "tap Group1", "wait 1", "screen" }).ToArray());
				Assert.Contains("btnReward: [button disabled]", again);
			}
		}

		[Fact]
		public void SharingANewCardWritesTheImageAndSendsTheShareIntent()
		{
			using (GameRun.Server())
			{
				string data = NewAccountMissingCubie31();
				GameRun.Play(data, LobbyTests.ENTER.Concat(PULL_CUBIE).Concat(new[] { "tap BtnShare", "wait 1" }).ToArray());
				// The host writes the share image into the data folder it was given as --data.
				string image = Path.Combine(data, "ShareImage.png");
				Assert.True(File.Exists(image));
				// host.log is the standard error that GameRun.Play saved after the run, where the
				// Android calls are printed.
				string log = File.ReadAllText(Path.Combine(data, "host.log"));
				Assert.Contains("[Android] startActivity setAction(android.intent.action.SEND) setType(image/*)", log);
				Assert.Contains("putExtra(android.intent.extra.STREAM, file://" + image + ")", log);
			}
		}

		[Fact]
		public void DuplicatesRefundBube_APetTicketGoesBeforeCoins_TooFewCoinsOpenNeedCoinAndThePullResumes()
		{
			using (GameRun.Server())
			{
				string data = NewAccountMissingCubie31();
				// SetValue replaces the whole items field, so the player holds only one of item
				// 64, which the second dump shows as the pet ticket.
				GameRun.SetServerUser(10001, "items", new Dictionary<int, int> { { 64, 1 } });
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(PULL_CUBIE).Concat(new[] { "screen", "tap BtnRetry", "wait 2",
					"screen", "tap BtnPet", "wait 7", "tap BtnRetry", "wait 2", "screen", "tap BtnClose", "wait 2", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				// the two duplicates are refunded in black cubes (5 a grade)
				Assert.Equal(2, screens[1].Split("Old: sprite IcoBube").Length - 1);
				// The pattern accepts any of the three refunds, so it passes whichever grade each
				// duplicate has.
				Assert.Matches("Old: sprite IcoBube\\s+Lbl: label \"\\+(10|15|5)\"", screens[1]);
				// the ticket is offered and used; the coins stay
				Assert.Contains("TicketPet: sprite IcoTicketPet", screens[2]);
				Assert.Contains("PricePet: sprite IcoCoin", screens[3]);
				// The coins are still the starting 3,300 because the pet pull took the ticket.
				Assert.Contains("Lbl: label \"3,300\"", screens[4]);

				// With only 500 coins, Buy opens NeedCoin first; the pet result in the next dump
				// shows that the pull went on afterwards.
				GameRun.SetServerUser(10001, "coin", 500);
				string need = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnGacha", "wait 3", "tap BtnPet", "wait 2", "screen", "tap BtnBuy", "wait 7", "screen" }).ToArray());
				string[] needScreens = need.Split("== screen");
				Assert.Contains("PanelNeedCoin(Clone): panel", needScreens[1]);
				Assert.Contains("LblCoinToBuy: label \"500\"", needScreens[1]);
				Assert.Contains("PanelResultCardpackPet(Clone): panel", needScreens[2]);
			}
		}
	}
}
