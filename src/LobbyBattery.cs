/*
 * Shows the battery widget in the lobby header for the active play mode. The widget has an icon, a
 * count such as "3/5" or a recovery countdown, and a purchase button. Scene-change events pick the
 * mode through SetBatteryType, which installs a per-mode updater delegate; Update runs that
 * delegate every frame once G.BATTERY reports ready. When a countdown reaches zero, a
 * battery-check request is sent and the updater pauses until that request completes or fails. The
 * batteryCount cache keeps the count label from being rewritten every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyBattery : MonoBehaviour
{
    private GameObject root;

    private UILabel textBatteryNum;
    private UILabel textRemainTime;

    /// <summary>
    /// Both icon lists are filled for battery type values 1 to 3 in order, so a type's icons sit at
    /// index value minus one.
    /// </summary>
    private List<GameObject> batteryBtnIcons;
    private List<GameObject> infinityIconList;
    private GameObject infinityAllIcon;


    private UIButton btnPurchase;

    /// <summary>
    /// Starts as a no-op so Update does nothing before a mode is chosen; SetBatteryType replaces it
    /// with UpdateNormal, UpdateCrazy or UpdateRace, or with a no-op again for none.
    /// </summary>
    private System.Action batteryUpdater = () => { };

    /// <summary>
    /// Latched true once G.BATTERY is ready. ProcCheckBattery clears it to stop the updater while a
    /// check is pending, and both request callbacks set it again.
    /// </summary>
    private bool isReady;

    private int remainTime;

    // リクエスト制御
    private bool isKeyRequesting;

    // トゥイーン
    private TweenPosition batteryTween;

    /// <summary>
    /// Last count written to the count label, keyed by battery type value. -1 means nothing is
    /// cached, so the next positive count always differs and redraws. Example: with 4 batteries
    /// cached as 4, the label is left alone each frame; after a scene change resets the entry to
    /// -1, the next update writes "4/max" again.
    /// </summary>
    private Dictionary<int, int> batteryCount = new Dictionary<int, int>()
    {
        {1, -1},
        {2, -1},
        {3, -1},
    };

    /// <summary>
    /// Looks up every child widget by path once; the loop builds icon names from the enum name of
    /// each type value 1 to 3.
    /// </summary>
    void Awake()
    {
        root = transform.FindChild("Root").gameObject;

        textBatteryNum = transform.FindChild("Root/Lbl").GetComponent<UILabel>();
        textRemainTime = transform.FindChild("Root/LblRemainTime").GetComponent<UILabel>();

        btnPurchase = transform.FindChild("Root/Btn").GetComponent<UIButton>();
        EventDelegate.Set(btnPurchase.onClick, OnClick_Battery);

        var icons = transform.FindChild("Root/BtnHead").gameObject;
        batteryBtnIcons = new List<GameObject>();
        infinityIconList = new List<GameObject>();

        for (int i = 1; i <= 3; ++i)
        {
            var icon = icons.transform.FindChild(string.Format("Battery_{0}", ((TYPE_BATTERY)i).ToString())).gameObject;
            batteryBtnIcons.Add(icon);

            var infinity = icons.transform.FindChild(string.Format("BatteryInfinity_{0}", ((TYPE_BATTERY)i).ToString())).gameObject;
            infinityIconList.Add(infinity);
        }

        infinityAllIcon = icons.transform.FindChild("BatteryInfinity_All").gameObject;

        // May be null when no TweenPosition is attached; Show checks for that before playing it.
        batteryTween  = GetComponent<TweenPosition>();
    }

    /// <summary>
    /// Registers for lobby scene changes, which are what select the battery mode; OnDestroy removes
    /// the listener.
    /// </summary>
    public void Init()
    {
        AddListeners();
    }

    /// <summary>
    /// For none the widget is hidden and the updater does nothing. Other listed types show the
    /// widget with the matching icon and restart the slide-in. A value not listed here leaves both
    /// visibility and the current updater unchanged.
    /// </summary>
    public void SetBatteryType(TYPE_BATTERY _type)
    {
        switch (_type)
        {
            case TYPE_BATTERY.none:
                Hide();
                batteryUpdater = () => { };
                break;
            case TYPE_BATTERY.normal:
                Show(_type);
                batteryUpdater = UpdateNormal;
                break;
            case TYPE_BATTERY.crazy:
                Show(_type);
                batteryUpdater = UpdateCrazy;
                break;
            case TYPE_BATTERY.race:
                Show(_type);
                batteryUpdater = UpdateRace;
                break;
        }
    }

    public Vector3 GetIconWorldPos()
    {
        // GRIDに囲まれて動的に決まるが,最初のやつだと安定する
        return batteryBtnIcons[0].transform.position;
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    void Update()
    {
        // Polls until G.BATTERY exists and is ready, then stops checking, so no mode update runs
        // before battery data is available.
        if (!isReady)
        {
            if (G.BATTERY == null || !G.BATTERY.ready) return;
            isReady = true;
        }

        batteryUpdater();
    }

    private void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
    }

    private void RemoveListeners()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        }
    }

    private void OnChangeLobbyScene(EUIEvent _e)
    {
        switch (_e.lobbySceneType)
        {
            // バッテリーの表示の有無
            case LobbySceneType.Home:
                // Home hides the widget. Every other mode resets its cached count to -1 after
                // switching, so the count label is rewritten on the next frame even if the value
                // is unchanged.
                SetBatteryType(TYPE_BATTERY.none);
                break;
            case LobbySceneType.Stage:
                SetBatteryType(TYPE_BATTERY.normal);
                batteryCount[1] = -1;
                break;
            case LobbySceneType.Crazy:
                SetBatteryType(TYPE_BATTERY.crazy);
                batteryCount[2] = -1;
                break;
            case LobbySceneType.Race:
                SetBatteryType(TYPE_BATTERY.race);
                batteryCount[3] = -1;
                break;
        }
    }

    /// <summary>
    /// 表示
    /// </summary>
    private void Show(TYPE_BATTERY _batteryType)
    {
        NGUITools.SetActive(root, true);

        SetBatteryIcon(_batteryType);

        // Restarting from the beginning replays the slide-in every time a mode is shown, even if
        // the widget was already visible.
        if (null != batteryTween)
        {
            batteryTween.ResetToBeginning();
            batteryTween.PlayForward();
        }
    }

    /// <summary>
    /// 非表示
    /// </summary>
    private void Hide()
    {
        NGUITools.SetActive(root, false);
    }

    // 対応したアイコンにイメージを切り替える
    private void SetBatteryIcon(TYPE_BATTERY _type)
    {
        // Every icon is turned off first so only one icon ends up visible after the checks below.
        for (int i = 0; i < batteryBtnIcons.Count; ++i )
        {
            batteryBtnIcons[i].SetActive(false);
        }

        for (int i = 0; i < infinityIconList.Count; ++i)
        {
            infinityIconList[i].SetActive(false);
        }

        infinityAllIcon.SetActive(false);

        // Free time for all modes takes precedence over free time for this mode, which takes
        // precedence over the plain battery icon.
        if (G.BATTERY.HasFT(TYPE_BATTERY.all))
        {
            infinityAllIcon.SetActive(true);
        }
        else if (G.BATTERY.HasFT(_type))
        {
            int idx = (int)_type - 1;
            infinityIconList[idx].SetActive(true);
        }
        else
        {
            int idx = (int)_type - 1;
            batteryBtnIcons[idx].SetActive(true);
        }
    }

    // 通常モード
    private void UpdateNormal()
    {
        UpdateBattery(TYPE_BATTERY.normal, G.BATTERY.GetMax(TYPE_BATTERY.normal));
    }

    // クレイジーモード
    private void UpdateCrazy()
    {
        UpdateBattery(TYPE_BATTERY.crazy, G.BATTERY.GetMax(TYPE_BATTERY.crazy));
    }

    // レースモード
    private void UpdateRace()
    {
        UpdateBattery(TYPE_BATTERY.race, G.BATTERY.GetMax(TYPE_BATTERY.race));
    }

    /// <summary>
    /// Runs every frame for the active mode. During free time for this mode or for all modes, the
    /// countdown replaces the count and the purchase button is hidden. Otherwise the button is
    /// shown: with batteries left the label reads "count/max", and with none left the countdown is
    /// shown instead. The timer text is refreshed last.
    /// </summary>
    private void UpdateBattery(TYPE_BATTERY _type, int _maxKey)
    {
        // 画像の変更
        SetBatteryIcon(_type);

        // ボタンの活性非活性
        if (G.BATTERY.HasFT(_type) || G.BATTERY.HasFT(TYPE_BATTERY.all))
        {
            NGUITools.SetActive(textBatteryNum.gameObject, false);
            NGUITools.SetActive(textRemainTime.gameObject, true);
            // Clearing the cache here makes the count label redraw as soon as free time ends and
            // batteries are shown again.
            batteryCount[(int)_type] = -1;

            btnPurchase.gameObject.SetActive(false);
        }
        else
        {
            btnPurchase.gameObject.SetActive(true);
            int b = G.BATTERY.GetCount(_type);
            if (0 < b)
            {
                // Text and visibility are only set when the count changes. Because the countdown
                // branches reset the cache to -1, this also brings the count label back after the
                // timer was shown.
                if (batteryCount[(int)_type] != b)
                {
                    batteryCount[(int)_type] = b;
                    NGUITools.SetActive(textBatteryNum.gameObject, true);
                    NGUITools.SetActive(textRemainTime.gameObject, false);
                    // Example: 3 batteries with a maximum of 5 gives "3/5". A change of _maxKey
                    // alone does not redraw the label, since only the count is compared.
                    textBatteryNum.text = string.Format("{0}/{1}", batteryCount[(int)_type], _maxKey);
                }
            }
            else
            {
                NGUITools.SetActive(textBatteryNum.gameObject, false);
                NGUITools.SetActive(textRemainTime.gameObject, true);
                batteryCount[(int)_type] = -1;
            }
        }

        UpdateRemainTime(_type, _maxKey);
    }

    /// <summary>
    /// The time source is free time for all modes, then free time for this mode, then the recovery
    /// countdown. The countdown is used only when no batteries remain; with batteries left the
    /// method returns without touching the timer label.
    /// </summary>
    private void UpdateRemainTime(TYPE_BATTERY _type, int _maxKey)
    {
        // 時間の取得
        if (G.BATTERY.HasFT(TYPE_BATTERY.all))
        {
            remainTime = G.BATTERY.GetRemainFreeTime(TYPE_BATTERY.all);
        }
        else if(G.BATTERY.HasFT(_type))
        {
            remainTime = G.BATTERY.GetRemainFreeTime(_type);
        }
        else
        {
            int b = G.BATTERY.GetCount(_type);
            if (0 < b)
            {
                return;
            }
            remainTime = G.BATTERY.GetRemainTime(_type);
        }

        // 時間の表示
        if (remainTime <= 0)
        {
            // At zero or below the label reads "00:00" and a battery check is sent.
            // G.BATTERY.ready is cleared first, so later frames at zero send nothing more until
            // ready is true again.
            textRemainTime.text = "00:00";

            if (G.BATTERY.ready)
            {
                G.BATTERY.ready = false;
                ProcCheckBattery();
            }
        }
        else
        {
            textRemainTime.text = TimeUtil.ConvertTime(remainTime);
        }
    }

    private void ProcCheckBattery()
    {
        // A request already in flight blocks a second one; the lock is released in both callbacks.
        if (isKeyRequesting) return;

        isReady = false;
        G.BATTERY.ready = false; // 既に方法していたかもしれないので呼ぶのは1度だけ
        isKeyRequesting = true;

        // Sends the "BATTREY_CHECK" API call. Both the success and the error callback set isReady,
        // so the updater resumes after a failure as well.
        RequestUtil.Api("BATTREY_CHECK", ProcCheckBattery_Complete, ProcCheckBattery_Error);

    }

    private void ProcCheckBattery_Error(TYPE_ERROR_MSG _type)
    {
        isReady = true;
        isKeyRequesting = false;
    }

    private void ProcCheckBattery_Complete(Dictionary<string, object> _json)
    {
        isReady = true;
        isKeyRequesting = false;
    }

    /// <summary>
    /// Chooses the popup from G.batteryType, the global type, not from this widget's mode; none or
    /// an unlisted value opens nothing.
    /// </summary>
    private void OnClick_Battery()
    {
        switch(G.batteryType)
        {
            case TYPE_BATTERY.normal:
                var normal = PopupControl.OpenPopup(TYPE_POPUP.batteryNormal, base.gameObject) as PanelBatteryNormal;
                normal.Init();
                break;

            case TYPE_BATTERY.crazy:
                var crazy = PopupControl.OpenPopup(TYPE_POPUP.batteryCrazy, base.gameObject) as PanelKeyBase;
                crazy.Init();
                break;

            case TYPE_BATTERY.race:
                var race = PopupControl.OpenPopup(TYPE_POPUP.batteryRace, base.gameObject) as PanelKeyBase;
                race.Init();
                break;
        }
    }

}
