using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for the pre-game "ready" panels. It drives a fixed sequence, and subclasses fill in the
/// mode-specific requests. Opening the panel sends RequestGameReady, whose success path lets
/// HandleRequestGameReady read the "lucky" ad reward. Pressing start checks the battery, then
/// begins the battery-use animation and RequestGameStart together. The game starts only after the
/// position tween, the scale tween and the start request have each reported back. The panel also
/// offers an optional rewarded ad that grants a booster, and it listens for global start and close
/// events on G.ED.
/// </summary>
public abstract class PanelGameReadyBase : BasePanel
{
	#region serialized methods
	[SerializeField]UIButton				btnClose;
	[SerializeField]UIButton				btnStart;
	[SerializeField]GameObject				aniBatteryUse;
	
	[SerializeField]TweenPosition			readyActEndPos;
	[SerializeField]TweenScale				readyActEndScale;
	
	[SerializeField]MyCharacter3DView		cubieView;
	[SerializeField]MyPet3DView				petView;
	
	[SerializeField]MyUnitName				myUnitName;
	
	[SerializeField]List<SkillIconControl>	skillIconControlList;
	
	[SerializeField]protected BoosterBase	booster;
	
	[SerializeField]LobbyBattery			battery;
	
	[SerializeField]UIButton				btnAd;
	[SerializeField]TweenPosition			tweenAd;
	
	[SerializeField]UITexture[]				listAdTexture;
	
	[SerializeField] GameObject				cube;
	[SerializeField] Transform				coin;
	[SerializeField] Transform				pivotCoinAU;
	
	#endregion
	
	/// <summary>
	/// Popup opened in place of starting when CheckBattery fails. Subclasses set it in
	/// InitBatteryPopupType.
	/// </summary>
	protected TYPE_POPUP batteryPopupType;
	
	/// <summary>
	/// One of three completion flags. CheckReadyActEnd starts the game only when all three are
	/// true, in whatever order they arrive.
	/// </summary>
	bool _readyActEnd_Pos;
	bool _readyActEnd_Scale;
	bool _readyActEnd_Request;
	
	DReward					adReward;
	/// <summary>
	/// Coin total saved just before the WATCH_AD request. It is passed to booster.SyncCoin on both
	/// success and error.
	/// </summary>
	int						coinBeforeRequestAdReward;

	protected abstract	void InitGameMode();
	protected abstract	void InitBatteryPopupType();
	
	protected abstract	void RequestGameReady();
	protected abstract	void RequestGameStart();
	
	protected abstract	void HandleRequestGameStart(Dictionary<string, object> _json);

	protected abstract	void StartGame();
	
	public override void Close()
	{
		// The G.ED null check lets Close run while the global dispatcher is gone. OnDestroy
		// repeats the removal for panels destroyed without Close.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_GAME_START_BTN, 		  	OnClickGameStartBtn);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_GAME_READY_BTN_CLOSE, 		OnClickGameReadyBtnClose);
		}

		booster.Clear();
		DestroyWithTween();
	}
	
	protected override void InitPanel()
	{
		autoStartTween = false;

		// The ready request goes out before the buttons and views are set up. Its response is only
		// handled after the tween completes.
		RequestGameReady();
		
		EventDelegate.Set(btnClose.onClick, new EventDelegate.Callback(OnClick_Close));
		EventDelegate.Set(btnStart.onClick, new EventDelegate.Callback(OnClick_Start));
		EventDelegate.Set(readyActEndPos.onFinished, new EventDelegate.Callback(OnReadyActEnd_Pos));
		EventDelegate.Set(readyActEndScale.onFinished, new EventDelegate.Callback(OnReadyActEnd_Scale));
		
		// Lets other UI start or close this panel through global events. The handlers simply
		// forward to the button handlers.
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_GAME_START_BTN, 				OnClickGameStartBtn);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_GAME_READY_BTN_CLOSE, 			OnClickGameReadyBtnClose);
		
		cubieView.Init();
		petView.Init();
		myUnitName.Init();
		
		InitSkillIconControl();
		
		InitAdButton();
		
		InitGameMode();
		InitBatteryPopupType();
		InitBattery();

		base.InitPanel();

		StartTweenDelay(delegate{
		});
	}
	
	void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_GAME_START_BTN, 		  	OnClickGameStartBtn);
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_GAME_READY_BTN_CLOSE, 		OnClickGameReadyBtnClose);
		}
	}

	public override void LazyStart()
	{
		base.LazyStart();	
		OnShow();
	}
	
	protected virtual void OnShow()
	{
		
	}
	
	#region request server
	protected virtual void HandleRequestGameReady(Dictionary<string, object> _json)
	{
		InitAdReward(_json);
	}
	
	protected void InitBooster()
	{
		booster.Init();
	}
	
	private void InitBattery()
	{
		if (null != battery)
			battery.SetBatteryType(GetBatteryType());
	}
	
	private void InitSkillIconControl()
	{
		for(int i=0; i<skillIconControlList.Count; i++)
		{
			skillIconControlList[i].Init();
		}
	}

	private void InitAdButton()
	{		
		for(int i=0; i<listAdTexture.Length; i++)
		{
			listAdTexture[i].gameObject.SetActive(false);
		}
		
		// Hides every ad texture, then shows one picked by random index. listAdTexture must
		// therefore hold at least as many entries as that index can reach.
		listAdTexture[NGUITools.RandomRange(0, 6)].gameObject.SetActive(true);
		
		
		// The ad button is hidden before stage 17 is unlocked, or when the player already has at
		// least one each of booster1, booster2 and booster3.
		if ( G.ME.lastUnlockStageID < 17
			|| ( G.ME.GetItemCount(TYPE_REWARD.booster1) > 0
				&& G.ME.GetItemCount(TYPE_REWARD.booster2) > 0
				&& G.ME.GetItemCount(TYPE_REWARD.booster3) > 0 ) )
		{
			btnAd.gameObject.SetActive(false);
			return;
		}
		
		if (SingletonMB<FyberManager>.instance.requestFail)
		{
			btnAd.gameObject.SetActive(false);
		}
		else
		{
			tweenAd.ResetToBeginning();
			tweenAd.PlayForward();
			btnAd.gameObject.SetActive(true);
			EventDelegate.Set(btnAd.onClick, new EventDelegate.Callback(OnClick_Ad));
		}
	}
	
	private void HideAdButton()
	{
		btnAd.gameObject.SetActive(false);
	}
	
	private void InitAdReward(Dictionary<string, object> _json)
	{
		var arrRewards = _json["lucky"] as List<object>;
		// "lucky" must be present in the ready response. An empty list hides the button, and
		// otherwise only its first reward is kept.
		if (arrRewards.IsNullOrEmpty())
		{
			HideAdButton();
			return;
		}
		
		adReward = new DReward( arrRewards[0] as Dictionary<string, object> );
	}
	
	private void OnClick_Ad()
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		
		// The block popup stays until OnComplete_WatchAd, so input is blocked while the ad plays.
		AnalyticService.TrackWatch("ready", string.Empty);
		
		bool fill = SingletonMB<FyberManager>.instance.available;
		// An ad manager with no fill available is reset before WatchAd is tried.
		if (fill == false)
			SingletonMB<FyberManager>.instance.Reset();
		SingletonMB<FyberManager>.instance.WatchAd(OnComplete_WatchAd);
	}
	private void OnComplete_WatchAd(TYPE_AD_RESULT _result)
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		
		if (_result == TYPE_AD_RESULT.success)
		{
			PopupControl.ToggleMiniLoadingPopup(true);
			
			coinBeforeRequestAdReward = G.MONEY.coin;
			var param = new DRequestParam();
			// The scene value 11 tells the WATCH_AD request where the ad was watched.
			param.Add ("scene", 11);
			RequestUtil.Api ("WATCH_AD",
			                 param.ToForm(),
			                 OnSuccess_RequestAdReward,
							 OnError_RequestAdReward);
		}
		else if (_result == TYPE_AD_RESULT.error)
		{
			PopupControl.OpenPopup(TYPE_POPUP.adError);
		}
	}
	private void OnSuccess_RequestAdReward(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		AnalyticService.TrackWatchComplete("ready", string.Empty);
		
		btnAd.gameObject.SetActive(false);

		var panel = PopupControl.OpenPopup(TYPE_POPUP.adRewardConfirm, this.gameObject) as PanelAdRewardConfirm;
		
		panel.Init(adReward);
		// The booster is rebuilt only once the confirm popup closes. It resyncs coins from the
		// saved value, then updates the count for the reward type granted.
		panel.OnClosePanel = delegate{
			booster.SyncCoin(coinBeforeRequestAdReward);
			booster.Clear();
			booster.UpdateAmount(adReward.type);
			booster.Refresh();
		};
	}
	private void OnError_RequestAdReward(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		booster.SyncCoin(coinBeforeRequestAdReward);
		booster.Refresh();
	}
	#endregion
	
	#region // get method
	protected virtual TYPE_BATTERY GetBatteryType()
	{
		return TYPE_BATTERY.normal;
	}
	
	protected virtual bool CheckBattery()
	{
		// Checks the count for G.batteryType, which need not be the type GetBatteryType returns
		// for this panel.
		return (0 < G.BATTERY.GetCount(G.batteryType));
	}
	#endregion
	
	private void InitGameReadyActor()
	{
		if (null == battery)
			return;
		
		// Both points are converted into the tween parent's local space. The position tween then
		// flies the icon from the battery icon to the start button. With no battery the tween
		// keeps its serialized endpoints.
		Vector3 startPos = readyActEndPos.transform.parent.InverseTransformPoint(battery.GetIconWorldPos());
		Vector3 endPos = readyActEndPos.transform.parent.InverseTransformPoint(btnStart.transform.position);
		
		readyActEndPos.transform.localPosition = startPos;
		readyActEndPos.from = startPos;
		readyActEndPos.to = endPos;
		
	}
	
	#region request callback
	protected void OnSuccess_RequestGameReady(Dictionary<string, object> _json)
	{
		DoAfterTweenCompleted(delegate {
			PopupControl.ToggleMiniLoadingPopup(false);
			HandleRequestGameReady(_json);
		});
	}
	
	protected void  OnSuccess_RequestGameStart(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		// The block popup opened here stays until CheckReadyActEnd closes it, so no input gets in
		// between the start response and the game start.
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		HandleRequestGameStart(_json);
		
		readyActEndScale.PlayForward();
		
		_readyActEnd_Request = true;
		CheckReadyActEnd();
	}
	
	protected void OnError(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		// A failed ready or start request removes the panel at once, with no closing tween.
		DestroyWithoutTween();
	}
	#endregion
	
	#region simulation methods
	protected virtual void ActGameReady()
	{
		InitGameReadyActor();
		
		NGUITools.SetActive(aniBatteryUse.gameObject, true);
	}
	#endregion
	
	#region event method
	private void OnReadyActEnd_Pos()
	{
		_readyActEnd_Pos = true;
		CheckReadyActEnd();
	}
	private void OnReadyActEnd_Scale()
	{
		_readyActEnd_Scale = true;
		CheckReadyActEnd();
	}
	
	private void CheckReadyActEnd()
	{
		if (_readyActEnd_Pos && _readyActEnd_Scale && _readyActEnd_Request)
		{
			PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
			
			// Booster save data is cleared just before StartGame, after the start request has
			// carried the booster choice.
			booster.ClearSaveData();
			
			StartGame();
		}
	}
	
	private void OnClick_Close()
	{
		Close();
	}

	private void OnClick_Start()
	{
		// Without a battery the start sequence never begins, and the battery popup opens instead.
		if (!CheckBattery())
		{
			PopupControl.OpenPopup(batteryPopupType, owner, historyWithMe);
			return;
		}

		// The animation is started before the request, so the tween flags and the request flag can
		// finish in either order.
		ActGameReady();
		RequestGameStart();
	}
	
	private void OnClickGameStartBtn(EUIEvent _e)
	{
		OnClick_Start ();
	}
	
	private void OnClickGameReadyBtnClose(EUIEvent _e)
	{
		OnClick_Close ();
	}
	#endregion
}
