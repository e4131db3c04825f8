/*
 * Plays the crazy chapter completion reward. A chest and a card appear, and two coroutines run the
 * sound and effect timings side by side. A block screen stays up until the close button appears at
 * the end. Closing calls the public onClickClose action instead of destroying the panel, and the
 * reward comes from DCrazyLobby.completeInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PanelCrazyRewardView : PanelRewardViewBase
{
	// SOUND
	[SerializeField] private AudioSource		sfxFanfare;
	[SerializeField] private AudioSource		sfxOpen;
	// SOUND

	[SerializeField] private GameObject			objChest;
	[SerializeField] private GameObject			objCard;
	[SerializeField] private GameObject			objVfxAppear;
	[SerializeField] private GameObject			objVfxCard;
	[SerializeField] private GameObject			objBtn;
	[SerializeField] private GameObject			objBtnShadow;

	public System.Action onClickClose			= delegate {};

	// CRA EVENT
	protected override void InitPanel()
	{
		base.InitPanel();
		StartShow();
	} 

	private void StartShow()
	{
		StartCoroutine("ShowRewardEffects");
		StartCoroutine("ShowVfxEffects");
	}

	IEnumerator ShowRewardEffects()
	{
		HideCloseButton();
		objChest.SetActive(true);
		objCard.gameObject.SetActive(true);

		// Timeline: the open sound plays at 1.2s. At 2.0s the fanfare plays, the chest hides and
		// the close button appears. The other coroutine shows the appear effect at 1.35s and the
		// card effect at 1.55s.
		yield return new WaitForSeconds (1.2f);
		sfxOpen.Play ();

		yield return new WaitForSeconds (0.6f);

		yield return new WaitForSeconds (0.2f);
		sfxFanfare.Play ();

		objChest.SetActive(false);

		ShowCloseButton();
	}

	IEnumerator ShowVfxEffects()
	{
		yield return new WaitForSeconds (1.35f);

		objVfxAppear.SetActive(true);

		yield return new WaitForSeconds (0.2f);

		objVfxCard.SetActive(true);
	}

	private void ShowCloseButton()
	{
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
		NGUITools.SetActive( objBtn.gameObject, true );
		NGUITools.SetActive( objBtnShadow.gameObject, true );
	}

	private void HideCloseButton()
	{
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.normal );
		NGUITools.SetActive( objBtn.gameObject, false );
		NGUITools.SetActive( objBtnShadow.gameObject, false );
	}
	// CRA EVENT

	// OVERRIDE
	public override void Close()
	{
		onClickClose();
	}

	protected override DReward GetRewardInfo()
	{
		return DCrazyLobby.completeInfo.reward;
	}
}
