/*
 * Shows a panel that offers a way out to the stage, crazy or race lobby. InitPanel wires the three
 * buttons and resets their tweens to their start positions. Init then plays the tweens when the
 * panel's own tween starts, and a block screen covers the screen until the first button tween
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelUpdateSoon : BasePanel
{
	#region variables

	[SerializeField] UIButton	btnHome;
	[SerializeField] UIButton	btnCrazy;
	[SerializeField] UIButton	btnRace;
	[SerializeField] List<TweenPosition>	buttonTweens;

	#endregion


	#region event controller functions

	public void	Init()
	{
		StartTweenDelay(() => {
			StartButtonTweens();
		});
	}

	#endregion


	#region private functions

	protected override void	InitPanel()
	{
		autoStartTween = false;
		InitButtons();
		base.InitPanel();
	}

	void	InitButtons()
	{
		EventDelegate.Set(btnHome.onClick, OnClick_Home);
		EventDelegate.Set(btnCrazy.onClick, OnClick_Crazy);
		EventDelegate.Set(btnRace.onClick, OnClick_Race);

		// Holds the buttons at their start positions until Init plays the tweens.
		StopButtonTweens();
	}

	// button tween
	void	StartButtonTweens()
	{
		// The list needs at least one tween, because element 0 carries the handler that closes
		// this block screen.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		for (int i = 0; i < buttonTweens.Count; i++) {
			buttonTweens[i].ResetToBeginning();
			buttonTweens[i].PlayForward();
		}
		buttonTweens[0].SetOnFinished(() => {
			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		});
	}

	void	StopButtonTweens()
	{
		for (int i = 0; i < buttonTweens.Count; i++) {
			buttonTweens[i].enabled = false;
			// The tween is disabled and the button is snapped to its from position, so it cannot
			// drift before PlayForward.
			buttonTweens[i].transform.localPosition = buttonTweens[i].from;
		}
	}

	#endregion


	#region button event handler

	void	OnClick_Home()
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
	}

	void	OnClick_Crazy()
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Crazy);
	}

	void	OnClick_Race()
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Race);
	}

	#endregion
}
