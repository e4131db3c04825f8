using UnityEngine;

/// <summary>
/// The boss hp bar of the boss stage: full at the hp the boss had first.
/// </summary>
public class WidBossEnergy : MonoBehaviour
{
	public UIProgressBar barGauge;
	public UILabel lblHp;

	int maxHp;

	public void UpdateEnergy(int _hp)
	{
		maxHp = Mathf.Max(maxHp, _hp);
		barGauge.value = maxHp > 0 ? (float)_hp / maxHp : 0f;
		lblHp.text = _hp.ToString();
	}
}
