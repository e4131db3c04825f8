/*
 * Lets the player pick one of three race leagues; each button opens the race-5 ready panel through
 * PanelGameReadyControl with league 1, 2 or 3. The silver and gold lock overlays show while those
 * navigations are still locked. A bronze-button event on G.ED acts like the first league button.
 * That listener is removed in both Close and OnDestroy, each guarded against a null dispatcher.
 * After the opening tween, the mode-select tutorial flow is checked.
 */
using UnityEngine;

public class PanelGameReadyPvp5 : BasePanel
{
    [SerializeField] UIButton btnLeague1;
    [SerializeField] UIButton btnLeague2;
    [SerializeField] UIButton btnLeague3;
    [SerializeField] GameObject widLockSilver;
    [SerializeField] GameObject widLockGold;

    public override void Close()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener(CubieEventType.CLICK_GAME_READY_BTN_RACE_BRONZE, OnClickBronze);
        }

        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnLeague1.onClick, OnClick_League1);
        EventDelegate.Set(btnLeague2.onClick, OnClick_League2);
        EventDelegate.Set(btnLeague3.onClick, OnClick_League3);

        NGUITools.SetActive(widLockSilver.gameObject, !TG.NavUnlock(LOCK_NAV.RaceSilver));
        NGUITools.SetActive(widLockGold.gameObject, !TG.NavUnlock(LOCK_NAV.RaceGold));

        // Registered during init and removed again in Close and in OnDestroy.
        G.ED.AddEventListener(CubieEventType.CLICK_GAME_READY_BTN_RACE_BRONZE, OnClickBronze);

        base.InitPanel();
        StartTweenDelay(() => { });

        DoAfterTweenCompleted(() =>
        {
            TG.Check_FlowTutorial(TG.TUTO_FLOW.guideRaceModeSelect);
        });
    }

    void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener(CubieEventType.CLICK_GAME_READY_BTN_RACE_BRONZE, OnClickBronze);
        }
    }

    void OnClick_League1()
    {
        (PanelGameReadyControl.OpenRace5() as PanelGameReadyPvp5B).SetLeague(1);
    }

    void OnClick_League2()
    {
        (PanelGameReadyControl.OpenRace5() as PanelGameReadyPvp5B).SetLeague(2);
    }

    void OnClick_League3()
    {
        (PanelGameReadyControl.OpenRace5() as PanelGameReadyPvp5B).SetLeague(3);
    }

    public void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// The event payload is ignored; this does exactly what the first league button does.
    /// </summary>
    void OnClickBronze (EUIEvent _e)
    {
        OnClick_League1();
    }
}
