/*
 * Runs a reward wheel. On open it shuffles the spin item indices into the wheel slots.
 * SetSpinState then shows one of three things: a free-spin button, an ad-spin button with the
 * ticket count, or a countdown that polls G.SPIN until a timer ends and asks the server again. A
 * spin sends SPIN_GET, the returned rid chooses the slot the DOTween rotation lands in, and the
 * end callback opens the reward confirm popup. An ad spin first plays an ad, reports it with
 * WATCH_AD, then refreshes the state and tries a normal spin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PanelRewardSpin : BasePanel
{
	private enum RemainType
	{
		free,
		ad,
		shortTime,
	}

    /// <summary>
    /// Full turns added before the target angle.
    /// </summary>
    [SerializeField] private int spinCount = 5;
    /// <summary>
    /// Length of the rotation tween in seconds.
    /// </summary>
    [SerializeField] private float spinDuration = 8.2f;
    [SerializeField] private Ease ease = Ease.OutElastic;

    /// <summary>
    /// The tween rotates wheel, and LateUpdate copies that rotation to wheelUI every frame.
    /// </summary>
    [SerializeField] private Transform wheel;
    [SerializeField] private Transform wheelUI;
    [SerializeField] private GameObject vfxPaper;
    [SerializeField] private UIWidget widShining;

    [SerializeField] private UIButton btnClose;
    [SerializeField] private UIWidget btnSpin;
    [SerializeField] private UIButton btnSpinAd;
    [SerializeField] private UIWidget btnSpinGuide;

    [SerializeField] private GameObject remainTimeRoot;
    [SerializeField] private UILabel lblRemainTime;

    [SerializeField] private GameObject adWait;
    [SerializeField] private GameObject adCountRoot;
    [SerializeField] private UILabel lblAdCount;

    /// <summary>
    /// Wheel slots, indexed in the same order as rewardIds.
    /// </summary>
    [SerializeField] private List<ItemSpinWheel> items;

    [SerializeField] private SpinArrowHitSoundPlayer spinSoundPlayer;
    [SerializeField] private List<Transform> soundTriggerList;
    [SerializeField] private Transform firstSoundTrigger;

    /// <summary>
    /// rewardIds[n] is the index into G.SPIN.items shown in slot n.
    /// </summary>
    private List<int> rewardIds;
    /// <summary>
    /// First reward from the latest SPIN_GET reply; it is handed to the confirm popup.
    /// </summary>
    private DReward spinReward;
    /// <summary>
    /// Handle of the running countdown, so it can be stopped before another starts.
    /// </summary>
    private Coroutine coroutineRemainChecker;
    private Sequence tween;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        spinSoundPlayer.Init(soundTriggerList, firstSoundTrigger);

        base.InitPanel();

        StartTweenDelay(() =>
        {
            EventDelegate.Set(btnSpinAd.onClick, OnClick_Ad);
            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            SetSpinState();

            vfxPaper.SetActive(false);
            NGUITools.SetActive(widShining.gameObject, false);

            // Builds a shuffled permutation of the item indices. With 8 items it might become
            // [3,0,7,...], so slot 0 shows item 3; the items list must have at least as many
            // entries.
            rewardIds = new List<int>();
            for (var n = 0; n < G.SPIN.items.Count; ++n)
            {
                rewardIds.Add(n);
            }
            rewardIds.Shuffle();

            for (var n = 0; n < rewardIds.Count; ++n)
            {
                var rewardId = rewardIds[n];
                items[n].Init(G.SPIN.items[rewardId]);
            }
        });
    }

    private void SetSpinState()
    {
        // Everything is hidden first, so only the branch taken below decides what is visible.
        NGUITools.SetActive(btnSpin.gameObject, false);
        NGUITools.SetActive(btnSpinAd.gameObject, false);
        NGUITools.SetActive(adWait, false);
        NGUITools.SetActive(btnSpinGuide.gameObject, false);
        adCountRoot.SetActive(false);
        HideSpinRemainTime();

        // A free spin needs both the free money type and a count above zero.
        var freeSpin = G.SPIN.moneyType == TYPE_MONEY.free && G.SPIN.info.count > 0;
        if (freeSpin == true)
        {
            NGUITools.SetActive(btnSpin.gameObject, true);
            NGUITools.SetActive(btnSpinGuide.gameObject, true);
            return;
        }

        var spinByAd = CanSpinByAd();
        if (spinByAd == true)
        {
            // 광고 불가능 
            var isAvailableAdPlatform = SingletonMB<FyberManager>.instance.requestFail;
            if (isAvailableAdPlatform == true)
            {
                ShowSpinRemainTime(RemainType.free);
                NGUITools.SetActive(adWait.gameObject, true);
                return;
            }
            else
            {
                adCountRoot.SetActive(true);
                lblAdCount.text = GetAdCount().ToString();
                NGUITools.SetActive(btnSpinGuide.gameObject, true);
                NGUITools.SetActive(btnSpinAd.gameObject, true);
                return;
            }
        }

        // Reached when neither a free spin nor an ad spin with tickets is possible.
        ShowSpinRemainTime(RemainType.free);
        NGUITools.SetActive(adWait.gameObject, true);
    }

    private float GetRemainToNextFree()
    {
        // Returns seconds only for the ad money type with a positive timer. Otherwise it returns
        // 0, which ends the countdown on its first check.
        return (G.SPIN.moneyType == TYPE_MONEY.ad && G.SPIN.info.remainTime > 0) ? G.SPIN.info.remainTime : 0;
    }

    private float GetRemainToNextAd()
    {
        return (G.SPIN.moneyType == TYPE_MONEY.ad && G.SPIN.info.remainTimeAd > 0) ? G.SPIN.info.remainTimeAd : 0;
    }

    private float GetShortRemainBetweenFreeAndAd()
    {
        // Takes the smaller timer, so remainTime 120 and remainTimeAd 30 give 30.
        var min = Mathf.Min(G.SPIN.info.remainTime, G.SPIN.info.remainTimeAd);
        return (G.SPIN.moneyType == TYPE_MONEY.ad && min > 0) ? min : 0;
    }

    private bool CanSpinByAd()
    {
        return G.SPIN.moneyType == TYPE_MONEY.ad && GetAdCount() > 0;
    }

    private int GetAdCount()
    {
        return G.AD_TICKET.GetCount(TYPE_REWARD.spin4H);
    }

    private void ShowSpinRemainTime(RemainType _remainType)
    {
        NGUITools.SetActive(remainTimeRoot.gameObject, true);

        // Stops the previous countdown so only one coroutine writes the label.
        if (coroutineRemainChecker != null)
        {
            StopCoroutine(coroutineRemainChecker);
        }
        coroutineRemainChecker = StartCoroutine(CheckSpinRemainTime(_remainType));
    }

    private void HideSpinRemainTime()
    {
        NGUITools.SetActive(remainTimeRoot.gameObject, false);

        if (coroutineRemainChecker != null)
        {
            StopCoroutine(coroutineRemainChecker);
        }
    }

    /// <summary>
    /// Polls the chosen timer every half second. At zero it shows 00:00:00, asks the server and
    /// exits; a successful reply reruns SetSpinState, which may start a new countdown.
    /// </summary>
    private IEnumerator CheckSpinRemainTime(RemainType _remainType)
    {
        var _remainTime = 0.0f;
        while (true)
        {
            if (_remainType == RemainType.free)
            {
                _remainTime = GetRemainToNextFree();
            }
            else if (_remainType == RemainType.ad)
            {
                _remainTime = GetRemainToNextAd();
            }
            else
            {
                _remainTime = GetShortRemainBetweenFreeAndAd();
            }

            if (0.0f < _remainTime)
            {
                lblRemainTime.text = TimeUtil.ConvertTime(_remainTime);
            }
            else
            {
                lblRemainTime.text = "00:00:00";
                RequestRemainTimeEndNotice();
                break;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void RequestRemainTimeEndNotice()
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        RequestUtil.Api("BATTREY_CHECK", OnSuccess_RequestRemainTimeEndNotice, OnError_RequestRemainTimeEndNotice);
    }

    private void OnSuccess_RequestRemainTimeEndNotice(Dictionary<string, object> _json)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        // Rebuilds the buttons from G.SPIN once the check succeeds.
        SetSpinState();
    }

    private void OnError_RequestRemainTimeEndNotice(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        // A failed check closes the panel.
        OnClick_Close();
    }

    private void LateUpdate()
    {
        wheelUI.rotation = wheel.rotation;
    }

    public void OnClick_Close()
    {
        Close();
    }

    public void OnClick_Spin()
    {
        // The ad path also calls this, so a spin happens only while the count is positive.
        if (G.SPIN.info.count > 0)
        {
            ProcSpin();
        }
    }

    private void ProcSpin()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        NGUITools.SetActive(btnSpin.gameObject, false);
        NGUITools.SetActive(btnSpinGuide.gameObject, false);
        // The close button stays hidden until AnimSpin_End or the error handler shows it again.
        NGUITools.SetActive(btnClose.gameObject, false);

        RequestUtil.Api("SPIN_GET", ProcSpin_Complete, ProcSpin_Error);
    }

    private void ProcSpin_Error(TYPE_ERROR_MSG _type)
    {
        NGUITools.SetActive(btnClose.gameObject, true);
        PopupControl.ToggleMiniLoadingPopup(false);
        // Shows the close button again, then closes the panel anyway.
        DestroyWithTween();
    }

    private void ProcSpin_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // Without an rid there is nothing to animate, so the panel closes.
        if (_json.Has("rid") == true)
        {
            AnalyticService.TrackUse("SPIN", 1, string.Empty);
            if (_json.Has("reward"))
            {
                var rewards = new List<DReward>();
                foreach (var data in _json["reward"] as List<object>)
                {
                    rewards.Add(new DReward(data as Dictionary<string, object>));
                }
                // Only the first reward is kept; if there is no reward key, spinReward keeps its
                // previous value.
                spinReward = rewards[0];
            }
            AnimSpin(int.Parse(_json["rid"].ToString()));
        }
        else
        {
            OnClick_Close();
        }
    }

    private void AnimSpin(int _result)
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        // Counts the rid's position from the end of rewardIds. With 8 ids and the rid at position
        // 2, the result is 8 - 3 = 5; the last position gives 0.
        var rewardIndex = (rewardIds.Count - (rewardIds.IndexOf(_result) + 1));

        vfxPaper.SetActive(false);
        NGUITools.SetActive(widShining.gameObject, false);

        // Resetting the rotation makes finalAngle an absolute target.
        wheel.rotation = Quaternion.identity;
        // Upper bounds of eight 45-degree sectors.
        var angles = new float[] { 45.0f, 90.0f, 135.0f, 180.0f, 225.0f, 270.0f, 315.0f, 360.0f };
        var angle = 0.0f;
        if (rewardIndex > 0)
        {
            // Picks a random angle inside the sector, so rewardIndex 5 lands between 225 and 270.
            angle = angles[rewardIndex - 1] + (UnityEngine.Random.value * (angles[rewardIndex] - angles[rewardIndex - 1]));
        }
        else
        {
            // rewardIndex 0 lands between 0 and 45.
            angle = UnityEngine.Random.value * angles[rewardIndex];
        }
        // With spinCount 5 and an angle of 240, the target is 1800 + 240 + 45 = 2085 degrees.
        var finalAngle = (spinCount * 360.0f) + angle + 45.0f;

        // Runs once; AnimSpin_End runs on completion and closes the block popup opened above.
        tween = DOTween.Sequence()
            .SetLoops(1, LoopType.Yoyo)
            .OnComplete(AnimSpin_End);

        // FastBeyond360 keeps the full turns instead of taking the shortest path.
        tween.Insert(0.0f, wheel.DORotate(new Vector3(0.0f, 0.0f, finalAngle), spinDuration, RotateMode.FastBeyond360).SetEase(ease));
        tween.Play();

        spinSoundPlayer.Play();
    }

    private void AnimSpin_End()
    {
        NGUITools.SetActive(btnClose.gameObject, true);
        vfxPaper.SetActive(true);
        NGUITools.SetActive(widShining.gameObject, true);
        // Refreshes the buttons for the next spin.
        SetSpinState();

        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        var PanelConfirm = PopupControl.OpenPopup(TYPE_POPUP.spinRewardConfirm, this.gameObject) as PanelSpinRewardConfirm;
        PanelConfirm.Init(spinReward);

    }

    private void OnClick_Ad()
    {
        WatchAd();
    }

    private void WatchAd()
    {
        // The block popup stays until a failed ad result or the WATCH_AD reply closes it.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        AnalyticService.TrackWatch("SPIN", string.Empty);

        var isAvailable = SingletonMB<FyberManager>.instance.available;
        if (isAvailable == false)
        {
            // The manager is reset when it reports no availability, before the ad is requested.
            SingletonMB<FyberManager>.instance.Reset();
        }
        SingletonMB<FyberManager>.instance.WatchAd(OnComplete_WatchAd);
    }

    private void OnComplete_WatchAd(TYPE_AD_RESULT _result)
    {
        if (_result == TYPE_AD_RESULT.success)
        {
            RequestSpinFromAd();
        }
        else
        {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            // Only an error opens adError; other failed results just remove the block.
            if (_result == TYPE_AD_RESULT.error)
            {
                PopupControl.OpenPopup(TYPE_POPUP.adError, this.gameObject);
            }
        }
    }

    private void RequestSpinFromAd()
    {
        var requestParam = new DRequestParam();
        // The scene value is sent as given.
        requestParam.Add("scene", 5);

        RequestUtil.Api("WATCH_AD", requestParam.ToForm(), OnSuccess_RequestSpinFromAd, OnError_RequestSpinFromAd);
    }

    private void OnSuccess_RequestSpinFromAd(Dictionary<string, object> _json)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        AnalyticService.TrackWatchComplete("SPIN", string.Empty);
        SetSpinState();
        // Spins only if the refreshed count is above zero.
        OnClick_Spin();
    }

    private void OnError_RequestSpinFromAd(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        // A failed report closes the panel.
        Close();
    }
}
