/*
 * Retry dialog. Retry asks the server to initialise the current lobby stage again with the retry
 * flag, then updates the stage and Game data and loads the stage scene. A failed request or the
 * close button dismisses the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameRetry : BasePanel
{
    [SerializeField] UIButton btnClose;
    [SerializeField] UIButton btnRetry;
    
    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        CheckField();
        InitButtons();

        base.InitPanel();
        StartTweenDelay(() =>
        {
        });
    }

    /// <summary>
    /// Missing buttons are only logged; InitButtons still runs afterwards.
    /// </summary>
    private void CheckField()
    {
        if(null == btnClose)
        {
            Debug.LogError("btnClose is null");
        }
        if(null == btnRetry)
        {
            Debug.LogError("btnRetry is null");
        }
    }

    private void InitButtons()
    {
        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnRetry.onClick, OnClick_Retry);
    }

    private void OnClick_Close()
    {
        Close();
    }

    private void OnClick_Retry()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        DRequestParam _retryParam = new DRequestParam();
        _retryParam.Add("stage", G.LOBBY_ADV.stage.id);
        _retryParam.Add("retry", 1);
        RequestUtil.Api("GAME_STAGE_INIT", _retryParam.ToForm(), OnSuccess_RequestGameRetry, OnError_RequestGameRetry);
    }

    private void OnError_RequestGameRetry(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithTween();
    }

    private void OnSuccess_RequestGameRetry(Dictionary<string, object> _json)
    {
        // The lobby stage must be updated before InitData, which reads its map and heart.
        G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);

        Game.InitData(G.LOBBY_ADV.stage.map, G.LOBBY_ADV.stage.heart, _json);
        PopupControl.ToggleMiniLoadingPopup(false);
        SceneChanger.ChangeToStageGame();
    }
}
