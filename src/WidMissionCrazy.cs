/*
 * Sets lblStage to the name from G.LOBBY_CRA when initialized.
 */
using UnityEngine;
using DG.Tweening;

public class WidMissionCrazy : MonoBehaviour 
{
	public UILabel lblStage;

	public void Init()
	{
		lblStage.text = G.LOBBY_CRA.name;
	}
}
