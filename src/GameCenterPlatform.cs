/*
 * Connects the game to Game Center through Unity's Social API for login, achievements and one
 * leaderboard. isLoggedIn needs both the stored gameConnected flag and an authenticated local
 * user. Asynchronous calls park their callback in the single completeHandle field, and
 * CallComplete fires it once and clears it. So whichever arrives first, the login response or the
 * 12-second timeout, decides the result, and the other is ignored. A timeout sets
 * UserStorage.User.GameCenterNotWork, which makes Init fail without trying until a later login
 * response clears it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

using System;
using System.Collections;
using System.Collections.Generic;

public class GameCenterPlatform : ISocialGamePlatform
{
	readonly string LEADER_BOARD_STAR_TOTAL_NUM = "cubie_leader_001";

	public string platformCode { get; private set; }

	public Dictionary< string, string > me { get; private set; }
	public bool isLoggedIn {
		get { return UserStorage.Social.gameConnected && UnityEngine.Social.localUser.authenticated; }
	}
		
	/// <summary>
	/// Single slot: a new asynchronous call replaces any callback still pending, and only the
	/// latest one is invoked.
	/// </summary>
	Action< bool > completeHandle;

	Task loginTimer;
	readonly float LOGIN_LIMIT_TIME = 12f;

	public GameCenterPlatform() {
		platformCode = ( ( int )TYPE_SOCIAL_GAME.gameCenter ).ToString();
	}

	public void Init( Action< bool > _onComplete ) {
		// No login attempt is made when the last one timed out or the user was not connected, and
		// Init reports false in both cases.
		if( UserStorage.User.GameCenterNotWork || !UserStorage.Social.gameConnected ) {
			_onComplete( false );
			return;
		}

		LogIn( _onComplete );
	}

	public void CheckAuth( Action< bool > _onComplete ) {
		_onComplete( isLoggedIn );
	}

	public void LogIn( Action< bool > _onComplete ) {
		// Already connected and authenticated: succeed without starting the timer or touching
		// completeHandle.
		if( isLoggedIn ) {
			_onComplete( true );
			return;
		}
		// The timer starts before Authenticate, so a response that never comes still ends in
		// CallComplete(false) after LOGIN_LIMIT_TIME seconds.
		loginTimer = new Task( StartLoginTimer() );
		completeHandle = _onComplete;

		UnityEngine.Social.localUser.Authenticate( ProcLogIn_Complete );

		return;
	}
	void ProcLogIn_Complete( bool _success ) {
		StopLoginTimer();
		// Any login response, success or failure, clears the timeout flag, so Init will try again
		// next time.
		UserStorage.User.GameCenterNotWork = false;
		
		UserStorage.Social.gameConnected = _success;

		// Achievements load asynchronously, so an UpdateAchievement right after login may still
		// find no cache and report anyway.
		if( _success ) {
			LoadAchievements();
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner( true );
		}
		CallComplete( _success );
	}

	public void LogOut( Action< bool > _onComplete ) {
		UserStorage.Social.gameConnected = false;		
		_onComplete( true );
	}
	public void Unregister( Action< bool > _onComplete ) {
		LogOut( _onComplete );
	}

	public void GetMyInfo( Action< bool > _onComplete ) {
		// Storing completeHandle and then calling CallComplete drops any callback still pending
		// from LogIn or a report, and that callback is never invoked.
		completeHandle = _onComplete;

		me = new Dictionary< string, string >();
		me[ "platformId" ] = UnityEngine.Social.localUser.id;
		me[ "name" ] = string.IsNullOrEmpty( UnityEngine.Social.localUser.userName ) ? ConvertUtil.CreateNick( me[ "platformId" ] ) : UnityEngine.Social.localUser.userName;
		me[ "faceUrl" ] = string.Empty;
		me[ "smsStatus" ] = UserStorage.Setting.smsStatus.ToString();
		me[ "pushStatus" ] = UserStorage.Setting.pushStatus.ToString();
		me[ "publicStatus" ] = UserStorage.Setting.publicStatus.ToString();
		DRequestDefaultParam.PF_GAME_TYPE = platformCode;
		DRequestDefaultParam.PF_GAME_ID = me[ "platformId" ];
		DRequestParam.defaultParam.isDirty = true;
		CallComplete( true );
	}

	// 実績更新
	public void UpdateAchievement( string _achievementID, float _prevStep, float _curStep, float _totalStep, Action< bool > _onComplete ) {
		// Skips the report for achievements the cache marks completed. With no cache, every update
		// is reported.
		if( IsAchievementComplete( _achievementID ) ) {
			_onComplete( true );
			return;
		}

		completeHandle = _onComplete;
		// Progress is sent as a percentage: 3 of 10 steps gives 30.
		UnityEngine.Social.ReportProgress( _achievementID, _curStep / _totalStep * 100f, ProcUpdateAchievement_Complete );
	}

	void ProcUpdateAchievement_Complete( bool _success ) {
		if( _success ) {
			// Refreshes the cache so later IsAchievementComplete calls see the new state.
			LoadAchievements();
		}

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

		// Only StarTotalNum maps to a leaderboard, so any other type fails at once without storing
		// a callback.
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
		// Success is reported as soon as the UI is requested, not when it closes.
		_onComplete( true );
	}

	// リーダーボード表示
	public void ShowLeaderboard( Action< bool > _onComplete ) {
		UnityEngine.Social.ShowLeaderboardUI();
		_onComplete( true );
	}

	IEnumerator StartLoginTimer() {
		yield return new WaitForSeconds( LOGIN_LIMIT_TIME );

		// Reached only if no login response came within 12 seconds. Marks Game Center as not
		// working, opens the GameCenterInduction popup and fails the pending login.
		UserStorage.User.GameCenterNotWork = true;
		( PopupControl.OpenPopup( TYPE_POPUP.GameCenterInduction ) as PanelNormalConfirm ).Init();

		CallComplete( false );
	}

	void StopLoginTimer() {
		loginTimer.Stop();
		loginTimer = null;
	}

	#region realize
	UnityEngine.SocialPlatforms.IAchievement[] achievements;
	#endregion



	#region private method
	bool IsAchievementComplete( string _achievementID ) {
		if( achievements == null ) {
			return false;
		}

		foreach( UnityEngine.SocialPlatforms.IAchievement achievement in achievements ) {
			if( achievement.id == _achievementID && achievement.completed ) {
				return true;
			}
		}

		return false;
	}

	// 実績取得
	void LoadAchievements() {
		UnityEngine.Social.LoadAchievements( OnLoadAchievements );
	}
	void OnLoadAchievements( UnityEngine.SocialPlatforms.IAchievement[] _achievements ) {
		// An empty list is stored as null, which IsAchievementComplete treats as nothing
		// completed.
		if( _achievements.Length == 0 ) {
			achievements = null;
		} else {
			achievements = _achievements;
		}
	}

	void CallComplete( bool _success ) {
		// Clearing after the call makes a second completion, such as a login response after the
		// timeout, do nothing.
		if( completeHandle != null ) {
			completeHandle( _success );
			completeHandle = null;
		}
	}
	#endregion
}
