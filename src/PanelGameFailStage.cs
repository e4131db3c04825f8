/*
 * Shows the result screen for a failed adventure stage. Init stores the retry flag and, in the
 * tween-start callback, sets the buttons, the coin, the ad reward, the crying models and the
 * result act. The act plays once the tween completes. LazyStart opens the game-retry popup after a
 * short delay if the retry flag is already set. Close skips the act until onEndAllAct sets
 * isActEnd; after that it hides the models and the ad reward and returns to the stage lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelGameFailStage : BasePanel
{
	#region variables

	[SerializeField] ResultCoin				coin;
	[SerializeField] Character3DView		cubieView;
	[SerializeField] Pet3DView				petView;

	[SerializeField] UIButton			btnClose;
	[SerializeField] RetryButton		btnRetry;
	[SerializeField] GameResultBgmPlayer	bgmPlayer;
	[SerializeField] ResultActBase			resultAct;
	[SerializeField] ResultRewardAdBase		rewardAd;

	/// <summary>
	/// Written in the tween-start callback. LazyStart acts on it only if that callback has already
	/// run.
	/// </summary>
	bool	gameRetry = false;
	bool	isActEnd = false;

	#endregion


	#region event controller function

	public override void	Close()
	{
		if (isActEnd) {
			HideModels();
			rewardAd.gameObject.SetActive(false);
			SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
		}
		else {
			resultAct.OnClick_Skip();
		}
	}

	public void	Init(bool _retry, int _coin, Dictionary<string, object> _json)
	{
		StartTweenDelay(() => {
			gameRetry = _retry;
			InitButtons();
			InitCoinReward(_coin);
			rewardAd.Init(_json);
			cubieView.CreateModel(G.ME.car.mid, false);
			cubieView.SetAnimation("Cry");
			petView.CreateModel(G.ME.pet.mid, false);
			petView.SetAnimation("Stop");
			bgmPlayer.Play();
			LightControl.instance.SetDefaultLightByTween();
			// InitAct runs here rather than in InitPanel, so until the tween starts, onEndAllAct
			// is not attached and Close can only skip.
			InitAct();
		});
		DoAfterTweenCompleted(() => {
			resultAct.Play(() => {});
		});
	}

	#endregion


	#region override functions

	protected override void	InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();
	}

	public override void	LazyStart()
	{
		base.LazyStart();

		if (gameRetry) {
			// The block screen covers the 0.2-second wait and is closed right after the retry
			// popup opens.
			PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
			StartCoroutine(OpenPopup_Retry(0.2f));
		}
	}

	IEnumerator	OpenPopup_Retry(float _delay)
	{
		yield return new WaitForSeconds(_delay);
		PopupControl.OpenPopup(TYPE_POPUP.gameRetry, gameObject, historyWithMe);
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	}

	#endregion


	#region private functions

	void	InitButtons()
	{
		EventDelegate.Set(btnClose.onClick, OnClick_Close);

		btnRetry.onBeforeRetry = HideModels;
		btnRetry.onClick = () => {
			// Sets the retry flag and hides the ad reward before the lobby opens the ready screen.
			G.isAdvRetry = true;
			rewardAd.gameObject.SetActive(false);
			SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
		};
	}

	void	InitCoinReward(int _coin)
	{
		coin.Init(_coin);
	}

	void	InitAct()
	{
		resultAct.Init();
		resultAct.onEndAllAct = () => {
			isActEnd = true;
		};
	}

	void	HideModels()
	{
		cubieView.SetActive(false);
		petView.SetActive(false);
	}

	void	ShowModels()
	{
		cubieView.SetActive(true);
		petView.SetActive(true);
	}

	#endregion


	#region button event handler

	void	OnClick_Close()
	{
		Close();
	}

	#endregion


	#region setting popup callbacks

	/// <summary>
	/// These named handlers hide the models while the share popup is open and show them again after
	/// the share or settings popup closes.
	/// </summary>
	void	OnBeforeSharePopupOpen()
	{
		HideModels();
	}

	void	OnCloseSharePopup()
	{
		ShowModels();
	}

	void	onCloseSettingPopup()
	{
		ShowModels();
	}

	#endregion
}
