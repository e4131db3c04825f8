/*
 * Replay display. Instead of calling base.Init, it stores the game controller itself, applies the
 * first replay speed, focuses the rank widget on the player, and hides the replay buttons until
 * LazyInit shows them. The buttons cycle speed and camera presets, wrapping after the last one,
 * and move the rank focus.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameUiRaceReplay : PanelGameUiBase
{
    public WidPvpRank pvpRank;

    [SerializeField]
    private GameCameraSetting[] camSettings;
    [SerializeField]
    private UILabel lblCamera;
    [SerializeField]
    private float[] speedSettings;
    [SerializeField]
    private UILabel lblSpeed;
    [SerializeField]
    private List<GameObject> replayControlButtonList;

    int camIdx = 0;
    int spdIdx = 0;
    public void Init(GameModeBase _ctlGame, List<CarControl> _userCars)
    {
        ctlGame = _ctlGame;

        //replay
        Game.timeScale = speedSettings[spdIdx];
        lblSpeed.text = string.Format("X {0:0.0}", Game.timeScale);
        
        lapTime.Init(ctlGame.mgrLap.totalLap);
        pvpRank.Init(ctlGame, _userCars);

        // Focus Me
        int focusIdx = _userCars.FindIndex(e => e.userInfo.uid == G.ME.uid);
        // FindIndex gives -1 when no car belongs to the player, and that value is passed on
        // unchanged.
        pvpRank.FocusUser(focusIdx);

        for (int i = 0; i < replayControlButtonList.Count; i++)
        {
            NGUITools.SetActive(replayControlButtonList[i].gameObject, false);
        }

    }
    public void LazyInit(List<CarControl> _userCars)
    {
        //set cam
        lblCamera.text = string.Format("CAM {0}", camIdx + 1);

        for (int i = 0; i < replayControlButtonList.Count; i++)
        {
            NGUITools.SetActive(replayControlButtonList[i].gameObject, true);
        }
    }

    #region update
    /// <summary>
    /// Does not call the base update; laps update only while the lap display is active, and the
    /// rank updates on every call.
    /// </summary>
    public override void UpdateStatus()
    {
        if (lapTime.gameObject.activeSelf)
        {
            lapTime.UpdateLapCount(ctlGame.mgrLap.currentLap);
            lapTime.UpdateTime(ctlGame.mgrLap.time);
        }
        pvpRank.UpdateRank();
    }
    #endregion

    public void OnClick_ChangeSpeed()
    {
        // Example: with three speeds, index 2 moves to 3 and wraps to 0. speedSettings must not be
        // empty.
        spdIdx++;
        if(spdIdx == speedSettings.Length)
        {
            spdIdx = 0;
        }

        Game.timeScale = speedSettings[spdIdx];
        lblSpeed.text = string.Format("× {0:0.0}", Game.timeScale);
    }

    public void OnClick_ChangeFocus()
    {
        pvpRank.FocusUser();
    }

    public void OnClick_ChangeCameraSetting()
    {
        camIdx++;
        if(camIdx == camSettings.Length)
        {
            camIdx = 0;
        }

        // The label below is one-based, so index 0 reads "CAM 1".
        ctlGame.ResetSetting(camSettings[camIdx]);

        //set cam
        lblCamera.text = string.Format("CAM {0}", camIdx + 1);
    }
}
