// Stand-in for the Adjust attribution SDK (com.adjust.sdk): the SDK start and tracked events are written to the Debug log.
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		/// <summary>
		/// These inspector fields are never read, because this stub has no Awake; the real
		/// component can start the SDK from them by itself.
		/// </summary>
		public string appToken;
		public AdjustEnvironment environment;
		public AdjustLogLevel logLevel;

		static AdjustConfig config;

		public static void start(AdjustConfig _config)
		{
			config = _config;
			Debug.Log("[Adjust] started");
		}

		public static void trackEvent(AdjustEvent _event)
		{
			if (config == null) { Debug.LogWarning("[Adjust] event before start: " + _event.eventToken); return; }
			Debug.Log(_event.currency == null ? "[Adjust] event " + _event.eventToken
				: string.Format("[Adjust] event {0} revenue {1} {2}", _event.eventToken, _event.revenue, _event.currency));
		}
	}

	public class AdjustConfig
	{
		public string appToken;
		public AdjustEnvironment environment;
		public AdjustLogLevel logLevel;

		public AdjustConfig(string _appToken, AdjustEnvironment _environment)
		{
			appToken = _appToken;
			environment = _environment;
		}

		public void setLogLevel(AdjustLogLevel _level) { logLevel = _level; }
	}

	public class AdjustEvent
	{
		public string eventToken;
		public double revenue;
		public string currency;

		public AdjustEvent(string _eventToken) { eventToken = _eventToken; }

		public void setRevenue(double _amount, string _currency)
		{
			revenue = _amount;
			currency = _currency;
		}
	}
}
