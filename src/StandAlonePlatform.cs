/*
 * Implements a guest-style social platform whose login state is the stored guestConnected flag
 * rather than any remote session. The constructor seeds me with empty id and name and the current
 * notification settings as strings, so code reading those keys always finds them. Init obtains the
 * advertising id, or a local unique id when it is unavailable, sets it as the device id in the
 * request parameters and me, derives a nickname from it, and always reports true. The other
 * operations finish synchronously, login and logout only flipping the flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StandAlonePlatform : ISocialPlatform
{
    #region public properties
    public string                       platformCode        { get; private set; }
    public Dictionary<string, string>   me                  { get; private set; }
    public bool                         isLoggedIn          { get { return UserStorage.Social.guestConnected; } }
    #endregion

    #region private properties
    private Action<bool>                completeHandle;
    #endregion

    #region constructors
    public StandAlonePlatform()
    {
        platformCode = "72";
        me = new Dictionary<string, string>();
        me["platformId"] = string.Empty;
        me["name"] = string.Empty;
        me["faceUrl"] = string.Empty;
        // Status values are captured as strings at construction; none of these methods refresh
        // them later.
        me["smsStatus"] = UserStorage.Setting.smsStatus.ToString();
        me["pushStatus"] = UserStorage.Setting.pushStatus.ToString();
        me["publicStatus"] = UserStorage.Setting.publicStatus.ToString();
    }
    #endregion

    #region initialize methods
    public void Init(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        // The call returns false when advertising id requests are unsupported; the handler is then
        // run directly with tracking off, so Init still completes.
        bool ret = Application.RequestAdvertisingIdentifierAsync(ProcInit_OnAdvertisingIdentifier);
        if (!ret)
            ProcInit_OnAdvertisingIdentifier(string.Empty, false, string.Empty);
    }

    private void ProcInit_OnAdvertisingIdentifier(string _advertisingId, bool _trackingEnabled, string _error)
    {
        // Without tracking, the advertising id is ignored and a unique identifier is used instead.
        DRequestDefaultParam.AD_ID = _trackingEnabled ? _advertisingId : UnityUtil.GetUniqueIdentifier();
        DRequestDefaultParam.PF_DEVICE_TYPE = platformCode;
        DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
        DRequestParam.defaultParam.isDirty = true;

        me["platformId"] = DRequestDefaultParam.PF_DEVICE_ID;
        me["name"] = ConvertUtil.CreateNick(me["platformId"]);

        ProcInit_Complete();
    }

    private void ProcInit_Complete()
    {
        Action<bool> handle = completeHandle;
        completeHandle = null;
        if (null != handle) handle(true);
    }
    #endregion

    #region auth methods
    public void CheckAuth(Action<bool> _onComplete)
    {
        _onComplete(true);
    }
    #endregion

    #region login/logout methods
    public void LogIn(Action<bool> _onComplete)
    {
        UserStorage.Social.guestConnected = true;
        _onComplete(true);
    }

    public void LogOut(Action<bool> _onComplete)
    {
        UserStorage.Social.guestConnected = false;
        _onComplete(true);
    }
    #endregion

    #region unregister methods
    /// <summary>
    /// Unregistering only logs out, clearing the guest flag; nothing else is removed.
    /// </summary>
    public void Unregister(Action<bool> _onComplete)
    {
        LogOut(_onComplete);
    }
    #endregion

    #region my info
    public void GetMyInfo(Action<bool> _onComplete)
    {
        _onComplete(true);
    }
    #endregion
}
