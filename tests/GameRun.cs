using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
	/// <summary>
	/// Starts the host as the README does, with a script of text commands and a data folder of its
	/// own, and returns what it printed.
	/// </summary>
	public static class GameRun
	{
		public static readonly string Root = Host.Program.FindProjectRoot();

		public static string NewDataFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Play(string _data, params string[] _commands)
		{
			return PlayWith(null, _data, _commands);
		}

		/// <summary>
		/// A run with server stand-in settings (environment variables, e.g. GAME_SERVER_MAINTENANCE=1).
		/// </summary>
		public static string PlayWith(string[] _env, string _data, params string[] _commands)
		{
			string script = Path.Combine(_data, "script.txt");
			File.WriteAllLines(script, _commands);
			ProcessStartInfo info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			foreach (string pair in _env ?? new string[0])
			{
				info.Environment[pair.Split('=')[0]] = pair.Substring(pair.IndexOf('=') + 1);
			}
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			foreach (string arg in new[] { "--root", Root, "--data", _data, "--script", script })
			{
				info.ArgumentList.Add(arg);
			}
			using (Process process = Process.Start(info))
			{
				System.Text.StringBuilder log = new System.Text.StringBuilder();
				process.ErrorDataReceived += (_s, _e) => { lock (log) { log.AppendLine(_e.Data); } };
				process.BeginErrorReadLine();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				File.WriteAllText(Path.Combine(_data, "host.log"), log.ToString());
				return output;
			}
		}
	}
}
