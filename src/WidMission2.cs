/*
 * Shows the current adventure stage number and toggles mission star widgets.
 */
using UnityEngine;
using DG.Tweening;

public class WidMission2 : MonoBehaviour 
{
	public UILabel lblStage;
	public UITexture sprIcon;
	public UILabel lblDesc;
	public UIWidget widHardMode;
	public UIWidget grpMission;
	public ItemMission[] widMission;

	public void Init()
	{
		lblStage.text = Localization2.Get("@UI_0019") + " " + G.LOBBY_ADV.stage.id.ToString();
	}

	public void ToggleStars(bool[] _stars)
	{
		if (grpMission == null) 
			return;

		// Pairs widgets with stars by index. With three widgets and two stars, the third widget is
		// left unchanged.
		for (int i = 0; i < widMission.Length; ++i)
		{	
			if (i < _stars.Length)
				widMission[i].ToggleStar(_stars[i]);
		}
	}
}
