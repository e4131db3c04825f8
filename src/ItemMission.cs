/*
 * Mission line that shows a description and lights either one star or none.
 */
using UnityEngine;

public class ItemMission : MonoBehaviour
{
	public UILabel lblStat;
	public UISprite[] sprStar;

	public void Init(string _desc)
	{
		NGUITools.SetActive(gameObject, true);
		lblStat.text = _desc;
	}

	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}

	public void ToggleStar(bool _on)
	{
		// Passes 1 as the star count when on and 0 when off.
		NguiUtil.ToggleItems(sprStar, _on ? 1 : 0, true);
	}
}
