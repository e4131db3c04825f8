/*
 * In-race display for the stage mode: it shows the mode name with a one-based stage count, for
 * example stageToClear 2 and stageLimit 10 give "3/10", sets the lap counter, and fills the energy
 * gauge later.
 */
using UnityEngine;

public class PanelGameUiCrazy : PanelGameUiBase
{
    public UILabel[] lblStage;

    public override void Init(GameModeBase _ctlGame)
    {
        base.Init(_ctlGame);

        NguiUtil.SetText(lblStage, string.Format("{0} {1}/{2}", G.LOBBY_CRA.name, G.LOBBY_CRA.stageToClear + 1, G.LOBBY_CRA.stageLimit));
        lapTime.Init(ctlGame.mgrLap.totalLap);
    }

    public void LazyInit(float _energy, float _energyLimit)
    {
        energyGauge.Init(_energy / 18f, _energyLimit / 18f);
    }
}
