/*
 * Pre-race versus screen. When the opening tween starts, it loads a car model into each holder,
 * fills the name tags (player in slot 0, shuffled rivals after) and starts the music; when the
 * tween completes, the holders slide in. A challenge against a rival with no ghost data shows a
 * message in place of the second car. Tapping the screen destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameLoadingRace : BasePanel
{
    [SerializeField]
    private GameResultBgmPlayer bgmPlayer;
    [SerializeField]
    private GameObject msgChallenge;

    public WidPvpReadyUserTag[] widUser;
    public TweenPosition[] objCarHolder;
    public GameObject sceneAnimation;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        // Cleared before base.InitPanel runs; model loading and the slide-in are tied to the tween
        // callbacks below.
        autoStartTween = false;
        NGUITools.SetActive(msgChallenge, false);

        base.InitPanel();

        StartTweenDelay(() =>
        {
            ProcInit();
            bgmPlayer.Play();
        });

        DoAfterTweenCompleted(() =>
        {
            StartCubieAct();
        });
    }

    private void StartCubieAct()
    {
        TweenPosition tp = null;
        int userCnt = G.LOBBY_RAC.stage.ghostUsers.Count;
        for (int i = 0; i < objCarHolder.Length; i++)
        {
            if (i > userCnt)
                continue;
            objCarHolder[i].gameObject.SetActive(true);
            tp = objCarHolder[i];
            tp.enabled = true;
            tp.ResetToBeginning();
            tp.PlayForward();
        }

        // This check reads ghostUsers[0], so the stage needs at least one ghost user.
        if (G.LOBBY_RAC.stage.type == TYPE_PVP.challenge && G.LOBBY_RAC.stage.ghostUsers[0].ghostData.Count == 0)
        {
            NGUITools.SetActive(msgChallenge, true);
            NGUITools.SetActive(objCarHolder[1].gameObject, false);
        }   
    }

    private void ProcInit()
    {
        //Me
        InitCubieObject(objCarHolder[0], G.ME.car.mid);
        widUser[0].Init(G.ME);

        List<DUserGhost> users = new List<DUserGhost>(G.LOBBY_RAC.stage.ghostUsers);
        users.Shuffle();
        int userCnt = users.Count;

        //User
        for (int i = 1; i < objCarHolder.Length; i++)
        {
            // Example: four holders and two rivals fill slots 1 and 2 from users[0] and users[1];
            // slot 3 has 3 > 2, so its car and tag are hidden. widUser needs as many entries as
            // objCarHolder.
            if(i > userCnt)
            {
                NGUITools.SetActive(objCarHolder[i].gameObject, false);
                NGUITools.SetActive(widUser[i].gameObject, false);
            }
            else
            {
                DUserGhost user = users[i - 1];
                InitCubieObject(objCarHolder[i], user.carMid);
                widUser[i].Init(user);
            }
        }

    }

    private void InitCubieObject(TweenPosition _tweenPos, int _mid)
    {
        NGUITools.AddChild(_tweenPos.gameObject,
                            ResourceUtil.Load<GameObject>(PrefabUtil.GetCarModel(_mid, TYPE_CP_MODEL.panel), AssetBundleSettings.instance.GetCarBundleName(_mid)));

        // The holder stays hidden with its tween stopped until StartCubieAct replays the tween
        // from the start.
        _tweenPos.enabled = false;
        _tweenPos.gameObject.SetActive(false);
    }

    #region prefabAni
    public override void BeforeLazyStart()
    {
        NGUITools.SetActive(sceneAnimation, true);
    }
    #endregion

    #region OnClick
    public void OnClick_Screen()
    {
        Close();
    }
    #endregion
}
