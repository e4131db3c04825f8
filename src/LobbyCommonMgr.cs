/*
 * Sets up the lobby's shared header and footer UI under the "Common" child of the UI root. This
 * covers scene navigation, the battery, coin and cube counters, and the shop, mail, event,
 * settings and friends buttons. Navigation clicks move the check marker and dispatch navigation
 * events, and CHANGE_LOBBY_SCENE events move the marker when the scene changes any other way.
 * Counter events for new items drive the badges on the Home and Race tabs. Init must run first,
 * because every handler uses the root and the lists it fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyCommonMgr : LobbySceneMgrBase
{
    [SerializeField]
    private LobbyCoin coin;
    [SerializeField]
    private Transform pivotCoinAU;
    [SerializeField]
    private LobbyCubistal cube;

    private GameObject commonRoot;

    private Transform checkMark;

    /// <summary>
    /// All three lists are filled in Home, Stage, Crazy, Race order and indexed by the integer
    /// value of LobbySceneType, so that enum and this order must agree.
    /// </summary>
    private List<GameObject> checkMarkList;
    private List<Transform> sceneNavList;
    private List<GameObject> newNoticeList;

    /// <summary>
    /// Latest values from the matching change events; the first four feed the Home badge, the race
    /// count feeds the Race badge.
    /// </summary>
    private int newAchievementNum;
    private int newCompletedCollectionNum;
    private int newLuckySpinNum;
    private int newFreeEventShopNum;
    private int newRaceChallengeNum;

    /// <summary>
    /// commonRoot is found first, since every step below looks up its widgets under it.
    /// </summary>
    public void Init(Transform _uiRoot)
    {
        commonRoot = _uiRoot.Find("Common").gameObject;

        InitSceneNav();

        InitBattery();
        InitCubistal();
        InitShop();

        InitSetting();
        InitCoin();
        InitMail();
        InitFriends();
        InitGameSocialButton();

        InitEventButton();

        InitNoticeButton();
    }

    /// <summary>
    /// Shows or hides the whole shared UI at once.
    /// </summary>
    public override void SetActive(bool _enabled)
    {
        commonRoot.SetActive(_enabled);
    }

    public override void ShowModel(bool _isDummy)
    {
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_NEW_ACHIEVEMENT_NUM, OnChangeNewAchievement);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM, OnChangeNewCompletedCollection);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_LUCKY_SPIN_NUM, OnChangeNewLuckySpin);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, OnChangeNewFreeEventShop);
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_RACE_CHALLENGE_NUM, OnChangeRaceChallengeNum);
        }
    }

    private void InitSceneNav()
    {
        Transform sceneNav = commonRoot.transform.Find("BottomCenter/SceneNav");
        sceneNav.gameObject.SetActive(true);

        sceneNavList = new List<Transform>();
        newNoticeList= new List<GameObject>();
        checkMarkList= new List<GameObject>();

        // ホーム
        UIButton homeButton = sceneNav.Find("BtnHome").GetComponent<UIButton>();
        EventDelegate.Set(homeButton.onClick, OnClick_Home);
        sceneNavList.Add(homeButton.transform);
        newNoticeList.Add(sceneNav.Find("NewNoticeHome").gameObject);
        
        // バトル
        UIButton stageButton = sceneNav.Find("BtnStage").GetComponent<UIButton>();
        EventDelegate.Set(stageButton.onClick, OnClick_Stage);
        sceneNavList.Add(stageButton.transform);
        newNoticeList.Add(sceneNav.Find("NewNoticeAdventure").gameObject);

        // クレイジーバトル
        UIButton crazyButton = sceneNav.Find("BtnCrazy").GetComponent<UIButton>();
        EventDelegate.Set(crazyButton.onClick, OnClick_Crazy);
        sceneNavList.Add(crazyButton.transform);
        newNoticeList.Add(sceneNav.Find("NewNoticeCrazy").gameObject);

        // レース
        UIButton raceButton = sceneNav.Find("BtnRace").GetComponent<UIButton>();
        EventDelegate.Set(raceButton.onClick, OnClick_Race);
        sceneNavList.Add(raceButton.transform);
        newNoticeList.Add(sceneNav.Find("NewNoticeRace").gameObject);

        // シーン切り替え
        UIButton left  = commonRoot.transform.Find("CenterLeft/BtnLeftScene").GetComponent<UIButton>();
        UIButton right = commonRoot.transform.Find("CenterRight/BtnRightScene").GetComponent<UIButton>();

        EventDelegate.Set(left.onClick, OnClick_PrevScene);
        EventDelegate.Set(right.onClick, OnClick_NextScene);

        // シーン変更の時にチェックマークを切り替えるようにする
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LOBBY_SCENE, OnChangeLobbyScene);
        // These counters drive the tab badges; OnDestroy removes all six listeners registered
        // here.
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_NEW_ACHIEVEMENT_NUM, OnChangeNewAchievement);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_NEW_COMPLETED_COLLECTION_NUM, OnChangeNewCompletedCollection);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_LUCKY_SPIN_NUM, OnChangeNewLuckySpin);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM, OnChangeNewFreeEventShop);
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_RACE_CHALLENGE_NUM, OnChangeRaceChallengeNum);

        // The marker's children are added in the same tab order as sceneNavList so UpdateCheckMark
        // can use one index for both.
        checkMark = (sceneNav.Find("SprCheckMarker"));
        checkMarkList.Add(sceneNav.Find("SprCheckMarker/SprHome").gameObject);
        checkMarkList.Add(sceneNav.Find("SprCheckMarker/SprStage").gameObject);
        checkMarkList.Add(sceneNav.Find("SprCheckMarker/SprCrazy").gameObject);
        checkMarkList.Add(sceneNav.Find("SprCheckMarker/SprRace").gameObject);
    }

    private void InitBattery()
    {
        var battery = commonRoot.transform.Find("TopLeft/Battery").gameObject;
        // The component is added at runtime; when the object is active, Unity runs its Awake
        // inside AddComponent, so its widget lookups happen before Init.
        battery.AddComponent<LobbyBattery>().Init();
    }

    private void InitCubistal()
    {
        cube.Init();
        commonRoot.GetComponent<AdCubistalNumChangeReceiver>().Init();
    }

    private void InitShop()
    {
        commonRoot.GetComponent<EventShopButton>().Init();
    }

    private void InitSetting()
    {
        UIButton setting = commonRoot.transform.Find("TopRight/Setting").GetComponent<UIButton>();
        EventDelegate.Set(setting.onClick, OnClick_Setting);

    }

    private void InitCoin()
    {
        coin.Init();
    }

    private void InitMail()
    {
        commonRoot.GetComponent<MessageButton>().Init();
    }
    private void InitFriends()
    {
        UIButton friends = commonRoot.transform.Find("TopRight/Friends").GetComponent<UIButton>();
        EventDelegate.Set(friends.onClick, OnClick_Friends);
    }

    private void InitGameSocialButton()
    {
        GameSocialButton socialButton = commonRoot.transform.Find("TopLeft/GridButtons/_WidGooglePlay") .GetComponent<GameSocialButton>();


        // Turning the object off and on again makes Unity call OnDisable and OnEnable on its
        // components, rerunning their enable-time setup.
        socialButton.gameObject.SetActive(false);
        socialButton.gameObject.SetActive(true);
    }

    private void InitEventButton()
    {
        commonRoot.GetComponent<EventButton>().Init();
    }

    private void InitNoticeButton()
    {
        UIButton noticeButton = commonRoot.transform.Find("TopLeft/GridButtons/BtnNotice").GetComponent<UIButton>();

        UIWidget noticeNew = commonRoot.transform.Find("TopLeft/GridButtons/BtnNotice/NewNotice").GetComponent<UIWidget>();

        // The notice button is hidden, and the grid is repositioned so the remaining buttons close
        // the gap it leaves.
        noticeButton.gameObject.SetActive(false);

        UIGrid topLeftGrid = commonRoot.transform.Find("TopLeft/GridButtons").GetComponent<UIGrid>();
        topLeftGrid.Reposition();
    }

    private bool IsNewHomeNotice()
    {
        // True when any of the four Home counters is above zero.
        return 0 < newAchievementNum || 0 < newLuckySpinNum || 0 < newCompletedCollectionNum || 0 < newFreeEventShopNum;
    }

    private bool IsNewRaceNotice()
    {
        return 0 < newRaceChallengeNum;
    }

    /// <summary>
    /// Each tab click moves the marker at once, then dispatches the navigation request for the
    /// scene to change.
    /// </summary>
    private void OnClick_Home()
    {
        UpdateCheckMark(LobbySceneType.Home);

        G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Home));
    }

    private void OnClick_Stage()
    {
        UpdateCheckMark(LobbySceneType.Stage);

        G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Stage));
    }

    private void OnClick_Crazy()
    {
        UpdateCheckMark(LobbySceneType.Crazy);

        G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Crazy));
    }

    private void OnClick_Race()
    {
        UpdateCheckMark(LobbySceneType.Race);

        G.ED.DispatchEvent(EventCreator.ClickLobbyNavigation(LobbySceneType.Race));
    }

    /// <summary>
    /// Neither arrow moves the marker directly; it moves when the resulting CHANGE_LOBBY_SCENE
    /// event arrives.
    /// </summary>
    private void OnClick_PrevScene()
    {
        G.ED.DispatchEvent(EventCreator.ClickPrevLobbyScene());
    }

    private void OnClick_NextScene()
    {
        G.ED.DispatchEvent(EventCreator.ClickNextLobbyScene());
    }

    private void OnChangeLobbyScene(EUIEvent _e)
    {
        UpdateCheckMark(_e.lobbySceneType);
    }

    private void OnChangeNewAchievement(EUIEvent _e)
    {
        newAchievementNum = _e.num;

        // Each Home counter handler stores its value and recomputes the badge from all four. One
        // counter dropping to zero hides the badge only if the rest are zero too: with
        // achievements 2 and spins 1, achievements falling to 0 keeps it shown. It also stays
        // hidden while TG.Check_HomeTutoOpen() is false.
        newNoticeList[0].SetActive(IsNewHomeNotice() && TG.Check_HomeTutoOpen());
    }

    private void OnChangeNewCompletedCollection(EUIEvent _e)
    {
        newCompletedCollectionNum = _e.num;

        newNoticeList[0].SetActive(IsNewHomeNotice() && TG.Check_HomeTutoOpen());
    }

    private void OnChangeNewLuckySpin(EUIEvent _e)
    {
        newLuckySpinNum = _e.num;

        newNoticeList[0].SetActive(IsNewHomeNotice() && TG.Check_HomeTutoOpen());
    }

    private void OnChangeNewFreeEventShop(EUIEvent _e)
    {
        newFreeEventShopNum = _e.num;

        newNoticeList[0].SetActive(IsNewHomeNotice() && TG.Check_HomeTutoOpen());
    }

    private void OnChangeRaceChallengeNum(EUIEvent _e)
    {
        newRaceChallengeNum = _e.num;

        // Index 3 is the Race tab's badge, shown only with pending race challenges and while
        // TG.Check_RaceTutoOpen() is true.
        newNoticeList[3].SetActive(IsNewRaceNotice() && TG.Check_RaceTutoOpen());
    }

    private void OnClick_Setting()
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.setting, gameObject) as PanelSetting;
        // Opens the settings popup on its game tab.
        panel.Init(PanelSetting.TabType.Game);


    }

    private void OnClick_Friends()
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.friends, gameObject);
    }

    #region イベント,お知らせ
    private void OnClick_Event()
    {
        // Hides the event badge before opening the event panel.
        UIWidget eventNew = commonRoot.transform.Find("TopLeft/GridButtons/BtnEvent/NewEvent").GetComponent<UIWidget>();
        eventNew.gameObject.SetActive(false);

        var eventPanel = PopupControl.OpenPopup(TYPE_POPUP.events, gameObject) as PanelEvent;
        eventPanel.Init(false);
    }

    private void OnClick_Notice()
    {
        // Updates the latest notice stamp, hides the notice badge and opens the notice page in a
        // web view popup.
        G.NOTICE.UpdateLatestStamp();
        UIWidget noticeNew = commonRoot.transform.Find("TopLeft/GridButtons/BtnNotice/NewNotice").GetComponent<UIWidget>();
        noticeNew.gameObject.SetActive(false);

        var panel = PopupControl.OpenPopup(TYPE_POPUP.webview, gameObject) as PanelWebViewBase;
        panel.Init(UDWManager.noticePopupUrl, true);
    }
    #endregion

    /// <summary>
    /// Moves the marker onto the chosen tab's button and shows only that tab's check sprite. It
    /// also hides the chosen button itself and shows the other three. Example: Crazy puts the
    /// marker at BtnCrazy, enables SprCrazy and hides BtnCrazy.
    /// </summary>
    private void UpdateCheckMark(LobbySceneType _lobbySceneType)
    {
        checkMark.position = sceneNavList[(int)_lobbySceneType].position;

        for (int i = 0; i < checkMarkList.Count; ++i)
        {
            NGUITools.SetActive(checkMarkList[i], (int)_lobbySceneType == i);
            NGUITools.SetActive(sceneNavList[i].gameObject, (int)_lobbySceneType != i);
        }
    }
}
