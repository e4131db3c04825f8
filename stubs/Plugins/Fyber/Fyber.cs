// Stand-in for the Fyber ads SDK (FyberPlugin): every rewarded video request gets an ad, and every ad plays to its end (watched).
using System;
using UnityEngine;

namespace FyberPlugin
{
	public enum AdFormat { REWARDED_VIDEO }
	public enum AdStatus { OK, Error }

	public class RequestError { }

	public class AdResult
	{
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }
	}

	public class Ad
	{
		public AdFormat AdFormat { get; internal set; }

		// Plays the video: started, then finished as watched to the end
		public void Start()
		{
			Debug.Log("[Fyber] ad watched: " + AdFormat);
			FyberCallback.Started(this);
			FyberCallback.Finished(new AdResult { Status = AdStatus.OK, Message = "CLOSE_FINISHED" });
		}
	}

	public static class FyberCallback
	{
		public static event Action<string> NativeError;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<bool> VideoCached;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;

		internal static void Available(Ad _ad) => AdAvailable?.Invoke(_ad);
		internal static void Cached(bool _has) => VideoCached?.Invoke(_has);
		internal static void Started(Ad _ad) => AdStarted?.Invoke(_ad);
		internal static void Finished(AdResult _result) => AdFinished?.Invoke(_result);
	}

	// Completion/reward toasts: nothing is shown here
	public class Settings
	{
		public Settings NotifyUserOnCompletion(bool _notify) => this;
		public Settings NotifyUserOnReward(bool _notify) => this;
	}

	public class Fyber
	{
		string appId;

		public static Fyber With(string _appId) => new Fyber { appId = _appId };
		public Fyber WithSecurityToken(string _token) => this;
		public Fyber WithManualPrecaching() => this;

		public Settings Start()
		{
			Debug.Log("[Fyber] started for app " + appId);
			return new Settings();
		}
	}

	public class RewardedVideoRequester
	{
		public static RewardedVideoRequester Create() => new RewardedVideoRequester();
		public RewardedVideoRequester NotifyUserOnCompletion(bool _notify) => this;

		public void Request() => FyberCallback.Available(new Ad { AdFormat = AdFormat.REWARDED_VIDEO });
	}

	public static class CacheManager
	{
		static bool cached;
		public static bool HasCachedVideos() => cached;

		public static void StartPrecaching()
		{
			cached = true;
			FyberCallback.Cached(true);
		}
	}

	public class InstallReporter
	{
		string appId;
		public static InstallReporter Create(string _appId) => new InstallReporter { appId = _appId };
		public void Report() => Debug.Log("[Fyber] install reported for app " + appId);
	}
}
