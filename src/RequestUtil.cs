/*
 * Wraps RequestManager downloads and server API calls so that every failure is reported to
 * Crashlytics and ends in an error popup. Each public method builds closures over its URL. One is
 * a retry-confirm handler that shows a popup and then retries the Request or returns to the title
 * scene. The other is a failure handler that picks a popup through OnFailure. Api also runs every
 * JSON reply through a fixed sequence that updates shared state in G, UserStorage and
 * DRequestDefaultParam before the caller's success callback. Texture stores downloaded images as
 * PNG files named by the MD5 of their URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class RequestUtil
{
	public static class RQ_TYPE
	{
		public const string MAIL = "MAIL";
		public const string USER_NICK = "USER_NICK";
		public const string X_PROMOTION = "X_PROMOTION";
	}

	/// <summary>
	/// Rolling record of recent API calls, each stored as request id, a colon and the API key. It
	/// is shared by every Api call and sent with each one in the ZRF field.
	/// </summary>
	private	static	List<string>	apiHistory = new List<string>();

	#region AssetBundle
	/// <summary>
	/// 번들 다운로드.
	/// </summary>
	public static Request AssetBundle(string _url, int _version, Action<AssetBundle> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
	{
		// Runs when RequestManager asks for a retry decision: it logs the error code and
		// description, then opens a popup. With _restartOnFail set, declining goes to the title
		// scene; otherwise the popup's true or false answer is handed to Retry.
		Action<Request> onRetryConfirmCallback = (Request _req) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_req.error).ToString(), "RequestUtil.AssetBundle: internal onRetryConfirm", _url + "\n" + _req.errorDescription);
			OnRetryConfirm(_req.error, (bool _confirm) => {
				if(_restartOnFail && !_confirm)
				{
					// 팝업 종료버튼
					SceneChanger.ChangeToTitle();
				}
				else
				{
					// 팝업 재시도버튼
					_req.Retry(_confirm);
				}
			});
		};

		// OnFailure shows no popup at all when this is null.
		Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
		Action<Request.HttpError> onFailure = (Request.HttpError _error) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_error).ToString(), "RequestUtil.AssetBundle: internal onFailure", _url);
			OnFailure(_error, onFailureCallback);
		};

		// This is the only wrapper that returns its Request; the others return nothing.
		return RequestManager.GetAssetBundle(_url, _version, _successCallback, onFailure, onRetryConfirmCallback);
	}
	#endregion

	#region Byte
	/// <summary>
	/// 바이트 배열 응답 받기.
	/// </summary>
	public static void Byte(string _url, Action<byte[]> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
	{
		// Same retry handling as AssetBundle, logged under the Byte label.
		Action<Request> onRetryConfirmCallback = (Request _req) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_req.error).ToString(), "RequestUtil.Byte: internal onRetryConfirm", _url + "\n" + _req.errorDescription);
			OnRetryConfirm(_req.error, (bool _confirm) => {
				if(_restartOnFail && !_confirm)
				{
					// 팝업 종료버튼
					SceneChanger.ChangeToTitle();
				}
				else
				{
					// 팝업 재시도버튼
					_req.Retry(_confirm);
				}
			});
		};
		
		Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
		Action<Request.HttpError> onFailure = (Request.HttpError _error) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_error).ToString(), "RequestUtil.Byte: internal onFailure", _url);
			OnFailure(_error, onFailureCallback);
		};
		
		RequestManager.GetByte(_url, _successCallback, onFailure, onRetryConfirmCallback);
	}
	#endregion

	#region Texture
	/// <summary>
	/// 로컬 파일, 캐시 또는 웹에서 텍스처를 로드하여 세팅한다.
	/// </summary>
	public static void Texture(string _url, UITexture _uiTexture, Action _callback = null)
	{
		// An empty URL returns without running _callback; every other path below runs it.
		if(string.IsNullOrEmpty(_url))
		{
			return;
		}

		// A path that doesn't start with "http" and names an existing file is read straight from
		// disk and never written to the cache.
		if(!_url.StartsWith("http") && File.Exists(_url))
		{
			// The 2x2 size is only a starting size, because LoadImage resizes the texture to the
			// decoded image.
			var texture = new Texture2D(2,2);
			texture.LoadImage( File.ReadAllBytes(_url) );
			_uiTexture.mainTexture = texture;
			if(_callback != null) _callback();
			return;
		}

		// A cached copy is looked up at RES_PATH + "/" + MD5 of the URL, and a hit loads that
		// stored PNG without any request.
		var filepath = GetCacheFilepath(_url);
		// 캐시파일이 있는 경우.
		if(File.Exists(filepath))
		{
			var texture = new Texture2D(2,2);
			texture.LoadImage( File.ReadAllBytes(filepath) );
			_uiTexture.mainTexture = texture;
			if(_callback != null) _callback();
			return;
		}

		// On download failure the UITexture keeps whatever texture it already had, and only
		// _callback runs.
		Action<Request.HttpError> onFailure = (Request.HttpError _error) => {
			if(_callback != null) _callback();
		};

		Action<Texture2D> successCallback = (Texture2D _texture) => {
			_uiTexture.mainTexture = _texture;

			// Caching is best effort: an encode or write exception is logged and shown as a
			// five-second notification, and the texture already set on the UITexture stays.
			try
			{
				File.WriteAllBytes(filepath, _texture.EncodeToPNG());
			}
			catch(Exception e)
			{
				Fabric.Crashlytics.Crashlytics.RecordCustomException( e.GetType().Name, e.Message, e.StackTrace);
				PopupControl.ShowGameNotification("@UI_DYN_ERROR_DESC_8", 5f);
			}

			if(_callback != null) _callback();
		};

		RequestManager.GetTexture(Request.HttpMethod.Get, _url, successCallback, onFailure);
	}
	
	/// <summary>
	/// 프로필 이미지 요청.
	/// </summary>
	public static bool Profile(string _profileUrl, UITexture _uiTexture)
	{
		// Only http URLs are accepted; true means a load was started, not that it succeeded.
		if(string.IsNullOrEmpty(_profileUrl) || !_profileUrl.StartsWith("http"))
		{
			return false;
		}

		var filepath = GetCacheFilepath(_profileUrl);
		if(IsCached(filepath)) Texture(filepath, _uiTexture);
		else Texture(_profileUrl, _uiTexture);

		return true;
	}

	/// <summary>
	/// The same URL always maps to the same file: _root, or Constants.RES_PATH when _root is empty,
	/// then "/" and the MD5 of the URL.
	/// </summary>
	public static string GetCacheFilepath(string _url, string _root = "")
	{
		return (string.IsNullOrEmpty(_root) ? Constants.RES_PATH : _root) + "/" + ConvertUtil.MD5(_url);
	}

	/// <summary>
	/// True only for an http URL whose cache file already exists; local paths and empty strings
	/// give false.
	/// </summary>
	public static bool IsCached(string _url)
	{
		if(string.IsNullOrEmpty(_url)) return false;
		if(!_url.StartsWith("http")) return false;

		var filepath = GetCacheFilepath(_url);
		return File.Exists(filepath);
	}
	#endregion

	#region Text
	/// <summary>
	/// 텍스트 응답 받기(자동요청 없음).
	/// </summary>
	public static void TextDataOnce(string _url, Action<string> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null)
	{
		// No retry-confirm callback is handed to RequestManager here, so this method never offers
		// a retry popup.
		Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
		Action<Request.HttpError> onFailure = (Request.HttpError _error) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_error).ToString(), "RequestUtil.TextDataOnce: internal onFailure", _url);
			OnFailure(_error, onFailureCallback);
		};

		RequestManager.GetText(Request.HttpMethod.Get, _url, _successCallback, onFailure);
	}

	/// <summary>
	/// 텍스트 응답 받기.
	/// </summary>
	public static void TextData(string _url, Action<string> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
	{
		// Same retry handling as AssetBundle, logged under the TextData label.
		Action<Request> onRetryConfirmCallback = (Request _req) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_req.error).ToString(), "RequestUtil.TextData: internal onRetryConfirm", _url + "\n" + _req.errorDescription);
			OnRetryConfirm(_req.error, (bool _confirm) => {
				if(_restartOnFail && !_confirm)
				{
					// 팝업 종료버튼
					SceneChanger.ChangeToTitle();
				}
				else
				{
					// 팝업 재시도버튼
					_req.Retry(_confirm);
				}
			});
		};

		Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
		Action<Request.HttpError> onFailure = (Request.HttpError _error) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_error).ToString(), "RequestUtil.TextData: internal onFailure", _url);
			OnFailure(_error, onFailureCallback);
		};

		// Passes 3 and a retry-confirm callback, where TextDataOnce passes neither.
		RequestManager.GetText(Request.HttpMethod.Get, _url, null, 3, _successCallback, onFailure, onRetryConfirmCallback);
	}
	#endregion
	
	#region Json
	/// <summary>
	/// Json 응답 받기.
	/// </summary>
	public static void TextJson(string _url, Action<Dictionary<string, object>> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null, bool _restartOnFail = false)
	{
		// Same retry handling as AssetBundle, logged under the TextJson label.
		Action<Request> onRetryConfirmCallback = (Request _req) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_req.error).ToString(), "RequestUtil.TextJson: internal onRetryConfirm", _url + "\n" + _req.errorDescription);
			OnRetryConfirm(_req.error, (bool _confirm) => {
				if(_restartOnFail && !_confirm)
				{
					// 팝업 종료버튼
					SceneChanger.ChangeToTitle();
				}
				else
				{
					// 팝업 재시도버튼
					_req.Retry(_confirm);
				}
			});
		};
		
		Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
		Action<Request.HttpError> onFailure = (Request.HttpError _error) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_error).ToString(), "RequestUtil.TextJson: internal onFailure", _url);
			OnFailure(_error, onFailureCallback);
		};

		// The parsed JSON reaches _successCallback unchanged; none of Api's status, token or
		// account handling applies here.
		RequestManager.GetJson(Request.HttpMethod.Get, _url, null, false, 3, _successCallback, onFailure, onRetryConfirmCallback);
	}
	#endregion

	public static void ApiDebug(string _data)
	{
		// Posts the platform, the user id, and _data with a timestamp. No callbacks are given, so
		// the reply is ignored.
		var debugData = new WWWForm();
		debugData.AddField("device-type", Application.platform.ToString());
		debugData.AddField("uid", UserStorage.User.userId);
		debugData.AddField("dd", _data + " :: " + TimeUtil.GetTimeStamp());
		RequestManager.GetJson(Request.HttpMethod.Post, "DEBUG", debugData, false, 0);
	}


	#region API
	/// <summary>
	/// API 호출.
	/// </summary>
	public static void Api(string _apiKey, Action<Dictionary<string, object>> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null)
	{
		// Sends the default request parameters as the form; the overload below adds rtt and ZRF
		// fields to it.
		Api(_apiKey, DRequestParam.defaultParam.ToForm(), _successCallback, _failureCallback);
	}

	/// <summary>
	/// API 호출.
	/// </summary>
	public static void Api(string _apiKey, WWWForm _data, Action<Dictionary<string, object>> _successCallback = null, Action<TYPE_ERROR_MSG> _failureCallback = null)
	{
		// Without an API host nothing is sent, and neither callback runs.
		if(string.IsNullOrEmpty(G.API_HOST))
		{
			Debug.LogWarning(string.Format("{0} {1}:: {2} = {4} , {3} = {5}", "[CUBIE::" + typeof(RequestUtil) + "]", "Api", "G.API_HOST", "api", "NULL", _apiKey));
			return;
		}

		// Known keys resolve to API_HOST plus the mapped path; any other key is used as the URL
		// itself.
		var url = Constants.API.Has(_apiKey) ? G.API_HOST + Constants.API[_apiKey] : _apiKey;

		// Unlike the download wrappers, declining here always returns to the title scene. The
		// popup is given retryCount minus one.
		Action<Request> onRetryConfirmCallback = (Request _req) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_req.error).ToString(), "RequestUtil.Api: internal onRetryConfirm", url + "\n" + _apiKey + "\n" + _req.errorDescription);
			OnRetryConfirm(_req.error, (bool _confirm) => {
				if(_confirm) _req.Retry(_confirm);
				else SceneChanger.ChangeToTitle();
			}, _req.retryCount - 1);
		};

		Action<TYPE_ERROR_MSG> onFailureCallback = _failureCallback;
		Action<Request.HttpError> onFailure = (Request.HttpError _error) => {
			Fabric.Crashlytics.Crashlytics.RecordCustomException( ((int)_error).ToString(), "RequestUtil.Api: internal onRetryConfirm", url + "\n" + _apiKey);
			OnFailure(_error, onFailureCallback);
		};

		var onSuccessCallback = _successCallback;
		// Replies are handled in a fixed order: the status and kick checks can stop early, then
		// shared state is updated, then the error and success checks run, and only then the
		// caller's callback.
		Action<Dictionary<string, object>> onSuccess = (Dictionary<string, object> _json) => {
			// status에 대한 예외처리
			if(_json.Has("status"))
			{
				var status = _json["status"] as Dictionary<string, object>;
				
				if(status.Has("msg"))
				{
					Debug.LogWarning(string.Format("{0} {1}:: {2} = {3}", "[CUBIE::" + typeof(RequestUtil) + "]", "Api", "json.status.msg", status["msg"].ToString()));
					PopupControl.ShowGameNotification(status["msg"].ToString());
				}
			
				// Any code other than "0" shows a maintenance popup and stops, so neither callback
				// runs; a status msg has already been shown by then.
				if(status.Has("code") && status["code"].ToString() != "0")
				{
					Debug.LogWarning(string.Format("{0} {1}:: {2}", "[CUBIE::" + typeof(RequestUtil) + "]", "Api", "json.status.code != 0"));
					PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.maintenance).SetOkCallback(null).Init();
					return;
				}
			}
			
			// A kick of "1" opens a restart popup and skips all state updates and callbacks.
			if(_json.Has("kick") && _json["kick"].ToString() == "1")
			{
				// 강제 종료
				Debug.LogWarning(string.Format("{0} {1}:: {2} = {3}", "[CUBIE::" + typeof(RequestUtil) + "]", "Api", "json.kick", _json["kick"].ToString()));
				PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.restart).SetOkCallback(null).Init();
				return;
			}

			// Only sets a flag, and processing continues.
			if(_json.Has("FFPP") && _json["FFPP"].ToString() == "1")
			{
				// 구매 완료하지 못한 구글/애플/원스토어 상품이 있을 경우
				G.forceFinishPendingPurchases = true;
			}

			// INIT reads "new" and "uid" without checking for them, so both must be present.
			// Storage is cleared for a new account, an empty stored id or a changed id, and this
			// happens before the id and G.ME are set.
			if(_apiKey == "INIT")
			{
				// 하트비트 리셋
				SingletonMB<HeartBeatManager>.instance.Reset();

				// 신규가입자이거나 UID가 달라졌다면 특정 정보들 초기화
				G.isFirstAccessRegist = _json["new"].ToString() == "1";
				if(G.isFirstAccessRegist || string.IsNullOrEmpty(UserStorage.User.userId) || UserStorage.User.userId != _json["uid"].ToString())
				{
					UserStorage.Clear();
				}
			
				// G.ME에 값을 설정하는 것은 이 시기에 하는 것이 안전하다.
				UserStorage.User.userId = _json["uid"].ToString();
				G.ME = new DUserMe(UserStorage.User.userId);

				if(_json.Has("lastChapter"))
				{
					// "spc" is read whenever "lastChapter" is present, so both must come together.
					DAdventureLobby.CHAPTER_LIMIT = int.Parse(_json["lastChapter"].ToString());
					DAdventureLobby.STAGE_PER_CHAPTER = int.Parse(_json["spc"].ToString());
				}
			}

			// 서버시간
			if(_json.Has("_tm"))
			{
				// _tm must parse as an int, and the updated server time is then passed to
				// SpeedHackDetector.
				G.SERVER_TIME.SetTime(int.Parse(_json["_tm"].ToString()));
				SpeedHackDetector.CheckTime(G.SERVER_TIME.time);
			}

			// 토큰&논스
			if(_json.Has("tk"))
			{
				// The value is split on '|' into token and nonce; for example "ab|17" gives TOKEN
				// "ab" and NONCE 17. A value without '|' throws on tokens[1].
				var tokens = _json["tk"].ToString().Split('|');
				DRequestDefaultParam.TOKEN = tokens[0];
				DRequestDefaultParam.NONCE = int.Parse(tokens[1]);

				// Marks the default parameters dirty after a token change, while the _cui branch
				// below calls Reset instead.
				DRequestParam.defaultParam.isDirty = true;
			}

			// 서버사이드 인증정보
			if(_json.Has("_cui"))
			{
				var cui = _json["_cui"] as Dictionary<string, object>;
				if(cui.Has("user_type")) DRequestDefaultParam.USER_TYPE = cui["user_type"].ToString();
				if(cui.Has("device")) DRequestDefaultParam.DEVICE = cui["device"].ToString();

				DRequestParam.defaultParam.Reset();
			}

			// 가격
			if(_json.Has("ppt"))
			{
				G.PRICE.UpdateByJson(_json["ppt"] as Dictionary<string, object>);
			}

			// 배지
			if(_json.Has("badge"))
			{
				G.BADGE.UpdateByJson(_json["badge"] as Dictionary<string, object>);
			}
			
			// 업적
			if(_json.Has("nqc"))
			{
				SingletonMB<SocialPlatformManager>.instance.UpdateAchievements(_json["nqc"].ToString().Split(','));
			}

			// 계정 정보
			if(_json.Has("account"))
			{
				var account = _json["account"] as Dictionary<string, object>;
				// One account dictionary feeds G.ME and the money, battery, ad ticket and spin
				// stores. The three setting statuses are copied from G.ME after it has been
				// updated.
				G.ME.UpdateByJson(account);
				UserStorage.Setting.smsStatus = G.ME.smsStatus;
				UserStorage.Setting.pushStatus = G.ME.pushStatus;
				UserStorage.Setting.publicStatus = G.ME.publicStatus;
				G.MONEY.UpdateByJson(account);
				G.BATTERY.UpdateByJson(account);
				G.AD_TICKET.UpdateByJson(account);
				G.SPIN.UpdateByJson(account);
			}

			// 에너자이저 시간
			if(_json.Has("kmx"))
			{
				G.BATTERY.UpdateByJson((_json["kmx"] as List<object>).ToIntArray());
			}

			// 스핀정보
			if(_json.Has("spin"))
			{
				G.SPIN.UpdateByJson(_json["spin"] as List<object>);
			}

			// 이벤트 정보
			if(_json.Has("evdata"))
			{
				// Only the first element of evdata is used.
				G.EVENT.UpdateByJson((_json["evdata"] as List<object>)[0] as Dictionary<string, object>);
			}

			// 강제 초기화
			if(_json.Has("error"))
			{
				// Every update above has already been applied by the time an error or a non-zero
				// success value stops here, so such replies still change the time, token and
				// account data. An error also clears stored user data before the restart popup.
				Debug.LogWarning(string.Format("{0} {1}:: {2} = {3}", "[CUBIE::" + typeof(RequestUtil) + "]", "Api", "json.error", _json["error"].ToString()));
				UserStorage.Clear();
				PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.restart).SetOkCallback(null).Init();
				return;
			}

			// 그 밖의 대부분의 오류
			if(_json.Has("success") && _json["success"].ToString() != "0")
			{
				// Any success value other than "0" shows a bad-request popup whose OK runs
				// _failureCallback. A reply with no success key counts as success.
				Debug.LogWarning(string.Format("{0} {1}:: {2} = {3}", "[CUBIE::" + typeof(RequestUtil) + "]", "Api", "json.success", _json["success"].ToString()));
				PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.badRequest).SetOkCallback(_failureCallback).Init();
				return;
			}

			G.DispatchEvent<EUIEvent>(EventCreator.CompleteNetworkRequest());
			if(onSuccessCallback != null)
			{
				onSuccessCallback(_json);
			}
		};

		// RTT recording stays on from a CHECK call until the next INIT call, which sends
		// GetLatency as rtt and turns recording off.
		if(_apiKey == "CHECK") RequestManager.useRecordRTT = true;
		if(_apiKey == "INIT")
		{
			_data.AddField("rtt", RequestManager.GetLatency());
			RequestManager.useRecordRTT = false;
		}
		if(_apiKey == "PING")
		{
			// 하트비트 리셋
			SingletonMB<HeartBeatManager>.instance.Reset();
		}

		// ZRF 리스트에 추가
		apiHistory.Add(Request.getLastRequestID() + ":" + _apiKey);
		// The entry is added before sending, so ZRF includes the current call. At most seven
		// entries are kept; for example, calls with ids 1 to 8 leave entries 2 to 8.
		if(apiHistory.Count > 7) apiHistory.RemoveAt(0);

		// ZRF 값에 추가
		_data.AddField("ZRF", apiHistory.ToStringArray().Join(","));

		// Keys missing from SYS_API_KEYS get -1 and the retry-confirm handler; listed keys get 1
		// and no retry-confirm handler.
		if(Constants.SYS_API_KEYS.IndexOf(_apiKey) == -1)
		{
			RequestManager.GetJson(Request.HttpMethod.Post, url, _data, true, -1, onSuccess, onFailure, onRetryConfirmCallback);
		}
		else
		{
			RequestManager.GetJson(Request.HttpMethod.Post, url, _data, true, 1, onSuccess, onFailure);
		}
	}
	#endregion
	
	#region RequestUtil Helper
	/// <summary>
	/// Maps the error to a popup type whose confirm answer goes to _onRetryConfirmCallback.
	/// Forbidden shows badRequest, any unlisted error shows server, and _retryCount goes to the
	/// popup's Init.
	/// </summary>
	private	static void OnRetryConfirm(Request.HttpError _error, Action<bool> _onRetryConfirmCallback, int _retryCount = 0)
	{
		switch(_error)
		{
		case Request.HttpError.Offline:			PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.offline).SetConfirmCallback(_onRetryConfirmCallback).Init(_retryCount);		break;
		case Request.HttpError.Maintenance:		PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.maintenance).SetConfirmCallback(_onRetryConfirmCallback).Init(_retryCount);	break;
		case Request.HttpError.Unauthorized:	PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.unauthorized).SetConfirmCallback(_onRetryConfirmCallback).Init(_retryCount);	break;
		case Request.HttpError.Forbidden:		PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.badRequest).SetConfirmCallback(_onRetryConfirmCallback).Init(_retryCount);	break;
		case Request.HttpError.RequestTimeout:	PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.reqTimeout).SetConfirmCallback(_onRetryConfirmCallback).Init(_retryCount);	break;
		default:								PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.server).SetConfirmCallback(_onRetryConfirmCallback).Init(_retryCount);		break;
		}
	}

	private	static void OnFailure(Request.HttpError _error, Action<TYPE_ERROR_MSG> _failureCallback)
	{
		// With no failure callback, nothing is shown for any error.
		if(_failureCallback == null) return;

		// Offline, Maintenance, Unauthorized and unlisted errors use a null OK callback, so the
		// caller's callback never runs for them. Forbidden, RequestTimeout, 500 and 503 run it
		// when OK is pressed.
		switch(_error)
		{
		case Request.HttpError.Offline:			PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.offline).SetOkCallback(null).Init();				break;
		case Request.HttpError.Maintenance:		PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.maintenance).SetOkCallback(null).Init();		break;
		case Request.HttpError.Unauthorized:	PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.unauthorized).SetOkCallback(null).Init();		break;
		case Request.HttpError.Forbidden:		PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.badRequest).SetOkCallback(_failureCallback).Init();	break;
		case Request.HttpError.RequestTimeout:	PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.reqTimeout).SetOkCallback(_failureCallback).Init();	break;
		case Request.HttpError.InternalServerError:
		case Request.HttpError.ServiceUnavailable:
			PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.server).SetOkCallback(_failureCallback).Init();	break;
		default:								PopupControl.OpenErrorPopup().SetType(TYPE_ERROR_MSG.restart).SetOkCallback(null).Init();				break;
		}
	}
	#endregion
}
