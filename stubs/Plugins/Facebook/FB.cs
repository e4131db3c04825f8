// Stand-in for the Facebook SDK (Facebook.Unity): sign-in as the local test user, a local Graph answer for /me (friends from settings), app requests (logged) and feed posts answered as sent.
using System;
using System.Collections.Generic;
using MiniJSON;
using StandIn;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool _isUnityShown);
	public delegate void FacebookDelegate<T>(T _result) where T : IResult;

	public enum HttpMethod { GET }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { }
	public interface IShareResult : IResult { }

	class Result : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public Result(object _json, string _error = null) { RawResult = Json.Serialize(_json); Error = _error; }
	}

	public static class FB
	{
		static List<string> permissions = new List<string>();
		static int lastId;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		/// <summary>
		/// _onHideUnity is never called here; the real SDK calls it when its dialogs cover or
		/// uncover the game.
		/// </summary>
		public static void Init(InitDelegate _onInitComplete = null, HideUnityDelegate _onHideUnity = null)
		{
			IsInitialized = true;
			_onInitComplete?.Invoke();
		}

		// Always grants the asked permissions to the local test user
		public static void LogInWithReadPermissions(IEnumerable<string> _permissions = null, FacebookDelegate<ILoginResult> _callback = null)
		{
			IsLoggedIn = true;
			permissions = new List<string>(_permissions ?? new string[0]);
			_callback?.Invoke(new Result(new Dictionary<string, object> { { "user_id", LocalUser.Id }, { "granted_permissions", permissions } }));
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
			permissions.Clear();
		}

		// Answers "/me?fields=a,b(...),c.x(...)" with the fields this stand-in knows (id, name, permissions, friends lists)
		public static void API(string _query, HttpMethod _method, FacebookDelegate<IGraphResult> _callback = null)
		{
			if (!IsLoggedIn) { Fail(_callback, "not logged in"); return; }
			var q = _query.Split('?');
			// Any path but /me fails here and _method is ignored; the real call sends the query to
			// the Graph API.
			if (q[0].TrimEnd('/') != "/me") { Fail(_callback, "unknown path " + q[0]); return; }
			var me = new Dictionary<string, object>();
			string fields = q.Length > 1 && q[1].StartsWith("fields=") ? q[1].Substring(7) : "id,name";
			foreach (var f in TopLevel(fields))
			{
				switch (f)
				{
					case "id": me[f] = LocalUser.Id; break;
					case "name": me[f] = LocalUser.Name; break;
					case "permissions":
						var data = new List<object>();
						foreach (var p in permissions) data.Add(new Dictionary<string, object> { { "permission", p }, { "status", "granted" } });
						me[f] = new Dictionary<string, object> { { "data", data } };
						break;
					case "friends": me[f] = new Dictionary<string, object> { { "data", Friends("STANDIN_FACEBOOK_FRIENDS") } }; break;
					case "invitable_friends": me[f] = new Dictionary<string, object> { { "data", Friends("STANDIN_FACEBOOK_INVITABLE") } }; break;
				}
			}
			_callback?.Invoke(new Result(me));
		}

		/// <summary>
		/// No dialog opens and _filters, _excludeIds, _maxRecipients, _data and _title are ignored,
		/// so the request names exactly _to; the real SDK lets the user pick recipients or cancel.
		/// </summary>
		public static void AppRequest(string _message, IEnumerable<string> _to, IEnumerable<object> _filters, IEnumerable<string> _excludeIds, int? _maxRecipients, string _data, string _title, FacebookDelegate<IAppRequestResult> _callback = null)
		{
			if (!IsLoggedIn) { Fail(_callback, "not logged in"); return; }
			UnityEngine.Debug.Log("[Facebook] AppRequest " + _message + " to " + string.Join(",", _to ?? new string[0]));
			_callback?.Invoke(new Result(new Dictionary<string, object> { { "request", (++lastId).ToString() }, { "to", new List<string>(_to ?? new string[0]) } }));
		}

		/// <summary>
		/// All content arguments are ignored and no share dialog opens, unlike the real SDK, where
		/// the user can cancel.
		/// </summary>
		public static void FeedShare(string _toId, Uri _link, string _linkName, string _linkCaption, string _linkDescription, Uri _picture, string _mediaSource, FacebookDelegate<IShareResult> _callback = null)
		{
			if (!IsLoggedIn) { Fail(_callback, "not logged in"); return; }
			_callback?.Invoke(new Result(new Dictionary<string, object> { { "postId", LocalUser.Id + "_" + (++lastId) } }));
		}

		static void Fail<T>(FacebookDelegate<T> _callback, string _error) where T : IResult
		{
			object r = new Result(new Dictionary<string, object> { { "error", _error } }, _error);
			_callback?.Invoke((T)r);
		}

		// The local test user's friends from a setting, "id:name,id:name" (friends who play; invitable friends)
		static List<object> Friends(string _setting)
		{
			var list = new List<object>();
			foreach (var pair in (Environment.GetEnvironmentVariable(_setting) ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				var kv = pair.Split(':', 2);
				list.Add(new Dictionary<string, object> { { "id", kv[0] }, { "name", kv.Length > 1 ? kv[1] : kv[0] } });
			}
			return list;
		}

		// Field names at the top level of a Graph field list (the part before '.' or '(')
		static List<string> TopLevel(string _fields)
		{
			var names = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i <= _fields.Length; i++)
			{
				char c = i < _fields.Length ? _fields[i] : ',';
				if (c == '(') depth++;
				else if (c == ')') depth--;
				else if (c == ',' && depth == 0)
				{
					var f = _fields.Substring(start, i - start);
					int cut = f.IndexOfAny(new[] { '.', '(' });
					names.Add(cut < 0 ? f : f.Substring(0, cut));
					start = i + 1;
				}
			}
			return names;
		}
	}
}
