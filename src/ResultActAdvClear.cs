/*
 * Runs the stage-clear results screen as two ordered lists of Schedule steps. Each step pairs a
 * play handler, which animates it, with a skip handler, which snaps it to its final state. Both
 * handlers end by invoking the callback they are given, and in this file that call is the only
 * signal that a step is done. Init first resets every tween and widget to a hidden or starting
 * pose, then queues the lists. The first list covers characters, score, stamp, coins and missions;
 * the second swaps the phase panels and runs the remaining steps, ending with the buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class ResultActAdvClear : ResultActBase {
	[SerializeField] List<TweenPosition> characterTweenList;
	[SerializeField] ResultScoreBase resultScore;
	// コイン
	[SerializeField] TweenPosition tweenCoin;
	[SerializeField] ResultCoin coin;
	// 目標
	[SerializeField] ResultMission mission;
	// 報酬
	[SerializeField] ResultRewardBase reward;
	// フェイズ
	[SerializeField] TweenScale tweenScalePhase_1;
	[SerializeField] TweenScale tweenScalePhase_2;
	// 順位
	[SerializeField] AdvStageRank rank;
	// 星
	[SerializeField] ResultStar star;
	[SerializeField] ResultStarGauge starGauge;
	// ボタンリスト
	[SerializeField] List<TweenPosition> buttonTweenList;
	[SerializeField] PanelCrazyOpen panelCrazyOpen;
	[SerializeField] ResultRewardAdBase rewardAd;

	[SerializeField] TweenScale stageNoTw;
	[SerializeField] AudioSource stageNoSfx;
	[SerializeField] AudioSource stageNoDoneSfx;
	[SerializeField] TweenScale stampClearTw;
	[SerializeField] TweenAlpha stampClearTwAlpha;
	[SerializeField] AudioSource stampClearSfx;

	/// <summary>
	/// Every widget is reset before the lists are queued, so both play and skip start from a known
	/// state. The order of the two AddScheduleList calls sets the order in which the steps run.
	/// </summary>
	public override void Init() {
		InitStamp();
		InitStageName();
		// キャラクター
		InitCharacter();
		// コイン
		InitCoin();
		// フェイズ
		InitPhase();
		// ボタンリスト
		InitButtons();
		// 広告
		InitRewardAd();
		// 開始
		AddScheduleList(GetScheduleList_1());
		AddScheduleList(GetScheduleList_2());
	}

	void InitStamp() {
		NGUITools.SetActive(stampClearTw.gameObject, false);
	}

	void InitStageName() {
		NGUITools.SetActive(stageNoTw.gameObject, false);
	}

	/// <summary>
	/// Each character is parked at its tween's from position with the tween disabled, so it stays
	/// still until PlayAct_Character replays it.
	/// </summary>
	void InitCharacter() {
		for ( int i=0; i<characterTweenList.Count; ++i ) {
			characterTweenList[i].enabled = false;
			characterTweenList[i].transform.localPosition = characterTweenList[i].from;
		}
	}

	void InitCoin() {
		tweenCoin.enabled = false;
		tweenCoin.transform.localPosition = tweenCoin.from;
	}
	
	/// <summary>
	/// Phase 1 starts visible at scale one, and phase 2 starts inactive at scale zero. HidePhase_1
	/// and ShowPhase_2 later reverse this.
	/// </summary>
	void InitPhase() {
		tweenScalePhase_1.enabled = false;
		tweenScalePhase_1.transform.localScale = Vector3.one;
		NGUITools.SetActive(tweenScalePhase_1.gameObject, true);
		tweenScalePhase_2.enabled = false;
		tweenScalePhase_2.transform.localScale = Vector3.zero;
		NGUITools.SetActive(tweenScalePhase_2.gameObject, false);
	}

	void InitButtons() {
		for ( int i=0; i<buttonTweenList.Count; ++i ) {
			buttonTweenList[i].enabled = false;
		}
	}

	void InitRewardAd() {
		rewardAd.Disable();
	}

	List<Schedule> GetScheduleList_1() {
		var list = new List<Schedule>();
		// キャラクター
		list.Add(CreateActSchedule_ShowCharacter());
		// スコア
		list.Add(CreateActSchedule_Score());
		// The stamp step is queued only when Game.isFirstPlay is true. Otherwise the stamp keeps
		// the inactive state set by InitStamp.
		if (Game.isFirstPlay) {
			// スタンプ
			list.Add(CreateActSchedule_Stamp());
		}
		// コイン表示
		list.Add(CreateActSchedule_ShowCoin());
		// コイン
		list.Add(CreateActSchedule_Coin());
		// ミッション
		list.Add(CreateActSchedule_Mission());
		return list;
	}

	List<Schedule> GetScheduleList_2() {
		var list = new List<Schedule>();
		// フェイズ非表示
		list.Add(CreateActSchedule_HidePhase_1());
		// フェイズ表示
		list.Add(CreateActSchedule_ShowPhase_2());
		// 報酬
		list.Add(CreateActSchedule_Reward());
		// 順位
		list.Add(CreateActSchedule_Rank());
		// 精鋭ノルマ開通
		list.Add(CreateActSchedule_OpenCrazy());
		// クリア報酬
		list.Add(CreateActSchedule_ChapterClearReward());
		// 報酬広告
		list.Add(CreateActSchedule_RewardAd());
		// ボタン表示
		list.Add(CreateActSchedule_Button());
		return list;
	}

	Schedule CreateActSchedule_ShowCharacter() {
		return new Schedule(PlayAct_Character, SkipAct_Character);
	}

	/// <summary>
	/// All characters start together, but only element 0's onFinished ends the step. Any longer
	/// tweens can still be moving when the next step begins, and an empty list leaves the callback
	/// uncalled.
	/// </summary>
	void PlayAct_Character(System.Action _onEnd) {
		for ( int i=0; i<characterTweenList.Count; ++i ) {
			if (i == 0) {
				// 最初の要素が終わったらクリア演出を終わらせる
				EventDelegate.Set(characterTweenList[i].onFinished, delegate() {
					_onEnd();
				});
			}
			characterTweenList[i].ResetToBeginning();
			characterTweenList[i].PlayForward();
		}
	}

	/// <summary>
	/// Disabling each tween before moving it to its to position stops the tween from updating the
	/// position afterwards.
	/// </summary>
	void SkipAct_Character(System.Action _onEnd) {
		for ( int i=0; i<characterTweenList.Count; ++i ) {
			characterTweenList[i].enabled = false;
			characterTweenList[i].transform.localPosition = characterTweenList[i].to;
		}
		_onEnd();
	}

	Schedule CreateActSchedule_Score() {
		return new Schedule(PlayAct_Score, SkipAct_Score);
	}

	/// <summary>
	/// Only resultScore receives _onEnd, so the score alone decides when this step ends. Stars and
	/// gauge get empty callbacks and run alongside it.
	/// </summary>
	void PlayAct_Score(System.Action _onEnd) {
		Play_StageNo();
		// 星表示
		star.PlayAct(delegate() {});
		starGauge.PlayAct(delegate() {});
		// スコア
		resultScore.PlayAct(_onEnd);
	}

	void SkipAct_Score(System.Action _onEnd) {
		Skip_StageNo();
		resultScore.SkipAct(_onEnd);
		starGauge.SkipAct(delegate() {});
		star.SkipAct(delegate() {});
	}

	/// <summary>
	/// stageNoSfx plays as the scale tween starts, and stageNoDoneSfx plays when the tween
	/// finishes.
	/// </summary>
	void Play_StageNo(){
		NGUITools.SetActive(stageNoTw.gameObject, true);
		stageNoTw.ResetToBeginning();
		stageNoTw.PlayForward();
		stageNoTw.SetOnFinished(()=>{
			stageNoDoneSfx.Play();
		});
		stageNoSfx.Play();
	}

	void Skip_StageNo(){
		NGUITools.SetActive(stageNoTw.gameObject, true);
		stageNoTw.enabled = false;
		stageNoTw.transform.localScale = stageNoTw.to;
	}

	Schedule CreateActSchedule_Stamp() {
		return new Schedule(PlayAct_Stamp, SkipAct_Stamp);
	}

	/// <summary>
	/// The widget alpha is set to 0 so the stamp starts invisible before the alpha tween runs. The
	/// step ends when the scale tween finishes, and the stamp sound plays when the alpha tween
	/// finishes.
	/// </summary>
	void PlayAct_Stamp(System.Action _onEnd) {
		NGUITools.SetActive(stampClearTw.gameObject, true);
		stampClearTw.gameObject.GetComponent<UIWidget>().alpha=0;
		stampClearTw.ResetToBeginning();
		stampClearTw.PlayForward();
		stampClearTw.SetOnFinished(()=>{_onEnd();});
		stampClearTwAlpha.ResetToBeginning();
		stampClearTwAlpha.PlayForward();
		stampClearTwAlpha.SetOnFinished(()=>{
			stampClearSfx.Play();
		});
	}

	void SkipAct_Stamp(System.Action _onEnd) {
		NGUITools.SetActive(stampClearTw.gameObject, true);
		stampClearTw.enabled = false;
		stampClearTw.transform.localScale = stampClearTw.to;
		stampClearTwAlpha.enabled = false;
		// The alpha tween moves the widget's alpha rather than the transform, so skipping writes
		// the tween's end value directly onto the UIWidget.
		stampClearTwAlpha.gameObject.GetComponent<UIWidget>().alpha=stampClearTwAlpha.to;
		_onEnd();
	}

	Schedule CreateActSchedule_ShowCoin() {
		return new Schedule(PlayAct_ShowCoin, SkipAct_ShowCoin);
	}

	void PlayAct_ShowCoin(System.Action _onEnd) {
		tweenCoin.ResetToBeginning();
		tweenCoin.PlayForward();
		tweenCoin.SetOnFinished(delegate() {
			_onEnd();
		});
	}

	void SkipAct_ShowCoin(System.Action _onEnd) {
		tweenCoin.enabled = false;
		tweenCoin.transform.localPosition = tweenCoin.to;
		_onEnd();
	}

	Schedule CreateActSchedule_Coin() {
		return new Schedule(PlayAct_Coin, SkipAct_Coin);
	}

	void PlayAct_Coin(System.Action _onEnd) {
		// コイン
		coin.PlayAct(_onEnd);
	}

	void SkipAct_Coin(System.Action _onEnd) {
		// コイン
		coin.SkipAct(_onEnd);
	}

	Schedule CreateActSchedule_Mission() {
		return new Schedule(PlayAct_Mission, SkipAct_Mission);
	}

	/// <summary>
	/// Play and skip both dispatch the share-image event after the mission step completes. In both
	/// cases this happens before _onEnd, so it always comes before the phase panels are swapped by
	/// the second list.
	/// </summary>
	void PlayAct_Mission(System.Action _onEnd) {
		mission.PlayAct(delegate() {
			G.DispatchEvent(EventCreator.TakeShareImage());
			_onEnd();
		});
	}

	void SkipAct_Mission(System.Action _onEnd) {
		mission.SkipAct(delegate() {
			G.DispatchEvent(EventCreator.TakeShareImage());
			_onEnd();
		});
	}

	Schedule CreateActSchedule_HidePhase_1() {
		return new Schedule(PlayAct_HidePhase_1, SkipAct_HidePhase_1);
	}

	/// <summary>
	/// After phase 1 finishes its tween, the step waits a further 0.2 seconds before ending.
	/// </summary>
	void PlayAct_HidePhase_1(System.Action _onEnd) {
		tweenScalePhase_1.enabled = true;
		EventDelegate.Set(tweenScalePhase_1.onFinished, delegate() {
			DoAfterDelay(0.2f, delegate() {
				_onEnd();
			});
		});
		tweenScalePhase_1.ResetToBeginning();
		tweenScalePhase_1.PlayForward();
	}

	void SkipAct_HidePhase_1(System.Action _onEnd) {
		tweenScalePhase_1.enabled = false;
		tweenScalePhase_1.transform.localScale = Vector3.zero;
		_onEnd();
	}

	Schedule CreateActSchedule_ShowPhase_2() {
		return new Schedule(PlayAct_ShowPhase_2, SkipAct_ShowPhase_2);
	}

	/// <summary>
	/// The object is activated here because InitPhase left phase 2 inactive at scale zero.
	/// </summary>
	void PlayAct_ShowPhase_2(System.Action _onEnd) {
		NGUITools.SetActive(tweenScalePhase_2.gameObject, true);
		tweenScalePhase_2.enabled = true;
		EventDelegate.Set(tweenScalePhase_2.onFinished, delegate() {
			_onEnd();
		});
		tweenScalePhase_2.ResetToBeginning();
		tweenScalePhase_2.PlayForward();
	}

	void SkipAct_ShowPhase_2(System.Action _onEnd) {
		NGUITools.SetActive(tweenScalePhase_2.gameObject, true);
		tweenScalePhase_2.enabled = false;
		tweenScalePhase_2.transform.localScale = Vector3.one;
		_onEnd();
	}

	Schedule CreateActSchedule_Reward() {
		return new Schedule(PlayAct_Reward, SkipAct_Reward);
	}
	
	void PlayAct_Reward(System.Action _onEnd) {
		reward.PlayAct(_onEnd);
	}
	
	void SkipAct_Reward(System.Action _onEnd) {
		reward.SkipAct(_onEnd);
	}

	Schedule CreateActSchedule_Rank() {
		return new Schedule(PlayAct_Rank, SkipAct_Rank);
	}

	void PlayAct_Rank(System.Action _onEnd) {
		rank.PlayAct(_onEnd);
	}

	void SkipAct_Rank(System.Action _onEnd) {
		rank.SkipAct(_onEnd);
	}

	Schedule CreateActSchedule_Button() {
		return new Schedule(PlayAct_Button, SkipAct_Button);
	}

	/// <summary>
	/// Unlike the characters, the button tweens are only enabled, not reset. They play on from
	/// whatever state they are in, and InitButtons disabled them without moving them. As with the
	/// characters, only element 0's finish ends the step.
	/// </summary>
	void PlayAct_Button(System.Action _onEnd) {
		for ( int i=0; i<buttonTweenList.Count; ++i ) {
			if (i == 0) {
				// 最初の要素が終わったらクリア演出を終わらせる
				EventDelegate.Set(buttonTweenList[i].onFinished, delegate() {
					_onEnd();
				});
			}
			buttonTweenList[i].enabled = true;
		}
	}

	void SkipAct_Button(System.Action _onEnd) {
		for ( int i=0; i<buttonTweenList.Count; ++i ) {
			buttonTweenList[i].enabled = false;
			buttonTweenList[i].transform.localPosition = buttonTweenList[i].to;
		}
		_onEnd();
	}

	Schedule CreateActSchedule_OpenCrazy() {
		return new Schedule(PlayAct_OpenCrazy, SkipAct_OpenCrazy);
	}
	
	void PlayAct_OpenCrazy(System.Action _onEnd) {
		panelCrazyOpen.PlayAct(_onEnd);
	}
	
	void SkipAct_OpenCrazy(System.Action _onEnd) {
		panelCrazyOpen.SkipAct(_onEnd);
	}

	Schedule CreateActSchedule_ChapterClearReward() {
		return new Schedule(PlayAct_ChapterClearReward, SkipAct_ChapterClearReward);
	}

	/// <summary>
	/// The field is cast to ResultRewardAdv, and when GetChapterClearReward returns null the step
	/// ends at once. Otherwise the popup opens after 0.1 seconds, and the step ends only when the
	/// popup's OnClosePanel fires.
	/// </summary>
	void PlayAct_ChapterClearReward(System.Action _onEnd) {
		var reward = this.reward as ResultRewardAdv;
		var _reward = reward.GetChapterClearReward();
		if (_reward == null) {
			_onEnd();
			return;
		}
		DoAfterDelay(0.1f, delegate() {
			var panel = PopupControl.OpenPopup(TYPE_POPUP.advChapterClearReward) as PanelAdvChapterClearReward;
			panel.Init(_reward);
			panel.OnClosePanel = delegate() {
				_onEnd();
			};
		});
	}

	/// <summary>
	/// Skipping runs the same path as playing, so the chapter reward popup is still shown and must
	/// be closed before the sequence continues.
	/// </summary>
	void SkipAct_ChapterClearReward(System.Action _onEnd) {
		PlayAct_ChapterClearReward(_onEnd);
	}

	Schedule CreateActSchedule_RewardAd() {
		return new Schedule(PlayAct_RewardAd, SkipAct_RewardAd);
	}

	/// <summary>
	/// rewardAd was disabled in InitRewardAd. From here on, both play and skip leave it to rewardAd
	/// to finish the step.
	/// </summary>
	void PlayAct_RewardAd(System.Action _onEnd) {
		rewardAd.PlayAct(_onEnd);
	}

	void SkipAct_RewardAd(System.Action _onEnd) {
		rewardAd.SkipAct(_onEnd);
	}
}
