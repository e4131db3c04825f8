// Stands in for the server's content store: the SQL data (also served as the client's SQLite file), maps and tracks, localization.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.Data.Sqlite;

namespace GameServer
{
	/// <summary>
	/// The game's content, read once from the SQL text in Data/ (embedded): the rows the server's rules need,
	/// the SQLite file the client downloads, the map and track files and the zipped localization.
	/// </summary>
	static class GameData
	{
		public class Stage { public int id, chapter, no, mode, map; public int[] stars, mission, reward; }
		public class Card { public int pid, mid, grade, group; public bool isReward; }
		public class Crazy { public int id, up, map, stages, track; public int[] reward; }

		public static readonly Dictionary<int, Stage> stages = new Dictionary<int, Stage>();
		public static readonly Dictionary<int, (int map, int[] reward)> chapters = new Dictionary<int, (int, int[])>();
		public static readonly Dictionary<int, Card> cars = new Dictionary<int, Card>(), pets = new Dictionary<int, Card>();
		// CarCollections / PetCollections: group → the count of owned units that earns the group's reward unit
		public static readonly Dictionary<int, int> carConds = new Dictionary<int, int>(), petConds = new Dictionary<int, int>();
		// Collections rows: gid → reward and slots (unit type 1 car, 2 pet; pid).
		public static readonly List<(int gid, int[] reward, List<(int ut, int id)> slots)> collections = new List<(int, int[], List<(int, int)>)>();
		public static readonly Dictionary<int, (int type, int[] reward, int goal)> quests = new Dictionary<int, (int, int[], int)>();
		public static readonly Dictionary<int, (int map, int coin)> leagues = new Dictionary<int, (int, int)>();
		public static readonly List<(int id, int[] reward, int rank)> raceRewards = new List<(int, int[], int)>();
		public static readonly Dictionary<int, Crazy> crazies = new Dictionary<int, Crazy>();
		public static int spc, lastChapter;

		public static byte[] dbFile;
		public static int dbVersion, l10nVersion;
		private static string l10nText;
		// "stage/101.json", "map/1.json" → the file text; map key → blocks hash.
		private static readonly Dictionary<string, string> files = new Dictionary<string, string>();
		private static readonly Dictionary<string, string> hashes = new Dictionary<string, string>();
		private static readonly object sync = new object();
		private static bool loaded;

		public static void Load()
		{
			lock (sync)
			{
				if (loaded) return;
				Assembly asm = typeof(GameData).Assembly;
				foreach (string name in asm.GetManifestResourceNames())
				{
					using var reader = new StreamReader(asm.GetManifestResourceStream(name));
					files[name.Replace('\\', '/')] = reader.ReadToEnd();
				}
				string sql = files["data.sql"];
				l10nText = files["localization.csv"];
				dbVersion = Version(sql);
				l10nVersion = Version(l10nText);
				foreach (var file in files.Where(e => e.Key.EndsWith(".json")))
					hashes[file.Key] = Md5(JsonDocument.Parse(file.Value).RootElement.GetProperty("blocks").GetString());
				BuildDb(sql);
				loaded = true;
			}
		}

		#region SQLite
		private static void BuildDb(string _sql)
		{
			using var db = new SqliteConnection("Data Source=:memory:");
			db.Open();
			Exec(db, _sql);

			foreach (var r in Rows(db, "SELECT id,chapter_no,stage_no,mode,map,stars,mission,reward FROM Stages"))
				stages[I(r[0])] = new Stage { id = I(r[0]), chapter = I(r[1]), no = I(r[2]), mode = I(r[3]), map = I(r[4]), stars = Ints(r[5]), mission = Ints(r[6]), reward = Ints(r[7]) };
			foreach (var r in Rows(db, "SELECT id,map,reward FROM Chapters"))
				chapters[I(r[0])] = (I(r[1]), Ints(r[2]));
			spc = stages.Values.Max(e => e.no);
			lastChapter = chapters.Count;
			foreach (var r in Rows(db, "SELECT pid,mid,grade,group_id,is_reward FROM Cars"))
				cars[I(r[0])] = new Card { pid = I(r[0]), mid = I(r[1]), grade = I(r[2]), group = I(r[3]), isReward = I(r[4]) == 1 };
			foreach (var r in Rows(db, "SELECT pid,mid,grade,group_id,is_reward FROM Pets"))
				pets[I(r[0])] = new Card { pid = I(r[0]), mid = I(r[1]), grade = I(r[2]), group = I(r[3]), isReward = I(r[4]) == 1 };
			foreach (var r in Rows(db, "SELECT group_id,cond FROM CarCollections"))
				carConds[I(r[0])] = I(r[1]);
			foreach (var r in Rows(db, "SELECT group_id,cond FROM PetCollections"))
				petConds[I(r[0])] = I(r[1]);
			foreach (var r in Rows(db, "SELECT gid,rt,rp,ra,ut1,id1,ut2,id2,ut3,id3,ut4,id4,ut5,id5 FROM Collections ORDER BY gid"))
			{
				var slots = new List<(int, int)>();
				for (int i = 4; i < 14; i += 2)
					if (I(r[i]) != 0) slots.Add((I(r[i]), I(r[i + 1])));
				collections.Add((I(r[0]), new[] { I(r[1]), I(r[2]), I(r[3]) }, slots));
			}
			foreach (var r in Rows(db, "SELECT id,quest_type,reward_type,reward_param,reward_amount,goal FROM Quests"))
				quests[I(r[0])] = (I(r[1]), new[] { I(r[2]), I(r[3]), I(r[4]) }, I(r[5]));
			foreach (var r in Rows(db, "SELECT id,map,coin FROM RaceLeagues"))
				leagues[I(r[0])] = (I(r[1]), I(r[2]));
			foreach (var r in Rows(db, "SELECT id,reward_type,reward_param,reward_amount,rank FROM RaceRewards ORDER BY rank"))
				raceRewards.Add((I(r[0]), new[] { I(r[1]), I(r[2]), I(r[3]) }, I(r[4])));
			foreach (var r in Rows(db, "SELECT id,up,map,stages,track,reward FROM CrazyChapters"))
				crazies[I(r[0])] = new Crazy { id = I(r[0]), up = I(r[1]), map = I(r[2]), stages = I(r[3]), track = I(r[4]), reward = Ints(r[5]) };

			// the client's copy: the same database as a file
			string path = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N") + ".db");
			using (var file = new SqliteConnection("Data Source=" + path + ";Pooling=False"))
			{
				file.Open();
				db.BackupDatabase(file);
			}
			dbFile = File.ReadAllBytes(path);
			File.Delete(path);
		}

		private static void Exec(SqliteConnection _db, string _sql)
		{
			using var cmd = _db.CreateCommand();
			cmd.CommandText = _sql;
			cmd.ExecuteNonQuery();
		}

		private static List<object[]> Rows(SqliteConnection _db, string _sql)
		{
			var rows = new List<object[]>();
			using var cmd = _db.CreateCommand();
			cmd.CommandText = _sql;
			using var reader = cmd.ExecuteReader();
			while (reader.Read())
			{
				var row = new object[reader.FieldCount];
				reader.GetValues(row);
				rows.Add(row);
			}
			return rows;
		}

		private static int I(object _v) { return Convert.ToInt32(_v); }
		public static int[] Ints(object _v) { return _v.ToString().Split(',').Select(int.Parse).ToArray(); }
		#endregion

		#region Files
		/// <summary>
		/// A map ("map") or track ("stage") the client downloads: {id, file, hash}.
		/// </summary>
		public static Dictionary<string, object> MapRef(string _kind, int _id)
		{
			string file = _id + ".json";
			return Api.J("id", _id.ToString(), "file", file, "hash", hashes.TryGetValue(_kind + "/" + file, out var hash) ? hash : string.Empty);
		}

		public static string MapFile(string _kind, string _file)
		{
			return files.TryGetValue(_kind + "/" + _file, out var text) ? text : null;
		}

		/// <summary>
		/// The localization CSV zipped: links point at this server, a language cell left empty is the English text.
		/// </summary>
		public static byte[] LocZip(string _baseUrl)
		{
			var sb = new StringBuilder();
			int columns = 0;
			foreach (string line in l10nText.Replace("\r", string.Empty).Split('\n'))
			{
				if (line.Length == 0) continue;
				var cells = line.Replace("%BASE%", _baseUrl).Split(',').ToList();
				if (columns == 0) columns = cells.Count;
				// the English text may hold commas: quote it, and repeat it for the other languages
				string en = string.Join(",", cells.Skip(1));
				string cell = en.Contains(',') || en.Contains('"') ? "\"" + en.Replace("\"", "\"\"") + "\"" : en;
				sb.Append(sb.Length == 0 ? line : cells[0] + string.Concat(Enumerable.Repeat("," + cell, columns - 1))).Append('\n');
			}
			using var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			using (var writer = new StreamWriter(zip.CreateEntry("localization.csv").Open(), new UTF8Encoding(false)))
				writer.Write(sb.ToString());
			return ms.ToArray();
		}

		/// <summary>
		/// Every asset bundle name the client can ask for; a bundle file is the text of its name.
		/// </summary>
		public static IEnumerable<string> Bundles()
		{
			var names = new List<string> { "image/car", "image/pet", "lobbykit/adventure", "lobbykit/crazy", "lobbykit/race", "lobbykit/home" };
			for (int i = 0; i <= lastChapter; i++)
				names.AddRange(new[] { "areakit/area" + i, "worldkit/world" + i, "gamekit/game" + i });
			names.AddRange(cars.Values.Select(e => "carkit/car" + e.mid));
			names.AddRange(pets.Values.Select(e => "petkit/pet" + e.mid));
			return names;
		}
		#endregion

		public static string Md5(string _text)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(_text))).ToLowerInvariant();
		}

		// A data version that changes with the text, so a client downloads again only when it changed.
		private static int Version(string _text)
		{
			return Convert.ToInt32(Md5(_text).Substring(0, 6), 16) + 1;
		}
	}
}
