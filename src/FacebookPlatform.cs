/*
 * Wraps the Facebook SDK to provide login, profile lookup, friend lists and app-request messages
 * for the game. Every asynchronous call shares the single completeHandle field. A public method
 * stores its callback there, and the SDK completion handler takes it, clears it and then invokes
 * it. As a result only one operation can be pending at a time, and starting a second one before
 * the first finishes replaces the earlier callback. GetMyInfo parses the Graph /me response into
 * `me` and copies the identity and locale into DRequestDefaultParam. GetFriends chains two Graph
 * requests that fill both `friends` and G.FRIENDS. Each message send picks its localized title and
 * body by message kind and goes through ProcSendMessage.
 */
using System.Collections.Generic;

using Facebook.Unity;
using MiniJSON;

public class FacebookPlatform : ISocialFriendPlatform, ISocialPlatform {
	/// <summary>
	/// The single pending-callback slot used by Init, LogIn, GetMyInfo, GetFriends and the send and
	/// feed paths. Each handler reads it into a local and nulls it before calling back.
	/// </summary>
	private System.Action<bool> completeHandle;


	/// <summary>
	/// Title and body tables keyed by message kind. Their values are localization keys that
	/// Localization2.Get resolves at send time, so the same kind key must exist in both tables.
	/// </summary>
	private Dictionary<string, string> messageTitleList;
	private Dictionary<string, string> messageBodyList;

	/// <summary>
	/// Set by each SendMessage_* method before sending, then read by the completion handlers to
	/// pick which social notification to show on failure. ProcPostFeed_Complete reuses whatever
	/// value the last send left here.
	/// </summary>
	private int errorNotificationId;
	//------------------------------------------------------------------------------------------------------------------------
	public FacebookPlatform() {
		messageTitleList = new Dictionary<string, string>() {
			{ "INVITE", "@AC_0008"},
			{ "SEND_BATTERY", "@AC_0007"},
			{ "REQ_BATTERY", "@UI_0095"},
			{ "RACE_MESSAGE", "@AD_0301"},
		};
		messageBodyList = new Dictionary<string, string>() {
			{ "INVITE", "@RS_0009"},
			{ "SEND_BATTERY", "@UI_DYN_MAIL_TITLE_3"},
			{ "REQ_BATTERY", "@UI_DYN_MAIL_TITLE_1"},
			{ "RACE_MESSAGE", "@AD_0397"},
		};


		// Fixed platform code. After a successful GetMyInfo it is also written to
		// DRequestDefaultParam.PF_FRIEND_TYPE.
		platformCode = "4";
	}
	//------------------------------------------------------------------------------------------------------------------------
	public string platformCode { get; private set; }
	public Dictionary<string, string> me { get; private set; }
	//------------------------------------------------------------------------------------------------------------------------
	public bool isLoggedIn { get { return UserStorage.Social.friendConnected && FB.IsLoggedIn; } }
	//------------------------------------------------------------------------------------------------------------------------
	public void Init(System.Action<bool> _onComplete) {
		completeHandle = _onComplete;
		// If the SDK is already initialized, the callback fires synchronously. Otherwise FB.Init
		// calls ProcInit_Complete later. In both cases the result reported is true.
		if(FB.IsInitialized) { ProcInit_Complete(); }
		else { FB.Init(ProcInit_Complete, ProcInit_HideUnity); }
	}
	/// <summary>
	/// Passed to FB.Init as the hide-Unity callback. It takes no action when the SDK reports the
	/// game shown or hidden.
	/// </summary>
	private void ProcInit_HideUnity(bool _isGameShown) {
	}
	private void ProcInit_Complete() {
		// The callback is taken and cleared before it is invoked. A callback that immediately
		// starts another operation therefore stores its own handler without it being wiped
		// afterwards.
		System.Action<bool> onComplete = completeHandle;
		completeHandle = null;

		if(null != onComplete) { onComplete(true); }
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void CheckAuth(System.Action<bool> _onComplete) {
		// Re-runs LogIn only when the user connected before but the SDK session is missing. For
		// example, friendConnected true with FB.IsLoggedIn false leads to LogIn; every other case
		// reports FB.IsLoggedIn directly.
		if(UserStorage.Social.friendConnected && !isLoggedIn) { LogIn(_onComplete); }
		else { _onComplete(FB.IsLoggedIn); }
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void LogIn(System.Action<bool> _onComplete) {
		completeHandle = _onComplete;

		// Requests these four read permissions. Later, GetMyInfo checks only whether
		// public_profile was granted.
		FB.LogInWithReadPermissions(new List<string>(){ "public_profile", "email", "user_friends", "user_birthday" }, ProcLogIn_Complete);
	}
	private void ProcLogIn_Complete(ILoginResult result) {
		System.Action<bool> onComplete = completeHandle;
		completeHandle = null;

		//1. 데이터 가져오기 처리는 다른 곳에서 알아서한다.
		UserStorage.Social.friendConnected = FB.IsLoggedIn;

		// friendConnected was set from FB.IsLoggedIn just before this line. A cancelled or failed
		// login therefore clears the flag, so later CheckAuth calls stop re-prompting. The
		// callback receives the same value.
		if(null != onComplete) { onComplete(FB.IsLoggedIn); }
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void LogOut(System.Action<bool> _onComplete) {
		PopupControl.ToggleMiniLoadingPopup(true);

		// Clearing the flag and `me` makes isLoggedIn false right away and drops the old profile.
		// The callback then reports true synchronously whatever FB.LogOut does.
		UserStorage.Social.friendConnected = false;
		me = null;

		FB.LogOut();
		_onComplete(true);
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void Unregister(System.Action<bool> _onComplete) { LogOut(_onComplete); }
	//------------------------------------------------------------------------------------------------------------------------
	public void GetMyInfo(System.Action<bool> _onComplete) {
		// The Graph request below asks for a fixed field list. The success path reads id, name,
		// picture, permissions, locale, timezone, gender, age_range and birthday from the
		// response.
		completeHandle = _onComplete;
		//해당 쿼리는 무조건 정해진 대로 날라간다. 다른 식으로 날라가면 무조건 특정한 관련 에러 발생한다.
		FB.API("/me?fields=id,name,picture.width(100).height(100),locale,timezone,gender,age_range,birthday,permissions", HttpMethod.GET, ProcGetMyInfo_Complete_1);
	}
	private void ProcGetMyInfo_Complete_1(IGraphResult _result) {
		// The raw response is parsed with MiniJSON. A response counts as success only when it
		// contains "id".
		var json = Json.Deserialize(_result.RawResult) as Dictionary<string, object>;
		if(json.Has("id")) { ProcGetMyInfo_Complete_1_Success(json); }
		else { ProcGetMyInfo_Complete_1_Error(); }
	}
	private void ProcGetMyInfo_Complete_1_Error() {
		// On failure the platform identity is blanked in the default request params, and isDirty
		// is set so later requests pick up the change.
		DRequestDefaultParam.PF_FRIEND_TYPE = string.Empty;
		DRequestDefaultParam.PF_FRIEND_ID = string.Empty;
		DRequestParam.defaultParam.isDirty = true;

		System.Action<bool> onComplete = completeHandle;
		completeHandle = null;
		if(null != onComplete) { onComplete(false); }
	}
	private void ProcGetMyInfo_Complete_1_Success(Dictionary<string, object> _userInfo) {
		me = new Dictionary<string, string>();
		me["platformId"] = _userInfo["id"].ToString();
		// Falls back to a nickname derived from the id when the response has no name.
		me["name"] = _userInfo.Has("name") ? _userInfo["name"].ToString() : ConvertUtil.CreateNick(me["platformId"]);
		me["faceUrl"] = _userInfo.Has("picture") ? ParseProfileImage(_userInfo["picture"] as Dictionary<string, object>) : string.Empty;
		me["smsStatus"] = UserStorage.Setting.smsStatus.ToString();
		me["pushStatus"] = UserStorage.Setting.pushStatus.ToString();
		me["publicStatus"] = UserStorage.Setting.publicStatus.ToString();
		// Defaults to "N" and becomes "Y" only when ParsePermissions lists public_profile as
		// granted.
		me["permissions"] = "N";
		if(_userInfo.Has("permissions")) {
			List<string> permissions = ParsePermissions(_userInfo["permissions"] as Dictionary<string, object>);
			if(permissions.IndexOf("public_profile") > -1) { me["permissions"] = "Y"; }
		}

		if(_userInfo.Has("locale")) {
			// The locale is split on '_'. For example, "ko_KR" sets LANGUAGE to "ko" and COUNTRY
			// to "KR".
			string[] langCode = _userInfo["locale"].ToString().Split(new char[] { '_' });
			DRequestDefaultParam.LANGUAGE = langCode[0];
			DRequestDefaultParam.COUNTRY = langCode[1];
		}

		if(_userInfo.Has("timezone")) { me["timezone"] = _userInfo["timezone"].ToString(); }
		// "male" maps to "M", and any other gender value maps to "F".
		if(_userInfo.Has("gender")) { me["gender"] = _userInfo["gender"].ToString() == "male" ? "M" : "F"; }
		if(_userInfo.Has("age_range")) {
			var ageV1 = _userInfo["age_range"] as Dictionary<string, object>;
			// A missing bound becomes "X". For example, an age_range of {min:21} gives "21,X".
			me["age_v1"] = (ageV1.Has("min") ? ageV1["min"].ToString() : "X") + "," + (ageV1.Has("max") ? ageV1["max"].ToString() : "X");
			me["age"] = me["age_v1"];
		}
		if(_userInfo.Has("birthday")) {
			me["age_v2"] = _userInfo["birthday"].ToString();
			// Birthday is handled after age_range, so when both are present "age" ends up holding
			// the birthday.
			me["age"] = me["age_v2"];
		}

		// The identity is published to the default request params only on the success path, then
		// marked dirty.
		DRequestDefaultParam.PF_FRIEND_TYPE = platformCode;
		DRequestDefaultParam.PF_FRIEND_ID = me["platformId"];
		DRequestParam.defaultParam.isDirty = true;

		System.Action<bool> onComplete = completeHandle;
		completeHandle = null;

		if(onComplete != null) { onComplete(true); }
	}
	//------------------------------------------------------------------------------------------------------------------------
	public List<string> friends { get; private set; }
	//------------------------------------------------------------------------------------------------------------------------
	//페이스북에서는 친구목록 제공 기준을 다음과 같이 운영한다.
	//-기존 친구: 현재는 친구이지만, 가입하지 않은 친구. 내가 메시지를 보낼 수 있는 목록.
	//-인앱 친구: 현재 친구가 되었으며, 인앱 가입이 되어있는 유저를 의미. 또한 여기에서 가입만 된 상태면, 대상의 설정에 따라 친구 추가가 안될 수 있다.
	//-추가가능 친구: 현재는 친구가 아니지만, 친구로 추가할 수 있는 유저. 대상의 설정에 따라 친구 추가가 안될수 있다.
	public void GetFriends(System.Action<bool> _onComplete) {
		completeHandle = _onComplete;

		// A new list is created before the first request so that both chained responses append to
		// it. Any list from a previous call is discarded.
		friends = new List<string>();
		// Only the "data" of this first page is parsed. Paging is not followed, so at most the
		// first page (limit 100) is read.
		FB.API("/me?fields=friends.limit(100).fields(id,name,picture.width(100).height(100))", HttpMethod.GET, ProcGetFriends_Complete_1);//결국 "인앱 친구"의 목록을 콜한다.
	}
	private void ProcGetFriends_Complete_1(IGraphResult _result) {
		// Entries from this response are stored as game friends (true).
		ParseFriends("friends", true, Json.Deserialize(_result.RawResult) as Dictionary<string, object>);
		// The second request is chained from the first, so the caller's callback waits for both.
		// It reports true however either response turned out.
		FB.API("/me?fields=invitable_friends.limit(100).fields(id,name,picture.width(100).height(100))", HttpMethod.GET, ProcGetFriends_Complete_2);//결국 "추가가능 친구"의 목록을 콜한다.
	}
	private void ProcGetFriends_Complete_2(IGraphResult _result) {
		ParseFriends("invitable_friends", false, Json.Deserialize(_result.RawResult) as Dictionary<string, object>);
		System.Action<bool> onComplete = completeHandle;
		completeHandle = null;

		if(null != onComplete) { onComplete(true); }
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void SendMessage_Invite(string[] _pid, System.Action<bool> _onComplete) {
		errorNotificationId = 10;
		// Invite has no name placeholder. The send and request battery messages format G.ME.name
		// into {0}.
		ProcSendMessage(Localization2.Get(messageBodyList["INVITE"]), _pid, string.Empty, Localization2.Get(messageTitleList["INVITE"]), _onComplete);
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void SendMessage_SendBattery(string[] _pid, System.Action<bool> _onComplete) {
		errorNotificationId = 9;
		ProcSendMessage(string.Format(Localization2.Get(messageBodyList["SEND_BATTERY"]), G.ME.name), _pid, string.Empty, Localization2.Get(messageTitleList["SEND_BATTERY"]), _onComplete);
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void SendMessage_RequestBattery(string[] _pid, System.Action<bool> _onComplete) {
		errorNotificationId = 8;
		ProcSendMessage(string.Format(Localization2.Get(messageBodyList["REQ_BATTERY"]), G.ME.name), _pid, string.Empty, Localization2.Get(messageTitleList["REQ_BATTERY"]), _onComplete);
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void SendMessage_SendRaceMessage(string _pid, int _turn, System.Action<bool> _onComplete) {
		errorNotificationId = 8;
		// The race message formats the sender name as {0} and the turn as {1}. The single
		// recipient id is wrapped in an array for AppRequest.
		ProcSendMessage(string.Format(Localization2.Get(messageBodyList["RACE_MESSAGE"]), G.ME.name, _turn.ToString()), new string[] { _pid }, string.Empty, Localization2.Get(messageTitleList["RACE_MESSAGE"]), _onComplete);
	}
	//------------------------------------------------------------------------------------------------------------------------
	private void ProcSendMessage(string _message, string[] _to, string _data, string _title, System.Action<bool> _onComplete) {
		// The loading popup shown here is hidden in the completion handler only when the send did
		// not complete.
		PopupControl.ToggleMiniLoadingPopup(true);

		completeHandle = _onComplete;
		// AppRequest arguments in order: message, recipient ids, no filters, no excluded ids,
		// maxRecipients 0, data, title, callback.
		FB.AppRequest(
			_message
			, _to, null, null, 0
			, _data
			, _title//제목은 의미없는 것 같다. 보이진 않는다
			, ProcSendMessage_Complete
		);
	}
	private void ProcSendMessage_Complete(IAppRequestResult _result) {
		System.Action<bool> onComplete = completeHandle;
		completeHandle = null;

		bool isComplete = false;
		// A send counts as complete only when there is no error, the raw JSON lacks "cancelled"
		// and contains "request".
		bool result = string.IsNullOrEmpty(_result.Error);
		if(null != _result && result) {
			Dictionary<string, object> json = Json.Deserialize(_result.RawResult) as Dictionary<string, object>;
			if(json.Has("cancelled")) { }//취소
			else if(json.Has("request")) { isComplete = true; }
		}

		// Only an SDK error shows the notification. A user cancel fails silently, with just the
		// popup hidden.
		if(!result) { PopupControl.ShowSocialNotification(errorNotificationId, 2f); }

		//isComplete=true:  로딩 레이어는 서버 콜이 끝난 후에 제거되도록...
		if(!isComplete) {
			// When the send completes, the popup stays up for the caller's follow-up work to
			// remove.
			PopupControl.ToggleMiniLoadingPopup(false);
		}

		//아무래도, 제대로 보내진 경우에만 체크하는 것이 더 바람직할 것 같다.
		if(null != onComplete) { onComplete(isComplete); }
	}
	//------------------------------------------------------------------------------------------------------------------------
	//인앱 친구 목록에 대한 정보를 포스트에 보내는 방식이다. 보내는 대상이 인앱 친구이므로 보내지기는 하지만, 결과적으로 롤링 로그를 한다. 즉 자신의 타임라인에 보여진다.
	//-랭킹 달성이 변경되었을 때... "현재 n위입니다", "n위를 획득했습니다"...
	//-가장 강력한 내 유닛을 소개
	private void ProcPostFeed(string _linkCaption, string _picture, string _link, System.Action<bool> _onComplete) {
		PopupControl.ToggleMiniLoadingPopup(true);

		completeHandle = _onComplete;
		FB.FeedShare(
			string.Empty
			, new System.Uri(_link), "linkName", _linkCaption
			, "linkDescription"
			               , new System.Uri(_picture), "mediaSource"
			               , ProcPostFeed_Complete
		);
	}
	private void ProcPostFeed_Complete(IShareResult _result) {
		System.Action<bool> onComplete = completeHandle;
		completeHandle = null;

		bool isComplete = false;
		// As with app requests, success needs no error, no "cancelled" and a "request" key. Any
		// other result shows the notification and hides the popup.
		if(null != _result && string.IsNullOrEmpty(_result.Error)) {
			Dictionary<string, object> json = Json.Deserialize(_result.RawResult) as Dictionary<string, object>;
			if(json.Has("cancelled")) { }//취소
			else if(json.Has("request")) { isComplete = true; }
		}

		if(!isComplete) {
			PopupControl.ShowSocialNotification(errorNotificationId, 2f);
			PopupControl.ToggleMiniLoadingPopup(false);
		}

		//아무래도, 제대로 보내진 경우에만 체크하는 것이 더 바람직할 것 같다.
		if(null != onComplete) { onComplete(isComplete); }
	}
	//------------------------------------------------------------------------------------------------------------------------
	private List<string> ParsePermissions(Dictionary<string, object> _json) {
		/*
		"data":
		[
		  {
		    "permission":"public_profile",
		    "status":"granted"
		  },
		  {
		    "permission":"user_friends",
		    "status":"granted"
		  },
		  {
		    "permission":"email",
		    "status":"declined"
		  }
		]
		*/
		List<string> permissions = new List<string>();
		// Without "data" the list is empty, so GetMyInfo leaves permissions at "N".
		if(!_json.Has("data")) { return permissions; }

		List<object> json = _json["data"] as List<object>;
		Dictionary<string, object> permission = null;

		// Walks the array from the end, so the returned list is in reverse order. IndexOf lookups
		// are unaffected.
		for(int i = json.Count - 1; -1 < i; --i) {
			permission = json[i] as Dictionary<string, object>;
			// Only entries whose status is "granted" are kept. Declined permissions are left out.
			if(permission.Has("status") && permission["status"].ToString() == "granted") { permissions.Add(permission["permission"].ToString()); }
		}

		return permissions;
	}
	private string ParseProfileImage(Dictionary<string, object> _json) {
		/*
		"picture"
		{
		  "data":
		  {
		    "height":50,
		    "is_silhouette":FALSE,
		    "url":"https:\/\/scontent.xx.fbcdn.net\/v\/t1.0-1\/...1",
		    "width":50
		  }
		}
		*/
		Dictionary<string, object> json = _json["data"] as Dictionary<string, object>;

		//사진이 제공되지 않는 경우...
		if(json.Has("is_silhouette") && json["is_silhouette"].ToString() == "false") { return null; }
		// Returns null when the picture data has no url.
		if(!json.Has("url")) { return null; }

		return json["url"].ToString();
	}
	private void ParseFriends(string _dataKey, bool _isGameFriend, Dictionary<string, object> _json) {
		// Every entry in G.FRIENDS.users that is not a game friend is removed, iterating over a
		// copy so that removals do not shift the loop's indices. Game friends survive, while
		// entries added by the invitable pass are replaced on each cycle.
		if(!G.FRIENDS.users.IsNullOrEmpty()) {
			List<DUserFriend> users = new List<DUserFriend>(G.FRIENDS.users);
			for(int i = 0; i < users.Count; ++i) {
				if(users[i].isGameFriend) { continue; }
				G.FRIENDS.users.Remove(users[i]);
			}
		}

		object objJson = null;
		// A missing key or a missing "data" array adds nothing for this pass.
		if(_json.TryGetValue(_dataKey, out objJson)) {
			if(!(objJson as Dictionary<string, object>).Has("data")) { return; }
			List<object> objData = (objJson as Dictionary<string, object>)["data"] as List<object>;
			for(int i = 0; i < objData.Count; ++i) {
				Dictionary<string, object> itemJson = objData[i] as Dictionary<string, object>;
				// Entries without an id are skipped.
				if(itemJson.Has("id"))//ID가 있어야만 한다
				{
					string _pid = itemJson["id"].ToString();
					// Ids from both passes are appended to `friends` with no duplicate check.
					friends.Add(_pid);

					string _pic = itemJson.Has("picture") ? ParseProfileImage(itemJson["picture"] as Dictionary<string, object>) : string.Empty;//패턴: 친구가 아닌 경우는 등록되지 않는다.
					// The id, name and picture URL are registered in G.FRIENDS, together with the
					// pass's game-friend flag.
					G.FRIENDS.AddByPlatform(_pid, itemJson["name"].ToString(), _pic, 3, 3, 1, _isGameFriend);
				}
			}
		}
	}
}
