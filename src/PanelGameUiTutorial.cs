/// <summary>
/// Tutorial in-race display that sets the lap counter on init and fills the energy gauge later
/// through LazyInit.
/// </summary>
public class PanelGameUiTutorial : PanelGameUiBase
{
    public override void Init(GameModeBase _ctlGame)
    {
        base.Init(_ctlGame);

        lapTime.Init(ctlGame.mgrLap.totalLap);
    }

    public void LazyInit(float _energy, float _energyLimit)
    {
        energyGauge.Init(_energy / 18f, _energyLimit / 18f);
    }
}
