/*
 * Starts the Adjust SDK on Awake and exposes static methods that send fixed event tokens, plus
 * revenue for purchases. Awake stores the component in a static instance, so every static tracking
 * call needs this component to have woken first, or it throws NullReferenceException on the null
 * instance.
 */
using com.adjust.sdk;
using UnityEngine;

/// <summary>
/// 어드젓 컨트롤
/// </summary>
public class AdjustControl : MonoBehaviour
{
    private readonly string APP_TOKEN = "YOUR_ADJUST_APP_TOKEN";

    // 플랫폼 타입
    private enum PlatformType { AOS, iOS }

    // 어드균 추적 토큰
    private readonly string LOGIN_TOKEN = "YOUR_LOGIN_EVENT_TOKEN"; // 로그인을 했다는 이벤트
    private readonly string NICKNAME_TOKEN = "YOUR_NICKNAME_EVENT_TOKEN"; // 유저가 닉네임을 입력
    private readonly string PURCHASE_TOKEN = "YOUR_PURCHASE_EVENT_TOKEN"; // 구매를 한 이벤트
    private readonly string TUTORIAL_START_TOKEN = "YOUR_TUTORIAL_START_EVENT_TOKEN"; // 튜토리얼 시작
    private readonly string TUTORIAL_END_TOKEN = "YOUR_TUTORIAL_END_EVENT_TOKEN"; // 튜토리얼 완료

    private static AdjustControl instance = null;

    // 로그인 트래킹
    public static void TrackLogin()
    {
        instance.TrackEvent(instance.LOGIN_TOKEN);
    }

    // 유저가 닉네임을 입력 트래킹
    public static void TrackNickName()
    {
        instance.TrackEvent(instance.NICKNAME_TOKEN);
    }

    // 튜토리얼 시작 트래킹
    public static void TrackTutorialStart()
    {
        instance.TrackEvent(instance.TUTORIAL_START_TOKEN);
    }

    // 튜토리얼 끝 트래킹
    public static void TrackTutorialEnd()
    {
        instance.TrackEvent(instance.TUTORIAL_END_TOKEN);
    }

    // 구매 트래킹
    public static void TrackPurchase(float _price)
    {
        // Purchases attach revenue in the currency from DRequestDefaultParam.CURRENCY; the other
        // events carry only their token.
        AdjustEvent adjustEvent = new AdjustEvent(instance.PURCHASE_TOKEN);
        adjustEvent.setRevenue(_price, DRequestDefaultParam.CURRENCY);
        Adjust.trackEvent(adjustEvent);
    }


	void Awake()
    {
        Adjust adjust = GetComponent<Adjust>();

        // The token set on the component overrides any value set in the inspector before the
        // config is built from it.
        adjust.appToken = APP_TOKEN;

        AdjustConfig adjustConfig = new AdjustConfig(adjust.appToken, adjust.environment);
        adjustConfig.setLogLevel(adjust.logLevel);

        Adjust.start(adjustConfig);

        // instance is set only after Adjust.start, so no event can be sent before the SDK has
        // started.
        instance = this;
    }

    private void TrackEvent(string _eventToken)
    {
        AdjustEvent adjustEvent = new AdjustEvent(_eventToken);
        Adjust.trackEvent(adjustEvent);
    }
}
