/*
 * Shows the result screen for a cleared adventure stage. InitPanel prepares the 3D models, the
 * social prompts and the result act before the base init. Init defers all server data to the
 * tween-start callback, which updates the current stage, then fills the rank, the buttons, the
 * rewards, the missions and the crazy-open panel. When the tween completes, the result act plays,
 * and its end sets isActEnd. Close reads that flag: before the act ends, pressing close skips the
 * act. Which buttons appear depends on whether stage 1 or the chapter's final stage is being
 * cleared for the first time.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGameClearAdv : BasePanel
{
	#region variables

	[SerializeField] UIButton	btnClose;
	[SerializeField] ShareButton	btnShare;
	[SerializeField] RetryButton	btnRetry;
	[SerializeField] UIButton	btnNextStage;
	[SerializeField] GameObject	facebookInfo;
	[SerializeField] GameObject	facebookLogin;
	[SerializeField] UIButton	btnFacebook;
	[SerializeField] GameObject	invite;
	[SerializeField] UIButton	btnInvitation;
	[SerializeField] MyCharacter3DView		cubieView;
	[SerializeField] MyPet3DView			petView;
	[SerializeField] GameResultBgmPlayer	bgmPlayer;
	[SerializeField] ResultActBase			resultAct;
	[SerializeField] AdvStageRank			advStageRank;
	[SerializeField] ResultScoreBase		resultScore;
	[SerializeField] ResultCoin				coin;
	[SerializeField] ResultMission			mission;
	[SerializeField] ResultRewardBase		gameReward;
	[SerializeField] ResultStar				star;
	[SerializeField] ResultStarGauge		starGauge;
	[SerializeField] ResultRewardAdBase		rewardAd;
	[SerializeField] PanelCrazyOpen			panelCrazyOpen;

	/// <summary>
	/// Set only by the result act's onEndAllAct handler, which is installed in InitAct.
	/// </summary>
	bool	isActEnd = false;

	#endregion


	#region event controller function

	public override void	Close()
	{
		// Both conditions must hold. When the close button is hidden, as on a first clear of stage
		// 1 or of the final stage, Close keeps calling Skip even after the act has ended.
		if (isActEnd && btnClose.gameObject.activeSelf) {
			SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
		}
		else {
			resultAct.OnClick_Skip();
		}
	}


	public void	Init(Dictionary<string, object> _json)
	{
		StartTweenDelay(() => {
			// The stage is updated from the "stage" entry first, because the button and reward
			// setup below read G.LOBBY_ADV.stage.
			G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);
			advStageRank.Init(_json["rankAll"] as List<object> , _json["rankMe"] as Dictionary<string, object>);
			InitButtons();
			InitGameReward(_json);
			InitMission(_json);
			InitCrazyOpenPanel(_json);
			resultScore.Init();
			coin.Init(Game.result.coin);
			star.Init();
			starGauge.Init();
			rewardAd.Init(_json);
			bgmPlayer.Play();
			LightControl.instance.SetDefaultLightByTween();
		});

		DoAfterTweenCompleted(() => {
			resultAct.Play(() => {
			});
		});
	}
	#endregion


	#region private functions

	protected override void	InitPanel()
	{
		// Turns auto tweening off so the tween starts only through the StartTweenDelay call in
		// Init.
		autoStartTween = false;
		InitFacebookInfo();
		InitMyCubie();
		InitMyPet();
		InitAct();
		base.InitPanel();
	}

	void	InitMyCubie()
	{
		cubieView.Init();
		cubieView.SetAnimation("Clear");
	}

	void	InitMyPet()
	{
		petView.Init();
	}

	void	InitAct()
	{
		resultAct.Init();
		resultAct.onEndAllAct = () => {
			isActEnd = true;
		};
	}

	/// <summary>
	/// All three objects are hidden first. If the player is not logged in, the info and login
	/// prompt appear. If the player is logged in but has no game friends, the info and invite
	/// prompt appear. Otherwise all three stay hidden.
	/// </summary>
	void	InitFacebookInfo()
	{
		NGUITools.SetActive(facebookInfo, false);
		NGUITools.SetActive(facebookLogin, false);
		NGUITools.SetActive(invite, false);

		if (!SocialPlatformManager.isFriendLoggedIn) {
			NGUITools.SetActive(facebookInfo, true);
			NGUITools.SetActive(facebookLogin, true);
			EventDelegate.Set(btnFacebook.onClick, OnClick_Facebook);
			return;
		}

		if (G.FRIENDS.GetGameUsers().Count == 0) {
			NGUITools.SetActive(facebookInfo, true);
			NGUITools.SetActive(invite, true);
			EventDelegate.Set(btnInvitation.onClick, OnClick_Invite);
		}
	}

	/// <summary>
	/// The reset at the end must stay after the four Init calls, because each of them reads
	/// G.isFinalStageCleardFirst. Clearing it earlier would make a first final clear look like a
	/// repeat clear.
	/// </summary>
	void	InitButtons()
	{
		// lobby
		InitLobbyButton();

		// retry
		InitRetryButton();

		// next stage
		InitNextStageButton();

		// share
		InitShareButton();

		// fin最初クリア時にボタンが入れ替わるので、フラグを初期化
		G.isFinalStageCleardFirst = false;
	}

	void	InitRetryButton()
	{
		if (IsFinalStageCleared()) {
			if (G.isFinalStageCleardFirst) {
				// クリアした直後ならリトライボタンを消す
				SetRetryBtnActive(false);
			} else {
				// クリア済みならリトライボタンを出して一番右に表示する
				SetRetryBtnActive(true);
				// On a repeat clear of the final stage, InitNextStageButton hides the next-stage
				// button, so retry takes its slot.
				btnRetry.transform.localPosition = btnNextStage.transform.localPosition;
			}
		}
		else if (IsStage1CleardFirst() || G.isNewAdvChapterOpen) {
			// 最初のクリアならリトライ消す
			SetRetryBtnActive(false);
		}
		else {
			SetRetryBtnActive(true);
		}
	}

	void	SetRetryBtnActive(bool _enabled)
	{
		NGUITools.SetActive(btnRetry.gameObject, _enabled);

		if (_enabled) {
			// This assignment replaces any earlier handler. When the button is disabled, the
			// previous handler is left in place.
			btnRetry.onClick = () => {
				G.isAdvRetry = true;
				SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
			};
		}
	}

	/// <summary>
	/// On a first clear of the final stage, the next-stage button opens the update-soon popup. On a
	/// repeat clear of the final stage, the button is hidden. On any other stage, it goes to the
	/// next stage.
	/// </summary>
	void	InitNextStageButton()
	{
		if (IsFinalStageCleared()) {
			if (G.isFinalStageCleardFirst) {
				SetNextStageBtnActive(true, true);
			} else {
				SetNextStageBtnActive(false);
			}
		}
		else if (IsFinalStageCleared()) {
			// クリア済みなら次は無い
			SetNextStageBtnActive(false);
		}
		else {
			SetNextStageBtnActive(true);
		}
	}

	void	SetNextStageBtnActive(bool _enabled)
	{
		SetNextStageBtnActive(_enabled, false);
	}

	void	SetNextStageBtnActive(bool _enabled, bool _isFinalStageClearFirst)
	{
		NGUITools.SetActive(btnNextStage.gameObject, _enabled);
		
		if (_enabled) {
			if (_isFinalStageClearFirst) {
				EventDelegate.Set(btnNextStage.onClick, OnClick_OpenUpdateSoonPanel);
			} else {
				EventDelegate.Set(btnNextStage.onClick, OnClick_NextStage);
			}
		}
	}

	void	InitShareButton()
	{
		if (IsStage1CleardFirst() || (IsFinalStageCleared() && G.isFinalStageCleardFirst)) {
			NGUITools.SetActive(btnShare.gameObject, false);
		} else {
			NGUITools.SetActive(btnShare.gameObject, true);
			btnShare.Init(G.LOBBY_ADV.stage.chapterName);
		}
	}

	void	InitLobbyButton()
	{
		if (IsStage1CleardFirst() || (IsFinalStageCleared() && G.isFinalStageCleardFirst)) {
			NGUITools.SetActive(btnClose.gameObject, false);
		} else {
			NGUITools.SetActive(btnClose.gameObject, true);
			EventDelegate.Set(btnClose.onClick, Close);
		}
	}

	bool	IsStage1CleardFirst()
	{
		// True only when the new-stage flag is set and the current stage id is 1.
		return G.isNewAdvStageOpen && 1 == G.LOBBY_ADV.stage.id;
	}

	bool	IsFinalStageCleared()
	{
		// The final id is derived from G.LOBBY_ADV.chapterLimit, so this checks whether the
		// current stage is the last stage of the unlocked range.
		int finalStageID = CubieUtil.GetFinalStageID(G.LOBBY_ADV.chapterLimit);
		return finalStageID == G.LOBBY_ADV.stage.id;
	}

	// reward
	void	InitGameReward(Dictionary<string, object> _json)
	{
		// Only element 0 of rewardLobby is used. With two entries on a non-final stage, entry 0
		// goes to G.advClearReward and entry 1 is dropped. A missing "rewardLobby" or "rewardGame"
		// key throws KeyNotFoundException.
		List<DReward> rewardLobby = new List<DReward>();
		foreach (object _reward in _json["rewardLobby"] as List<object>) {
			rewardLobby.Add(new DReward(_reward as Dictionary<string, object>));
		}

		DReward chapterClearReward = null;
		if (0 < rewardLobby.Count) {
			// This check uses the stage's own chapterNo, unlike IsFinalStageCleared, which uses
			// chapterLimit.
			if (G.LOBBY_ADV.stage.id == CubieUtil.GetFinalStageID(G.LOBBY_ADV.stage.chapterNo)) {
				// 最終ステージクリア時はラストを表示したいので、直接表示する
				chapterClearReward = rewardLobby[0];
			} else {
				G.advClearReward = rewardLobby[0];
			}
		}

		List<DReward> rewardGame = new List<DReward>();
		foreach (object _reward in _json["rewardGame"] as List<object>) {
			rewardGame.Add(new DReward(_reward as Dictionary<string, object>));
		}

		if (chapterClearReward != null) {
			// The chapter reward form needs the ResultRewardAdv subtype, so gameReward is cast
			// before the two-argument Init.
			ResultRewardAdv	target = gameReward as ResultRewardAdv;
			target.Init(rewardGame, chapterClearReward);
		}
		else {
			gameReward.Init(rewardGame);
		}
	}

	void	InitMission(Dictionary<string, object> _json)
	{
		List<DReward> rewardMission = new List<DReward>();
		foreach (object _reward in _json["rewardMission"] as List<object>) {
			rewardMission.Add(new DReward(_reward as Dictionary<string, object>));
		}
		mission.Init(rewardMission);
	}

	void	InitCrazyOpenPanel(Dictionary<string, object> _json)
	{
		// クレイジータイムがロックされているならば除外
		if (!TG.NavUnlock(LOCK_NAV.Crazy)) return;

		// The value is converted through ToString, so a boxed number or a numeric string both
		// parse. A non-numeric value makes int.Parse throw.
		int rank = int.Parse(_json["crazy"].ToString());

		// 現在のクレイジーが開放されていないなら、パネルを表示しない
		if (rank == 0) return;

		panelCrazyOpen.Init(rank);
	}

	#endregion


	#region button event handler

	void	OnClick_NextStage()
	{
		G.isAdvNextStage = true;
		// Sets the next-stage flag before the scene change, so the ready screen that opens in the
		// lobby can read it.
		SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
	}

	void	OnClick_OpenUpdateSoonPanel()
	{
		PanelUpdateSoon panel = PopupControl.OpenPopup(TYPE_POPUP.UpdateSoon) as PanelUpdateSoon;
		panel.Init();
	}

	void	OnClick_Facebook()
	{
		SingletonMB<SocialLoginManager>.instance.LogInFriendSocial(() => {
			PanelSocialLoginConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
			panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);				
		});
	}

	public void OnClick_Invite()
	{
		PanelFriendList panel = PopupControl.OpenPopup (TYPE_POPUP.friends, gameObject) as PanelFriendList; 
		panel.OpenInvitationTab ();
	}

	#endregion
}
