using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// An adventure stage played from the lobby's stage map: the ready panel and its boosters, the race, the clear and
	/// the fail, the revive, the pause, the boss stage, and the pieces of a track (jump, battery, item box, obstacle).
	/// </summary>
	public class StageTests
	{
		/// <summary>
		/// The Adventure area, then a tap on the cubie on the stage map: the ready panel of the stage it stands on.
		/// </summary>
		public static readonly string[] READY = { "tap BtnStage", "wait 3", "tap StageMap/P_Car_16_panel", "wait 3" };

		/// <summary>
		/// A touch every few frames: each turn sign is touched as soon as the car reaches it.
		/// </summary>
		public static readonly string[] DRIVE = Enumerable.Repeat(new[] { "touch", "wait 0.1" }, 60).SelectMany(e => e).ToArray();

		/// <summary>
		/// No touch: the car misses the first turns and falls until no energy is left, then the revive popup opens.
		/// </summary>
		static readonly string[] FALL_TO_REVIVE = { "wait 20" };

		static string[] Script(params string[][] _parts)
		{
			return LobbyTests.ENTER.Concat(READY).Concat(_parts.SelectMany(e => e)).ToArray();
		}

		[Fact]
		public void StageIsPickedOnTheMap_BoosterBought_RacedToTheGoal_ClearAddsCoinsAndOpensTheNextStage()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=12"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, Script(
					new[] { "tap Item1", "tap Item3/Lock", "tap Item2/BtnInfo", "wait 2", "screen", "tap BtnClose", "wait 2", "tap BtnStart", "wait 6" },
					DRIVE,
					new[] { "wait 8", "tap BtnSkip", "wait 3", "screen", "tap BtnShare", "wait 1", "tap PanelSnapShotView(Clone)/BtnShare", "wait 1", "tap PanelSnapShotView(Clone)/BtnClose", "wait 1",
						"tap BtnClose", "wait 10", "screen", "tap BtnOk", "wait 6" },
					READY,
					new[] { "screen" }));
				string[] screens = output.Split("== screen");
				// stage 13 (12 cleared); booster 1 bought for 300 of 3,300 coins, booster 3 locked until stage 14
				Assert.Contains("LblStageNum: label \"@UI_0019 13\"", screens[1]);
				Assert.Contains("Lbl: label \"3,000\"", screens[1]);
				Assert.Contains("Lock: sprite BoosterLock", screens[1]);
				Assert.Contains("lblTitle: label \"@RT_NAME_22\"", screens[1]);
				Assert.Contains("-- scene UI_005_GameStage", output);
				Assert.Contains("LblTitle: label \"@UI_STAGE_CLEAR\"", screens[2]);
				Assert.Contains("lblCount: label \"×9\"", screens[2]);
				// Share: the snapshot popup's share writes the image and sends the intent
				Assert.Contains("BtnShare: sprite BtnShare [button]", screens[2]);
				Assert.True(File.Exists(Path.Combine(data, "ShareImage.png")));
				Assert.Contains("[Android] startActivity setAction(android.intent.action.SEND)", File.ReadAllText(Path.Combine(data, "host.log")));
				// in the lobby: the 9 coins picked up and the stage's reward box of 230, on the 3,000 the booster left
				Assert.Contains("lblItemAmount: label \"+230\"", screens[3]);
				Assert.Contains("Lbl: label \"3,239\"", screens[3]);
				// the cubie has moved on to the newly opened stage
				Assert.Contains("LblStageNum: label \"@UI_0019 14\"", screens[4]);
			}
		}

		[Fact]
		public void FallingWithoutEnergyOffersARevive_CubesPayIt_PauseResumes_ExitFailsTheStage_TheFreeRetryTakesNoKey()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=12"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, Script(
					new[] { "tap BtnStart", "wait 6" },
					FALL_TO_REVIVE,
					new[] { "screen", "tap NoFree/BtnPlay", "wait 1", "screen", "tap BtnPause", "wait 1", "screen", "tap BtnClose", "wait 4", "screen",
						"key Escape", "wait 1", "tap BtnExit", "wait 1", "screen", "tap BtnYes", "wait 4", "screen",
						"tap PanelGameRetry(Clone)/Window/BtnRetry", "wait 8", "screen", "key Escape", "wait 1", "tap BtnExit", "wait 1", "tap BtnYes", "wait 4", "screen",
						"tap BtnSkip", "wait 3", "tap BtnClose", "wait 10", "screen" }));
				string[] screens = output.Split("== screen");
				Assert.Contains("Panel16_BuyTimeCube(Clone)", screens[1]);
				Assert.Contains("LblPrice: label \"5\"", screens[1]);
				Assert.Contains("LblEnergy: label \"HEART 1\"", screens[1]);
				Assert.Contains("LblEnergy: label \"HEART 3\"", screens[2]);
				Assert.Contains("PanelGamePauseStage(Clone)", screens[3]);
				Assert.DoesNotContain("PanelGamePauseStage(Clone)", screens[4]);
				Assert.Contains("Panel15A_ModalExitGameConfirm(Clone)", screens[5]);
				// the stage is not cleared yet: the fail offers one free retry, which starts the stage again at once
				Assert.Contains("LblTitle: label \"@UI_STAGE_FAIL\"", screens[6]);
				Assert.Contains("PanelGameRetry(Clone)", screens[6]);
				Assert.Equal(2, output.Split("-- scene UI_005_GameStage\n").Length - 1);
				Assert.Contains("LblStage: label \"STAGE 13\"", screens[7]);
				Assert.DoesNotContain("PanelGameRetry(Clone)", screens[8]);
				// back in the lobby: the revive took 5 of the 30 cubes, the retry no key (4 before the start)
				Assert.Contains("Lbl: label \"25\"", screens[9]);
				Assert.Contains("Lbl: label \"3/5\"", screens[9]);
			}
		}

		[Fact]
		public void StageTwosTrack_AJumpClearsAnObstacle_ABatteryAddsAHeart_TheItemBoxDoublesScores_AnObstacleHitTakesAHeart()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=1"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, Script(
					new[] { "tap BtnStart", "wait 6", "wait 1.3", "press BtnJump", "release BtnJump", "wait 0.7", "screen" },
					DRIVE.Take(30).ToArray(), new[] { "screen" }, DRIVE.Take(24).ToArray(), new[] { "screen" }));
				string[] screens = output.Split("== screen");
				// the jump over the first cone: no heart lost
				Assert.Contains("LblEnergy: label \"HEART 3\"", screens[1]);
				// the battery adds a heart, the item box gives score x2
				Assert.Contains("LblEnergy: label \"HEART 4\"", screens[2]);
				Assert.Contains("LblItem: label \"@UI_ITEM_SCORE2X\"", screens[2]);
				// the second cone is hit: a heart lost; a score piece under score x2 gives 200
				Assert.Contains("LblEnergy: label \"HEART 3\"", screens[3]);
				Assert.Contains("LblMessage: label \"+200\"", screens[3]);
			}
		}

		[Fact]
		public void BossStageLoadsItsScene_TheStageWorldCentresALockedChapterAndLoadsAnOpenOne()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=19"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, Script(
					new[] { "screen", "tap BtnStart", "wait 8", "screen", "key Escape", "wait 1", "tap BtnExit", "wait 1", "tap BtnYes", "wait 4", "tap BtnSkip", "wait 3", "tap BtnClose", "wait 10",
						"tap BtnStageWorld", "wait 3", "screen", "tap 02", "wait 2", "tap 02", "wait 2", "screen", "tap 00", "wait 2", "tap 00", "wait 5", "screen" }));
				string[] screens = output.Split("== screen");
				Assert.Contains("LblStageNum: label \"@UI_0019 20\"", screens[1]);
				Assert.Contains("-- scene UI_005_GameStage10", output);
				Assert.Contains("PanelGameUiStage10(Clone)", screens[2]);
				Assert.Contains("lblHp: label \"10\"", screens[2]);
				// chapters 1 and 2 open, 3 locked, then the coming-soon card
				Assert.Contains("LblChapterName: label \"@CHAPTER_NAME_2\"", screens[3]);
				Assert.Contains("Lock: sprite Lock", screens[3]);
				Assert.Contains("Lbl: label \"@UI_COMING_SOON\"", screens[3]);
				// the locked chapter is only centred: the list stays open
				Assert.Contains("PanelStageWorld(Clone)", screens[4]);
				// the open one is loaded into the Adventure area
				Assert.DoesNotContain("PanelStageWorld(Clone)", screens[5]);
				Assert.Contains("Text: label \"@CHAPTER_NAME_1\"", screens[5]);
			}
		}

		[Fact]
		public void BossDefeatedClearsTheChapter_ItsRewardShows_TheLobbyOpensTheNextChapter()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=19"))
			{
				string data = LoginTests.NewAccount();
				string output = GameRun.Play(data, Script(
					new[] { "tap BtnStart", "wait 8" },
					DRIVE.Concat(DRIVE).ToArray(),
					new[] { "wait 8", "tap BtnSkip", "wait 3", "screen", "wait 2", "tap PanelAdvChapterClearReward(Clone)/Window/Btn", "wait 2", "tap BtnClose", "wait 1", "screen", "wait 8", "key Escape", "wait 2", "screen", "tap BtnNo", "wait 2" },
					READY,
					new[] { "screen" }));
				string[] screens = output.Split("== screen");
				// the attack signs' missiles took the boss's 10 hp: stage 20, the last of chapter 2, is cleared
				Assert.Contains("(UI_005_GameStage10)", screens[1]);
				Assert.Contains("LblTitle: label \"@UI_STAGE_CLEAR\"", screens[1]);
				Assert.Contains("PanelAdvChapterClearReward(Clone)", screens[1]);
				// back in the lobby the stage world shows chapter 3 unlocked, then the cubie stands on its first stage
				Assert.Contains("PanelStageWorld(Clone)", screens[2]);
				Assert.Contains("LblChapterName: label \"@CHAPTER_NAME_3\"", screens[2]);
				// the lobby's start has ended: the back key offers the exit
				Assert.Contains("Panel05B_PopExitApp", screens[3]);
				Assert.Contains("LblStageNum: label \"@UI_0019 21\"", screens[4]);
			}
		}

		[Fact]
		public void BossStillStandingAtTheLapsEnd_TheStageIsClearedWithItsClearPanel()
		{
			using (GameRun.Server("GAME_SERVER_ACCOUNT_STAGE=10001=9"))
			{
				string data = LoginTests.NewAccount();
				// cubie 21's attacks leave the boss standing
				GameRun.SetServerUser(10001, "car", 21);
				string output = GameRun.Play(data, LobbyTests.ENTER.Concat(new[] { "tap BtnStage", "wait 3", "tap StageMap/P_Car_21_panel", "wait 3", "tap BtnStart", "wait 8" })
					.Concat(DRIVE.Take(100)).Concat(new[] { "screen", "wait 8", "screen" }).ToArray());
				string[] screens = output.Split("== screen");
				// the lap is over (the clear show) with the boss at 3 hp, then the clear panel
				Assert.Contains("PanelGameClearShow(Clone)", screens[1]);
				Assert.Contains("lblHp: label \"3\"", screens[1]);
				Assert.Contains("LblTitle: label \"@UI_STAGE_CLEAR\"", screens[2]);
			}
		}
	}
}
