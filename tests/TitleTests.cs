using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The title boot against the server stand-in: service check, bundle list, language, downloads, login panel.
	/// </summary>
	public class TitleTests
	{
		[Fact]
		public void FirstRunPicksALanguageAndDownloads_SecondRunGoesStraightToLogin()
		{
			using (GameRun.Server())
			{
				string data = GameRun.NewDataFolder();
				string first = GameRun.Play(data, StartTests.INTRO.Concat(new[] { "screen", "tap 00", "wait 5", "screen" }).ToArray());
				string[] screens = first.Split("== screen");
				Assert.Contains("PanelLanguageSelection", screens[1]);
				Assert.Contains("Text: label \"English\"", screens[1]);
				Assert.Contains("Panel04_Login_AOS", screens[2]);
				Assert.Contains("BtnStart: sprite BtnStart [button]", screens[2]);
				string db = Path.Combine(data, "unit5");
				Assert.True(new FileInfo(db).Length > 0);
				Assert.True(File.Exists(Path.Combine(data, "l10n")));
				// The write time is kept so the second run can show that the file was not
				// downloaded again.
				DateTime written = File.GetLastWriteTimeUtc(db);

				string second = GameRun.Play(data, "wait 3", "screen");
				Assert.DoesNotContain("PanelLanguageSelection", second);
				Assert.Contains("Panel04_Login_AOS", second);
				Assert.Equal(written, File.GetLastWriteTimeUtc(db));
			}
		}

		[Fact]
		public void MaintenanceShowsThePopupAndGoesNoFurther()
		{
			using (GameRun.Server("GAME_SERVER_MAINTENANCE=1"))
			{
				string data = GameRun.NewDataFolder();
				string output = GameRun.Play(data,
					StartTests.INTRO.Concat(new[] { "wait 3", "screen", "tap btnOk", "screen" }).ToArray());
				Assert.Contains("lblMessage: label \"The server is under maintenance.\"", output);
				// Neither the language list nor the login panel appears, so the boot stopped at
				// the service check.
				Assert.DoesNotContain("PanelLanguageSelection", output);
				Assert.DoesNotContain("Panel04_Login_AOS", output);
				// OK quits the app: the second screen is never printed.
				Assert.Single(output.Split("== screen").Skip(1));
			}
		}
	}
}
