// Page dots under the world (chapter) lists: one dot per page, the focused one lit.
using System.Collections.Generic;
using UnityEngine;

public class FocusStageNavigation : MonoBehaviour
{
	[SerializeField] private UIGrid grid = null;
	[SerializeField] private UISprite dotPrefab = null;
	[SerializeField] private string spriteOn = "Nav_Dot_On";
	[SerializeField] private string spriteOff = "Nav_Dot_Off";

	private List<UISprite> dots = new List<UISprite>();

	/// <summary>
	/// Destroys the dots of an earlier call, clones the template once per page under the grid, lays
	/// them out and lights the first; a count of zero leaves no dots.
	/// </summary>
	public void Init(int _count)
	{
		for (int i = 0; i < dots.Count; i++)
		{
			Destroy(dots[i].gameObject);
		}
		dots.Clear();
		// The template stays inactive so only the clones show.
		NGUITools.SetActive(dotPrefab.gameObject, false);
		for (int i = 0; i < _count; i++)
		{
			GameObject _dot = NGUITools.AddChild(grid.gameObject, dotPrefab.gameObject);
			NGUITools.SetActive(_dot, true);
			dots.Add(_dot.GetComponent<UISprite>());
		}
		grid.Reposition();
		SetFocus(0);
	}

	/// <summary>
	/// An index outside the dots lights none.
	/// </summary>
	public void SetFocus(int _index)
	{
		for (int i = 0; i < dots.Count; i++)
		{
			dots[i].spriteName = (i == _index) ? spriteOn : spriteOff;
		}
	}
}
