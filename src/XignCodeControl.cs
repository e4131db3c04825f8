/*
 * Routes cookie requests and user-info updates through two swappable delegates, picked once in
 * Awake from the CDSettings xignCode flag. When set, both calls go to Java methods on the current
 * Android activity; otherwise the cookie is empty and user info is ignored.
 */
using System;
using UnityEngine;

public class XignCodeControl : SingletonMB<XignCodeControl> {
    private AndroidJavaObject unityPlayerActivity;

    /// <summary>
    /// These defaults give the same empty behavior as the no-op path, so calls made before Awake
    /// still return safely.
    /// </summary>
    private Func<string, string> cookieGetter = new Func<string, string>(_seed => String.Empty);
    private Action<string> userInfoSetter = new Action<string>(_userInfo => { });

    public string GetCookie(string _seed) {
        return cookieGetter(_seed);
    }

    public void SetUserInfo(string _userInfo) {
        userInfoSetter(_userInfo);
    }

    void Awake() {
        if (CDSettings.instance.xignCode) {
            InitWithXignCode();
        } else {
            InitWithoutXignCode();
        }
    }

    void InitWithoutXignCode() {
        cookieGetter = GetCookieByNoXignCode;
        userInfoSetter = SetUserInfoByNoXignCode;
    }

    string GetCookieByNoXignCode(string _seed) {
        return String.Empty;
    }

    void SetUserInfoByNoXignCode(string _userInfo) {
    }

    void InitWithXignCode() {
        // The activity is fetched before the delegates switch, because both Xign handlers call
        // straight into unityPlayerActivity.
        InitUnityPlayerActivity();

        cookieGetter = GetCookieByXignCode;
        userInfoSetter = SetUserInfoByXignCode;
    }

    void InitUnityPlayerActivity() {
        string _className = "com.unity3d.player.UnityPlayer";
        AndroidJavaClass _jc = new AndroidJavaClass(_className);

        if (null == _jc) {
            Debug.LogError(String.Format("{0} is not found", _className));
        }

        unityPlayerActivity = _jc.GetStatic<AndroidJavaObject>("currentActivity");
        _jc.Dispose();

        if(null == unityPlayerActivity) {
            Debug.LogError("null == unityPlayerActivity");
        }
    }

    string GetCookieByXignCode(string _seed) {
        // Invokes the activity's Java GetCookie method with the seed and returns its string
        // result.
        return this.unityPlayerActivity.Call<string>("GetCookie", new object[] { _seed });
    }

    void SetUserInfoByXignCode(string _userInfo) {
        this.unityPlayerActivity.Call("SetUserInfo", new object[] { _userInfo });
    }
}
