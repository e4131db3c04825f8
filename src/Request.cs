using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One HTTP call of the game, run by RequestManager over WWW: its id, its last error and its retry
/// state. A failed call is sent again automatically up to its retry limit; after that it goes to the
/// retry-confirm callback (which answers through Retry) or, without one, to the failure callback.
/// </summary>
public class Request
{
	public enum HttpMethod { Get, Post }

	/// <summary>
	/// Why a call failed. HTTP statuses keep their numbers and an unlisted status is kept as it is
	/// (e.g. 404); Offline and Maintenance are not HTTP statuses.
	/// </summary>
	public enum HttpError
	{
		Offline				= 0,
		Maintenance			= 1,
		Unauthorized		= 401,
		Forbidden			= 403,
		RequestTimeout		= 408,
		InternalServerError	= 500,
		ServiceUnavailable	= 503,
	}

	private	const	float	RETRY_DELAY = 1f;
	private	static	int		lastRequestID = 0;

	public	int			id					{ get; private set; }
	public	HttpError	error				{ get; private set; }
	public	string		errorDescription	{ get; private set; }
	/// <summary>
	/// Times this call has been sent again, automatically or through Retry.
	/// </summary>
	public	int			retryCount			{ get; private set; }

	private	HttpMethod	method;
	private	string		url;
	private	WWWForm		form;
	private	int			version;		// asset bundle version, -1 for other calls
	private	bool		isApi;
	private	int			retryLimit;		// automatic retries; 0 or less leaves every failure to the retry-confirm callback
	private	bool		killed;
	private	Func<WWW, bool>		onReply;	// takes a reply, false when it is unusable
	private	Action<HttpError>	onFailure;
	private	Action<Request>		onRetryConfirm;

	public static int getLastRequestID()
	{
		return lastRequestID;
	}

	internal Request(HttpMethod _method, string _url, WWWForm _form, int _version, bool _isApi, int _retryLimit, Func<WWW, bool> _onReply, Action<HttpError> _onFailure, Action<Request> _onRetryConfirm)
	{
		id = ++lastRequestID;
		method = _method;
		url = _url;
		form = _form;
		version = _version;
		isApi = _isApi;
		retryLimit = _retryLimit;
		onReply = _onReply;
		onFailure = _onFailure;
		onRetryConfirm = _onRetryConfirm;
	}

	/// <summary>
	/// The answer to the retry-confirm callback: true sends the call again, false hands it to the
	/// failure callback.
	/// </summary>
	public void Retry(bool _retry)
	{
		if(killed) return;
		if(_retry)
		{
			retryCount++;
			RequestManager.Run(this);
		}
		else if(onFailure != null) onFailure(error);
	}

	/// <summary>
	/// Drops the call: no callback runs after this.
	/// </summary>
	public void Kill()
	{
		killed = true;
	}

	internal IEnumerator Process()
	{
		while(true)
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				SetError(HttpError.Offline, "no connection");
			}
			else
			{
				float sentAt = Time.realtimeSinceStartup;
				var www = version >= 0 ? WWW.LoadFromCacheOrDownload(url, version) : method == HttpMethod.Post ? new WWW(url, form ?? new WWWForm()) : new WWW(url);
				yield return www;
				if(killed) yield break;

				if(isApi && RequestManager.useRecordRTT) RequestManager.latency = Mathf.RoundToInt((Time.realtimeSinceStartup - sentAt) * 1000f);

				if(!string.IsNullOrEmpty(www.error)) SetError(ToHttpError(www.error), www.error);
				else if(onReply(www)) yield break;
				else SetError(HttpError.InternalServerError, "unusable reply");
			}

			if(retryCount >= retryLimit) break;
			retryCount++;
			yield return new WaitForSeconds(RETRY_DELAY);
			if(killed) yield break;
		}

		if(onRetryConfirm != null) onRetryConfirm(this);
		else if(onFailure != null) onFailure(error);
	}

	private void SetError(HttpError _error, string _description)
	{
		error = _error;
		errorDescription = _description;
		Debug.LogWarning(string.Format("{0} {1}:: {2} = {3} {4}", "[CUBIE::" + typeof(Request) + "]", "Process", url, (int)_error, _description));
	}

	// WWW reports an HTTP failure as "<status> <reason>"; anything else is a failed connection or a timeout.
	private static HttpError ToHttpError(string _error)
	{
		int status;
		if(int.TryParse(_error.Split(' ')[0], out status)) return (HttpError)status;
		string e = _error.ToLower();
		return e.Contains("timeout") || e.Contains("timed out") || e.Contains("canceled") ? HttpError.RequestTimeout : HttpError.Offline;
	}
}
