// Stand-in for the Fabric SDK (Crashlytics crash reports, Answers analytics): everything is written to the Debug log.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static void RecordCustomException(string _name, string _reason, string _stackTraceString)
		{
			Debug.LogWarning(string.Format("[Crashlytics] {0}: {1}\n{2}", _name, _reason, _stackTraceString));
		}

		public static void SetUserIdentifier(string _id) { Debug.Log("[Crashlytics] user id " + _id); }

		public static void SetUserName(string _name) { Debug.Log("[Crashlytics] user name " + _name); }
	}
}

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogContentView(string _contentName = null, string _contentType = null, string _contentId = null, Dictionary<string, object> _customAttributes = null)
			=> Log("ContentView", _customAttributes, "contentName", _contentName, "contentType", _contentType, "contentId", _contentId);

		public static void LogLogin(string _method = null, bool? _success = null, Dictionary<string, object> _customAttributes = null)
			=> Log("Login", _customAttributes, "method", _method, "success", _success);

		public static void LogCustom(string _eventName, Dictionary<string, object> _customAttributes = null)
			=> Log(_eventName, _customAttributes);

		public static void LogLevelStart(string _levelName = null, Dictionary<string, object> _customAttributes = null)
			=> Log("LevelStart", _customAttributes, "levelName", _levelName);

		public static void LogLevelEnd(string _levelName = null, double? _score = null, bool? _success = null, Dictionary<string, object> _customAttributes = null)
			=> Log("LevelEnd", _customAttributes, "levelName", _levelName, "score", _score, "success", _success);

		public static void LogShare(string _method = null, string _contentName = null, string _contentType = null, string _contentId = null, Dictionary<string, object> _customAttributes = null)
			=> Log("Share", _customAttributes, "method", _method, "contentName", _contentName, "contentType", _contentType, "contentId", _contentId);

		public static void LogPurchase(decimal? _price = null, string _currency = null, bool? _success = null, string _itemName = null, string _itemType = null, string _itemId = null, Dictionary<string, object> _customAttributes = null)
			=> Log("Purchase", _customAttributes, "price", _price, "currency", _currency, "success", _success, "itemName", _itemName, "itemType", _itemType, "itemId", _itemId);

		// Writes the event with its set fields (name/value pairs) and custom attributes
		static void Log(string _event, Dictionary<string, object> _custom, params object[] _fields)
		{
			var all = new Dictionary<string, object>();
			for (int i = 0; i < _fields.Length; i += 2)
				if (_fields[i + 1] != null) all[(string)_fields[i]] = _fields[i + 1];
			if (_custom != null) all["custom"] = _custom;
			Debug.Log("[Answers] " + _event + " " + MiniJSON.Json.Serialize(all));
		}
	}
}
