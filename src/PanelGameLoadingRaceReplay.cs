/*
 * Pre-replay screen. Every car holder and tag is hidden first. The race's ghost users are then
 * shuffled, and the player's own entry, if present, is moved to slot 0 before models and tags are
 * set up. Loading happens when the opening tween starts, the cars slide in once it completes, and
 * tapping the screen destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameLoadingRaceReplay : BasePanel
{
    [SerializeField]
    private GameResultBgmPlayer bgmPlayer;

    public WidPvpReadyUserTag[] widUser;
    public TweenPosition[] objCarHolder;
    public GameObject sceneAnimation;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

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

    private void ProcInit()
    {
        for (int i = 0; i < objCarHolder.Length; i++)
        {
            NGUITools.SetActive(objCarHolder[i].gameObject, false);
            NGUITools.SetActive(widUser[i].gameObject, false);
        }

        List<DUserGhost> users = new List<DUserGhost>(G.LOBBY_RAC.stage.ghostUsers);
        users.Shuffle();        

        // FindIndex gives -1 when the player is not in the list, and the shuffled order is then
        // kept as is.
        int focusIdx = users.FindIndex(e => e.uid == G.ME.uid);
        if (focusIdx != -1)
        {
            DUserGhost user = users[focusIdx];
            users.RemoveAt(focusIdx);
            users.Insert(0, user);
        }

        // Both arrays need at least as many entries as ghost users, since slot i is indexed
        // directly.
        for (int i = 0, iMax = users.Count; i < iMax; i++)
        {
            NGUITools.SetActive(widUser[i].gameObject, true);
            InitCubieObject(objCarHolder[i], users[i].carMid);
            widUser[i].Init(users[i]);
        }
    }

    private void InitCubieObject(TweenPosition _tweenPos, int _mid)
    {
        NGUITools.AddChild(_tweenPos.gameObject,
                            ResourceUtil.Load<GameObject>(PrefabUtil.GetCarModel(_mid, TYPE_CP_MODEL.panel), AssetBundleSettings.instance.GetCarBundleName(_mid)));

        _tweenPos.enabled = false;
        _tweenPos.gameObject.SetActive(false);
    }

    private void StartCubieAct()
    {
        // Every holder is activated here, including any left without a model.
        for (int i = 0; i < objCarHolder.Length; i++)
        {
            objCarHolder[i].gameObject.SetActive(true);
            objCarHolder[i].enabled = true;
            objCarHolder[i].ResetToBeginning();
            objCarHolder[i].PlayForward();
        }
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
