/*
 * Shows a loading panel with the stage's missions and earned stars. The mission views are
 * initialized before the base init. CloseAfterForSeconds waits two seconds and then removes the
 * panel with a tween.
 */
using UnityEngine;
using System.Collections;

public class PanelGameLoadingStage : BasePanel
{
	#region variables

	[SerializeField] MissionViewAdv		missionView;
	[SerializeField] WidMission2		ctlMission;
	[SerializeField] StageStar			stageStar;

	#endregion


	#region override functions

	protected override void InitPanel ()
	{
		autoStartTween = false;

		missionView.Init();
		ctlMission.Init();
		base.InitPanel();
		// All stars are turned off first, and then only as many as the stage's star count are
		// turned on.
		stageStar.TurnOff();
		stageStar.TurnOn(G.LOBBY_ADV.stage.star);

		// Starts the tween with an empty callback, because auto tweening is turned off above.
		StartTweenDelay (() => {
		});
	}

	// from UI_area_loading_one_by_one
	public void CloseAfterForSeconds()
	{
		StartCoroutine(CloseAfterForSeconds_Internal());
	}

	IEnumerator CloseAfterForSeconds_Internal()
	{
		yield return new WaitForSeconds(2f);
		
		DestroyWithTween();
	}
	#endregion
}
