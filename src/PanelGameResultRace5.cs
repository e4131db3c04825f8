/*
 * Shared result panel for the five-player race, subclassed by the win and loss screens. When the
 * opening tween starts, Init sets up coins, the rank label and podium light, the character models
 * in subclass order, rank points, poses and the subclass result. It plays the act sequence once
 * the tween completes. The end of that sequence sets isActEnd, which turns Close from skipping
 * acts into returning to the lobby. LazyStart calls the OnShow hook after the base start.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PanelGameResultRace5 : BasePanel
{
    [SerializeField]
    private UILabel lblRank;
    [SerializeField]
    private ResultMyRank myRank;

    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UIButton btnRetry;
    [SerializeField]
    private ShareButton btnShare;

    [SerializeField]
    private ResultActBase resultAct;
    [SerializeField]
    private ResultCoin resultCoin;
    [SerializeField]
    private ResultRankPoint rankPoint;
    [SerializeField]
    private GameResultBgmPlayer bgmPlayer;

    [SerializeField]
    protected List<Character3DView> characterViewList;
    [SerializeField]
    protected List<GameObject> podiumLightList;
    

    protected bool isClear;
    protected bool isActEnd;


    /// <summary>
    /// Until isActEnd is set, closing only skips the remaining acts.
    /// </summary>
    public override void Close()
    {
        if (isActEnd)
        {
            SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
        }
        else
        {
            resultAct.OnClick_Skip();
        }
    }
    public void Init(Dictionary<string, object> _json, bool _isClear)
    {
        StartTweenDelay(() =>
        {
            // Set first because InitResult in the subclasses reads it.
            isClear = _isClear;

            InitCoin(_json);
            InitMyRank();
            InitCharacters();
            InitRankPoint(_json);
            // Poses are set after InitCharacters so the models already exist.
            SetCharacterAni();
            InitResult(_json);
            resultAct.Init();
            resultAct.onEndAllAct = () =>
            {
                isActEnd = true;
            };

            bgmPlayer.Play();
            SingletonMB<LightControl>.instance.SetDefaultLightByTween();
        });

        DoAfterTweenCompleted(() =>
        {
            resultAct.Play(() => { });
        });
    }
    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnRetry.onClick, OnClick_Retry);
        btnShare.Init(G.LOBBY_RAC.stage.leagueName);
        btnShare.onCloseSettingPopup = onCloseSettingPopup;

        base.InitPanel();
    }

    public override void LazyStart()
    {
        base.LazyStart();
        OnShow();
    }

    protected void ShowModels()
    {
        for (int i = 0; i < characterViewList.Count; i++)
        {
            characterViewList[i].SetActive(true);
        }
    }
    protected virtual void OnShow() { }
    protected abstract void InitResult(Dictionary<string, object> _json);
    /// <summary>
    /// Entry i of the returned list is the model for characterViewList[i].
    /// </summary>
    protected abstract List<int> GetModelIdListByRankOrder();
    protected abstract void SetCharacterAni();
    protected virtual void OnClick_Retry()
    {
        G.openReadyPopupRace5 = true;
        SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
    }

    #region Widget init
    private void InitCoin(Dictionary<string, object> _json)
    {
        int gotCoin = 0;
        // A missing "coin" key shows 0; a non-numeric value makes int.Parse throw.
        if (_json.Has("coin"))
        {
            gotCoin = int.Parse(_json["coin"].ToString());
        }

        resultCoin.Init(gotCoin);
    }
    private void InitMyRank()
    {
        // All podium lights are turned off first. Ranks 1 to 3 light the matching entry and any
        // other rank leaves all off, so the list needs at least three entries.
        myRank.Init(Game.result.rank);
        for (int i = 0; i < podiumLightList.Count; i++)
        {
            NGUITools.SetActive(podiumLightList[i], false);
        }
        switch (Game.result.rank)
        {
            case 1:
                NGUITools.SetActive(podiumLightList[0], true);
                break;
            case 2:
                NGUITools.SetActive(podiumLightList[1], true);
                break;
            case 3:
                NGUITools.SetActive(podiumLightList[2], true);
                break;
        }
    }
    private void InitCharacters()
    {
        List<int> mids = GetModelIdListByRankOrder();

        // Model ids beyond the number of views are skipped, not treated as an error.
        for (int i = 0; i < mids.Count; i++)
        {
            if (characterViewList.Count <= i)
                continue;

            characterViewList[i].CreateModel(mids[i]);
        }
    }
    private void InitRankPoint(Dictionary<string, object> _json)
    {
        // A "resetPeriod" of "1" shows only the current score; otherwise the change is shown, so
        // 900 before and 870 now give Init(900, -30).
        if (_json["resetPeriod"].ToString() == "1")
        {
            rankPoint.Init(G.ME.racScore);
        }
        else
        {
            int rankPointOld = G.ME.rankPointBeforeRace;
            int result = G.ME.racScore - rankPointOld;

            rankPoint.Init(rankPointOld, result);
        }
    }
    #endregion

    #region OnClickButton
    private void OnClick_Close()
    {
        Close();
    }

    private void onCloseSettingPopup()
    {
        ShowModels();
    }
    #endregion 
}
