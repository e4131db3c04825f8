/*
 * Adds no members to PanelGamePauseBase; every region is empty.
 */
using UnityEngine;

public class PanelGamePauseStage : PanelGamePauseBase
{
	#region variables

	#endregion


	#region event controller functions

	#endregion


	#region button event handler

	#endregion


	#region private functions

	#endregion
}
