/*
 * Provides a device-based guest account with no external sign-in. Init asks Unity for the
 * advertising identifier. It records that id, or a device identifier when tracking is off or the
 * request is unavailable, as AD_ID and as the device platform id in the request defaults, and
 * FakePlatform's profile ids also draw on it. Login state is only the stored guestConnected flag.
 */
using System;
using System.Collections.Generic;

public class GuestPlatform : ISocialPlatform {
	public string platformCode { get; private set; }
	public Dictionary<string,string> me { get; private set; }
	public bool isLoggedIn {
		get { return UserStorage.Social.guestConnected; }
	}

	Action<bool> completeHandle;

	public GuestPlatform() {
		platformCode = "5";
		// Until Init finishes, the id and name stay empty and only the setting statuses are
		// filled.
		me = new Dictionary<string, string>();
		me[ "platformId" ] = string.Empty;
		me[ "name" ] = string.Empty;
		me[ "faceUrl" ] = string.Empty;
		me[ "smsStatus" ] = UserStorage.Setting.smsStatus.ToString();
		me[ "pushStatus" ] = UserStorage.Setting.pushStatus.ToString();
		me[ "publicStatus" ] = UserStorage.Setting.publicStatus.ToString();
	}

	public void Init( Action<bool> _onComplete ) {
		completeHandle = _onComplete;

		var ret = UnityEngine.Application.RequestAdvertisingIdentifierAsync( ProcInit_OnAdvertisingIdentifier );
		// The request returns false where it isn't supported. The handler is then called directly
		// with tracking off, so the device identifier is used.
		if( !ret ) {
			ProcInit_OnAdvertisingIdentifier( string.Empty, false, string.Empty );
		}
	}
	void ProcInit_OnAdvertisingIdentifier( string _advertisingId, bool _trackingEnabled, string _error ) {
		// With tracking off, the advertising id is ignored even if one was returned.
		DRequestDefaultParam.AD_ID = _trackingEnabled ? _advertisingId : UnityUtil.GetUniqueIdentifier();
		DRequestDefaultParam.PF_DEVICE_TYPE = platformCode;
		DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
		DRequestParam.defaultParam.isDirty = true;
		me[ "platformId" ] = DRequestDefaultParam.PF_DEVICE_ID;
		me[ "name" ] = ConvertUtil.CreateNick( me[ "platformId" ] );

		ProcInit_Complete();
	}
	void ProcInit_Complete() {
		Action<bool> action = completeHandle;
		// Cleared before the call, so a handler that calls Init again keeps its new callback, and
		// a repeated response doesn't notify twice.
		completeHandle = null;
		if( action != null ) {
			action( true );
		}
	}

	public void CheckAuth( Action<bool> _onComplete ) {
		// Always true, whatever guestConnected holds.
		_onComplete( true );
	}

	public void LogIn( Action<bool> _onComplete ) {
		UserStorage.Social.guestConnected = true;
		_onComplete( true );
	}

	public void LogOut( Action<bool> _onComplete ) {
		UserStorage.Social.guestConnected = false;
		_onComplete( true );
	}

	public void Unregister( Action<bool> _onComplete ) {
		LogOut( _onComplete );
	}

	public void GetMyInfo( Action<bool> _onComplete ) {
		_onComplete( true );
	}
}
