/*
 * Shows the result screen for a cleared crazy stage. InitPanel sets up the models, the progress
 * state and the result act. Init chooses the buttons, the coin and the rewards in the tween-start
 * callback, then plays the act once the tween completes. isActEnd is set when the act ends, and
 * Close uses it to either skip the act or return to the crazy lobby. The tutorial flag is set
 * immediately in Init, not in a callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGameClearCrazy : BasePanel
{
	#region variables

	[SerializeField] UIButton		btnClose;
	[SerializeField] UIButton		btnNextStage;
	[SerializeField] UIButton		btnClear;
	[SerializeField] ProgressState_Crazy	state;
	[SerializeField] ResultActBase			resultAct;
	[SerializeField] ResultCoin				resultCoin;
	[SerializeField] MyCharacter3DView		cubieView;
	[SerializeField] MyPet3DView			petView;
	[SerializeField] ResultRewardBase		gameReward;
	[SerializeField] GameResultBgmPlayer	bgmPlayer;

	bool	isActEnd = false;

	#endregion


	#region event controller functions

	public override void	Close()
	{
		if (isActEnd) {
			SceneChanger.ChangeIntoLobby(LobbySceneType.Crazy);
		}
		else {
			resultAct.OnClick_Skip();
		}
	}


	public void	Init(Dictionary<string, object> _json)
	{
		StartTweenDelay(() => {
			// This checks whether another stage remains after this one. For example, with
			// stageLimit 5, stageToClear 3 gives 4 < 5, so close and next are shown. stageToClear
			// 4 gives 5 < 5, which is false, so the single clear button is shown and the
			// completion info is stored.
			if (G.LOBBY_CRA.stageToClear + 1 < G.LOBBY_CRA.stageLimit) {

				btnClear.gameObject.SetActive(false);

				btnClose.gameObject.SetActive(true);
				EventDelegate.Set(btnClose.onClick, OnClick_Close);

				btnNextStage.gameObject.SetActive(true);
				EventDelegate.Set(btnNextStage.onClick, OnClick_NextStage);
			} else {
				btnClose.gameObject.SetActive(false);
				btnNextStage.gameObject.SetActive(false);

				btnClear.gameObject.SetActive(true);
				EventDelegate.Set(btnClear.onClick, OnClick_Close);

				// Records the crazy id, the stage id and the reward in a static field on
				// DCrazyLobby.
				DCrazyLobby.completeInfo = new DCrazyCompleteInfo(G.LOBBY_CRA.id, G.LOBBY_CRA.stage.id, G.LOBBY_CRA.reward);
			}
			InitCoin(_json);
			InitGameReward(_json);
			bgmPlayer.Play();
			LightControl.instance.SetDefaultLightByTween();
		});

		DoAfterTweenCompleted(() => {
			resultAct.Play(() => {});
		});

		// complete guide
		TG.SetTutoPlayed(TG.TUTO_FLOW.guideCrazyPlayed);
	}
	#endregion


	#region override functions
	protected override void	InitPanel()
	{
		// Disables auto tweening so the tween starts only through StartTweenDelay in Init.
		autoStartTween = false;
		base.InitPanel();
		InitMyCubie();
		InitMyPet();
		InitProgressState();
		InitAct();
	}

	void	InitProgressState()
	{
		// The progress display starts from the current stageToClear.
		state.Init(G.LOBBY_CRA.stageToClear);
	}
	#endregion


	#region private functions

	#endregion


	#region button event handler
	void	OnClick_NextStage()
	{
		SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
	}

	void	OnClick_Close()
	{
		Close();
	}
	#endregion


	#region private functions

	void	InitMyCubie()
	{
		cubieView.Init();
		cubieView.SetAnimation("Clear");
	}

	void	InitMyPet()
	{
		petView.Init();
	}

	void	InitCoin(Dictionary<string, object> _json)
	{
		int _coin = 0;
		// A missing "coin" key leaves the count at 0. A present but non-numeric value makes
		// int.Parse throw.
		if (_json.Has("coin")) {
			_coin = int.Parse(_json["coin"].ToString());
		}
		resultCoin.Init(_coin);
	}
	// reward
	void	InitGameReward(Dictionary<string, object> _json)
	{
		List<DReward> rewards = new List<DReward> ();
		foreach (object _reward in _json["rewardGame"] as List<object>) {
			rewards.Add (new DReward (_reward as Dictionary<string, object>));
		}
		// Every entry under "rewardGame" is passed on. A missing key throws KeyNotFoundException.
		gameReward.Init (rewards);
	}

	void	InitAct()
	{
		resultAct.Init();
		resultAct.onEndAllAct = () => {
			isActEnd = true;
		};
	}
	#endregion
}
