/*
 * Shows a loading panel like the plain stage version. Here the mission views are initialized only
 * in the tween-start callback, after the stars are set. CloseAfterForSeconds removes the panel
 * with a tween after two seconds.
 */
using UnityEngine;
using System.Collections;

public class PanelGameLoadingStage10 : BasePanel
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

		base.InitPanel();
		// All stars are turned off first, and then the stage's star count is turned on.
		stageStar.TurnOff();
		stageStar.TurnOn(G.LOBBY_ADV.stage.star);

		StartTweenDelay (() => {
			// The mission views are filled when the tween starts, not during InitPanel.
			missionView.Init();
			ctlMission.Init();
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
