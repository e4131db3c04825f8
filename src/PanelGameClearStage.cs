/*
 * Runs the stage-clear panel. InitPanel runs first: it hides the star slots, stamps and 3D pivots,
 * and picks which social prompt to show. It also prepares the character and pet views and
 * subscribes to the mission-icon event that feeds the coin and gem counters. Init later defers its
 * work through StartTweenDelay. That work applies the server JSON (stage, ranking, rewards), wires
 * the buttons, starts the star show and plays the result music. The star coroutine chosen by the
 * stage's star count reveals the slots, then the clear stamp and the close button. A block screen
 * stays open for the whole show. The event listener is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelGameClearStage : BasePanel
{
	//-----------------------
	// 초대
	//-----------------------
	[SerializeField] GameObject facebookInfo;
	[SerializeField] GameObject facebookLogin;
	[SerializeField] UIButton btnFacebook;
	[SerializeField] GameObject invite;
	[SerializeField] UIButton btnInvitation;
	//-----------------------
	// 클리어
	//-----------------------
	[SerializeField] GameObject slotStar1;
	[SerializeField] GameObject slotStar2;
	[SerializeField] GameObject slotStar3;
	[SerializeField] GameObject stampStar1;
	[SerializeField] GameObject stampStar2;
	[SerializeField] GameObject stampStar3;
	[SerializeField] TweenScale stampClear;
	[SerializeField] AudioSource stampClearSfx;
	
	[SerializeField] GameObject pivotCubie;
	[SerializeField] GameObject pivotPet;
	[SerializeField] NumberPlusActor coinPlusActor;
	[SerializeField] NumberPlusActor gemPlusActor;
	
	[SerializeField] MyCharacter3DView cubieView;
	[SerializeField] MyPet3DView petView;
	[SerializeField] AdvStageRank advStageRank;

	//-----------------------
	// 버튼들
	//-----------------------
	[SerializeField] UIButton btnClose;
	[SerializeField] ShareButton btnShare;
	[SerializeField] RetryButton btnRetry;
	[SerializeField] UIButton btnNextStage;
	
	//-----------------------
	// 사운드들
	//-----------------------
	[SerializeField] GameResultBgmPlayer bgmPlayer;
	
	public override void Close()
	{
		SceneChanger.ChangeIntoLobby(LobbySceneType.Stage);
	}

	public void Init(Dictionary<string, object> _json)
	{
		// The stage update must stay ahead of InitButtons and PlayClearShow, which read
		// G.LOBBY_ADV.stage for the chapter name, stage id and star count.
		StartTweenDelay(() =>
		{
			// 리스트
			G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);
			// Expects the keys "stage", "rankAll", "rankMe" and "rewardLobby". A missing key
			// throws KeyNotFoundException, and a "rewardLobby" value that is not a list makes the
			// foreach throw.
			advStageRank.Init(_json["rankAll"] as List<object>, _json["rankMe"] as Dictionary<string, object>);
			
			var rewards = new List<DReward>();
			foreach( var _o in _json["rewardLobby"] as  List<object>)
			{
				rewards.Add( new DReward(_o as Dictionary<string, object>) );
			}
			// Only the first reward is kept. With an empty list, G.advClearReward keeps whatever
			// value it had before.
			if(0 < rewards.Count) G.advClearReward = rewards[0];
				
			InitButtons();
			PlayClearShow();
			bgmPlayer.Play();
			
			// 게임 클리어시 라이트 변경
			SingletonMB<LightControl>.instance.SetDefaultLightByTween();
		});
	}

	#region IMPL
	protected override void InitPanel()
	{
		autoStartTween = false;
		InitClearShow();
		InitFacebookInfo();
		InitMyCubie();
		InitMyPet();
		// Each event adds its num to the coin counter when rewardType is coin; every other reward
		// type goes to the gem counter.
		G.ED.AddEventListener<EUIEvent>(CubieEventType.MOVE_END_NEW_CLEARED_MISSION_ICON, OnMoveEndClearedMissionIcon);
		base.InitPanel();
	}
	
	void OnDestroy()
	{
		// Guarded because G.ED may already be null when this object is destroyed.
		if(G.ED != null) G.ED.RemoveEventListener<EUIEvent>(CubieEventType.MOVE_END_NEW_CLEARED_MISSION_ICON, OnMoveEndClearedMissionIcon);
	}
	
	void OnMoveEndClearedMissionIcon(EUIEvent _e)
	{
		int num = _e.num;
		if(_e.rewardType == TYPE_REWARD.coin) coinPlusActor.Plus(num);
		else gemPlusActor.Plus(num);
	}
	
	/// <summary>
	/// Returns the chapter after the last entry in crazyList once the star total has changed and
	/// now meets that chapter's unlockParam; otherwise returns -1. Example: crazyList ends at 4 and
	/// stars go from 28 to 31. If chapter 5 needs 30, this returns 5; if it needs 35, it returns
	/// -1. It also returns -1 for an empty list or a chapter missing from the table.
	/// </summary>
	int FindNewCrazyID()
	{
		int crazyID = -1;
		int stepStar = G.ME.totalStarBeforAdv;
		int nowStar = G.ME.totalStar;
		if(stepStar != nowStar)
		{
			if(G.LOBBY_CRA.crazyList.Count == 0) return crazyID;
			int nextCrazyID = G.LOBBY_CRA.crazyList[G.LOBBY_CRA.crazyList.Count-1] + 1;
			var info = Singleton<TableCrazy>.instance.GetChapterInfo(nextCrazyID);
			if(info == null) return crazyID;
			int needStar = info.unlockParam;
			if(needStar <= nowStar) crazyID = nextCrazyID;
		}
		return crazyID;
	}
	
	/// <summary>
	/// Everything starts hidden so the star coroutine can reveal it step by step.
	/// </summary>
	void InitClearShow()
	{
		NGUITools.SetActive(slotStar1, false);
		NGUITools.SetActive(slotStar2, false);
		NGUITools.SetActive(slotStar3, false);
		NGUITools.SetActive(stampStar1, false);
		NGUITools.SetActive(stampStar2, false);
		NGUITools.SetActive(stampStar3, false);
		NGUITools.SetActive(stampClear.gameObject, false);
		NGUITools.SetActive(pivotCubie, false);
		NGUITools.SetActive(pivotPet, false);
	}
	
	void InitFacebookInfo()
	{
		NGUITools.SetActive(facebookInfo, false);
		NGUITools.SetActive(facebookLogin, false);
		NGUITools.SetActive(invite, false);
		// At most one prompt is shown. Login appears when no friend account is signed in. Invite
		// appears only when signed in with zero game-using friends. Otherwise facebookInfo stays
		// hidden.
		if(SocialPlatformManager.isFriendLoggedIn == false)
		{
			NGUITools.SetActive(facebookInfo, true);
			NGUITools.SetActive(facebookLogin, true);
			EventDelegate.Set(btnFacebook.onClick, OnClick_Facebook);
		}
		else if(G.FRIENDS.GetGameUsers().Count == 0)
		{
			NGUITools.SetActive(facebookInfo, true);
			NGUITools.SetActive(invite, true);
			EventDelegate.Set(btnInvitation.onClick, OnClick_Invite);
		}
	}
	
	void InitMyCubie()
	{
		cubieView.Init();
	}
	
	void InitMyPet()
	{
		petView.Init();
	}

	void InitButtons()
	{
		btnShare.Init(G.LOBBY_ADV.stage.chapterName);
		EventDelegate.Set(btnClose.onClick, OnClick_Close);
		// Hidden until ShowCloseBtn runs at the end of the star show.
		NGUITools.SetActive(btnClose.gameObject, false);
		
		// Retry and next stage both return to the lobby with the ready popup open. Only the flag
		// each one sets, G.isAdvRetry or G.isAdvNextStage, tells them apart.
		btnRetry.onClick = () =>
		{
			G.isAdvRetry = true;
			SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
		};
		
		var finalStageID = CubieUtil.GetFinalStageID(G.LOBBY_ADV.chapterLimit);
		// On the last stage allowed by chapterLimit, the next-stage button is hidden and gets no
		// handler.
		if(finalStageID == G.LOBBY_ADV.stage.id)
		{
			NGUITools.SetActive(btnNextStage.gameObject, false);
		}
		else
		{
			EventDelegate.Set(btnNextStage.onClick, OnClick_NextStage);
		}
	}
	#endregion
	
	#region ANIMATIONS
	void PlayClearShow()
	{
		// Closed in ShowCloseBtn, so input stays blocked for the whole show. That is 0.7+0.7+0.2 =
		// 1.6 s for three stars, 0.9 s for two, and 0.2 s for one or none.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		
		// Any star value other than 1, 2 or 3 falls through to the zero-star show.
		if (G.LOBBY_ADV.stage.star == 3)
			StartCoroutine(PlayStarShow3());
		else if (G.LOBBY_ADV.stage.star == 2)
			StartCoroutine(PlayStarShow2());
		else if (G.LOBBY_ADV.stage.star == 1)
			StartCoroutine(PlayStarShow1());
		else
			StartCoroutine(PlayStarShow0());
		
		pivotCubie.SetActive(true);
		cubieView.SetAnimation("Clear");
		pivotPet.SetActive(true);
		petView.SetAnimation("Idle");
	}
	
	IEnumerator PlayStarShow3()
	{
		// The stamps all switch on at once, while the slots appear one at a time, 0.7 s apart.
		NGUITools.SetActive(stampStar1, true);
		NGUITools.SetActive(stampStar2, true);
		NGUITools.SetActive(stampStar3, true);
		slotStar1.SetActive(true);
		yield return new WaitForSeconds(0.7f);
		slotStar2.SetActive(true);
		yield return new WaitForSeconds(0.7f);
		slotStar3.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		DoStampClear();
		ShowCloseBtn();
	}
	
	IEnumerator PlayStarShow2()
	{
		NGUITools.SetActive(stampStar1, true);
		NGUITools.SetActive(stampStar2, true);
		slotStar1.SetActive(true);
		yield return new WaitForSeconds(0.7f);
		slotStar2.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		DoStampClear();
		ShowCloseBtn();
	}
	
	IEnumerator PlayStarShow1()
	{
		NGUITools.SetActive(stampStar1, true);
		slotStar1.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		DoStampClear();
		ShowCloseBtn();
	}
	
	IEnumerator PlayStarShow0()
	{
		yield return new WaitForSeconds(0.2f);
		DoStampClear();
		ShowCloseBtn();
	}
	
	void DoStampClear()
	{
		// The stamp shows only on a first play. Its sound plays when its tween finishes, so a
		// stamp left hidden plays no sound.
		NGUITools.SetActive(stampClear.gameObject, Game.isFirstPlay);
		EventDelegate.Set(stampClear.onFinished, DoStampSfx);
	}
	
	void DoStampSfx()
	{
		stampClearSfx.Play();
	}
	
	void ShowCloseBtn()
	{
		NGUITools.SetActive(btnClose.gameObject, true);
		int crazyID = FindNewCrazyID();
		// Ends the input block opened in PlayClearShow.
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	}
	#endregion
	
	#region Button deligates
	void OnClick_NextStage()
	{
		G.isAdvNextStage = true;
		SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
	}
	
	void OnClick_Close()
	{
		Close();
	}
	
	public void OnClick_Facebook()
	{
		SingletonMB<SocialLoginManager>.instance.LogInFriendSocial(() =>
		{
			// The confirm popup opens only from the login callback.
			PanelSocialLoginConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.SocialLoginConfirm) as PanelSocialLoginConfirm;
			panel.Init(PanelSocialLoginConfirm.SocialType.Friend, true);
		} );
	}
	
	public void OnClick_Invite()
	{
		var guardPopup = gameObject;
		PanelFriendList panelFriend = PopupControl.OpenPopup(TYPE_POPUP.friends, guardPopup) as PanelFriendList;
		panelFriend.OpenInvitationTab();
	}
	
	void Clear3DObject()
	{
		pivotCubie.SetActive(false);
		pivotPet.SetActive(false);
	}
	#endregion
}
