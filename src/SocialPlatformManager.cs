/*
 * Coordinates three social platforms, guest, game and friend, behind one singleton, with static
 * helpers that read login state and ids from the instance. Each public async operation stores its
 * callback in the single completeHandle slot, runs the platforms one after another through private
 * callbacks, then clears the slot before invoking it, so a finished operation reports at most once
 * and a second operation started before the first ends replaces the first's callback. Login,
 * logout, unregister and info calls refresh the shared request parameters and the local user
 * record through UpdatePlatformCode and UpdateMyInfo, which pick friend over game over guest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SocialPlatformManager : SingletonMB<SocialPlatformManager>
{
    public static readonly int SEND_LIMIT = 50;
    /// <summary>
    /// Maps a platform code string to a category: "4" or "97" give friend, "6", "7" or "98" give
    /// game, and anything else, including null, stays guest.
    /// </summary>
    public static TYPE_SOCIAL GetSocialType(string _pt)
    {
        TYPE_SOCIAL val = TYPE_SOCIAL.guest;
        if (_pt == "4" || _pt == "97")
        {
            val = TYPE_SOCIAL.friend;
        }
        if (_pt == "6" || _pt == "7" || _pt == "98")
        {
            val = TYPE_SOCIAL.game;
        }
        return val;
    }

	#region public properites
    public static bool isGuestLoggedIn { get { return instance.spGuest.isLoggedIn; } }
    public static bool isGameLoggedIn { get { return instance.spGame.isLoggedIn; } }
    public static bool isFriendLoggedIn { get { return instance.spFriend.isLoggedIn; } }

    /// <summary>
    /// A TYPE_SOCIAL value outside the three cases returns false.
    /// </summary>
    public static bool IsLoggedIn(TYPE_SOCIAL _type)
    {
        bool ret = false;
        switch (_type)
        {
            case TYPE_SOCIAL.friend:    ret = instance.spFriend.isLoggedIn; break;
            case TYPE_SOCIAL.game:      ret = instance.spGame.isLoggedIn; break;
            case TYPE_SOCIAL.guest:     ret = instance.spGuest.isLoggedIn; break;
        }
        return ret;
    }

    /// <summary>
    /// Returns an empty string when the platform is logged out or its me table lacks a platformId
    /// key.
    /// </summary>
    public static string GetPlatformID(TYPE_SOCIAL _type)
    {
        string ret = string.Empty;
        switch (_type)
        {
            case TYPE_SOCIAL.friend:
                if (instance.spFriend.isLoggedIn && instance.spFriend.me.Has("platformId"))
                    ret = instance.spFriend.me["platformId"];
                break;
            case TYPE_SOCIAL.game:
                if (instance.spGame.isLoggedIn && instance.spGame.me.Has("platformId"))
                    ret = instance.spGame.me["platformId"];
                break;
            case TYPE_SOCIAL.guest:
                if (instance.spGuest.isLoggedIn && instance.spGuest.me.Has("platformId"))
                    ret = instance.spGuest.me["platformId"];
                break;
        }
        return ret;
    }
    public ISocialPlatform spGuest { get; private set; }
    public ISocialGamePlatform spGame { get; private set; }
    public ISocialFriendPlatform spFriend { get; private set; }

    public Dictionary<string, string> me = new Dictionary<string, string>();
    public List<string> friends = new List<string>();
	#endregion

    #region private properites
    private bool inited = false;
    private Action<bool> completeHandle;
    #endregion

    #region initialize methods
    /// <summary>
    /// A repeat call reports true at once without reinitializing; since inited is set before the
    /// chain finishes, this also happens for a call made while the first Init is still running.
    /// </summary>
    public void Init(Action<bool> _onComplete)
    {
        if (inited)
        {
            _onComplete(true);
            return ;
        }
        inited = true;

        DRequestDefaultParam.USER_TYPE = string.Empty;
        DRequestDefaultParam.DEVICE = string.Empty;
        DRequestDefaultParam.OS = UnityUtil.GetDeviceType();
        DRequestDefaultParam.MARKET = StoreManager.marketId;
        DRequestDefaultParam.COUNTRY = UnityUtil.GetCountryCode(false);
        DRequestDefaultParam.LANGUAGE = UnityUtil.GetLanguageCode(false);
        DRequestParam.defaultParam.isDirty = true;

        // Platforms must exist before the guest Init call below dereferences spGuest.
        InitPlatforms();

        // Stored before the chain starts so that a chain which completes synchronously still finds
        // the callback.
        completeHandle = _onComplete;
        spGuest.Init(ProcInit_OnCompleteGuest);
    }

    /// <summary>
    /// The friend slot gets a Facebook platform only when the settings ask for it; any other
    /// setting gets a FakePlatform for the friend type.
    /// </summary>
    private void InitPlatforms()
    {
        spGuest = new GuestPlatform();
        spGame = new GooglePlayPlatform();
        switch (CDSettings.instance.friendSocial)
        {
            case TYPE_SOCIAL_FRIEND.facebook: spFriend = new FacebookPlatform(); break;
            default: spFriend = new FakePlatform(TYPE_SOCIAL.friend); break;
        }
    }

    /// <summary>
    /// The guest result is not checked. When no connection flag is stored at all, guest is marked
    /// connected and the device parameters come from the guest platform code and the advertising
    /// id.
    /// </summary>
    private void ProcInit_OnCompleteGuest(bool _success)
    {
        if (!UserStorage.Social.guestConnected &&
            !UserStorage.Social.gameConnected &&
            !UserStorage.Social.friendConnected)
        {
            UserStorage.Social.guestConnected = true;
            DRequestDefaultParam.PF_DEVICE_TYPE = spGuest.platformCode;
            DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
        }

        spGame.Init(ProcInit_OnCompleteGame);
    }

    private void ProcInit_OnCompleteGame(bool _success)
    {
        spFriend.Init(ProcInit_OnCompleteFriend);
    }

    /// <summary>
    /// The final result is only the friend platform's success; guest and game results do not reach
    /// the caller.
    /// </summary>
    private void ProcInit_OnCompleteFriend(bool _success)
    {
        Action<bool> handle = completeHandle;
        completeHandle = null;
        if (null != handle) handle(_success);
    }
    #endregion

    #region auth methods
    /// <summary>
    /// Checks game then friend, then recomputes the platform parameters; only the friend result is
    /// reported.
    /// </summary>
    public void CheckAuth(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        spGame.CheckAuth(ProcCheckAuth_OnCompleteGame);
    }

    private void ProcCheckAuth_OnCompleteGame(bool _success)
    {
        spFriend.CheckAuth(ProcCheckAuth_OnCompleteFriend);
    }

    private void ProcCheckAuth_OnCompleteFriend(bool _success)
    {
        UpdatePlatformCode();
        Action<bool> handle = completeHandle;
        completeHandle = null;
        if (null != handle) handle(_success);
    }
    #endregion

    #region login/logout methods
    public void LogInGameSocial(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        spGame.LogIn(ProcLogIn_OnComplete);
    }

    public void LogInFriendSocial(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        spFriend.LogIn(ProcLogIn_OnComplete);
    }

    private void ProcLogIn_OnComplete(bool _success)
    {
        UpdateMyInfo();
        Action<bool> handle = completeHandle;
        completeHandle = null;
        if (null != handle) handle(_success);
    }

    /// <summary>
    /// When the guest is not logged in, guest is marked connected and the device parameters are
    /// reset before the friend logout. If the friend is already logged out, completion runs
    /// synchronously with false.
    /// </summary>
    public void LogOutFriendSocial(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        if (!spGuest.isLoggedIn)
        {
            UserStorage.Social.guestConnected = true;
            DRequestDefaultParam.PF_DEVICE_TYPE = spGuest.platformCode;
            DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
        }
        if (spFriend.isLoggedIn)
            spFriend.LogOut(ProcLogOut_OnComplete);
        else
            ProcLogOut_OnComplete(false);
    }

    public void LogOutGameSocial(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        if (!spGuest.isLoggedIn)
        {
            UserStorage.Social.guestConnected = true;
            DRequestDefaultParam.PF_DEVICE_TYPE = spGuest.platformCode;
            DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
        }
        if (spGame.isLoggedIn)
            spGame.LogOut(ProcLogOut_OnComplete);
        else
            ProcLogOut_OnComplete(false);
    }

    public void LogOutGuest(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        if (spGuest.isLoggedIn)
            spGuest.LogOut(ProcLogOut_OnComplete);
        else
            ProcLogOut_OnComplete(false);
    }

    private void ProcLogOut_OnComplete(bool _success)
    {
        UpdateMyInfo();
        Action<bool> handle = completeHandle;
        completeHandle = null;
        if (null != handle) handle(_success);
    }
    #endregion

    #region unregister methods
    /// <summary>
    /// Starts the chain with true so that, with nothing logged in, the caller receives true.
    /// </summary>
    public void Unregister(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        ProcUnregister_OnNext(true);
    }

    /// <summary>
    /// Unregisters friend first, then game, re-entering through its own callback each time; the
    /// chain ends only once both report logged out, and it passes on the last success value. The
    /// guest is never unregistered here.
    /// </summary>
    private void ProcUnregister_OnNext(bool _success)
    {
        if (spFriend.isLoggedIn)
            spFriend.Unregister(ProcUnregister_OnNext);
        else if (spGame.isLoggedIn)
            spGame.Unregister(ProcUnregister_OnNext);
        else
            ProcUnregister_OnComplete(_success);
    }

    private void ProcUnregister_OnComplete(bool _success)
    {
        UpdateMyInfo();
        Action<bool> handle = completeHandle;
        completeHandle = null;
        if (null != handle) handle(_success);
    }
    #endregion

    #region my info
    /// <summary>
    /// Fetches game info then friend info, skipping logged-out platforms; the reported value is the
    /// friend step's, so false whenever the friend is logged out.
    /// </summary>
    public void GetMyInfo(Action<bool> _onComplete)
    {
        completeHandle = _onComplete;
        if (spGame.isLoggedIn)
            spGame.GetMyInfo(ProcGetMyInfo_OnCompleteGame);
        else
            ProcGetMyInfo_OnCompleteGame(false);
    }

    private void ProcGetMyInfo_OnCompleteGame(bool _success)
    {
        if (spFriend.isLoggedIn)
            spFriend.GetMyInfo(ProcGetMyInfo_OnCompleteFriend);
        else
            ProcGetMyInfo_OnCompleteFriend(false);
    }

    private void ProcGetMyInfo_OnCompleteFriend(bool _success)
    {
        ProcGetMyInfo_OnComplete(_success);
    }

    private void ProcGetMyInfo_OnComplete(bool _success)
    {
        UpdateMyInfo();
        Action<bool> handle = completeHandle;
        completeHandle = null;
        if (null != handle) handle(_success);
    }
    #endregion

    #region private methods
    /// <summary>
    /// Recomputes the request platform parameters from current login state and marks the defaults
    /// dirty so they are sent again.
    /// </summary>
    private void UpdatePlatformCode()
    {
        if (!spGuest.isLoggedIn &&
            !spGame.isLoggedIn &&
            !spFriend.isLoggedIn)
        {
            UserStorage.Social.guestConnected = true;
            DRequestDefaultParam.PF_DEVICE_TYPE = spGuest.platformCode;
            DRequestDefaultParam.PF_DEVICE_ID = DRequestDefaultParam.AD_ID;
        }

        // Parameters for each logged-out platform are cleared so stale ids are not sent.
        if (!spGuest.isLoggedIn)
        {
            DRequestDefaultParam.PF_DEVICE_TYPE = string.Empty;
            DRequestDefaultParam.PF_DEVICE_ID = string.Empty;
        }
        if (!spGame.isLoggedIn)
        {
            DRequestDefaultParam.PF_GAME_TYPE = string.Empty;
            DRequestDefaultParam.PF_GAME_ID = string.Empty;
        }
        if (!spFriend.isLoggedIn)
        {
            DRequestDefaultParam.PF_FRIEND_TYPE = string.Empty;
            DRequestDefaultParam.PF_FRIEND_ID = string.Empty;
        }

        // Priority is device, then game, then friend, each overriding the last when logged in with
        // a non-empty me; with game and friend both logged in, PF_TYPE ends as the friend type.
        DRequestDefaultParam.PF_TYPE = DRequestDefaultParam.PF_DEVICE_TYPE;
        DRequestDefaultParam.PF_ID = DRequestDefaultParam.PF_DEVICE_ID;
        if (spGame.isLoggedIn &&
            !spGame.me.IsNullOrEmpty())
        {
            DRequestDefaultParam.PF_TYPE = DRequestDefaultParam.PF_GAME_TYPE;
            DRequestDefaultParam.PF_ID = DRequestDefaultParam.PF_GAME_ID;
        }
        if (spFriend.isLoggedIn &&
            !spFriend.me.IsNullOrEmpty())
        {
            DRequestDefaultParam.PF_TYPE = DRequestDefaultParam.PF_FRIEND_TYPE;
            DRequestDefaultParam.PF_ID = DRequestDefaultParam.PF_FRIEND_ID;
        }

        DRequestDefaultParam.TZ_OFFSET = TimeUtil.GetTimeZoneOffset();
        DRequestDefaultParam.TZ_ID = UnityUtil.GetTimeZoneId(false);
        DRequestParam.defaultParam.isDirty = true;
    }

    /// <summary>
    /// Copies the me table of the highest-priority platform, friend then game then guest, into the
    /// manager and user storage.
    /// </summary>
    private void UpdateMyInfo()
    {
        UpdatePlatformCode();

        if (spFriend.isLoggedIn &&
            !spFriend.me.IsNullOrEmpty())
        {
            me = new Dictionary<string, string>(spFriend.me);
            if (spFriend.me.Has("timezone"))
                DRequestParam.defaultParam.isDirty = true;      // timezone property가 있으면 다시 API 호출할 수 있도록 isDirty = true 설정.
        }
        else if (spGame.isLoggedIn &&
            !spGame.me.IsNullOrEmpty())
        {
            me = new Dictionary<string, string>(spGame.me);
        }
        else
        {
            me = new Dictionary<string, string>(spGuest.me);
        }

        // The chosen table must hold name, faceUrl, smsStatus, pushStatus and publicStatus; a
        // missing key throws KeyNotFoundException, and a non-numeric status makes int.Parse throw.
        UserStorage.User.name = me["name"];
        UserStorage.User.faceUrl = me["faceUrl"];
        UserStorage.Setting.smsStatus = int.Parse(me["smsStatus"]);
        UserStorage.Setting.pushStatus = int.Parse(me["pushStatus"]);
        UserStorage.Setting.publicStatus = int.Parse(me["publicStatus"]);
    }
    #endregion

    #region achievement methods
    /// <summary>
    /// Does nothing unless the game platform is logged in. Each id must parse as an int or
    /// int.Parse throws.
    /// </summary>
    public void UpdateAchievements(string[] _ids)
    {
        if (!spGame.isLoggedIn)
            return;

        List<DQuest> _quest = new List<DQuest>();
        foreach (var id in _ids)
        {
            _quest.Add(new DQuest(int.Parse(id), TYPE_QUEST_STATUS.clear));
        }
        Singleton<TableQuest>.instance.InjectInfo(_quest);

        // Entries whose qid is empty after InjectInfo are skipped; the rest are reported fully
        // complete, 100 of 100 from 0, ignoring the result.
        foreach (var item in _quest)
        {
            if (!string.IsNullOrEmpty(item.qid))
                UpdateAchievement(item.qid, 0.0f, 100.0f, 100.0f, (bool _result) => { });
        }
    }
    #endregion

    #region score methods
    public void SetScore(LeaderboardType _leaderboardType, int _score)
    {
        if (spGame.isLoggedIn)
            spGame.SetScore(_leaderboardType, _score, _success => { });
    }
    #endregion

    #region achievements (GPGS)
    /// <summary>
    /// When logged out, this and the methods below call back true at once, so callers cannot tell a
    /// skipped request from a successful one.
    /// </summary>
    public void ShowAchievements(Action<bool> _onComplete)
    {
        if (spGame.isLoggedIn)
            spGame.ShowAchievements(_onComplete);
        else
            _onComplete(true);
    }
    #endregion

    #region leaderboard (GPGS)
    public void ShowLeaderboard(Action<bool> _onComplete)
    {
        if (spGame.isLoggedIn)
            spGame.ShowLeaderboard(_onComplete);
        else
            _onComplete(true);
    }
    #endregion


    #region make friend methods
    public void GetFriends(Action<bool> _onComplete)
    {
        if (spFriend.isLoggedIn)
            spFriend.GetFriends(_onComplete);
        else
            _onComplete(true);
    }


    public void SendMessage_Invite(string[] _pid, Action<bool> _onComplete)
    {
        if (spFriend.isLoggedIn)
            spFriend.SendMessage_Invite(_pid, _onComplete);
        else
            _onComplete(true);
    }
    #endregion

    #region send battery methods
    public void SendMessage_SendBattery(string[] _pid, Action<bool> _onComplete)
    {
        if (spFriend.isLoggedIn)
            spFriend.SendMessage_SendBattery(_pid, _onComplete);
        else
            _onComplete(true);
    }

    public void SendMessage_RequestBattery(string[] _pid, Action<bool> _onComplete)
    {
        if (spFriend.isLoggedIn)
            spFriend.SendMessage_RequestBattery(_pid, _onComplete);
        else
            _onComplete(true);
    }

    public void SendMessage_SendRaceMessage(string _pid, int _turn, Action<bool> _onComplete)
    {
        if (spFriend.isLoggedIn)
            spFriend.SendMessage_SendRaceMessage(_pid, _turn, _onComplete);
        else
            _onComplete(true);
    }
    #endregion


    #region private methods
    /// <summary>
    /// A null callback is tolerated only on the logged-out branch; the logged-in branch passes it
    /// to the game platform unchanged.
    /// </summary>
    private void UpdateAchievement(string _achievementID, float _prevStep, float curStep, float _totalStep, Action<bool> _onComplete)
    {
        if (spGame.isLoggedIn)
            spGame.UpdateAchievement(_achievementID, _prevStep, curStep, _totalStep, _onComplete);
        else
            if (null != _onComplete) _onComplete(true);
    }
    #endregion
}
