/*
 * Runs the slot-machine reward screen from one spin result. OnClick_Spin stores the result id and
 * coin base, then SetSpinResult picks three reel faces and the payout. Invoke timers then drive
 * the rest in order: the fall effect at 0.85 s, the reels at 1.5 s, the payout display 3.0 s after
 * that, and finally the title, result, rank and buttons. The reel sequences, the payout fields and
 * the curSpinEnd counter are shared across these timed calls, so each step relies on the one
 * before it having set them.
 */
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

public class SLOTSTAGE : MonoBehaviour
{
	// widgets on the screen
	[SerializeField]
	private UIWidget widResult;
	[SerializeField]
	private UIWidget widRank;
	[SerializeField]
	private UIWidget widButtons;

	// reel
	[SerializeField]
	private Transform wheel1;
	[SerializeField]
	private Transform wheel2;
	[SerializeField]
	private Transform wheel3;

	[SerializeField]
	private GameObject wheel1iconStop;
	[SerializeField]
	private GameObject wheel2iconStop;
	[SerializeField]
	private GameObject wheel3iconStop;

	// animation for reel
	[SerializeField]
	private Animation slotAni;

	// vfx paper
	[SerializeField]
	private GameObject vfxPaper;

	// animation for showing coin amount on the reel
	[SerializeField]
	private UIWidget widShining;

	// slot out amount indicator
	[SerializeField]
	private GameObject[] slotOutAnis;
	[SerializeField]
	private UIWidget[] slotOutWidgets;
	[SerializeField]
	private UIWidget slotSpinWidget;
	[SerializeField]
	private UIWidget widSlotOutShow;
	[SerializeField]
	private NumberPlusActor npaSlotOutAmt;
	[SerializeField]
	private UISprite sprSlotOutIcon;
	[SerializeField]
	private UISprite sprSlotOutIconShadow;

	// sfx
	[SerializeField]
	private AudioSource sfxWheel;
	[SerializeField]
	private AudioSource sfxPrize;
	[SerializeField]
	private AudioSource sfxSlotOut;
	[SerializeField]
	private AudioSource sfxSwoop;

	// vfx
	[SerializeField]
	private AudioSource sfxSlotFall;
	[SerializeField]
	private GameObject vfxFallEffect;

	// UI
	[SerializeField]
	private NumberPlusActor coinPlusActor;
	[SerializeField]
	private NumberPlusActor gemPlusActor;

	[SerializeField]
	private GameObject objTitleBar;

	// spin attributes
	[SerializeField]
	private int spinCount = 3;
	[SerializeField]
	private float spinDuration = 1.8f;
	[SerializeField]
	private EaseType ease = EaseType.EaseOutElastic;

	/// <summary>
	/// 1-based result id from OnClick_Spin; DoCoinOut subtracts one to pick the matching payout
	/// animation and widget.
	/// </summary>
	private int spinResultId = 0;
	private int rewardId1 = 0;
	private int rewardId2 = 0;
	private int rewardId3 = 0;
	private int getCoinAmt = 0;
	private int rewardCoinAmt = 0;
	private int rewardGemAmt = 0;
	/// <summary>
	/// Counts finished reel sequences across all three wheels; Spin_End uses it to stop the wheel
	/// sound.
	/// </summary>
	private int curSpinEnd = 0;

	/// <summary>
	/// Holds the most recently started reel sequence, which after DoSpin is wheel3's, the last one
	/// to finish.
	/// </summary>
	private Sequence tween;


	void Awake()
	{
		vfxPaper.SetActive(false);
		NGUITools.SetActive(widShining.gameObject, false);
		NGUITools.SetActive(widResult.gameObject, false);
		NGUITools.SetActive(widRank.gameObject, false);
		NGUITools.SetActive(widButtons.gameObject, false);
		NGUITools.SetActive(widSlotOutShow.gameObject, false);
	}

	// called when a user click to spin
	// check _result to know result
	public void OnClick_Spin(int _result, int _amtCoin)
	{
		// _result must be 1 to 12, because SetSpinResult and DoCoinOut index arrays with _result -
		// 1 and throw outside that range.
		spinResultId = _result;

		getCoinAmt = _amtCoin;
		// Rewards are fixed before any animation, so the reels are already set to land on the
		// chosen faces.
		SetSpinResult(_result);

		// Both delays count from this click, so the fall effect plays 0.65 s before the reels
		// start.
		Invoke("DoSpin", 1.5f);
		Invoke("ShowFallEffect", 0.85f);
	}

	private void ShowFallEffect()
	{
		sfxSlotFall.Play();
		NGUITools.SetActive(vfxFallEffect.gameObject, true);
	}

	// set rewards
	private void SetSpinResult(int _res)
	{
		// reward types
		// 1 ~ 6 : coin
		// 7 : 76X
		// 8 : 776X
		// 9 : 1 gem
		// 10 : 10 gem
		// 11 : 100 gem
		int[,] reward = new int[12, 3] { { 1, 1, 5 }, { 1, 5, 2 }, { 2, 2, 5 }, { 5, 2, 3 }, { 1, 3, 2 }, { 5, 6, 1 }, { 5, 6, 6 }, { 6, 6, 6 }, { 5, 1, 4 }, { 4, 4, 5 }, { 4, 4, 4 }, { 5, 5, 5 } };
		// Each row holds the three faces shown for one result. The shuffle only changes which
		// wheel shows which face, so result 7 always shows faces 5, 6 and 6 in some order.
		List<int> rewards = new List<int>();
		rewards.Add(reward[_res - 1, 0]);
		rewards.Add(reward[_res - 1, 1]);
		rewards.Add(reward[_res - 1, 2]);

		rewards.Shuffle();

		rewardId1 = rewards[0];
		rewardId2 = rewards[1];
		rewardId3 = rewards[2];

		// Results 1 to 8 multiply the coin base; for example, a base of 100 with result 7 gives
		// 7600 coins. Results 9 to 11 give a fixed number of gems, and any other value, including
		// row 12, gives no coins.
		if (_res == 1)
		{
			rewardCoinAmt = getCoinAmt;
		}
		else if (_res == 2)
		{
			rewardCoinAmt = getCoinAmt * 2;
		}
		else if (_res == 3)
		{
			rewardCoinAmt = getCoinAmt * 3;
		}
		else if (_res == 4)
		{
			rewardCoinAmt = getCoinAmt * 4;
		}
		else if (_res == 5)
		{
			rewardCoinAmt = getCoinAmt * 5;
		}
		else if (_res == 6)
		{
			rewardCoinAmt = getCoinAmt * 6;
		}
		else if (_res == 7)
		{
			rewardCoinAmt = getCoinAmt * 76;
		}
		else if (_res == 8)
		{
			rewardCoinAmt = getCoinAmt * 776;
		}
		else if (_res == 9)
		{
			rewardGemAmt = 1;
		}
		else if (_res == 10)
		{
			rewardGemAmt = 10;
		}
		else if (_res == 11)
		{
			rewardGemAmt = 100;
		}
		else
		{
			rewardCoinAmt = 0;
		}
	}


	public void DoSpin()
	{
		// start wheel spin
		if (tween == null || tween.isComplete)
		{
			// Each wheel gets one more turn and 0.4 s more than the one before it, so the wheels
			// stop one after another at 1.8, 2.2 and 2.6 s.
			Spin(wheel1, spinCount, rewardId1, spinDuration);
			Spin(wheel2, spinCount + 1, rewardId2, spinDuration + 0.4f);
			Spin(wheel3, spinCount + 2, rewardId3, spinDuration + 0.8f);
		}

		// initiate a funcition that shows amount and items given to the user
		Invoke("DoCoinOut", spinDuration + 1.2f);
	}

	private void DoCoinOut()
	{
		// Only the animation and widget at index spinResultId - 1 stay active, so both arrays need
		// at least as many entries as the highest result id.
		for(int i = 0; i < slotOutAnis.Length; i++)
		{
			slotOutAnis[i].gameObject.SetActive(false);
		}
		slotOutAnis[spinResultId - 1].gameObject.SetActive(true);

		Animation slotOutAni = slotOutAnis[spinResultId - 1].gameObject.GetComponent<Animation>();
		slotOutAni.Play();

		for(int i = 0; i < slotOutWidgets.Length; i++)
		{
			NGUITools.SetActive(slotOutWidgets[i].gameObject, false);
		}
		NGUITools.SetActive(slotOutWidgets[spinResultId - 1].gameObject, true);

		NGUITools.SetActive(slotSpinWidget.gameObject, false);

		// Gems are checked before coins, so a gem result always shows the gem icon.
		if (rewardGemAmt > 0)
		{
			sprSlotOutIcon.spriteName = "Icon_Gem";
			sprSlotOutIconShadow.spriteName = "Icon_Gem";

			NGUITools.SetActive(widSlotOutShow.gameObject, true);
			npaSlotOutAmt.Init(0f);

			sfxSlotOut.Play();
			npaSlotOutAmt.Plus(rewardGemAmt * 1f, delegate ()
			{
				sfxSlotOut.Stop();
			});

			sfxSwoop.Play();
			// Integer division before clamping: 100 gems gives 1, which is clamped up to 2 s; 5000
			// coins gives 5, which is clamped down to 4 s.
			Invoke("SlotRewardOutEnd", Mathf.Clamp(rewardGemAmt / 100, 2, 4));

			gemPlusActor.Plus(rewardGemAmt);
		}
		else if (rewardCoinAmt > 0)
		{
			sprSlotOutIcon.spriteName = "Icon_Coin";
			sprSlotOutIconShadow.spriteName = "Icon_Coin";

			NGUITools.SetActive(widSlotOutShow.gameObject, true);
			npaSlotOutAmt.Init(0f);

			sfxSlotOut.Play();
			npaSlotOutAmt.Plus(rewardCoinAmt * 1f, delegate ()
			{
				sfxSlotOut.Stop();
			});

			sfxSwoop.Play();
			Invoke("SlotRewardOutEnd", Mathf.Clamp(rewardCoinAmt / 1000, 2, 4));

			coinPlusActor.Plus(rewardCoinAmt);
		}
		else
		{
			// With nothing paid out, the payout display is skipped and the end screen follows
			// straight away.
			SlotRewardOutEnd();
		}
	}

	private void SlotRewardOutEnd()
	{
		UITweener tp = widSlotOutShow.GetComponent<TweenPosition>();
		// Plays the slide-in tween backwards, so the payout panel moves back out.
		tp.PlayReverse();

		sfxSwoop.Play();

		// Title and result appear 0.1 s after the panel starts leaving, then rank and buttons at
		// 0.3 s.
		Invoke("ShowTitle", 0.1f);
		Invoke("ShowResult", 0.1f);
		Invoke("ShowRank", 0.3f);
		Invoke("ShowButtons", 0.3f);
	}


	// called each slot spin
	private void Spin(Transform wheel, int spinCount, int rewardId, float spinDurationTotal)
	{
		slotAni.Play("Lever");
		vfxPaper.SetActive(false);

		sfxWheel.Play();

		NGUITools.SetActive(widShining.gameObject, false);

		// The wheel is reset before tweening because the rotation below is relative. Without the
		// reset, the stop angle would add onto the last spin's angle.
		wheel.localRotation = Quaternion.identity;

		// Faces are clamped to 1 to 6, one every 60 degrees. Face 4 with 3 turns rotates 3 × 360 +
		// 180 = 1260 degrees about X.
		if (rewardId < 1)
		{
			rewardId = 1;
		}
		if (rewardId > 6)
		{
			rewardId = 6;
		}
		float[] rewardAngle = new float[] { 0, 60, 120, 180, 240, 300 };

		float angle = 0f;
		if (rewardId > 0)
		{
			angle = rewardAngle[rewardId - 1];
		}

		float spinAngle = spinCount * 360 + angle;

		// A one-loop Yoyo plays once forward; Spin_End runs when each wheel finishes.
		tween = new Sequence(new SequenceParms()
			.Loops(1, LoopType.Yoyo)
			.OnComplete(Spin_End));

		tween.Insert(0f, HOTween.To(wheel, spinDurationTotal, new TweenParms()
			.Prop("localRotation", new Vector3(spinAngle, 0, 0), true)
			.Ease(ease)));

		tween.Play();
	}

	private void Spin_End(TweenEvent _e)
	{
		sfxPrize.Play();
		vfxPaper.SetActive(true);

		NGUITools.SetActive(widShining.gameObject, true);

		curSpinEnd++;

		// The wheel sound stops once the second wheel finishes; the prize sound and effects play
		// for every wheel.
		if (curSpinEnd > 1)
		{
			sfxWheel.Stop();
		}
	}


	private void ChangeIconToSpin()
	{
		wheel1iconStop.gameObject.SetActive(false);
		wheel2iconStop.gameObject.SetActive(false);
		wheel3iconStop.gameObject.SetActive(false);
	}

	private void ChangeIconToStop()
	{
		wheel1iconStop.gameObject.SetActive(true);
		wheel2iconStop.gameObject.SetActive(true);
		wheel3iconStop.gameObject.SetActive(true);
	}

	// show off reel
	private void ShowOffSlot()
	{
		NGUITools.SetActive(this.gameObject, false);
	}

	private void ShowTitle()
	{
		NGUITools.SetActive(objTitleBar, true);
	}

	private void ShowResult()
	{
		NGUITools.SetActive(widResult.gameObject, true);
	}

	private void ShowRank()
	{
		NGUITools.SetActive(widRank.gameObject, true);
	}

	private void ShowButtons()
	{
		NGUITools.SetActive(widButtons.gameObject, true);
	}
}
