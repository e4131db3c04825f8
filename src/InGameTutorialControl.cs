using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game tutorial steps of a run: a tutorial sign opens its step once (PanelTutoIngame_####)
/// and the game waits while it is open.
/// </summary>
public class InGameTutorialControl : SingletonMB2<InGameTutorialControl>
{
	List<int> shownIds = new List<int>();
	GameObject panel;

	public void Init(GameModeBase _ctlGame)
	{
		panel = null;
	}

	// A new run shows every step again.
	public void ResetId()
	{
		shownIds.Clear();
	}

	public bool IsOpen()
	{
		return panel != null && panel.activeInHierarchy;
	}

	public void Open(int _tutorialIdx)
	{
		// A step without its panel is skipped.
		if (shownIds.Contains(_tutorialIdx) || IsOpen() || Resources.Load<GameObject>(string.Format("Scene/Panels/Tutorial/PanelTutoIngame_{0:0000}", _tutorialIdx)) == null)
			return;
		shownIds.Add(_tutorialIdx);
		Game.isPaused = true;
		panel = TutorialControl.OpenTutorial(_tutorialIdx);
	}
}
