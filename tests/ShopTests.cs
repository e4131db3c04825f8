using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Shops, currency and billing from the lobby: the coin, cube and event shops, top-ups, batteries, the lucky wheel,
	/// the store's pending purchases and the ad stand-in.
	/// </summary>
	public class ShopTests
	{
		/// <summary>
		/// Sets a player's regen counter (keys 4 normal, 5 crazy, 6 race; spins 11 free, 12 ad) as time and play would:
		/// its count and, if under its max, the seconds to the next one (0: a full interval).
		/// </summary>
		private static void SetRegen(int _uid, int _type, int _count, int _nextIn = 0)
		{
			System.Type api = typeof(GameServer.Server).Assembly.GetType("GameServer.Api");
			object user = ((IDictionary)api.GetField("users", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))[_uid];
			object regen = ((IDictionary)user.GetType().GetField("regen").GetValue(user))[_type];
			regen.GetType().GetField("cnt").SetValue(regen, _count);
			regen.GetType().GetField("next").SetValue(regen, _nextIn == 0 ? 0L : System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + _nextIn);
		}

		private static string[] Lobby(params string[] _commands)
		{
			return LobbyTests.ENTER.Concat(_commands).ToArray();
		}

		[Fact]
		public void CoinShopBuysCoinsWithCubes_UntilTooFewCubesOpensNeedCube()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				GameRun.SetServerUser(10001, "cube", 100);
				// the second row, 2,500 coins for 20 cubes, then the last, 7,000 coins for 50 (3,300 coins after the first day's stamp); the last again: too few cubes
				string output = GameRun.Play(data, Lobby("tap Coin/BtnPlus", "wait 2", "screen", "tap ItemShopCoin(Clone)#2/BtnBuy", "wait 1", "screen", "tap BtnBuy", "wait 1", "screen",
					"wait 2", "tap BtnBuy", "wait 1", "tap BtnBuy", "wait 3", "tap BtnBuy", "wait 1", "screen", "tap BtnClose", "wait 1", "tap BtnClose", "wait 1", "screen"));
				string[] screens = output.Split("== screen");
				Assert.Contains("LblCount: label \"7,000\"", screens[1]);
				Assert.Contains("Panel12A_BuyConfirm(Clone)", screens[2]);
				Assert.Contains("Panel12B_BuyComplete(Clone)", screens[3]);
				Assert.Contains("PanelNeedCubic(Clone)", screens[4]);
				Assert.DoesNotContain("Panel12A_BuyConfirm(Clone)", screens[4]);
				Assert.Contains("Lbl: label \"12,800\"", screens[5]);
				Assert.Contains("Lbl: label \"30\"", screens[5]);
			}
		}

		/// <summary>
		/// Settings > Account: signs out of Google Play, which leaves a guest.
		/// </summary>
		private static readonly string[] SIGN_OUT = { "tap Setting", "wait 2", "tap TabAccount", "wait 1", "tap Logout_Gpg", "wait 2", "tap BtnClose", "wait 2" };

		[Fact]
		public void CubeShopWarnsAGuest_ThePaymentIsRefusedAsUnpaid_TheAdRowPaysACube()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, Lobby(SIGN_OUT.Concat(new[] { "tap Cube/BtnPlus", "wait 2", "tap BtnBuy", "wait 1", "screen", "tap BtnPay", "wait 0.5", "screen",
					"wait 7", "screen", "tap BtnOk", "wait 1", "tap BtnAd", "wait 3.5", "screen", "wait 2", "tap BtnClose", "wait 1", "screen" }).ToArray()));
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelWarnGuestPay(Clone)", screens[1]);
				Assert.Contains("Panel00_CommonLoadingStore(Clone)", screens[2]);
				Assert.Contains("PanelPurchaseError(Clone)", screens[3]);
				Assert.Contains("Panel12B_BuyComplete(Clone)", screens[4]);
				// the only ad ticket is used: the row is locked with the 4-hour countdown
				Assert.Matches("Block: sprite BgLocked\n +Lbl: label \"0[34]:[0-5][0-9]:[0-5][0-9]\"", screens[4]);
				Assert.Contains("Lbl: label \"31\"", screens[5]);
			}
		}

		// the key the store signs purchases with, which only these tests give the server
		const string STORE_KEY = "tests-store-key";

		/// <summary>
		/// Stands for a payment the store took but the game never heard of: the owned purchase, signed as the store signs
		/// it, put in the billing stand-in's store file. Only this test code makes a paid purchase.
		/// </summary>
		static void StoreTookPayment(string _data, string _sku, string _payload, string _order)
		{
			string json = "{\"orderId\":\"" + _order + "\",\"productId\":\"" + _sku + "\",\"purchaseState\":0,\"developerPayload\":\"" + _payload + "\"}";
			string signature;
			using (var hmac = new System.Security.Cryptography.HMACSHA256(System.Text.Encoding.UTF8.GetBytes(STORE_KEY)))
				signature = Convert.ToBase64String(hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(json)));
			File.WriteAllText(Path.Combine(_data, "billing.json"), System.Text.Json.JsonSerializer.Serialize(new { purchases = new[] {
				new { productId = _sku, developerPayload = _payload, orderId = _order, originalJson = json, signature } } }));
		}

		[Fact]
		public void APaidPendingPurchaseIsVerifiedAndCreditedAtLogin_AnUnknownPayloadIsNot()
		{
			using (GameRun.StoreServer(STORE_KEY))
			{
				string data = LoginTests.NewAccount();
				// the payment for 130 cubes (the newest BtnBuy) is declined here, after the server gave out its payload
				GameRun.Play(data, Lobby("tap Cube/BtnPlus", "wait 2", "tap BtnBuy", "wait 7"));
				string payload = ((System.Collections.Generic.HashSet<string>)GameRun.GetServerUser(10001, "payloads")).Single();
				StoreTookPayment(data, "com.example.racing.cube130", payload, "GPA.1");
				string restored = GameRun.Play(data, "wait 6", "tap BtnStart", "wait 0.5", "screen", "wait 13", "tap BtnClose", "wait 2", "screen");
				string[] screens = restored.Split("== screen");
				Assert.Contains("@AD_0269", screens[1]);
				Assert.Contains("Lbl: label \"160\"", screens[2]);
				Assert.DoesNotContain("GPA.1", File.ReadAllText(Path.Combine(data, "billing.json")));

				// a purchase whose payload the server never gave out is not granted
				StoreTookPayment(data, "com.example.racing.cube60", "10001:cube_2:n2", "GPA.2");
				string refused = GameRun.Play(data, "wait 6", "tap BtnStart", "wait 0.5", "screen", "wait 13", "tap BtnClose", "wait 2", "screen");
				screens = refused.Split("== screen");
				Assert.Contains("@AD_0296", screens[1]);
				Assert.Contains("Lbl: label \"160\"", screens[2]);
			}
		}

		[Fact]
		public void AServerStartedWithoutTheStoreKeyRefusesEveryReceipt()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				GameRun.Play(data, Lobby("tap Cube/BtnPlus", "wait 2", "tap BtnBuy", "wait 7"));
				string payload = ((System.Collections.Generic.HashSet<string>)GameRun.GetServerUser(10001, "payloads")).Single();
				StoreTookPayment(data, "com.example.racing.cube130", payload, "GPA.1");
				string refused = GameRun.Play(data, "wait 6", "tap BtnStart", "wait 0.5", "screen", "wait 13", "tap BtnClose", "wait 2", "screen");
				string[] screens = refused.Split("== screen");
				Assert.Contains("@AD_0271", screens[1]);
				Assert.Contains("Lbl: label \"30\"", screens[2]);
				Assert.Contains(payload, (System.Collections.Generic.HashSet<string>)GameRun.GetServerUser(10001, "payloads"));
			}
		}

		[Fact]
		public void EventShopSellsABoxForBlackCubes_AndAPackageAfterTheOwnedCardWarning()
		{
			// the Home (and its shop) open
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=20"))
			{
				string data = LoginTests.NewAccount();
				GameRun.SetServerUser(10001, "bube", 20);
				GameRun.AddToServerUser(10001, "cars", 31);
				// the ad box was just taken: the daily box alone lights the Home shop's badge
				GameRun.SetServerUser(10001, "adBoxAt", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
				// rows: 00 box for 10 black cubes, 01 box for an ad, 02 package (car 31, pet 3) for 3,000 coins, 03 cash package
				string output = GameRun.Play(data, Lobby("screen", "tap Common/TopRight/BtnShop", "wait 2", "screen", "tap 00/BtnBuy", "wait 1", "screen", "tap BtnOk", "wait 1",
					"tap 02/BtnBuy", "wait 1", "screen", "tap BtnOk", "wait 1", "screen", "tap BtnBuy", "wait 2.5", "screen", "tap BtnClose", "wait 1", "screen",
					"tap BtnClose", "wait 1", "screen"));
				string[] screens = output.Split("== screen");
				Assert.Contains("Show_New: sprite New", screens[1]);
				Assert.Contains("LblName: label \"@EV_PACK_1\"", screens[2]);
				Assert.Contains("PanelRandomBoxPurchaseResult(Clone)", screens[3]);
				Assert.Contains("LblDesc: label \"Buy @CAR_NAME_31?\"", screens[4]);
				Assert.Contains("PanelPackagePurchaseConfirm(Clone)", screens[5]);
				Assert.Contains("PanelBuyCompleteEventShop(Clone)", screens[6]);
				Assert.Contains("lblTitle: label \"@PET_NAME_3\"", screens[6]);
				// refreshed: the boxes and the package are sold for now
				Assert.Equal(4, screens[7].Split("Block: sprite BgLocked").Length);
				Assert.DoesNotContain("Show_New", screens[8]);
			}
		}

		[Fact]
		public void APackageWhoseCardsAreAllOwnedCannotBeBought()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				GameRun.AddToServerUser(10001, "cars", 31);
				GameRun.AddToServerUser(10001, "pets", 3);
				string output = GameRun.Play(data, Lobby("tap Common/TopRight/BtnShop", "wait 2", "tap 02/BtnBuy", "wait 1", "screen", "tap BtnOk", "wait 1", "screen"));
				string[] screens = output.Split("== screen");
				Assert.Contains("LblDesc: label \"@AD_0262\"", screens[1]);
				Assert.DoesNotContain("PanelPackagePurchaseConfirm(Clone)", screens[2]);
				Assert.Contains("PanelEventShop(Clone)", screens[2]);
			}
		}

		[Fact]
		public void NeedCoinConvertsExactlyTheMissingCoinsFromCubes_ThenThePackageIsBought()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				GameRun.SetServerUser(10001, "coin", 1000);
				// the coin package costs 3,000 (1,300 owned with the first day's stamp): 1,700 missing, 17 cubes at 100 coins a cube
				string output = GameRun.Play(data, Lobby("tap Common/TopRight/BtnShop", "wait 2", "tap 02/BtnBuy", "wait 1", "tap BtnBuy", "wait 1", "screen",
					"tap BtnBuy", "wait 1", "screen", "tap BtnBuy", "wait 2.5", "screen"));
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelNeedCoin(Clone)", screens[1]);
				Assert.Contains("LblCoinToBuy: label \"1,700\"", screens[1]);
				Assert.Contains("LblCubePrice: label \"17\"", screens[1]);
				Assert.DoesNotContain("PanelNeedCoin(Clone)", screens[2]);
				Assert.Contains("PanelPackagePurchaseConfirm(Clone)", screens[2]);
				Assert.Contains("PanelBuyCompleteEventShop(Clone)", screens[3]);
			}
		}

		[Fact]
		public void TooFewCubesToConvertOpenNeedCubeThenTheCubeShop_TooFewBlackCubesOpenNeedBlackCube()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				GameRun.SetServerUser(10001, "coin", 1000);
				GameRun.SetServerUser(10001, "cube", 10);
				// 04: boosters for 30 black cubes (none owned)
				string output = GameRun.Play(data, Lobby("tap Common/TopRight/BtnShop", "wait 2", "tap 04/BtnBuy", "wait 1", "tap BtnBuy", "wait 1", "screen",
					"tap BtnClose", "wait 1", "tap BtnClose", "wait 1", "tap 02/BtnBuy", "wait 1", "tap BtnBuy", "wait 1", "tap BtnBuy", "wait 1", "screen", "tap BtnBuy", "wait 2", "screen"));
				string[] screens = output.Split("== screen");
				Assert.Contains("PanelNeedBlackGem(Clone)", screens[1]);
				Assert.Contains("PanelNeedCubic(Clone)", screens[2]);
				Assert.Contains("PanelShopCube(Clone)", screens[3]);
			}
		}

		[Fact]
		public void BatteryNormalWithNoKeysBuysAFullBattery_OrOneKeyForAnAd()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				SetRegen(10001, 4, 0);
				// the Stage area's battery widget; the full battery costs 5 cubes (key1)
				string bought = GameRun.Play(data, Lobby("tap BtnStage", "wait 2", "tap Btn", "wait 2", "screen", "tap BtnBuy", "wait 1", "screen", "tap BtnBuy", "wait 2", "screen"));
				string[] screens = bought.Split("== screen");
				Assert.Contains("LblPrice: label \"5\"", screens[1]);
				Assert.Contains("BtnAd: sprite BtnAd [button]", screens[1]);
				Assert.Contains("Panel12A_BuyConfirm(Clone)", screens[2]);
				Assert.Contains("PanelKeyPurchaseConfirm(Clone)", screens[3]);
				Assert.Contains("keyCount: label \"5\"", screens[3]);
				Assert.Contains("Lbl: label \"5/5\"", screens[3]);
				Assert.Contains("Lbl: label \"25\"", screens[3]);

				SetRegen(10001, 4, 0);
				string watched = GameRun.Play(data, Lobby("tap BtnStage", "wait 2", "tap Btn", "wait 2", "tap BtnAd", "wait 5", "screen"));
				Assert.Contains("keyCount: label \"1\"", watched);
				Assert.Contains("Lbl: label \"1/5\"", watched);
			}
		}

		[Fact]
		public void TheDailySpinPropSpinsTheWheelFree_ThenForAnAd()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				GameRun.SetServerUser(10001, "finalCleared", 20);
				string output = GameRun.Play(data, Lobby("tap BtnDailyReward", "wait 2", "screen", "tap BtnSpin", "wait 3", "screen", "wait 7", "screen",
					"tap BtnOk", "wait 1", "tap BtnSpinAd", "wait 13", "screen"));
				string[] screens = output.Split("== screen");
				Assert.Contains("BtnSpin: sprite BtnSpin [button]", screens[1]);
				Assert.Equal(9, screens[1].Split("Amount: label").Length);
				// the wheel turns behind a block screen, then the reward it stopped on
				Assert.Contains("blockScreen_normal: panel", screens[2]);
				Assert.DoesNotContain("PanelSpinRewardConfirm(Clone)", screens[2]);
				Assert.Contains("PanelSpinRewardConfirm(Clone)", screens[3]);
				Assert.Matches("lblTitle: label \"@RT_NAME_[0-9]+\"", screens[3]);
				Assert.Matches("BtnSpinAd: sprite BtnSpinAd \\[button\\]\n +Lbl: label \"3\"", screens[3]);
				Assert.Contains("PanelSpinRewardConfirm(Clone)", screens[4]);
				Assert.Matches("BtnSpinAd: sprite BtnSpinAd \\[button\\]\n +Lbl: label \"2\"", screens[4]);
			}
		}

		[Fact]
		public void WithNoSpinLeftTheWheelShowsTheWait_ItsEndRefreshesTheFreeSpin()
		{
			using (GameRun.Server())
			{
				string data = LoginTests.NewAccount();
				GameRun.SetServerUser(10001, "finalCleared", 20);
				// the free spin comes back in 3 s of the server's (real) time; the game runs faster, so its countdown ends
				// first and BATTREY_CHECK asks again until it is there
				SetRegen(10001, 11, 0, 3);
				SetRegen(10001, 12, 0);
				string output = GameRun.Play(data, Lobby("tap BtnDailyReward", "wait 1", "screen", "wait 3000", "screen"));
				string[] screens = output.Split("== screen");
				Assert.Contains("AdWait: sprite SpinWait", screens[1]);
				Assert.Matches("Lbl: label \"00:0[0-3]\"", screens[1]);
				Assert.DoesNotContain("BtnSpin: sprite", screens[1]);
				Assert.Contains("BtnSpin: sprite BtnSpin [button]", screens[2]);
			}
		}

		[Fact]
		public void AnAdNetworkWithNoFillDisablesTheAdButtons_AFailedVideoShowsAdError()
		{
			using (GameRun.Server("STANDIN_ADS=nofill"))
			{
				string data = LoginTests.NewAccount();
				string nofill = GameRun.Play(data, Lobby("tap Cube/BtnPlus", "wait 2", "screen", "tap BtnClose", "wait 1", "tap Common/TopRight/BtnShop", "wait 2", "screen"));
				string[] screens = nofill.Split("== screen");
				Assert.Contains("Block: sprite BgLocked", screens[1]);
				Assert.DoesNotContain("BtnAd:", screens[1]);
				// the event shop's ad box (row 01)
				Assert.Matches("Block: sprite BgLocked\n +BtnBuy: sprite BtnBuy \\[button disabled\\]\n +Icon: sprite IcoAd", screens[2]);

				System.Environment.SetEnvironmentVariable("STANDIN_ADS", "error");
				string error = GameRun.Play(data, Lobby("tap Cube/BtnPlus", "wait 2", "tap BtnAd", "wait 4", "screen"));
				Assert.Contains("PanelAdError(Clone)", error);
				Assert.DoesNotContain("Panel12B_BuyComplete(Clone)", error);
				Assert.Contains("[Fyber] video playing, audio volume 0", File.ReadAllText(Path.Combine(data, "host.log")));
			}
		}
	}
}
