/*
 * Drives rewarded video ads through the Fyber SDK as a singleton that tracks one request at a
 * time. Init subscribes to the SDK callbacks, starts the SDK with manual precaching and requests a
 * first ad. OnAdAvailable stores the ad and marks it loaded, and WatchAd either plays it at once
 * or requests one first. Request and playback outcomes reach callers through the one-shot
 * callbacks onEndRequest and onEndWatch, which the handlers take and clear before invoking.
 * Playback mutes game sound; the finish handler then reports the outcome and requests the next ad.
 */
using System;
using DG.Tweening;
using FyberPlugin;
using UnityEngine;
using Random = UnityEngine.Random;

public class FyberManager : SingletonMB<FyberManager>
{
    #region FyberRequestState

    enum FyberRequestState
    {
        none,
        requested,
        loaded,
        playing,
        notAvailable,
    }

    #endregion

    /// <summary>
    /// Moves from none to requested on a request and to loaded when an ad arrives. It returns to
    /// none when the ad is unavailable, starts or finishes.
    /// </summary>
    private FyberRequestState state;
    /// <summary>
    /// Guards against subscribing twice, since Init calls OnEnable directly and Unity also calls it
    /// when the component is enabled.
    /// </summary>
    private bool registedEvents = false;
    private Ad fyberAd;

    public static string appId{
        get{ return "YOUR_FYBER_APP_ID";}
    }
    public static string securityToken{
        get{ return "YOUR_FYBER_SECURITY_TOKEN";}
    }

    public bool available{
        get{
            // True while the state is none, requested or loaded.
            return state != FyberRequestState.notAvailable && state != FyberRequestState.playing;
        }
    }

    /// <summary>
    /// Set by every request response; it is true after an SDK error, a request failure or an
    /// unavailable ad.
    /// </summary>
    public bool requestFail{ get; private set; }

    public void Init(){
        // Subscribing first means the response to the request made at the end of Init reaches the
        // handlers.
        OnEnable();

        var settings = Fyber.With(appId)
        .WithSecurityToken(securityToken)
        .WithManualPrecaching()
        .Start();
        settings.NotifyUserOnCompletion(false).NotifyUserOnReward(false);

        StartPrecaching();

        InstallReporter.Create(appId)
        .Report();
    }
    
    public void StartPrecaching(){
        // Without login, neither precaching nor an ad request happens.
        if( !LoginManager.isLoggedIn ){
            return;
        }

        if (!CacheManager.HasCachedVideos())
        {
            CacheManager.StartPrecaching();
        }
        RequestAd();
    }

    public void Reset(){
        // Drops a pending playback callback without calling it; onEndRequest is left as it is.
        onEndWatch = null;
        state = FyberRequestState.none;
        PopupControl.ToggleAdLoadingPopup(false);
    }

    public void RequestAd(){
        // This request passes a callback that does nothing, so its outcome is visible only through
        // state and requestFail.
        RequestAd(_success => {

        });
    }

    /// <summary>
    /// ビデオを要求する　応答が返ってきたらonEndRequestを呼び出す
    /// </summary>
    private void RequestAd(Action<bool> _onEndRequest){
        state = FyberRequestState.requested;
        // Replaces any pending callback, so an earlier caller still waiting on a response is never
        // called.
        onEndRequest = _onEndRequest;

        RewardedVideoRequester.Create()
        .NotifyUserOnCompletion(false)
        .Request();
    }

    private Action<bool> onEndRequest = ( _success ) => {
    };

    /// <summary>
    /// ビデオ要求報酬のcallback受信用
    /// </summary>
    private void OnEndRequestAd( bool _success ){
        requestFail = !_success;

        // Taking and clearing the callback first lets it start a new request that installs a fresh
        // callback. A later duplicate response then finds null and does nothing.
        var callback = onEndRequest;
        onEndRequest = null;
        callback?.Invoke( _success );
    }

    /// <summary>
    /// 広告を見ることが出来るか
    /// </summary>
    private bool CanWatchAd(){
        // Only a stored, loaded ad counts; requested does not.
        return state == FyberRequestState.loaded;
    }

    /// <summary>
    /// 広告を見る。準備ができていないときはロードしてから見る。
    /// </summary>
    public void WatchAd( Action<TYPE_AD_RESULT> _onEndWatch ){
        // The loading popup is hidden again in WatchAd_Coroutine, or below when the request fails.
        PopupControl.ToggleAdLoadingPopup(true);

        if( CanWatchAd() )
        {
            // 動画を再生できるときは、見るだけ
            WatchAdOnly(_onEndWatch);
            return;
        }

        RequestAd( _success => {
            if( _success )
            {
                // 要求の応答と同時に動画再生ができるようになる。
                WatchAdOnly(_onEndWatch);
            }
            else
            {
                // 失敗を受けてUI更新
                PopupControl.ToggleAdLoadingPopup(false);

                // 何かが原因で広告再生を行えなかった
                _onEndWatch(TYPE_AD_RESULT.error);
            }
        });
    }

    /// <summary>
    /// 動画を見る。動画の再生が準備できているとき
    /// </summary>
    private void WatchAdOnly( Action<TYPE_AD_RESULT> _onEndWatch ){
        // 再生終了時の挙動を登録する。
        onEndWatch = new Action<TYPE_AD_RESULT>( _result => {
            // Sound is restored before the caller receives the result.
            SingletonMB<SoundManager>.instance.RestoreMuteBgm();
            SingletonMB<SoundManager>.instance.RestoreMuteSfx();
            _onEndWatch( _result );
        });

        // ミュートする。
        SingletonMB<SoundManager>.instance.MuteBgm();
        SingletonMB<SoundManager>.instance.MuteSfx();

        // fyberの処理を実行して、広告を再生する。
        StartCoroutine(WatchAd_Coroutine());
    }

    private System.Collections.IEnumerator WatchAd_Coroutine(){
        // Waits one frame before hiding the popup and starting the ad.
        yield return null;

        PopupControl.ToggleAdLoadingPopup(false);

        // 登録済みであることを確認しておく。
        if( fyberAd != null )
        {
            // With no stored ad, nothing starts, and onEndWatch stays pending until an AdFinished
            // callback or Reset.
            fyberAd.Start();
        }
    }

    #region 広告再生終了時の処理

    /// <summary>
    /// 動画再生終了のcallback用
    /// </summary>
    private Action<TYPE_AD_RESULT> onEndWatch = _success => {
    };

    #endregion

    #region イベント

    // イベント実体を格納する
    void OnEnable()
    {
        // Makes repeated calls harmless, whether they come from Init or from Unity.
        if( registedEvents == true )
        {
            return;
        }
        registedEvents = true;

        // Register for events
        FyberCallback.NativeError          += OnException;
        FyberCallback.RequestFail          += OnRequestFail;
        FyberCallback.AdAvailable          += OnAdAvailable;
        FyberCallback.AdNotAvailable       += OnAdNotAvailable;
        FyberCallback.VideoCached          += OnVideoCached;
        FyberCallback.AdStarted            += OnAdStarted;
        FyberCallback.AdFinished           += OnAdFinished;
    }

    // Unregister when the behaviour gets disabled
    void OnDisable()
    {
        // Unsubscribes only if a matching subscription was made.
        if( registedEvents == false )
        {
            return;
        }
        registedEvents = false;

        // Unregister for events
        FyberCallback.NativeError          -= OnException;
        FyberCallback.RequestFail          -= OnRequestFail;
        FyberCallback.AdAvailable          -= OnAdAvailable;
        FyberCallback.AdNotAvailable       -= OnAdNotAvailable;
        FyberCallback.VideoCached          -= OnVideoCached;
        FyberCallback.AdStarted            -= OnAdStarted;
        FyberCallback.AdFinished           -= OnAdFinished;
    }

    /// <summary>
    /// 何かしらの理由でError。
    /// </summary>
    void OnException(string _message)
    {
        // SDK errors end the request as failed without changing state, so the state stays
        // requested.
        OnEndRequestAd(false);
    }

    /// <summary>
    /// リクエスト失敗
    /// </summary>
    void OnRequestFail(RequestError _error)
    {
        OnEndRequestAd(false);
    }

    /// <summary>
    /// 動画の準備を完了。
    /// </summary>
    void OnAdAvailable(Ad _ad)
    {
        // The stored ad is what WatchAd_Coroutine later starts.
        state = FyberRequestState.loaded;
        fyberAd = _ad;
        OnEndRequestAd(true);
    }

    /// <summary>
    /// 動画の準備失敗
    /// </summary>
    void OnAdNotAvailable(AdFormat _adFormat)
    {
        state = FyberRequestState.none;
        fyberAd = null;
        OnEndRequestAd(false);
    }

    /// <summary>
    /// 未利用データ？
    /// </summary>
    void OnVideoCached(bool _hasVideos)
    {
    }

    /// <summary>
    /// 動画再生開始
    /// </summary>
    void OnAdStarted(Ad _ad)
    {
        // Clearing the ad on start keeps CanWatchAd false until another ad is loaded.
        state = FyberRequestState.none;
        fyberAd = null;
    }

    /// <summary>
    /// 動画再生終了
    /// </summary>
    void OnAdFinished(AdResult _result)
    {
        state = FyberRequestState.none;
        // Only an OK status with message CLOSE_FINISHED gives success, and CLOSE_ABORTED gives
        // cancel. Any other status or message is reported as error.
        var answer = TYPE_AD_RESULT.error;
        if (_result.Status == AdStatus.OK)
        {
            if( _result.Message == "CLOSE_FINISHED" )
            {
                answer = TYPE_AD_RESULT.success;
            }
            else if( _result.Message == "CLOSE_ABORTED" )
            {
                answer = TYPE_AD_RESULT.cancel;
            }
        }

        // 次の動画を準備
        StartPrecaching();

        // コールバック
        var callback = onEndWatch;
        onEndWatch = null;
        callback?.Invoke(answer);
    }

    #endregion
}
