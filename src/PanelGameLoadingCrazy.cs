/*
 * Loading panel for a stage-based mode. On init it sets up the mission widget and a progress
 * display for the stage to clear. CloseAfterForSeconds then removes the panel with its tween two
 * seconds after it is called.
 */
using System.Collections;
using UnityEngine;

public class PanelGameLoadingCrazy : BasePanel
{
    [SerializeField]
    private ProgressState_Crazy state;
    [SerializeField]
    private WidMissionCrazy ctlMission;

    protected override void InitPanel()
    {
        base.InitPanel();

        ctlMission.Init();
        InitProgressState();
    }

    public void CloseAfterForSeconds()
    {
        StartCoroutine(CloseAfterForSeconds_Internal());
    }

    private IEnumerator CloseAfterForSeconds_Internal()
    {
        yield return new WaitForSeconds(2f);
        DestroyWithTween();
    }

    private void InitProgressState()
    {
        state.Init(G.LOBBY_CRA.stageToClear);
    }
}
