using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Crazy mode of an account with stage 25 cleared: the ready panel from the cubie on the crazy map, the crazy race,
	/// clear and fail panels, the continue popup, the crazy world and the crazy key popup.
	/// </summary>
	public class CrazyTests
	{
		const string STAGE_25 = "GAME_SERVER_ACCOUNT_STAGE=10001=25";

		/// <summary>
		/// Enters the lobby, closes the crazy area's opening tutorial and goes to the Crazy area.
		/// </summary>
		static readonly string[] TO_CRAZY = LobbyTests.ENTER.Concat(new[] { "tap BtnNext", "wait 2", "tap BtnCrazy", "wait 3" }).ToArray();

		// the cubie on the crazy map (the intro's pick) opens the ready panel
		const string CUBIE = "tap CrazyMap/P_Car_16_panel";

		static IEnumerable<string> Touches(int _count)
		{
			return Enumerable.Repeat("touch", _count);
		}

		[Fact]
		public void CrazyRaceWithABoosterIsDrivenToTheGoal_TheReadyPanelReopensAfterClose_TheClearPanelLeadsBackToIt()
		{
			using (GameRun.Server(STAGE_25))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, TO_CRAZY.Concat(new[] { "screen", CUBIE, "wait 3", "tap BtnClose", "wait 3", CUBIE, "wait 3", "tap Item01", "screen",
					"tap BtnStart", "wait 2.5", "screen", "wait 3" })
					.Concat(Touches(150)).Concat(new[] { "wait 5", "tap BtnSkip", "wait 3", "screen", "tap BtnNextStage", "wait 12", "screen", "tap BtnClose", "wait 3", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("BtnCrazyWorld: sprite BtnCrazyWorld [button]", screens[1]);
				// opened again after its Close, booster 1 picked
				Assert.Contains("PanelGameReadyCrazy: panel", screens[2]);
				Assert.Contains("LblStageNum: label \"@CRAZY_NAME_1\"", screens[2]);
				Assert.Contains("Check: sprite IcoCheck", screens[2]);
				Assert.Contains("LblDone: label \"@UI_BOOSTER_SELECTED\"", screens[2]);
				Assert.Contains("-- scene UI_005_GameDungeon", output);
				Assert.Contains("PanelGameLoadingCrazy(Clone)", screens[3]);
				Assert.Contains("LblStage: label \"@CRAZY_NAME_1 1/5\"", screens[3]);
				// booster 1 starts the race with a full skill gauge
				Assert.Contains("BarGauge: bar 1.00", screens[3]);
				Assert.Contains("PanelGameClearCrazy: panel", screens[4]);
				Assert.Contains("BtnNextStage: sprite BtnNextStage [button]", screens[4]);
				Assert.Contains("PanelGameReadyCrazy: panel", screens[5]);
				Assert.Contains("Step1: sprite Crazy_Step_On", screens[5]);
				// 3,300 coins less the booster's 300, with the race's 8
				Assert.Contains("Lbl: label \"3,008\"", screens[6]);
			}
		}

		[Fact]
		public void ClearingStage25OpensTheCrazyArea_TheClearPanelShowsTheCrazyChapterItOpened()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=24"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(StageTests.READY).Concat(new[] { "tap BtnStart", "wait 6" }).Concat(StageTests.DRIVE)
					.Concat(new[] { "wait 8", "tap BtnSkip", "wait 1", "tap BtnSkip", "wait 8", "screen" }).ToArray());
				// stage 25 cleared on 72 stars: the Crazy area opens chapters 1 and 2 (45 stars), the panel shows the last
				string clear = output.Split("== screen")[1];
				Assert.Contains("lblOpenCondition: label \"@AD_0160\"", clear);
				Assert.Contains("cubeTexture: texture IMG_CrazyWorld_2", clear);
			}
		}

		[Fact]
		public void AFailOffersTheContinueForCubes_TheComingSoonChapterIsOnlyCentred_NoCrazyKeyOpensTheKeyPopup()
		{
			using (GameRun.Server(STAGE_25))
			{
				string data = LoginTests.NewAccount();
				// the route stands at its second stage, so a fail can be continued
				GameRun.SetServerUser(10001, "crazyStep", 1);
				string output = GameRun.Play(data, TO_CRAZY.Concat(new[] { "tap BtnCrazyWorld", "wait 3", "tap Wrap/03", "wait 1", "tap Wrap/03", "wait 3", "screen",
					"tap BtnClose", "wait 3", CUBIE, "wait 3", "tap BtnStart", "wait 40", "screen", "tap BtnMoney", "wait 12", "screen", "tap BtnClose", "wait 2", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				Assert.Contains("LblNotReady: label \"@UI_CRAZY_COMING_SOON\"", screens[1]);
				Assert.Contains("LblChapterName: label \"@CRAZY_NAME_3\"", screens[1]);
				Assert.Contains("PanelGameFailCrazy: panel", screens[2]);
				Assert.Contains("PanelCrazyContinue(Clone)", screens[2]);
				Assert.Contains("LblPrice: label \"5\"", screens[2]);
				Assert.Contains("PanelGameReadyCrazy: panel", screens[3]);
				Assert.Contains("Step1: sprite Crazy_Step_On", screens[3]);
				Assert.Contains("Lbl: label \"25\"", screens[4]);

				// four more starts left by the pause's Exit (a fail each) use up the crazy keys
				GameRun.SetServerUser(10001, "crazyStep", 0);
				string[] exit = { CUBIE, "wait 3", "tap BtnStart", "wait 8", "tap BtnPause", "wait 1", "tap BtnExit", "wait 1", "tap BtnYes", "wait 9", "tap BtnClose", "wait 12" };
				string keys = GameRun.Play(data, TO_CRAZY.Concat(exit.Take(6)).Concat(new[] { "screen" }).Concat(exit.Skip(6).Take(4)).Concat(new[] { "screen" }).Concat(exit.Skip(10))
					.Concat(exit).Concat(exit).Concat(exit).Concat(new[] { CUBIE, "wait 3", "screen" }).ToArray());
				string[] keyScreens = keys.Split("== screen");
				Assert.Contains("PanelGamePauseCrazy(Clone)", keyScreens[1]);
				Assert.Contains("PanelGameFailCrazy: panel", keyScreens[2]);
				Assert.Contains("PanelBatteryCrazy(Clone)", keyScreens[3]);
				Assert.DoesNotContain("PanelGameReadyCrazy", keyScreens[3]);
			}
		}
	}
}
