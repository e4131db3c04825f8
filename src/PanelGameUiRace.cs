/*
 * In-race display for versus races: it sets the league name, lap counter and live rank from the
 * race's cars. LazyInit fills the energy gauge and turns rank updates off for a challenge whose
 * first rival has no ghost data; UpdateStatus then updates the rank only when it is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameUiRace : PanelGameUiBase
{
    public UILabel[] lblStage;
    public WidPvpRank pvpRank;

    private bool showRank;

    public void Init(GameModeBase _ctlGame, List<CarControl> _userCars)
    {
        base.Init(_ctlGame);

        NguiUtil.SetText(lblStage, G.LOBBY_RAC.stage.leagueName);
        lapTime.Init(ctlGame.mgrLap.totalLap);

        pvpRank.Init(_userCars);
    }

    public void LazyInit(float _energy, float _energyLimit)
    {
        energyGauge.Init(_energy / 18f, _energyLimit / 18f);
        showRank = !( G.LOBBY_RAC.stage.type == TYPE_PVP.challenge && G.LOBBY_RAC.stage.ghostUsers[0].ghostData.Count == 0 );

    }

    #region update
    public override void UpdateStatus()
    {
        base.UpdateStatus();

        if (!showRank)
            return;

        pvpRank.UpdateRank();
    }
    #endregion
}
