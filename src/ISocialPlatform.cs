using System;
using System.Collections.Generic;

/// <summary>
/// Base contract for a social login service: identity properties plus init, auth, login, logout,
/// unregister and profile calls, each reporting success through a bool callback.
/// </summary>
public interface ISocialPlatform
{

    string platformCode { get; }


    /// <summary>
    /// me maps string keys to string values.
    /// </summary>
    Dictionary<string, string> me { get; }


    bool isLoggedIn { get; }


    void Init(Action<bool> _onComplete);


    void CheckAuth(Action<bool> _onComplete);


    void LogIn(Action<bool> _onComplete);


    void LogOut(Action<bool> _onComplete);


    void Unregister(Action<bool> _onComplete);


    void GetMyInfo(Action<bool> _onComplete);
}
