using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the game's HTTP calls (Request) as coroutines on its own DontDestroyOnLoad object and turns
/// their replies into asset bundles, bytes, textures, text or JSON.
/// </summary>
public class RequestManager : SingletonMB<RequestManager>
{
	private	const	int		DOWNLOAD_RETRY = 3;		// automatic retries of bundle and byte downloads

	/// <summary>
	/// While set, API calls record their round-trip time.
	/// </summary>
	public	static	bool	useRecordRTT = false;
	internal static	int		latency = 0;

	/// <summary>
	/// The last recorded round-trip time in ms.
	/// </summary>
	public static int GetLatency()
	{
		return latency;
	}

	public static Request GetAssetBundle(string _url, int _version, Action<AssetBundle> _onSuccess, Action<Request.HttpError> _onFailure, Action<Request> _onRetryConfirm)
	{
		return Send(Request.HttpMethod.Get, _url, null, _version, false, DOWNLOAD_RETRY, Reply(_www => _www.assetBundle, _onSuccess), _onFailure, _onRetryConfirm);
	}

	public static void GetByte(string _url, Action<byte[]> _onSuccess, Action<Request.HttpError> _onFailure, Action<Request> _onRetryConfirm)
	{
		Send(Request.HttpMethod.Get, _url, null, -1, false, DOWNLOAD_RETRY, Reply(_www => _www.bytes, _onSuccess), _onFailure, _onRetryConfirm);
	}

	public static void GetTexture(Request.HttpMethod _method, string _url, Action<Texture2D> _onSuccess, Action<Request.HttpError> _onFailure)
	{
		Send(_method, _url, null, -1, false, 0, Reply(_www => _www.texture, _onSuccess), _onFailure, null);
	}

	/// <summary>
	/// Text, sent once.
	/// </summary>
	public static void GetText(Request.HttpMethod _method, string _url, Action<string> _onSuccess, Action<Request.HttpError> _onFailure)
	{
		GetText(_method, _url, null, 0, _onSuccess, _onFailure);
	}

	public static void GetText(Request.HttpMethod _method, string _url, WWWForm _form, int _retryCount, Action<string> _onSuccess, Action<Request.HttpError> _onFailure, Action<Request> _onRetryConfirm = null)
	{
		Send(_method, _url, _form, -1, false, _retryCount, Reply(_www => _www.text, _onSuccess), _onFailure, _onRetryConfirm);
	}

	/// <summary>
	/// A JSON object reply; _isApi marks a game server call, whose round-trip time useRecordRTT records.
	/// </summary>
	public static void GetJson(Request.HttpMethod _method, string _url, WWWForm _form, bool _isApi, int _retryCount, Action<Dictionary<string, object>> _onSuccess = null, Action<Request.HttpError> _onFailure = null, Action<Request> _onRetryConfirm = null)
	{
		Send(_method, _url, _form, -1, _isApi, _retryCount, Reply(_www => MiniJSON.Json.Deserialize(_www.text) as Dictionary<string, object>, _onSuccess), _onFailure, _onRetryConfirm);
	}

	internal static void Run(Request _request)
	{
		instance.StartCoroutine(_request.Process());
	}

	private static Request Send(Request.HttpMethod _method, string _url, WWWForm _form, int _version, bool _isApi, int _retryCount, Func<WWW, bool> _onReply, Action<Request.HttpError> _onFailure, Action<Request> _onRetryConfirm)
	{
		var request = new Request(_method, _url, _form, _version, _isApi, _retryCount, _onReply, _onFailure, _onRetryConfirm);
		Run(request);
		return request;
	}

	// Reads the reply and passes it on; a reply that reads as null is unusable.
	private static Func<WWW, bool> Reply<T>(Func<WWW, T> _read, Action<T> _onSuccess) where T : class
	{
		return (WWW _www) => {
			T value = _read(_www);
			if(value == null) return false;
			if(_onSuccess != null) _onSuccess(value);
			return true;
		};
	}
}
