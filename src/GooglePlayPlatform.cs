/*
 * Connects the game to Google Play Games through the plugin's PlayGamesPlatform, which serves as
 * Unity's Social implementation, for sign-in, achievements and one leaderboard. Init must run
 * first, because it activates the plugin and LogOut casts Social.Active to PlayGamesPlatform. A
 * gpgLogout flag kept in PlayerPrefs records an explicit sign-out or a failed sign-in, so Init
 * won't sign in automatically afterwards; a successful LogIn clears it. Asynchronous results pass
 * through the single completeHandle slot, which CallComplete fires once and clears.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using System;
using System.Collections.Generic;

public class GooglePlayPlatform : ISocialGamePlatform {
	readonly string LEADER_BOARD_STAR_TOTAL_NUM = "YOUR_LEADERBOARD_ID";

	public string platformCode { get; private set; }

	public Dictionary< string, string > me { get; private set; }
	public bool isLoggedIn {
		get { return UserStorage.Social.gameConnected && UnityEngine.Social.localUser.authenticated; }
	}
	/// <summary>
	/// Stored in PlayerPrefs under "gpgLogout" as 1 or 0, and a missing key reads as false.
	/// </summary>
	bool gpgLogout {
		get { return UnityEngine.PlayerPrefs.GetInt( "gpgLogout", 0 ) != 0 ? true : false; }
		set { UnityEngine.PlayerPrefs.SetInt( "gpgLogout", value == true ? 1 : 0 ); }
	}

	Action< bool > completeHandle;

	public GooglePlayPlatform() {
		platformCode = ( ( int )TYPE_SOCIAL_GAME.googlePlay ).ToString();
	}

	public void Init( Action< bool > _onComplete ) {
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.DebugLogEnabled = true;

		// Signs in automatically only when not signed in and no earlier sign-out or failure is
		// recorded. Otherwise Init reports true whatever the sign-in state.
		if( !isLoggedIn && !gpgLogout ) {
			LogIn( _onComplete );
		} else {
			_onComplete( true );
		}
	}

	public void CheckAuth( Action< bool > _onComplete ) {
		// Unlike isLoggedIn, ignores the stored gameConnected flag and asks the platform only.
		_onComplete( UnityEngine.Social.localUser.authenticated );
	}

	public void LogIn( Action< bool > _onComplete ) {
		completeHandle = _onComplete;

		// When already signed in, the completion handler runs directly, so the stored flags are
		// refreshed just as after a real sign-in.
		if( !isLoggedIn ) {
			UnityEngine.Social.localUser.Authenticate( ProcLogIn_Complete );
		} else {
			ProcLogIn_Complete( true );
		}
	}
	void ProcLogIn_Complete( bool _success ) {
		UserStorage.Social.gameConnected = _success;
		// A failed sign-in also sets gpgLogout, so the next Init won't retry automatically.
		gpgLogout = !_success;
		CallComplete( _success );
	}

	public void LogOut( Action< bool > _onComplete ) {
		UserStorage.Social.gameConnected = false;
		gpgLogout = true;

		// SignOut is attempted only while authenticated, but the local flags are cleared either
		// way.
		if( UnityEngine.Social.localUser.authenticated ) {
			( ( PlayGamesPlatform )UnityEngine.Social.Active ).SignOut();
		}

		_onComplete( true );
	}
	public void Unregister( Action< bool > _onComplete ) {
		LogOut( _onComplete );
	}

	public void GetMyInfo( Action< bool > _onComplete ) {
		me = new Dictionary< string, string >();
		me[ "platformId" ] = UnityEngine.Social.localUser.id;
		me[ "name" ] = string.IsNullOrEmpty( UnityEngine.Social.localUser.userName ) ? ConvertUtil.CreateNick( me[ "platformId" ] ) : UnityEngine.Social.localUser.userName;
		me[ "faceUrl" ] = string.Empty;
		me[ "smsStatus" ] = UserStorage.Setting.smsStatus.ToString();
		me[ "pushStatus" ] = UserStorage.Setting.pushStatus.ToString();
		me[ "publicStatus" ] = UserStorage.Setting.publicStatus.ToString();
		DRequestDefaultParam.PF_GAME_TYPE = platformCode;
		DRequestDefaultParam.PF_GAME_ID = me[ "platformId" ];
		_onComplete( true );
	}

	// 実績更新
	public void UpdateAchievement( string _achievementID, float _prevStep, float _curStep, float _totalStep, Action< bool > _onComplete ) {
		completeHandle = _onComplete;
		// The division is done in double: 1 of 3 steps gives 33.333.... Unlike the Game Center
		// version, progress is always reported.
		UnityEngine.Social.ReportProgress( _achievementID, ( double )_curStep / _totalStep * 100.0, ProcUpdateAchievement_Complete );
	}
	void ProcUpdateAchievement_Complete( bool _success ) {
		CallComplete( _success );
	}

	// スコア更新
	public void SetScore( LeaderboardType _leaderboardType, int _score, Action< bool > _onComplete ) {
		string lbID = string.Empty;
		switch( _leaderboardType ) {
		case LeaderboardType.StarTotalNum:
			lbID = LEADER_BOARD_STAR_TOTAL_NUM;
			break;
		}

		// Only StarTotalNum maps to a leaderboard, so other types fail at once.
		if( string.IsNullOrEmpty( lbID ) ) {
			_onComplete( false );
			return;
		}

		completeHandle = _onComplete;
		UnityEngine.Social.ReportScore( _score, lbID, ProcSetScore_Complete );
	}
	void ProcSetScore_Complete( bool _success ) {
		CallComplete( _success );
	}

	// 実績画像表示
	public void ShowAchievements( Action< bool > _onComplete ) {
		UnityEngine.Social.ShowAchievementsUI();
		// Reports success as soon as the UI is requested.
		_onComplete( true );
	}

	// リーダーボード表示
	public void ShowLeaderboard( Action< bool > _onComplete ) {
		UnityEngine.Social.ShowLeaderboardUI();                    
		_onComplete( true );
	}

	#region private method
	void CallComplete( bool _success ) {
		// Cleared after use, so a stored callback receives only the first result.
		if( completeHandle != null ) {
			completeHandle( _success );
			completeHandle = null;
		}
	}
	#endregion
}
