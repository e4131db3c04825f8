// Stand-in for the Fyber ads SDK (FyberPlugin): a rewarded video request is answered after a second, and a video plays for
// three seconds (game time). Env STANDIN_ADS sets how the ad network answers: "fill" (default: an ad, watched to its
// end), "nofill" (no ad available), "cancel" (the viewer closes the video early), "error" (the video fails to play).
using System;
using System.Collections;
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
		const float VIDEO_SECONDS = 3f;

		public AdFormat AdFormat { get; internal set; }

		// Plays the video: started now, finished (watched, closed early or failed) when it ends
		public void Start()
		{
			new Task(Play());
		}

		IEnumerator Play()
		{
			FyberCallback.Started(this);
			Debug.Log("[Fyber] video playing, audio volume " + AudioListener.volume);
			yield return new WaitForSeconds(Network.Answer == "cancel" ? VIDEO_SECONDS / 2 : VIDEO_SECONDS);
			switch (Network.Answer)
			{
			case "cancel":
				Debug.Log("[Fyber] video closed early");
				FyberCallback.Finished(new AdResult { Status = AdStatus.OK, Message = "CLOSE_ABORTED" });
				break;
			case "error":
				Debug.Log("[Fyber] video failed");
				FyberCallback.Finished(new AdResult { Status = AdStatus.Error, Message = "ERROR" });
				break;
			default:
				Debug.Log("[Fyber] video watched: " + AdFormat);
				FyberCallback.Finished(new AdResult { Status = AdStatus.OK, Message = "CLOSE_FINISHED" });
				break;
			}
		}
	}

	// The ad network's answer, from the STANDIN_ADS setting
	static class Network
	{
		public static string Answer
		{
			get
			{
				string v = Environment.GetEnvironmentVariable("STANDIN_ADS");
				return string.IsNullOrEmpty(v) ? "fill" : v;
			}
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
		internal static void NotAvailable(AdFormat _format) => AdNotAvailable?.Invoke(_format);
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

		public void Request() => new Task(Answer());

		static IEnumerator Answer()
		{
			yield return new WaitForSeconds(1f);
			if (Network.Answer == "nofill")
			{
				Debug.Log("[Fyber] no fill");
				FyberCallback.NotAvailable(AdFormat.REWARDED_VIDEO);
			}
			else
				FyberCallback.Available(new Ad { AdFormat = AdFormat.REWARDED_VIDEO });
		}
	}

	public static class CacheManager
	{
		static bool cached;
		public static bool HasCachedVideos() => cached;

		public static void StartPrecaching()
		{
			cached = Network.Answer != "nofill";
			FyberCallback.Cached(cached);
		}
	}

	public class InstallReporter
	{
		string appId;
		public static InstallReporter Create(string _appId) => new InstallReporter { appId = _appId };
		public void Report() => Debug.Log("[Fyber] install reported for app " + appId);
	}
}
