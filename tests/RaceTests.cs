/*
 * Plays a new data folder from login through the tutorial race to the lobby, then checks the scene
 * log and the two screen dumps.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A new account's tutorial race: cutscene, tutorial, loading, stage 1 driven to the goal, the clear panel, the lobby.
	/// </summary>
	public class RaceTests
	{
		[Fact]
		public void TutorialRaceIsDrivenToTheGoalAndTheClearPanelLeadsToTheLobby()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				// Each "screen" command adds one dump, so adding or moving a "screen" here shifts
				// the indices checked below.
				string output = GameRun.Play(data, LoginTests.TO_LOGIN.Concat(new[]
				{
					"tap BtnStart", "wait 9", "screen", "tap BtnOk", "wait 3", "tap BtnOk", "wait 0.2",
					"touch", "wait 0.9", "touch", "wait 1.83", "touch", "wait 0.9", "touch", "wait 8", "screen",
					"tap BtnSkip", "wait 5", "tap BtnNextStage", "wait 3",
				}).ToArray());
				// Split leaves the text before the first dump in screens[0], so screens[1] is the
				// stage screen and screens[2] the clear panel.
				string[] screens = output.Split("== screen");
				Assert.Contains("-- scene UI_005_GameStage", output);
				Assert.Contains("LblStage: label \"STAGE 1\"", screens[1]);
				Assert.Contains("LblTitle: label \"@UI_STAGE_CLEAR\"", screens[2]);
				Assert.Contains("LblHeartNum: label \"x3\"", screens[2]);
				// Trim drops trailing whitespace, so the lobby scene must be the last line logged.
				Assert.EndsWith("-- scene UI_004_Lobby", output.Trim());
			}
		}
	}
}
