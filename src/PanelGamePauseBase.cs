/*
 * Base pause panel with sound bars, a quality bar, and close and exit buttons. The quality picked
 * on the bar is held in gameQuality from CHANGE_GAME_QUALITY_BAR events. It is written to user
 * settings only if it differs, both in Close and in OnDestroy. Exit opens a confirmation dialog
 * whose Yes dispatches the in-game exit event.
 */
using UnityEngine;
using DG.Tweening;

public abstract class PanelGamePauseBase : BasePanel
{
    [SerializeField] UIButton btnClose;
    [SerializeField] UIButton btnExit;
    [SerializeField] BgmBar bgmBar;
    [SerializeField] SfxBar sfxBar;
    [SerializeField] QualityBar gameQualityBar;
    float gameQuality = UserStorage.QUALITY_HIGH;

    public override void Close()
    {
        if(G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY_BAR, OnChangeGameQualityBar);
        }
        if(!MathUtil.IsSame(UserStorage.Setting.gameQuality, this.gameQuality))
        {
            UserStorage.Setting.gameQuality = gameQuality;
        }
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        // Starting from the stored setting means closing without touching the bar leaves nothing
        // to save.
        this.gameQuality = UserStorage.Setting.gameQuality;
        bgmBar.Init();
        sfxBar.Init();
        gameQualityBar.Init();
        G.ED.AddEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY_BAR, OnChangeGameQualityBar);
        base.InitPanel();
        StartTweenDelay(() =>
        {
        });
    }

    void Awake()
    {
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnExit.onClick, OnClick_Exit);
    }

    void OnDestroy()
    {
        if(G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CHANGE_GAME_QUALITY_BAR, OnChangeGameQualityBar);
        }
        if(!MathUtil.IsSame(UserStorage.Setting.gameQuality, this.gameQuality))
        {
            UserStorage.Setting.gameQuality = gameQuality;
        }
    }

    void OnClick_Close()
    {
        // Only the close button clears the paused flag; leaving through exit does not.
        Game.becamePaused = false;
        Close();
    }

    public virtual void OnClick_Exit()
    {
        PanelGameExitConfirm _ctl = PopupControl.OpenPopup(TYPE_POPUP.gameExitConfirm, gameObject) as PanelGameExitConfirm;
        _ctl.onClickConfirm = OnClick_Exit_Yes;
    }

    protected void OnClick_Exit_Yes()
    {
        G.DispatchEvent<EUIEvent>(EventCreator.ClickExitInGame());
        // The panel is hidden, not destroyed, after the exit event is sent.
        this.gameObject.SetActive(false);
    }

    void OnChangeGameQualityBar(EUIEvent _e)
    {
        gameQuality = _e.quality;
    }
}
