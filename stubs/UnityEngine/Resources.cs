// Stands in for UnityEngine.Resources and AssetBundle: assets read from <projectRoot>/Assets/Resources, missing art as blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] texts = { ".txt", ".csv", ".bytes", ".xml", ".json" };

		public static Object Load(string _path) => Find(_path, null, false);
		public static Object Load(string _path, Type _type) => Find(_path, _type, false);
		public static T Load<T>(string _path) where T : Object => Find(_path, typeof(T), false) as T;
		/// <summary>
		/// Nothing is unloaded here: the returned operation is already done, whereas Unity frees
		/// unreferenced assets in the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };

		// _blank: a missing prefab comes back as an empty template (asset bundles) instead of null.
		internal static Object Find(string _path, Type _type, bool _blank)
		{
			if (_type == typeof(Object)) _type = null;
			var key = _path + "|" + _type?.FullName + "|" + _blank;
			if (cache.TryGetValue(key, out var hit) && !hit.dead) return hit;
			var r = Read(_path, _type, _blank);
			if (r != null) cache[key] = r;
			return r;
		}

		static Object Read(string _path, Type _type, bool _blank)
		{
			var name = Path.GetFileName(_path);
			var file = Path.Combine(EngineHost.projectRoot ?? ".", "Assets", "Resources", _path);
			bool wantText = _type == null || _type == typeof(TextAsset);
			bool wantGo = _type == null || _type == typeof(GameObject) || typeof(Component).IsAssignableFrom(_type);
			if (_type != typeof(TextAsset) && File.Exists(file + ".json"))
			{
				using var doc = Prefabs.Parse(File.ReadAllText(file + ".json"));
				if (Prefabs.IsAsset(doc.RootElement))
				{
					if (_type == null || typeof(ScriptableObject).IsAssignableFrom(_type)) return Prefabs.Asset(doc.RootElement, name);
				}
				else if (wantGo)
				{
					var root = Prefabs.Build(doc.RootElement, name)[0];
					return _type == null || _type == typeof(GameObject) ? root : root.GetComponent(_type);
				}
			}
			if (wantText)
				foreach (var ext in texts)
					if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = name };
			if (wantGo)
			{
				if (!_blank) return null;
				Engine.templating++;
				try
				{
					var g = new GameObject(name, false);
					return _type == null || _type == typeof(GameObject) ? g : Concrete(_type) is Type ct ? g.AddComponent(ct) : null;
				}
				finally { Engine.templating--; }
			}
			if (_type == null || _type.IsAbstract || typeof(ScriptableObject).IsAssignableFrom(_type) && !_blank) return null;
			var o = (Object)Activator.CreateInstance(_type, true);
			o.name = name;
			return o;
		}
		static Type Concrete(Type _t) => _t.IsAbstract ? null : _t;
	}

	// Stands in for UnityEngine.TextAsset (text and bytes of a text file).
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() { data = new byte[0]; }
		internal TextAsset(byte[] _data) { data = _data; }
		public byte[] bytes => data;
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
		public override string ToString() => text;
	}

	// Stands in for UnityEngine.AssetBundle: a bundle file is a small text naming the bundle; assets come from Resources, else blanks.
	public class AssetBundle : Object
	{
		internal AssetBundle(string _name) { name = _name; }
		internal static AssetBundle FromBytes(byte[] _data, string _fallback)
		{
			var n = _data == null ? "" : Encoding.UTF8.GetString(_data).Trim();
			return new AssetBundle(n.Length > 0 && n.Length < 200 && n.IndexOf('\n') < 0 ? n : _fallback);
		}

		public T LoadAsset<T>(string _name) where T : Object => LoadAsset(_name, typeof(T)) as T;
		public Object LoadAsset(string _name, Type _type)
		{
			var n = Path.ChangeExtension(_name, null);
			// A name found neither alone nor under the bundle's folder can still come back as a
			// blank object, where Unity's LoadAsset returns null for an asset the bundle lacks.
			return Resources.Find(n, _type, false) ?? Resources.Find(name + "/" + n, _type, false) ?? Resources.Find(n, _type, true);
		}
		/// <summary>
		/// Only marks the bundle dead and ignores the flag; Unity frees the bundle and, given true,
		/// destroys what was loaded from it.
		/// </summary>
		public void Unload(bool _unloadAllLoadedObjects) { dead = true; }
	}
}
