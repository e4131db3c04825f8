// The "watch an ad for a reward" offer of the result screens: shown when the reply carries a "rewardAd"
// reward; watching reports WATCH_AD for the screen's ad scene and confirms the reward.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResultRewardAdBase : MonoBehaviour
{
	[SerializeField] private TYPE_AD_SCENE adScene = TYPE_AD_SCENE.gameEnd;
	[SerializeField] private WidReward widReward = null;
	[SerializeField] private UIButton btnWatch = null;
	[SerializeField] private TweenScale tweenShow = null;

	private DReward reward = null;

	public void Init(Dictionary<string, object> _json)
	{
		// Only the first entry of "rewardAd" is used; a missing key or an empty list leaves reward
		// null, and Show then keeps the offer hidden.
		List<object> _rewards = _json.Has("rewardAd") ? _json["rewardAd"] as List<object> : null;
		reward = _rewards.IsNullOrEmpty() ? null : new DReward(_rewards[0] as Dictionary<string, object>);
		if (null != reward)
		{
			widReward.Init(reward, true);
		}
		// EventDelegate.Set replaces the button's handlers instead of adding to them, so a
		// repeated Init still wires a single click.
		EventDelegate.Set(btnWatch.onClick, OnClick_Watch);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void PlayAct(Action _onEnd)
	{
		// The tween plays only when the offer is shown, and _onEnd runs at once either way, so the
		// result sequence does not wait for it.
		if (Show())
		{
			tweenShow.ResetToBeginning();
			tweenShow.PlayForward();
		}
		_onEnd();
	}

	public void SkipAct(Action _onEnd)
	{
		Show();
		_onEnd();
	}

	// offered only with a reward and an ad network that answered
	bool Show()
	{
		bool _show = null != reward && !SingletonMB<FyberManager>.instance.requestFail;
		gameObject.SetActive(_show);
		return _show;
	}

	void OnClick_Watch()
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		if (!SingletonMB<FyberManager>.instance.available)
		{
			SingletonMB<FyberManager>.instance.Reset();
		}
		SingletonMB<FyberManager>.instance.WatchAd(OnComplete_WatchAd);
	}

	void OnComplete_WatchAd(TYPE_AD_RESULT _result)
	{
		// This closes the block popup that OnClick_Watch opened, whatever the ad result.
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		// Only a successful watch is reported to the server; an error opens the ad error popup,
		// and any other result only closes the block.
		if (TYPE_AD_RESULT.success == _result)
		{
			PopupControl.ToggleMiniLoadingPopup(true);
			DRequestParam _param = new DRequestParam();
			// The scene sent is the number of the adScene value chosen for this screen.
			_param.Add("scene", (int)adScene);
			RequestUtil.Api("WATCH_AD", _param.ToForm(), OnSuccess_WatchAd, OnError_WatchAd);
		}
		else if (TYPE_AD_RESULT.error == _result)
		{
			PopupControl.OpenPopup(TYPE_POPUP.adError);
		}
	}

	void OnSuccess_WatchAd(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		// The offer hides once the server confirms, so it cannot be pressed again here.
		gameObject.SetActive(false);
		PanelAdRewardConfirm _panel = PopupControl.OpenPopup(TYPE_POPUP.adRewardConfirm) as PanelAdRewardConfirm;
		_panel.Init(reward);
	}

	void OnError_WatchAd(TYPE_ERROR_MSG _type)
	{
		// After a failed request the offer stays visible, so the player can press watch again.
		PopupControl.ToggleMiniLoadingPopup(false);
	}
}
