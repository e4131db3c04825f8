/*
 * The host example: plays the engine player's part for the game's scripts. It builds the scenes the
 * scripts load from the prefab-format files in host/scenes, runs the frame loop, takes input as text
 * commands (one a line, from standard input or a file) and prints the active UI as text.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] _args)
		{
			string root = null, data = null, script = null;
			bool server = true, serverOnly = false;
			for (int i = 0; i + 1 < _args.Length; i += 2)
			{
				switch (_args[i])
				{
					case "--root": root = _args[i + 1]; break;
					case "--data": data = _args[i + 1]; break;
					case "--script": script = _args[i + 1]; break;
					case "--server": server = _args[i + 1] != "off"; serverOnly = _args[i + 1] == "only"; break;
				}
			}
			root = root ?? FindProjectRoot();
			data = data ?? Path.Combine(root, "run", "data");
			TextReader input = script != null ? new StreamReader(script) : Console.In;
			if (server)
			{
				GameServer.Server.Start(0);
			}
			if (serverOnly)
			{
				// The server alone, kept across game starts (run those with --server off) until input ends.
				Console.WriteLine("server on " + GameServer.Server.BaseUrl);
				while (input.ReadLine() != null) { }
				GameServer.Server.Stop();
				return 0;
			}
			Player player = new Player(root, data, Console.Out);
			player.Start();
			string line;
			while (!player.quit && (line = input.ReadLine()) != null)
			{
				player.Command(line);
			}
			if (server)
			{
				GameServer.Server.Stop();
			}
			return 0;
		}

		/// <summary>
		/// The folder that holds Assets/: walks up from the host's folder and from the current one.
		/// </summary>
		public static string FindProjectRoot()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					if (Directory.Exists(Path.Combine(dir.FullName, "Assets")) && Directory.Exists(Path.Combine(dir.FullName, "host")))
					{
						return dir.FullName;
					}
				}
			}
			return Directory.GetCurrentDirectory();
		}
	}

	/// <summary>
	/// One run of the game: the scene table, the frame loop and the text commands.
	/// </summary>
	public class Player
	{
		public bool quit;
		private readonly TextWriter output;
		private readonly string scenesPath;

		public Player(string _root, string _data, TextWriter _output)
		{
			this.output = _output;
			this.scenesPath = Path.Combine(_root, "host", "scenes");
			// The player loads the game's scripts, so the scenes' component names resolve to them.
			System.Reflection.Assembly.Load("Assembly-CSharp");
			EngineHost.Init(_root, _data);
			EngineHost.sceneBuilder = this.BuildScene;
		}

		public void Start()
		{
			EngineHost.LoadSceneNow("UI_001_Splash");
			this.Frames(1);
		}

		/// <summary>
		/// A scene is a prefab-format file holding the scene's root objects.
		/// </summary>
		private bool BuildScene(string _name)
		{
			string file = Path.Combine(this.scenesPath, _name + ".json");
			if (!File.Exists(file))
			{
				EngineHost.log.WriteLine("[host] unknown scene " + _name);
				return false;
			}
			this.output.WriteLine("-- scene " + _name);
			EngineHost.InstantiatePrefabFile(file);
			return true;
		}

		public void Frames(int _count)
		{
			for (int i = 0; i < _count && !this.quit; i++)
			{
				EngineHost.Frame();
				this.quit = EngineHost.quitRequested;
			}
		}

		public void Command(string _line)
		{
			_line = _line.Trim();
			if (_line.Length == 0 || _line.StartsWith("#"))
			{
				return;
			}
			int space = _line.IndexOf(' ');
			string verb = space < 0 ? _line : _line.Substring(0, space);
			string arg = space < 0 ? string.Empty : _line.Substring(space + 1).Trim();
			GameObject target;
			switch (verb)
			{
				case "tap":
					if ((target = this.Find(arg)) != null)
					{
						target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					}
					break;
				case "press":
				case "release":
					if ((target = this.Find(arg)) != null)
					{
						target.SendMessage("OnPress", verb == "press", SendMessageOptions.DontRequireReceiver);
					}
					break;
				case "type":
					int split = arg.IndexOf(' ');
					if ((target = this.Find(split < 0 ? arg : arg.Substring(0, split))) != null)
					{
						UIInput field = target.GetComponent<UIInput>();
						field.value = split < 0 ? string.Empty : arg.Substring(split + 1);
						field.Submit();
					}
					break;
				case "slide":
					int at = arg.LastIndexOf(' ');
					if (at > 0 && (target = this.Find(arg.Substring(0, at))) != null)
					{
						target.GetComponent<UIProgressBar>().value = float.Parse(arg.Substring(at + 1), System.Globalization.CultureInfo.InvariantCulture);
					}
					break;
				case "key":
					EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					break;
				case "touch":
					EngineHost.SetMouse(true);
					this.Frames(1);
					EngineHost.SetMouse(false);
					break;
				case "background":
					EngineHost.ApplicationPause(true);
					EngineHost.Background(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
					EngineHost.ApplicationPause(false);
					break;
				case "wait":
					float seconds = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
					this.Frames(Mathf.Max(1, Mathf.CeilToInt(seconds / EngineHost.frameStep)));
					return;
				case "screen":
					ScreenView.Print(this.output);
					return;
				case "quit":
					this.quit = true;
					return;
				default:
					this.output.WriteLine("? " + _line);
					return;
			}
			this.Frames(1);
		}

		/// <summary>
		/// An active object by path ("UI Root/Panel/BtnOk") or by name; the newest one wins, so a
		/// name finds the button of the popup on top. "Name#N" picks the Nth active one of same-named siblings.
		/// </summary>
		private GameObject Find(string _pathOrName)
		{
			GameObject found = null;
			string[] parts = _pathOrName.Split('/');
			foreach (GameObject root in EngineHost.RootObjects())
			{
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
				{
					if (t.gameObject.activeInHierarchy && Matches(t, parts, parts.Length - 1))
					{
						found = t.gameObject;
					}
				}
			}
			if (found == null)
			{
				this.output.WriteLine("? no active object " + _pathOrName);
			}
			return found;
		}

		/// <summary>
		/// Whether the path of _t ends with _parts up to _i.
		/// </summary>
		private static bool Matches(Transform _t, string[] _parts, int _i)
		{
			if (_i < 0)
			{
				return true;
			}
			if (_t == null)
			{
				return false;
			}
			string name = _parts[_i];
			int hash = name.LastIndexOf('#'), nth = 0;
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth))
			{
				name = name.Substring(0, hash);
			}
			if (_t.name != name || (nth > 0 && _t.parent != null && _t.parent.Cast<Transform>().Where(s => s.name == name && s.gameObject.activeSelf).ElementAtOrDefault(nth - 1) != _t))
			{
				return false;
			}
			return Matches(_t.parent, _parts, _i - 1);
		}
	}
}
