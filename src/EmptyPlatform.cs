using System.Collections.Generic;

//============================================================================================================================
public class EmptyPlatform : ISocialFriendPlatform, ISocialGamePlatform, ISocialPlatform {
	TYPE_SOCIAL socialType;

	//------------------------------------------------------------------------------------------------------------------------
	public EmptyPlatform(TYPE_SOCIAL _type) {
		// The TYPE_SOCIAL argument is stored, but platformCode is fixed at "0" whatever type is
		// passed in.
		socialType = _type;
		platformCode = "0";
	}
	//------------------------------------------------------------------------------------------------------------------------
	public string platformCode { get; private set; }
	/// <summary>
	/// Null until GetMyInfo runs. Each GetMyInfo call replaces it with a new dictionary rather than
	/// updating the previous one.
	/// </summary>
	public Dictionary<string, string> me { get; private set; }
	//------------------------------------------------------------------------------------------------------------------------
	public bool isLoggedIn { get { return false; } }
	//------------------------------------------------------------------------------------------------------------------------
	public void Init(System.Action<bool> _onComplete) { _onComplete(false); }
	//------------------------------------------------------------------------------------------------------------------------
	public void CheckAuth(System.Action<bool> _onComplete) { _onComplete(false); }
	//------------------------------------------------------------------------------------------------------------------------
	public void LogIn(System.Action<bool> _onComplete) { _onComplete(false); }
	//------------------------------------------------------------------------------------------------------------------------
	public void LogOut(System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void Unregister(System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void GetMyInfo(System.Action<bool> _onComplete) {
		//연동은 되있으나, 로그아웃 상태
		me = new Dictionary<string, string>();
		// A fixed placeholder id, so every call produces the same platformId value.
		me["platformId"] = "_UNKNOWN_";//소셜로그인은 있지만, 가져오지 못한 경우...등
		// The display name is derived from the placeholder id through ConvertUtil.CreateNick,
		// because this platform has no real name to supply.
		me["name"] = ConvertUtil.CreateNick(me["platformId"]);

		// No profile image exists here, so consumers of faceUrl must accept an empty string.
		me["faceUrl"] = string.Empty;
		// The sms, push and public settings are copied as strings when GetMyInfo runs. Later
		// changes to UserStorage.Setting do not appear in `me` until GetMyInfo is called again.
		me["smsStatus"] = UserStorage.Setting.smsStatus.ToString();
		me["pushStatus"] = UserStorage.Setting.pushStatus.ToString();
		me["publicStatus"] = UserStorage.Setting.publicStatus.ToString();

		// Reports false even though `me` was just filled. Callers that check the flag therefore
		// treat this as no platform info, while `me` still holds the placeholder values.
		_onComplete(false);
	}
	//------------------------------------------------------------------------------------------------------------------------
	public void UpdateAchievement(string _achievementID, float _prevStep, float _curStep, float _totalStep, System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void SetScore(LeaderboardType _leaderboardType, int _score, System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void ShowAchievements(System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void ShowLeaderboard(System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public List<string> friends { get; private set; }
	//------------------------------------------------------------------------------------------------------------------------
	public void GetFriends(System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void SendMessage_Invite(string[] _pid, System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void SendMessage_SendBattery(string[] _pid, System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void SendMessage_RequestBattery(string[] _pid, System.Action<bool> _onComplete) { _onComplete(true); }
	//------------------------------------------------------------------------------------------------------------------------
	public void SendMessage_SendRaceMessage(string _pid, int _turn, System.Action<bool> _onComplete) { _onComplete(true); }
}
