using UnityEngine;

/// <summary>
/// The skill button of the HUD: its gauge shows the car's skill charge; pressed when full, the car uses the skill.
/// </summary>
public class BtnSkill : MonoBehaviour
{
	public UIProgressBar barGauge;

	GameModeBase ctlGame;
	AbilityManager.Ability ability;

	public void Init(GameModeBase _ctlGame, AbilityManager.Ability _ability)
	{
		ctlGame = _ctlGame;
		ability = _ability;
	}

	void OnClick()
	{
		FireAction(true);
	}

	public void FireAction(bool _pressed)
	{
		if (_pressed && ctlGame != null && ctlGame.ctlCar != null && ability.isReady)
			ctlGame.ctlCar.UseAbility();
	}

	void Update()
	{
		if (ability != null)
			barGauge.value = ability.ratio;
	}
}
