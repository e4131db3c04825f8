using UnityEngine;

/// <summary>
/// HUD energy gauge: the fill is the energy, the limit mark the car's most energy (fractions of 18).
/// </summary>
public class WidEnergyGauge : MonoBehaviour
{
	public UISprite sprGauge;
	public UISprite sprLimit;

	public void Init(float _energy, float _energyLimit)
	{
		sprLimit.fillAmount = Mathf.Clamp01(_energyLimit);
		UpdateEnergy(_energy);
	}

	public void UpdateEnergy(float _energy)
	{
		sprGauge.fillAmount = Mathf.Clamp01(_energy);
	}
}
