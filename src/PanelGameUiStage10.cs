/*
 * Extends the base game UI with a stage label and a boss health bar. LazyInit scales the energy
 * values and stores the boss controller. Each UpdateStatus call then pushes the boss's hp to the
 * bar.
 */
using UnityEngine;

public class PanelGameUiStage10 : PanelGameUiBase
{
	#region variables

	public UILabel[]	lblStage;
	public WidBossEnergy	bossEnergy;
	/// <summary>
	/// Stays null until LazyInit runs.
	/// </summary>
	BossControl	ctlBoss;

	#endregion

	#region event controller functions

	public override void Init (GameModeBase _ctlGame)
	{
		base.Init (_ctlGame);

		NguiUtil.SetText(lblStage, string.Format(Localization.Get("@UI_DYN_STAGE"), G.LOBBY_ADV.stage.id));

		// lap count
		lapTime.Init (ctlGame.mgrLap.totalLap);		
	}

	public void LazyInit(float _energy, float _energyLimit, BossControl _ctlBoss)
	{
		// Both values are divided by 18. For example, 90 and 180 become 5 and 10.
		energyGauge.Init (_energy / 18f, _energyLimit / 18f);
		ctlBoss = _ctlBoss;
	}
	#endregion


	#region override functions

	public override void UpdateStatus()
	{
		base.UpdateStatus();

		// boss hp
		if (ctlBoss != null) {
			bossEnergy.UpdateEnergy (ctlBoss.hp);
		}
	}

	#endregion
}
