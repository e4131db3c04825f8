// Stands in for UnityEngine.WWW, WWWForm and Caching: real HTTP(S) through one HttpClient (loopback certificates accepted), files read directly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<(string name, string value)> fields = new List<(string, string)>();
		readonly List<(string name, byte[] data, string file, string mime)> files = new List<(string, byte[], string, string)>();
		public void AddField(string _name, string _value) => fields.Add((_name, _value ?? ""));
		public void AddField(string _name, int _value) => fields.Add((_name, _value.ToString()));
		public void AddBinaryData(string _name, byte[] _contents, string _fileName = null, string _mimeType = null)
			=> files.Add((_name, _contents, _fileName ?? (_name + ".dat"), _mimeType ?? "application/octet-stream"));

		// url-encoded, or multipart once binary data is added (as Unity does)
		internal HttpContent Content()
		{
			if (files.Count == 0) return new ByteArrayContent(Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(f.value)))))
				{ Headers = { ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded") } };
			var m = new MultipartFormDataContent();
			foreach (var f in fields) m.Add(new StringContent(f.value, Encoding.UTF8), f.name);
			foreach (var f in files)
			{
				var b = new ByteArrayContent(f.data ?? new byte[0]);
				b.Headers.ContentType = MediaTypeHeaderValue.Parse(f.mime);
				m.Add(b, f.name, f.file);
			}
			return m;
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler
		{
			ServerCertificateCustomValidationCallback = (req, cert, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None || IsLoopback(req.RequestUri.Host)
		}) { Timeout = TimeSpan.FromSeconds(30) };

		static bool IsLoopback(string _host) => _host == "localhost" || IPAddress.TryParse(_host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip);

		readonly string u;
		volatile bool done;
		byte[] data = new byte[0];
		string err;
		Texture2D tex;
		AssetBundle bundle;

		public WWW(string _url) : this(_url, (HttpContent)null) { }
		public WWW(string _url, WWWForm _form) : this(_url, _form?.Content()) { }

		WWW(string _url, HttpContent _content)
		{
			u = _url;
			if (!_url.Contains("://") || _url.StartsWith("file://"))
			{
				// a local file: read at once
				var path = _url.StartsWith("file://") ? _url.Substring(7) : _url;
				try { data = File.ReadAllBytes(path); } catch (Exception e) { err = "Couldn't open file " + path + ": " + e.Message; }
				done = true;
				return;
			}
			var task = Task.Run(() => Send(_content));
			lock (Engine.io) Engine.io.Add(task);
		}

		async Task Send(HttpContent _content)
		{
			try
			{
				using var req = new HttpRequestMessage(_content == null ? HttpMethod.Get : HttpMethod.Post, u) { Content = _content };
				using var res = await http.SendAsync(req).ConfigureAwait(false);
				data = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e) { err = (e.InnerException ?? e).Message; }
			finally { done = true; }
		}

		public static WWW LoadFromCacheOrDownload(string _url, int _version)
		{
			// Only records the file name plus version for IsVersionCached, then downloads normally
			// on every call. Unity's LoadFromCacheOrDownload stores the result in its cache and
			// serves later calls from it.
			Caching.cached.Add(Path.GetFileName(_url.Split('?')[0]) + "@" + _version);
			return new WWW(_url);
		}

		public static string EscapeURL(string _s) => System.Web.HttpUtility.UrlEncode(_s ?? "");

		public bool isDone => done;
		public override bool keepWaiting => !done;
		public string error => done ? err : null;
		public byte[] bytes => done ? data : new byte[0];
		public string text
		{
			get
			{
				var b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Texture2D texture { get { if (tex == null) { tex = new Texture2D(); tex.LoadImage(bytes); } return tex; } }
		public AssetBundle assetBundle => bundle ??= AssetBundle.FromBytes(bytes, Path.GetFileNameWithoutExtension(u.Split('?')[0]));
		/// <summary>
		/// Does nothing here. Unity's Dispose aborts an unfinished download and releases the
		/// request.
		/// </summary>
		public void Dispose() { }
	}

	public static class Caching
	{
		internal static readonly HashSet<string> cached = new HashSet<string>();
		public static bool IsVersionCached(string _url, int _version) => cached.Contains(Path.GetFileName(_url) + "@" + _version);
	}
}
