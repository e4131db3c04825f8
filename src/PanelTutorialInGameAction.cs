using UnityEngine;

/// <summary>
/// The in-game tutorial overlay that TutorialArrow drives: a pointer effect where the arrow touches,
/// and two focus effects (on the sign, and after the cursor moved).
/// </summary>
public class PanelTutorialInGameAction : BasePanel
{
	public GameObject pointerEffect;
	public GameObject focusEffect;
	public GameObject focusEffect2;

	public void ShowPointerEffect()
	{
		pointerEffect.SetActive(false);
		pointerEffect.SetActive(true);
	}

	public void ShowFocusEffect()
	{
		focusEffect2.SetActive(false);
		focusEffect.SetActive(true);
	}

	public void ShowFocusEffect2()
	{
		focusEffect.SetActive(false);
		focusEffect2.SetActive(true);
	}

	public void HideFocusEffect()
	{
		focusEffect.SetActive(false);
		focusEffect2.SetActive(false);
	}
}
