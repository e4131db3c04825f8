/*
 * Tells the player the league has restarted, using a reward or no-reward layout chosen from
 * G.leagueRewardOpen. Init stores the play-race and close callbacks and starts the opening tween.
 * Once the tween ends, it records the race week and an opened flag in UserStorage. Each button
 * closes the panel first and then runs its callback.
 */
using System;
using UnityEngine;

public class PanelLeagueRestartInfo : BasePanel
{
    [SerializeField] GameObject noRewardMode;
    [SerializeField] UIButton btnGoToPlayRaceNoReward;

    [SerializeField] GameObject rewardMode;

    [SerializeField] UIButton btnClose;

    /// <summary>
    /// Empty actions by default, so the buttons can be invoked before Init without a null check.
    /// </summary>
    Action onClick_PlayRace = () => { };
    Action onClick_Close = () => { };

    public override void Close()
    {
        DestroyWithTween();
    }

    public void Init(Action _onClick_PlayRace, Action _onClick_Close)
    {
        if (G.leagueRewardOpen)
        {
            InitMode_Reward();
        }
        else
        {
            InitMode_NoReward();
        }

        onClick_PlayRace = _onClick_PlayRace;
        onClick_Close = _onClick_Close;

        // The tween is started here rather than in InitPanel, because autoStartTween is turned
        // off.
        StartTweenDelay(() => { });

        DoAfterTweenCompleted(() =>
        {
            UserStorage.Game.leagueRestartWeek = G.LOBBY_RAC.week;
            UserStorage.Game.leagueRestartOpen = true;
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnGoToPlayRaceNoReward.onClick, OnClick_GoToPlayRace);
    }

    void InitMode_NoReward ()
    {
        NGUITools.SetActive(noRewardMode, true);
        NGUITools.SetActive(rewardMode, false);
    }

    void InitMode_Reward ()
    {
        NGUITools.SetActive(noRewardMode, false);
        NGUITools.SetActive(rewardMode, true);
    }

    void OnClick_Close()
    {
        Close();
        onClick_Close.Invoke();
    }

    void OnClick_GoToPlayRace()
    {
        Close();
        onClick_PlayRace.Invoke();
    }
}
