/*
 * Drives a reward detail popup: Init passes the reward to each child view and hides the close
 * button, Open slides the panel in, and Close slides it out and then calls back. The two-argument
 * Init also creates a reward-action object under the panel; when that exists, Close first plays it
 * toward the stored target position and only then starts the slide-out. The isClosing flag links
 * Close to the tween's finish callback, which fires after both opening and closing but ends the
 * popup only when a close is under way.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
    public int baseDepth;

    public TweenPosition tweenPos;

    public ItemTitle itemTitle;

    public ItemImage itemImage;

    public ItemIcon itemIcon;

    public ItemGrade itemGrade;

    public ItemDesc itemDesc;

    public ItemSkill itemSkill;

    public ItemZoom itemZoom;

    /// <summary>
    /// Created only by the two-argument Init; while it stays null, Close skips straight to the
    /// slide-out.
    /// </summary>
    private ItemRewardActControl rewardActControl;

    private bool isClosing;

    private DReward reward;

    private Transform tfBtnClose;

    private Vector3 rewardActFinalTargetPos = Vector3.zero;

    private Action onClose = delegate ()
    {
    };

    public void Init(DReward _reward)
    {
        this.reward = _reward;
        this.itemTitle.Init(_reward);
        this.itemImage.Init(_reward);
        this.itemIcon.Init(this.reward.type);
        this.itemGrade.Init(_reward);
        this.itemDesc.Init(_reward);
        this.itemZoom.Init(_reward);
        // The skill view is optional on this prefab; every other child view is used without a
        // check.
        if (null != this.itemSkill)
        {
            this.itemSkill.Init(_reward);
        }
        // The close button is found by path under this panel and hidden if present.
        this.tfBtnClose = base.transform.FindChild("TopBar/BtnClose");
        if (this.tfBtnClose != null)
        {
            this.tfBtnClose.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Order matters: the child views are filled first, then the reward-action object is created
    /// and the target stored for Close.
    /// </summary>
    public void Init(DReward _reward, Vector3 _rewardActFinalTargetPos)
    {
        this.Init(_reward);
        this.InitRewardActControl(_rewardActFinalTargetPos);
    }

    public void Open()
    {
        NGUITools.SetActive(base.gameObject, true);
        if (null != this.tweenPos)
        {
            this.tweenPos.enabled = true;
            this.tweenPos.ResetToBeginning();
            this.tweenPos.PlayForward();
            // The open event is sent only when a tween exists; without one the panel is just
            // activated.
            G.DispatchEvent<EUIEvent>(EventCreator.ItemInfoOpen());
        }
    }

    public void Close(Action _onClose)
    {
        // Stored before the guard, so a repeat call while closing only replaces the callback and
        // the most recent one is the one that runs.
        this.onClose = _onClose;
        if (this.isClosing)
        {
            return;
        }
        this.isClosing = true;
        if (null != this.rewardActControl)
        {
            // CloseFinally is passed as the completion callback, so the slide-out starts after the
            // reward action finishes.
            this.rewardActControl.Play(this.reward.type, this.reward.amount, this.rewardActFinalTargetPos, new Action(this.CloseFinally));
        }
        else
        {
            this.CloseFinally();
        }
    }

    private void Awake()
    {
        // Runs once, so the position the panel has at Awake becomes the tween's resting point for
        // every later open and close.
        this.InitTweenPos();
    }

    private void InitRewardActControl(Vector3 _rewardActFinalTargetPos)
    {
        // The created object is parented to this panel at its centre with unit scale, so it moves
        // and hides together with the popup.
        this.rewardActControl = ResourceUtil.CreateGameObject("LobbyKit/UI/ItemRewardActControl").GetComponent<ItemRewardActControl>();
        this.rewardActControl.transform.parent = base.transform;
        this.rewardActControl.transform.localPosition = Vector3.zero;
        this.rewardActControl.transform.localScale = Vector3.one;
        this.rewardActFinalTargetPos = _rewardActFinalTargetPos;
    }

    private void InitTweenPos()
    {
        if (null != this.tweenPos)
        {
            this.tweenPos.enabled = false;
            // Slides in from y 1500 at the same x; a panel resting at (0, 20, 0) travels from (0,
            // 1500, 0) to (0, 20, 0).
            this.tweenPos.from = new Vector3(base.transform.localPosition.x, 1500f, 0f);
            this.tweenPos.to = base.transform.localPosition;
            // Set replaces any callbacks already on onFinished, so OnFinishTweenPos is the only
            // one.
            EventDelegate.Set(this.tweenPos.onFinished, new EventDelegate.Callback(this.OnFinishTweenPos));
        }
    }

    private void CloseFinally()
    {
        // With a tween, hiding and onClose wait until the reverse play finishes and
        // OnFinishTweenPos runs; without one both happen at once.
        if (null != this.tweenPos)
        {
            this.tweenPos.enabled = true;
            this.tweenPos.PlayReverse();
            G.DispatchEvent<EUIEvent>(EventCreator.ItemInfoClose());
        }
        else
        {
            NGUITools.SetActive(base.gameObject, false);
            this.onClose();
        }
    }

    private void OnFinishTweenPos()
    {
        // The tween also finishes after Open; the flag keeps that finish from hiding the panel.
        if (this.isClosing)
        {
            this.isClosing = false;
            NGUITools.SetActive(base.gameObject, false);
            this.onClose();
        }
    }
}
