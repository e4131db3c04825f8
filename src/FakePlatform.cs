/*
 * Stands in for a game or friend social service without any network calls, with the mode fixed by
 * the TYPE_SOCIAL given to the constructor. Login state lives in status and is copied into the
 * matching UserStorage.Social flag by Init, LogIn and LogOut; the constructor reads that flag
 * back, so a new instance starts in the state the last one stored. GetMyInfo builds a profile id
 * from DRequestDefaultParam.AD_ID, which GuestPlatform.Init fills, and publishes it into the
 * shared request defaults. The achievement, leaderboard, friend and message calls report success
 * at once and do nothing else.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FakePlatform : ISocialFriendPlatform, ISocialGamePlatform {
	public string platformCode { get; private set; }
	public Dictionary<string,string> me { get; private set; }
	public bool isLoggedIn {
		get { return status == 1; }
	}
	/// <summary>
	/// Only 1 (logged in) and 0 (logged out) are ever stored, and isLoggedIn tests for 1.
	/// </summary>
	private int status = 0;
	TYPE_SOCIAL socialType;

	public FakePlatform( TYPE_SOCIAL _type ) {
		socialType = _type;
		switch( socialType ) {
		case TYPE_SOCIAL.game:
			platformCode = "98";
			status = UserStorage.Social.gameConnected ? 1 : 0;
			break;
		case TYPE_SOCIAL.friend:
			platformCode = "97";
			status = UserStorage.Social.friendConnected ? 1 : 0;
			break;
		}
	}

	/// <summary>
	/// Writes isLoggedIn back into the flag the constructor read it from, so it normally changes
	/// nothing. It always reports success.
	/// </summary>
	public void Init( Action<bool> _onComplete ) {
		switch( socialType ) {
		case TYPE_SOCIAL.game:
			UserStorage.Social.gameConnected = isLoggedIn;
			break;
		case TYPE_SOCIAL.friend:
			UserStorage.Social.friendConnected = isLoggedIn;
			break;
		}
		_onComplete( true );
	}

	public void CheckAuth( Action<bool> _onComplete ) {
		_onComplete( isLoggedIn );
	}

	public void LogIn( Action<bool> _onComplete ) {
		// status must be set before the switch, because the stored flag is written from
		// isLoggedIn, which reads status.
		status = 1;
		switch( socialType ) {
		case TYPE_SOCIAL.game:
			UserStorage.Social.gameConnected = isLoggedIn;
			break;
		case TYPE_SOCIAL.friend:
			UserStorage.Social.friendConnected = isLoggedIn;
			break;
		}
		_onComplete( true );
	}

	public void LogOut( Action<bool> _onComplete ) {
		status = 0;
		switch( socialType ) {
		case TYPE_SOCIAL.game:
			UserStorage.Social.gameConnected = isLoggedIn;
			break;
		case TYPE_SOCIAL.friend:
			UserStorage.Social.friendConnected = isLoggedIn;
			break;
		}
		_onComplete( true );
	}
	public void Unregister( Action<bool> _onComplete ) {
		LogOut( _onComplete );
	}

	// プロフィール取得
	public void GetMyInfo( Action<bool> _onComplete ) {
		me = new Dictionary<string, string>();
		switch( socialType ) {
		case TYPE_SOCIAL.game:
			// The prefix keeps game and friend ids apart: with AD_ID "abc" the game id is "G-abc"
			// and the friend id "F-abc". A null or empty AD_ID falls back to
			// UnityUtil.GetUniqueIdentifier().
			me[ "platformId" ] = "G-" + ( string.IsNullOrEmpty( DRequestDefaultParam.AD_ID ) ? UnityUtil.GetUniqueIdentifier() : DRequestDefaultParam.AD_ID );
			break;
		case TYPE_SOCIAL.friend:
			me[ "platformId" ] = "F-" + ( string.IsNullOrEmpty( DRequestDefaultParam.AD_ID ) ? UnityUtil.GetUniqueIdentifier() : DRequestDefaultParam.AD_ID );
			break;
		}
		
		// There is no real display name in this mode, so the name is built from the id by
		// ConvertUtil.CreateNick.
		me[ "name" ] = ConvertUtil.CreateNick( me[ "platformId" ] );
		me[ "faceUrl" ] = string.Empty;
		me[ "smsStatus" ] = UserStorage.Setting.smsStatus.ToString();
		me[ "pushStatus" ] = UserStorage.Setting.pushStatus.ToString();
		me[ "publicStatus" ] = UserStorage.Setting.publicStatus.ToString();
		// The id and platformCode go into the game or friend request defaults, and isDirty marks
		// the default parameters as changed.
		switch( socialType ) {
		case TYPE_SOCIAL.game:
			DRequestDefaultParam.PF_GAME_TYPE = platformCode;
			DRequestDefaultParam.PF_GAME_ID = me[ "platformId" ];
			break;
		case TYPE_SOCIAL.friend:
			DRequestDefaultParam.PF_FRIEND_TYPE = platformCode;
			DRequestDefaultParam.PF_FRIEND_ID = me[ "platformId" ];
			break;
		}
		DRequestParam.defaultParam.isDirty = true;
		_onComplete( true );
	}

	/// <summary>
	/// Reports success synchronously without doing any work, like every method below it in this
	/// class.
	/// </summary>
	public void UpdateAchievement( string _achievementID, float _prevStep, float _curStep, float _totalStep, Action<bool> _onComplete ) {
		_onComplete( true );
	}
	public void SetScore( LeaderboardType _leaderboardType, int _score, Action<bool> _onComplete ) {
		_onComplete( true );
	}
	public void ShowAchievements( Action<bool> _onComplete ) {
		_onComplete( true );
	}
	public void ShowLeaderboard( Action<bool> _onComplete ) {
		_onComplete( true );
	}

	// 友だち取得
	public List<string> friends { get; private set; }
	public void GetFriends( Action<bool> _onComplete ) {
		_onComplete( true );
	}

	#region cubiefriend
	public void SendMessage_Invite( string[] _pid, Action<bool> _onComplete ) {
		_onComplete( true );
	}

	public void SendMessage_SendBattery( string[] _pid, Action<bool> _onComplete ) {
		_onComplete( true );
	}

	public void SendMessage_RequestBattery( string[] _pid, Action<bool> _onComplete ) {
		_onComplete( true );
	}

	public void SendMessage_SendRaceMessage( string _pid, int _turn, Action<bool> _onComplete ) {
		_onComplete( true );
	}
	#endregion
}
