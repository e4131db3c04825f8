using UnityEngine;

/// <summary>
/// HUD energy gauge: the bar is the energy, the limit bar the car's most energy (fractions of 18);
/// the label counts the hearts (2 energy each).
/// </summary>
public class WidEnergyGauge : MonoBehaviour
{
	public UIProgressBar barGauge;
	public UIProgressBar barLimit;
	public UILabel lblEnergy;

	public void Init(float _energy, float _energyLimit)
	{
		barLimit.value = Mathf.Clamp01(_energyLimit);
		UpdateEnergy(_energy);
	}

	public void UpdateEnergy(float _energy)
	{
		barGauge.value = Mathf.Clamp01(_energy);
		lblEnergy.text = string.Format("HEART {0:0.#}", _energy * 9f);
	}
}
