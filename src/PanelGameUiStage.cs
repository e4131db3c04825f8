/*
 * Adds a stage-number label and scaled energy setup to the base game UI.
 */
using UnityEngine;

public class PanelGameUiStage : PanelGameUiBase
{
	#region variables

    public UILabel[] lblStage;

    #endregion

	#region event controller functions
	public override void Init (GameModeBase _ctlGame)
	{
		base.Init (_ctlGame);

		// The localized format string receives the current adventure stage id.
		NguiUtil.SetText(lblStage, string.Format(Localization.Get("@UI_DYN_STAGE"), G.LOBBY_ADV.stage.id));

        // lap count
        lapTime.Init (ctlGame.mgrLap.totalLap);
	}

	public void LazyInit(float _energy, float _energyLimit)
	{
		// Both values are divided by 18 before they reach the gauge. For example, an energy of 36
		// with a limit of 54 becomes 2 and 3.
		energyGauge.Init (_energy / 18f, _energyLimit / 18f);
	}
	#endregion
}
