/*
 * Shows the result screen for a failed crazy stage. Init defers its setup to the tween-start
 * callback, which first refreshes G.LOBBY_CRA from the "stage" entry, then sets the buttons, the
 * progress, the coin and a single lucky reward, and builds the crying character and the pet
 * models. After the tweens complete, the result act plays. Its end handler may open the continue
 * popup and then sets isActEnd, which Close uses to choose between skipping the act and leaving
 * for the crazy lobby. The models and the lucky reward are hidden before any scene change.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGameFailCrazy : BasePanel
{
	#region variables

	[SerializeField] AudioSource	sfxOpen;
	[SerializeField] Character3DView	cubieView;
	[SerializeField] Pet3DView			petView;
	[SerializeField] ResultCoin			coin;

	[SerializeField] UIButton	btnClose;
	[SerializeField] RetryButton		btnRetry;
	[SerializeField] ProgressState_Crazy	progressState;
	[SerializeField] GameResultBgmPlayer	bgmPlayer;
	[SerializeField] ResultRewardLucky	rewardLucky;
	[SerializeField] ResultActBase		resultAct;

	bool	isActEnd = false;

	#endregion


	#region event controller functions

	public override void	Close()
	{
		if (isActEnd) {
			// The models and the lucky reward are hidden before the scene change starts.
			HideModels();
			rewardLucky.gameObject.SetActive(false);
			SceneChanger.ChangeIntoLobby(LobbySceneType.Crazy);
		}
		else {
			resultAct.OnClick_Skip();
		}
	}

	// from UI_message_clear_screen_rabbit
	public void	Init(Dictionary<string, object> _json)
	{
		StartTweenDelay(() => {
			// Runs before InitButtons and InitProgressState, so both see the refreshed
			// stageToClear.
			G.LOBBY_CRA.UpdateByJson(_json["stage"] as Dictionary<string, object>);
			int _coin = 0;
			if (_json.Has("coin")) {
				_coin = int.Parse(_json["coin"].ToString());
			}
			InitButtons();
			InitProgressState();
			InitCoinReward(_coin);
			InitReward(_json);
			cubieView.CreateModel(G.ME.car.mid, false);
			cubieView.SetAnimation("Cry");
			petView.CreateModel(G.ME.pet.mid, false);
			petView.SetAnimation("Stop");
			sfxOpen.Play();
			bgmPlayer.Play();
			LightControl.instance.SetDefaultLightByTween();
		});

		DoAfterTweenCompleted(() => {
			DoAfterTweenCompleted (() => {
				resultAct.Play(() => {});
				// The end handler is attached only here, after Play has been called. InitAct does
				// not set it in this panel.
				resultAct.onEndAllAct = () => {
					// The continue popup opens only when stageToClear is above 0. isActEnd is set
					// in either case.
					if (G.LOBBY_CRA.stageToClear > 0) {
						PopupControl.OpenPopup(TYPE_POPUP.crazyContinue, gameObject);
					}
					isActEnd = true;
				};
			});
		});

		// complete guide
		TG.SetTutoPlayed(TG.TUTO_FLOW.guideCrazyPlayed);
	}

	#endregion


	#region override functions

	protected override void	InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();
		// Calls only resultAct.Init. The end handler is set later, when the act plays.
		InitAct();
	}

	void	InitAct()
	{
		resultAct.Init();
	}

	#endregion


	#region private functions

	void	InitButtons()
	{
		EventDelegate.Set(btnClose.onClick, OnClick_Close);

		// Hides the 3D models before the retry goes ahead.
		btnRetry.onBeforeRetry = HideModels;
		btnRetry.onClick = () => {
			rewardLucky.gameObject.SetActive(false);
			SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
		};
	}

	void InitProgressState()
	{
		int before_progress = G.LOBBY_CRA.stageToClear;

		progressState.Init(G.LOBBY_CRA.stageToClear, before_progress);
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

	void	InitCoinReward(int _coin)
	{
		coin.Init(_coin);
	}

	void	InitReward(Dictionary<string, object> _json)
	{
		List<DReward> rewards = new List<DReward> ();
		foreach (object _reward in _json["rewardGame"] as List<object>) {
			rewards.Add (new DReward (_reward as Dictionary<string, object>));
		}
		DReward reward = null;
		// Only the first reward is kept. If the list is empty, rewardLucky.Init receives null.
		if (!rewards.IsNullOrEmpty ()) {
			reward = rewards[0];
		}
		rewardLucky.Init (reward);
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
	/// These named handlers hide the models while the share popup is open and restore them after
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
