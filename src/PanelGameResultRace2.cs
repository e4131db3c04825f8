/*
 * Shared result panel for the two-player race, subclassed by the win and loss screens. Init queues
 * all setup for when the opening tween starts: models, challenge layout, rank points, coins, the
 * subclass result and the retry button. It then plays the act sequence after the tween completes.
 * The sequence's end sets isActEnd, which decides whether Close leaves for the lobby or skips the
 * remaining acts. Slot 0 of the model and pet lists is always the player, and the rest follow the
 * ghost users.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PanelGameResultRace2 : BasePanel
{
    [SerializeField]
    protected List<Character3DView> cubieList;
    [SerializeField]
    private List<Pet3DView> petList;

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
    private ResultMyRank result;

    //vsChallenge
    [SerializeField]
    private GameObject msgChallenge;
    [SerializeField]
    private GameObject titleVs;
    [SerializeField]
    private GameObject titleChallenge;


    /// <summary>
    /// Set in the tween-start callback, before InitCubies and InitResult read it.
    /// </summary>
    protected bool isClear;
    /// <summary>
    /// Becomes true only through onEndAllAct.
    /// </summary>
    protected bool isActEnd;


    /// <summary>
    /// Until the act sequence finishes, Close and the close button both act as a skip.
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
            // Set first because the subclass hooks called below read it.
            isClear = _isClear;
            InitCubies();
            InitPets();
            // Runs after the models are created, since it may hide the second cubie and pet.
            InitChallengeMsg();
            InitRankPoint(_json);
            InitCoin(_json);
            InitResult(_json);
            EventDelegate.Set(btnRetry.onClick, OnClick_Retry);

            resultAct.Init();
            // The friend popup is offered only when a friend account is logged in, the player
            // finished first, and the first ghost user is found among friends.
            resultAct.onEndAllAct = () =>
            {
                // Friend 응모
                if (SocialPlatformManager.isFriendLoggedIn && Game.result.rank == 1)
                {
                    DUserFriend user = G.FRIENDS.GetUser(G.LOBBY_RAC.stage.ghostUsers[0].uid, true);
                    if (user != null)
                    {
                        PanelSendRace2Msg _popup = PopupControl.OpenPopup(TYPE_POPUP.SendRace2Msg) as PanelSendRace2Msg;
                        _popup.Init(user);
                    }
                }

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
        // Cleared before base.InitPanel runs; setup is driven by StartTweenDelay in Init.
        autoStartTween = false;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        btnShare.Init("--");
        btnShare.onCloseSettingPopup = onCloseSettingPopup;

        result.Init();

        base.InitPanel();
    }
    protected abstract void InitResult(Dictionary<string, object> _json);
    protected abstract void InitCubies();
    /// <summary>
    /// The flag is set before the scene change, so it is already in place when the lobby loads.
    /// </summary>
    protected virtual void OnClick_Retry()
    {
        G.openReadyPopupRace2 = true;
        SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
    }

    /// <summary>
    /// Subclasses treat index 0 as the player's car and the rest as rivals in ghost order.
    /// </summary>
    protected List<int> GetCubieModelIdList()
    {
        List<int> mids = new List<int>();
        mids.Add(G.ME.carMid);
        for (int i = 0; i < G.LOBBY_RAC.stage.ghostUsers.Count; i++)
        {
            mids.Add(G.LOBBY_RAC.stage.ghostUsers[i].carMid);
        }

        return mids;
    }
    private void InitChallengeMsg()
    {
        // A challenge whose first rival has no ghost data hides the second cubie and pet and shows
        // the challenge title instead of the versus title.
        if (G.LOBBY_RAC.stage.type == TYPE_PVP.challenge && G.LOBBY_RAC.stage.ghostUsers[0].ghostData.Count == 0)
        {
            NGUITools.SetActive(msgChallenge, true);
            NGUITools.SetActive(cubieList[1].gameObject, false);
            NGUITools.SetActive(petList[1].gameObject, false);

            NGUITools.SetActive(titleVs, false);
            NGUITools.SetActive(titleChallenge, true);

        }
        else
        {
            NGUITools.SetActive(msgChallenge, false);
            NGUITools.SetActive(titleVs, true);
            NGUITools.SetActive(titleChallenge, false);
        }
    }
    private void InitPets()
    {
        List<int> petIDs = GetPetModelIdList();

        for (int i = 0; i < petIDs.Count; i++)
        {
            petList[i].CreateModel(petIDs[i]);
        }
    }

    #region Widget init
    private void InitRankPoint(Dictionary<string, object> _json)
    {
        // When "resetPeriod" is "1", only the current score is shown; otherwise 1200 before and
        // 1250 now give Init(1200, 50). A missing key throws.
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
    #endregion

    private List<int> GetPetModelIdList()
    {
        List<int> mids = new List<int>();
        mids.Add(G.ME.petMid);

        for (int i = 0; i < G.LOBBY_RAC.stage.ghostUsers.Count; i++)
        {
            mids.Add(G.LOBBY_RAC.stage.ghostUsers[i].petMid);
        }

        return mids;
    }
    #region OnClick_Function
    /// <summary>
    /// Reactivates every cubie and pet view; used when the share settings popup closes.
    /// </summary>
    private void ShowModels()
    {
        for (int i = 0; i < cubieList.Count; i++)
        {
            cubieList[i].SetActive(true);
        }

        for (int i = 0; i < petList.Count; i++)
        {
            petList[i].SetActive(true);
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
