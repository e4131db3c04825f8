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

		/// <summary>
		/// The server stand-in, in this process, kept across the game starts of one test; its settings are
		/// environment variables (e.g. GAME_SERVER_MAINTENANCE=1), set here until it stops.
		/// </summary>
		public static IDisposable Server(params string[] _env)
		{
			foreach (string pair in _env)
			{
				Environment.SetEnvironmentVariable(pair.Split('=')[0], pair.Substring(pair.IndexOf('=') + 1));
			}
			GameServer.Server.Start(0);
			return new Stopper(_env);
		}

		/// <summary>
		/// The server stand-in given the key the store signs purchases with (only tests give one), so it grants the
		/// purchases signed with it.
		/// </summary>
		public static IDisposable StoreServer(string _storeKey)
		{
			GameServer.Server.Start(0, _storeKey);
			return new Stopper(new string[0]);
		}

		/// <summary>
		/// Sets a field of a player the server stand-in holds, as time and play would (cleared stages, pot time).
		/// </summary>
		public static void SetServerUser(int _uid, string _field, object _value)
		{
			object user = ServerUser(_uid);
			user.GetType().GetField(_field).SetValue(user, _value);
		}

		/// <summary>
		/// A field of a player the server stand-in holds, as its replies left it (e.g. "pingAt", "mails").
		/// </summary>
		public static object GetServerUser(int _uid, string _field)
		{
			object user = ServerUser(_uid);
			return user.GetType().GetField(_field).GetValue(user);
		}

		/// <summary>
		/// Adds to a collection of a player the server stand-in holds (e.g. a card to "cars").
		/// </summary>
		public static void AddToServerUser(int _uid, string _field, object _value)
		{
			object user = ServerUser(_uid);
			object list = user.GetType().GetField(_field).GetValue(user);
			list.GetType().GetMethod("Add").Invoke(list, new[] { _value });
		}

		/// <summary>
		/// A player the server stand-in holds, for what the setters above can't reach (e.g. a key counter).
		/// </summary>
		public static object ServerUser(int _uid)
		{
			Type api = typeof(GameServer.Server).Assembly.GetType("GameServer.Api");
			System.Collections.IDictionary users = (System.Collections.IDictionary)api.GetField("users", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			return users[_uid];
		}

		private class Stopper : IDisposable
		{
			private readonly string[] env;

			public Stopper(string[] _env) { this.env = _env; }

			public void Dispose()
			{
				GameServer.Server.Stop();
				foreach (string pair in this.env)
				{
					Environment.SetEnvironmentVariable(pair.Split('=')[0], null);
				}
			}
		}

		public static string Play(string _data, params string[] _commands)
		{
			string script = Path.Combine(_data, "script.txt");
			File.WriteAllLines(script, _commands);
			ProcessStartInfo info = new ProcessStartInfo("dotnet")
			{
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
			foreach (string arg in new[] { "--root", Root, "--data", _data, "--script", script, "--server", "off" })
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
