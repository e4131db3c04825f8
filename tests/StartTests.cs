using System.IO;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The start job: splash, the intro on a first run (the knock, a cubie picked), then the title.
	/// </summary>
	public class StartTests
	{
		public static readonly string[] INTRO =
		{
			"wait 6", "tap BtnKnock", "wait 4", "tap BtnCubie03", "tap BtnCubie03", "wait 11",
		};

		[Fact]
		public void FirstRunPlaysTheIntroThenTheTitle_SecondRunGoesStraightToTheTitle()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				string first = GameRun.Play(data, "wait 1", "screen", INTRO[0], INTRO[1], INTRO[2], "screen", INTRO[3], INTRO[4], INTRO[5], "screen");
				string[] screens = first.Split("== screen");
				Assert.Contains("(UI_002_Intro)", screens[1]);
				Assert.Contains("WidPart00Pre", screens[1]);
				Assert.Contains("BtnCubie03: sprite BtnCubie03 [button]", screens[2]);
				Assert.Contains("(UI_003_Title)", screens[3]);
				// Spaces are removed so the match holds however the JSON file is spaced.
				Assert.Contains("\"_TUT_CAR_\":\"16\"", File.ReadAllText(Path.Combine(data, "playerprefs.json")).Replace(" ", string.Empty));

				string second = GameRun.Play(data, "wait 1", "screen");
				Assert.Contains("(UI_003_Title)", second);
				Assert.DoesNotContain("UI_002_Intro", second);
			}
		}
	}
}
