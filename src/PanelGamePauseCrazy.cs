/// <summary>
/// Pause panel that adds nothing to the pause behaviour it inherits from PanelGamePauseBase.
/// </summary>
public class PanelGamePauseCrazy : PanelGamePauseBase
{
}
