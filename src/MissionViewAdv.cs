// The adventure loading screen's stage number and mission, checked when already cleared.
using UnityEngine;

public class MissionViewAdv : MonoBehaviour
{
	[SerializeField] private UILabel lblStage = null;
	[SerializeField] private UILabel lblMission = null;
	[SerializeField] private GameObject checkMission = null;

	public void Init()
	{
		DAdventureStage _stage = G.LOBBY_ADV.stage;
		lblStage.text = Localization2.Get("@UI_0019") + " " + _stage.id.ToString();
		lblMission.text = _stage.descMission;
		NGUITools.SetActive(checkMission, null != _stage.mission && _stage.mission.isClear);
	}
}
