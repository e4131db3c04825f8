/*
 * Checks server status at startup and on resume. From the response it sets the API host root, the
 * CDN host, and the data and localization versions and URLs that later requests use. It also
 * fetches notice lists, lobby notice counts, exit-popup content and coupon results, each through
 * RequestUtil with a paired complete and error handler. Those handlers report back through two
 * stored callbacks, one plain and one taking an int result, and each is cleared before it is
 * invoked. The notice and ending requests build their URLs on the host root that a successful
 * status check assigns, so that check should come first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UDWManager : SingletonMB<UDWManager>
{
    /// <summary>
    /// Passed as the second argument to the service-check request template.
    /// </summary>
    private const string BUNDLE_ID = "com.pelvedex.cubie.aos";

    /// <summary>
    /// Sent with every request here and included in the hash of the notice list URLs.
    /// </summary>
    private const string SSN = "1007";
    private const string FILE_NO = "0";

    private const string ZONE_ID = "1";
    private const string WORLD_ID = "1";

    /// <summary>
    /// True after a status check has fully succeeded; while it is set, later checks call back at
    /// once without contacting the server.
    /// </summary>
    private bool updated = false;

    /// <summary>
    /// Stays true until the first successful status check; while true, resume checks are skipped
    /// and Reset leaves the updated flag alone.
    /// </summary>
    private bool isFirst = true;
    /// <summary>
    /// Timestamp before which status checks are skipped; -1 lets the first check through.
    /// </summary>
    private float nextRequestTime = -1f;

    /// <summary>
    /// Set when the status response reports versionStatus "5"; notice popups are then skipped.
    /// </summary>
    public static bool isReviewVersion { get; protected set; }

    /// <summary>
    /// Makes the next status check contact the server again, but only once a first check has
    /// succeeded.
    /// </summary>
    public static void Reset()
    {
        instance.ResetCheckServiceStatus();
    }

    /// <summary>
    /// Postpones status checks by about a minute.
    /// </summary>
    public static void ResetByStore()
    {
        instance.ResetCheckServiceStatusByStore();
    }

    public static void CheckServiceStatus(Action _onComplete, bool _fromResume = false)
    {
        instance.ProcCheckServiceStatus(_onComplete, _fromResume);
    }

    public static void GetNoticePopup(Action _onComplete)
    {
        instance.ProcGetNoticePopup(_onComplete);
    }

    public static void GetNoticeLastUpdated(Action _onComplete)
    {
        instance.ProcGetNoticeLastUpdated(_onComplete);
    }

    public static void GetEndingPopup(Action _onComplete)
    {
        instance.ProcGetEndingPopup(_onComplete);
    }

    public static void VerifyCoupon(string _coupon, Action<int> _onComplete)
    {
        instance.ProcVerifyCoupon(_coupon, _onComplete);
    }

    public static string noticePopupUrl
    {
        get
        {
            // The last query value is an MD5 of SSN, platform type, platform id, world id and user
            // id joined with no separator. For guests the platform id is replaced by an empty
            // string in both the query and the hash, so the two stay consistent.
            string url = G.API_HOST_ROOT + string.Format("/udw/list.php?ssn={0}&market={1}&zone={2}&country={3}&lang={4}&pelvedex_ptype={5}&pelvedex_pusn={6}&pelvedex_world={7}&pelvedex_gusn={8}&pelvedex_fp={9}",
                SSN, StoreManager.marketId, ZONE_ID, DRequestDefaultParam.COUNTRY, DRequestDefaultParam.LANGUAGE,
                DRequestDefaultParam.PF_TYPE, (DRequestDefaultParam.PF_TYPE == SingletonMB<SocialPlatformManager>.instance.spGuest.platformCode) ? string.Empty : DRequestDefaultParam.PF_ID,
                WORLD_ID, G.ME.uid, ConvertUtil.MD5(SSN + DRequestDefaultParam.PF_TYPE + ((DRequestDefaultParam.PF_TYPE == SingletonMB<SocialPlatformManager>.instance.spGuest.platformCode) ? string.Empty : DRequestDefaultParam.PF_ID) + WORLD_ID + G.ME.uid));

            return url;
        }
    }

    public static string noticeLobbyPopupUrl
    {
        get
        {
            // Same parameters and hash as noticePopupUrl, against the lobby list endpoint.
            string url = G.API_HOST_ROOT + string.Format("/udw/lobbylist.php?ssn={0}&market={1}&zone={2}&country={3}&lang={4}&pelvedex_ptype={5}&pelvedex_pusn={6}&pelvedex_world={7}&pelvedex_gusn={8}&pelvedex_fp={9}",
                 SSN, StoreManager.marketId, ZONE_ID, DRequestDefaultParam.COUNTRY, DRequestDefaultParam.LANGUAGE,
                 DRequestDefaultParam.PF_TYPE, (DRequestDefaultParam.PF_TYPE == SingletonMB<SocialPlatformManager>.instance.spGuest.platformCode) ? string.Empty : DRequestDefaultParam.PF_ID,
                 WORLD_ID, G.ME.uid, ConvertUtil.MD5(SSN + DRequestDefaultParam.PF_TYPE + ((DRequestDefaultParam.PF_TYPE == SingletonMB<SocialPlatformManager>.instance.spGuest.platformCode) ? string.Empty : DRequestDefaultParam.PF_ID) + WORLD_ID + G.ME.uid));

            return url;
        }
    }

    public static string GetFaqUrl(string _uid, string _name)
    {
        var faqUrl = Localization2.Get("@LINK_HELPDESK");
        // The localized template receives, in order: uid, escaped name, escaped device model, app
        // version, escaped OS string and market id.
        var url = string.Format(faqUrl, _uid, WWW.EscapeURL(_name), WWW.EscapeURL(SystemInfo.deviceModel), CDSettings.instance.version, WWW.EscapeURL(SystemInfo.operatingSystem), StoreManager.marketId);

        return url;
    }

    public static string tosUrl
    {
        get
        {
            return string.Format(Localization2.Get("@LINK_TOS"));
        }
    }

    public static string privacyUrl
    {
        get
        {
            return string.Format(Localization2.Get("@LINK_PRIVACY"));
        }
    }

    public static string cancelUrl
    {
        get
        {
            return string.Format(Localization2.Get("@LINK_CANCEL"));
        }
    }

    public static string tosTxtUrl
    {
        get
        {
            return string.Format(Localization2.Get("@LINK_TOS_TXT"));
        }
    }

    public static string privacyTxtUrl
    {
        get
        {
            return string.Format(Localization2.Get("@LINK_PRIVACY_TXT"));
        }
    }

    /// <summary>
    /// Before the first success, updated is already false, so only later calls need to clear it.
    /// </summary>
    private void ResetCheckServiceStatus()
    {
        if (isFirst == false)
        {
            updated = false;
        }
    }

    private void ResetCheckServiceStatusByStore()
    {
        // Example: called at timestamp 1000, this sets 1060. A check at 1060 computes now = 1059
        // and is skipped; at 1061 now = 1060 and it proceeds.
        nextRequestTime = TimeUtil.GetTimeStamp() + 60;
    }

    /// <summary>
    /// Each early return calls the callback directly and leaves the stored callback untouched.
    /// </summary>
    private void ProcCheckServiceStatus(Action _onComplete, bool _fromResume)
    {
        // A resume before any successful check does nothing, leaving the startup check to run.
        if (_fromResume)
        {
            if (isFirst == true)
            {
                _onComplete();

                return;
            }
        }

        if (updated == true)
        {
            _onComplete();

            return;
        }

        // Subtracting one second makes a check at exactly nextRequestTime still skip. Example: the
        // last check at 1000 stored 1059, so a check at 1059 gives now = 1058 and waits.
        var now = TimeUtil.GetTimeStamp() - 1f;
        if (now < nextRequestTime) {
            _onComplete();

            return;
        }

        // Set before the request is sent, so repeated calls within the next minute return at once,
        // even if this request fails.
        nextRequestTime = now + 60f;

        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.udw);

        // Shared with the notice and ending requests; starting another of them before this one
        // answers replaces the callback that will be run.
        onComplete = _onComplete;
        var request = string.Format(CDSettings.current.udwServiceCheck, SSN,
                                                                         BUNDLE_ID,
                                                                         StoreManager.marketId,
                                                                         CDSettings.instance.version,
                                                                         FILE_NO,
                                                                         ZONE_ID);
        RequestUtil.TextData(request, ProcCheckServiceStatus_Complete, ProcCheckServiceStatus_Error, true);
    }

    private void ProcCheckServiceStatus_Error(TYPE_ERROR_MSG _type)
    {

    }

    private void ProcCheckServiceStatus_Complete(string _data)
    {
        // A bare "-2" body is treated as maintenance without any JSON parsing.
        if (_data == "-2")
        {
            var errorPopup = PopupControl.OpenErrorPopup();
            errorPopup.SetType(TYPE_ERROR_MSG.maintenance);
            errorPopup.SetOkCallback(null);
            errorPopup.Init();

            return;
        }

        var json = MiniJSON.Json.Deserialize(_data) as Dictionary<string, object>;

        // A response missing Code becomes -2, which falls into the generic non-zero maintenance
        // branch below.
        var code = int.Parse(json.Has("Code") ? json["Code"].ToString() : "-2");
        var msg = string.Empty;

        // Code 2 asks for a store update: the store popup shows the localized message if one is
        // found, and the app URL is updated when the server sends one.
        if (code == 2)
        {
            msg = ParseMessage(json, "marketUpdate");

            if (json.Has("Url") == true)
            {
                Constants.APP_URL = json["Url"].ToString();
            }

            if (string.IsNullOrEmpty(msg) == true)
            {
                var errorPopup = PopupControl.OpenErrorPopup();
                errorPopup.SetType(TYPE_ERROR_MSG.store);
                errorPopup.SetOkCallback(null);
                errorPopup.Init();
            }
            else
            {
                var errorPopup = PopupControl.OpenErrorPopup();
                errorPopup.SetType(TYPE_ERROR_MSG.store);
                errorPopup.SetMessage(msg);
                errorPopup.SetOkCallback(null);
                errorPopup.Init();
            }

            return;
        }

        // Each error branch returns without closing the block screen or calling the stored
        // callback, so the flow ends at the error popup.
        if (code == 1)
        {
            msg = ParseMessage(json, "maintenance");

            if (string.IsNullOrEmpty(msg) == true)
            {
                var errorPopup = PopupControl.OpenErrorPopup();
                errorPopup.SetType(TYPE_ERROR_MSG.maintenance);
                errorPopup.SetOkCallback(null);
                errorPopup.Init();
            }
            else
            {
                var errorPopup = PopupControl.OpenErrorPopup();
                errorPopup.SetType(TYPE_ERROR_MSG.maintenance);
                errorPopup.SetMessage(msg);
                errorPopup.SetOkCallback(null);
                errorPopup.Init();
            }

            return;
        }

        // Any other non-zero code is handled the same way as code 1.
        if (code != 0)
        {
            msg = ParseMessage(json, "maintenance");

            if (string.IsNullOrEmpty(msg) == true)
            {
                var errorPopup = PopupControl.OpenErrorPopup();
                errorPopup.SetType(TYPE_ERROR_MSG.maintenance);
                errorPopup.SetOkCallback(null);
                errorPopup.Init();
            }
            else
            {
                var errorPopup = PopupControl.OpenErrorPopup();
                errorPopup.SetType(TYPE_ERROR_MSG.maintenance);
                errorPopup.SetMessage(msg);
                errorPopup.SetOkCallback(null);
                errorPopup.Init();
            }

            return;
        }

        // Even with code 0, the hosts below need both Url and ext; without them a plain
        // maintenance popup is shown.
        if ((json.Has("Url") == false) || (json.Has("ext") == false))
        {
            var errorPopup = PopupControl.OpenErrorPopup();
            errorPopup.SetType(TYPE_ERROR_MSG.maintenance);
            errorPopup.SetOkCallback(null);
            errorPopup.Init();

            return;
        }

        if(json.Has("data")){
            var data = json["data"] as Dictionary<string,object>;
            if(data.Has("versionStatus")){
                // Only the value "5" marks a review build; "4" and any other value leave the flag
                // as it was.
                if(data["versionStatus"].ToString() != "4"){
                    if(data["versionStatus"].ToString() == "5")
                    {
                        isReviewVersion = true;
                    }
                }
            }
        }
        
        var url = json["Url"].ToString();
        // ext is pipe-separated: CDN host, DB version, localization version. Example: "A|12|34"
        // gives DB_URL "Aldb/12.png" and L10N_URL "Aloc/34.png". No separator is added, so the
        // first part must end with one.
        var ext = json["ext"].ToString().Split('|');

        // Later requests are built on this host root and the "/api/" path below it.
        G.API_HOST_ROOT = "https://" + url;
        G.API_HOST = G.API_HOST_ROOT + "/api/";
        G.CDN_HOST = ext[0];

        Constants.DB_VERSION = int.Parse(ext[1]);
        Constants.DB_URL = string.Format("{0}ldb/{1}.png", G.CDN_HOST, Constants.DB_VERSION);

        Constants.L10N_VERSION = int.Parse(ext[2]);
        Constants.L10N_URL = string.Format("{0}loc/{1}.png", G.CDN_HOST, Constants.L10N_VERSION);
        Constants.L10N_ZIP_URL = string.Format("{0}loc/{1}.zip", G.CDN_HOST, Constants.L10N_VERSION);

        // Marking success before the callback makes a resume check started from inside the
        // callback return at once.
        isFirst = false;

        updated = true;

        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.udw);

        CallCallback();
    }

    /// <summary>
    /// Starts from the top-level Msg. It replaces that with globalMsg[key].messages in the saved
    /// language, or the device language if none is saved, falling back to "en". Example: saved "fr"
    /// missing, "en" present gives the English text; neither present keeps Msg.
    /// </summary>
    private string ParseMessage(Dictionary<string, object> _json, string _globalMessageKey)
    {
        string msg = _json.Has("Msg") ? _json["Msg"].ToString() : string.Empty;

        if (_json.Has("globalMsg") == true)
        {
            var globalMsg = _json["globalMsg"] as Dictionary<string, object>;

            if (globalMsg.Has(_globalMessageKey) == true)
            {
                var marketUpdate = globalMsg[_globalMessageKey] as Dictionary<string, object>;

                if (marketUpdate.Has("messages") == true)
                {
                    var messages = marketUpdate["messages"] as Dictionary<string, object>;
                    var languageCode = EncryptedPlayerPrefs.GetString("Setting.language");

                    if (string.IsNullOrEmpty(languageCode))
                    {
                        languageCode = UnityUtil.GetLanguageCode();
                    }

                    if (messages.Has(languageCode) == true)
                    {
                        msg = messages[languageCode].ToString();
                    }
                    else if (messages.Has("en") == true)
                    {
                        msg = messages["en"].ToString();
                    }
                }
            }
        }

        return msg;
    }

    /// <summary>
    /// Callback for status, notice, lobby and ending requests; only the most recently stored one
    /// runs.
    /// </summary>
    private Action onComplete;

    private void ProcGetNoticePopup(Action _onComplete)
    {
        // Review builds skip the notice request and call back at once, without storing the
        // callback.
        if (isReviewVersion == true)
        {
            _onComplete();
            return;
        }

        onComplete = _onComplete;

        var url = G.API_HOST_ROOT + string.Format("/udw/GetNoticeList.php?ssn={0}&market={1}&zone={2}&lang={3}&country={4}", SSN, StoreManager.marketId, ZONE_ID, DRequestDefaultParam.LANGUAGE, DRequestDefaultParam.COUNTRY);

        RequestUtil.TextData(url, ProcGetNoticePopup_Complete, ProcGetNoticePopup_Error, false);
    }

    /// <summary>
    /// Errors still call back, so a failed notice fetch does not stall the caller.
    /// </summary>
    private void ProcGetNoticePopup_Error(TYPE_ERROR_MSG _type)
    {
        CallCallback();
    }

    private void ProcGetNoticePopup_Complete(string _data)
    {
        var json = MiniJSON.Json.Deserialize(_data) as Dictionary<string, object>;

        // Cleared first, so the list holds only this response; event entries are added before
        // notice entries.
        G.NOTICE.infos.Clear();

        if (json.Has("Event") == true)
        {
            var events = json["Event"] as Dictionary<string, object>;
            if (events.Has("List") == true)
            {
                var list = events["List"] as List<object>;
                foreach (var eventInfo in list)
                {
                    G.NOTICE.Add(TYPE_NOTICE.events, eventInfo as Dictionary<string, object>);
                }
            }
        }

        if (json.Has("Notice") == true)
        {
            var notices = json["Notice"] as Dictionary<string, object>;
            if (notices.Has("List") == true)
            {
                var list = notices["List"] as List<object>;
                foreach (var notice in list)
                {
                    G.NOTICE.Add(TYPE_NOTICE.notice, notice as Dictionary<string, object>);
                }
            }
        }

        CallCallback();
    }

    private void ProcGetNoticeLastUpdated(Action _onComplete)
    {
        onComplete = _onComplete;

        var url = G.API_HOST_ROOT + string.Format("/udw/lobbyinfo.php?ssn={0}&market={1}&zone={2}&country={3}&lang={4}", SSN, StoreManager.marketId, ZONE_ID, DRequestDefaultParam.COUNTRY, DRequestDefaultParam.LANGUAGE);

        RequestUtil.TextData(url, ProcGetNoticeLastUpdated_Complete, ProcGetNoticeLastUpdated_Error, false);
    }

    private void ProcGetNoticeLastUpdated_Error(TYPE_ERROR_MSG _type)
    {
        CallCallback();
    }

    private void ProcGetNoticeLastUpdated_Complete(string _data)
    {
        var json = MiniJSON.Json.Deserialize(_data) as Dictionary<string, object>;

        if (json.Has("data") == true)
        {
            var data = json["data"] as Dictionary<string, object>;
            if (data.Has("lobby_count") == true)
            {
                // Both values are parsed as int; missing keys leave the current values unchanged.
                G.NOTICE.SetLobbyNoticeCount(int.Parse(data["lobby_count"].ToString()));
            }
            if (data.Has("latest_stamp") == true)
            {
                G.NOTICE.SetLatestStamp(int.Parse(data["latest_stamp"].ToString()));
            }
        }

        CallCallback();
    }

    /// <summary>
    /// Same callback handling as the notice requests, including on error.
    /// </summary>
    private void ProcGetEndingPopup(Action _onComplete)
    {
        onComplete = _onComplete;

        var url = G.API_HOST_ROOT + string.Format("/udw/GetEndingInfo.php?ssn={0}&market={1}&zone={2}", SSN, StoreManager.marketId, ZONE_ID);

        RequestUtil.TextData(url, ProcGetEndingPopup_Complete, ProcGetEndingPopup_Error, false);
    }

    private void ProcGetEndingPopup_Error(TYPE_ERROR_MSG _type)
    {
        CallCallback();
    }

    private void ProcGetEndingPopup_Complete(string _data)
    {
        var json = MiniJSON.Json.Deserialize(_data) as Dictionary<string, object>;

        // Each missing key keeps the exit panel's current value for that field.
        if (json.Has("ImageURL") == true)
        {
            PanelExitApp.urlImg = json["ImageURL"].ToString();
        }

        if (json.Has("PageURL") == true)
        {
            PanelExitApp.urlPage = json["PageURL"].ToString();
        }

        if (json.Has("LinkURL") == true)
        {
            PanelExitApp.urlLink = json["LinkURL"].ToString();
        }

        CallCallback();
    }

    /// <summary>
    /// Callback for coupon results, kept apart from onComplete so a coupon check does not replace a
    /// pending notice callback.
    /// </summary>
    private Action<int> onCompleteResult;

    public static bool isLockedCSS;

    private void ProcVerifyCoupon(string _coupon, Action<int> _onComplete)
    {
        onCompleteResult = _onComplete;

        var pfType = string.Empty;
        var pfId = string.Empty;

        // Platform choice: friend login alone uses the friend ids; any game login uses the game
        // ids, even with a friend login; otherwise the device ids.
        if (SocialPlatformManager.isFriendLoggedIn == true && SocialPlatformManager.isGameLoggedIn == false)
        {
            pfType = DRequestDefaultParam.PF_FRIEND_TYPE;
            pfId = DRequestDefaultParam.PF_FRIEND_ID;
        }
        else if(SocialPlatformManager.isGameLoggedIn == true)
        {
            pfType = DRequestDefaultParam.PF_GAME_TYPE;
            pfId = DRequestDefaultParam.PF_GAME_ID;
        }
        else
        {
            pfType = DRequestDefaultParam.PF_DEVICE_TYPE;
            pfId = DRequestDefaultParam.PF_DEVICE_ID;
        }

        // The template receives SSN, user id, platform type and id, zone and coupon. The result is
        // sent web-safe Base64 encoded, alongside the raw coupon.
        var token = string.Format(CDSettings.current.udwCoupon, SSN, G.ME.uid, pfType, pfId, ZONE_ID, _coupon);

        var param = new DRequestParam();
        param.Add("verify", token.StringToWebSafeBase64());
        param.Add("coupon", _coupon);

        RequestUtil.Api("COUPON", param.ToForm(), ProcVerifyCoupon_Complete, ProcVerifyCoupon_Error);
    }

    private void ProcVerifyCoupon_Error(TYPE_ERROR_MSG _type)
    {
        // Any request error reaches the caller as result 301.
        CallCallback(301);
    }

    private void ProcVerifyCoupon_Complete(Dictionary<string, object> _json)
    {
        // The server's result value is passed through as an int.
        CallCallback(int.Parse(_json["result"].ToString()));
    }

    private void CallCallback()
    {
        // The field is cleared before invoking, so a callback that starts a new request can store
        // its own callback without it being wiped. Each stored callback runs at most once.
        var onComplete = this.onComplete;
        this.onComplete = null;

        if (onComplete != null)
            onComplete();
    }

    private void CallCallback(int _result)
    {
        // Same clear-then-invoke order as the plain callback.
        var onCompleteResult = this.onCompleteResult;
        this.onCompleteResult = null;

        if (onCompleteResult != null)
            onCompleteResult(_result);
    }
}
