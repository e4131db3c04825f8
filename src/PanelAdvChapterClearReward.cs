/*
 * Plays the reveal animation for the reward of a cleared adventure chapter. Init stores the
 * reward, and GetRewardInfo hands it back to the base reward view. InitPanel sets the localized
 * title and then starts two coroutines in the same frame: one drives the chest, the sounds and the
 * close button, the other drives the visual effects. While the first coroutine runs, a normal
 * block screen is open and the close button is hidden.
 */
using UnityEngine;
using System.Collections;

public class PanelAdvChapterClearReward : PanelRewardViewBase
{
	#region variables

	[SerializeField] UILabel		titleClear;

	[SerializeField] AudioSource	sfxFanfare;
	[SerializeField] AudioSource	sfxOpen;

	[SerializeField] GameObject		objChest;
	[SerializeField] GameObject		objCard;
	[SerializeField] GameObject		objVfxAppear;
	[SerializeField] GameObject		objVfxCard;
	[SerializeField] GameObject		objBtn;
	[SerializeField] GameObject		objBtnShadow;

	/// <summary>
	/// Stays null until Init is called, so GetRewardInfo returns null if InitPanel runs first.
	/// </summary>
	DReward reward;

	#endregion


	#region event controller functions

	public void	Init(DReward _reward)
	{
		reward = _reward;
	}

	#endregion


	#region override functions

	protected override void	InitPanel()
	{
		// The localization key is built by appending the opened chapter id after the "|"
		// separator.
		titleClear.text = Localization2.Get(string.Format("@UI_DYN_REWARD_3|{0}", G.LOBBY_ADV.openedChapterId));
		base.InitPanel();
		StartShow();
	}

	protected override DReward	GetRewardInfo()
	{
		return reward;
	}

	#endregion


	#region private functions

	void	StartShow()
	{
		StartCoroutine("ShowRewardEffects");
		StartCoroutine("ShowVfxEffects");
	}

	/// <summary>
	/// Timeline from start: the chest and card show at 0s, the open sound plays at 1.2s, and at
	/// 2.0s (1.2 + 0.6 + 0.2) the fanfare plays, the chest hides and the close button returns.
	/// </summary>
	IEnumerator ShowRewardEffects()
	{
		// Opens the block screen, which is closed only when this coroutine reaches
		// ShowCloseButton.
		HideCloseButton();

		objChest.SetActive(true);
		objCard.gameObject.SetActive(true);
		yield return new WaitForSeconds(1.2f);

		sfxOpen.Play();
		yield return new WaitForSeconds(0.6f);

		yield return new WaitForSeconds(0.2f);

		sfxFanfare.Play();
		objChest.SetActive(false);

		ShowCloseButton();
	}

	/// <summary>
	/// This runs alongside ShowRewardEffects, so the appear effect comes at 1.35s and the card
	/// effect at 1.55s, just before the fanfare at 2.0s.
	/// </summary>
	IEnumerator ShowVfxEffects()
	{
		yield return new WaitForSeconds(1.35f);

		objVfxAppear.SetActive(true);
		yield return new WaitForSeconds(0.2f);

		objVfxCard.SetActive(true);
	}

	void	ShowCloseButton()
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		NGUITools.SetActive(objBtn.gameObject, true);
		NGUITools.SetActive(objBtnShadow.gameObject, true);
	}

	void	HideCloseButton()
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		NGUITools.SetActive(objBtn.gameObject, false);
		NGUITools.SetActive(objBtnShadow.gameObject, false);
	}

	#endregion
}
