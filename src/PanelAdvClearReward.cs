using UnityEngine;
using System.Collections;
using System;



/// <summary>
/// 던전(라운지) 보상 표시
/// </summary>
public class PanelAdvClearReward : PanelRewardConfirmBase {
	// Field:	Unity properties
	// Field:	Effect 용 컴포넌트
	[SerializeField]	private AudioSource sfxFanfare;
	[SerializeField]	private AudioSource sfxOpen;
	[SerializeField]	private GameObject objChest;
	[SerializeField]	private GameObject objCard;
	[SerializeField]	private GameObject objVfxAppear;
	[SerializeField]	private GameObject objVfxCard;
	[SerializeField]	private GameObject objBtnShadow;

	// State:	Callback
	public Action _onClickClose = delegate{};

	// Init:	초기화 :: constructor --------------------------------
	/// <summary>
	/// Raises the init panel event.
	/// </summary>
	protected override void InitPanel() {
		base.InitPanel();

		StartShow();
	}

	// 보상 연출 출력
	private void StartShow() {
		StartCoroutine("ShowRewardEffects");
		StartCoroutine("ShowVfxEffects");
	}

	/// <summary>
	/// Shows the reward effects.
	/// </summary>
	private IEnumerator ShowRewardEffects() {

		HideCloseButton();

		// 보물 상자를 표시
		objChest.SetActive(true);
		objCard.gameObject.SetActive(true);

		//기다림.... 결과 테이블 페이드 인 하는 .. 엄밀하게는 애니메이션이 차지하는 1/3 지점
		yield return new WaitForSeconds(1.2f);
		sfxOpen.Play();

		//기다림.... 상자 열리며 카드 출현하는 위치에 도달하는 2/3 지점
		yield return new WaitForSeconds(0.6f);

		//기다림.... 카드 출현 당시에는 기다림. 카드가 다시 상자로 들어가기 직전에 효과음 재생
		yield return new WaitForSeconds(0.2f);
		sfxFanfare.Play();

		//기다림.... 카드가 상자로 들어가면 상자 종료
		objChest.SetActive(false);
		ShowCloseButton();
	}

	/// <summary>
	/// Shows the vfx effects.
	/// </summary>
	private IEnumerator ShowVfxEffects() {
		yield return new WaitForSeconds(1.35f);
		objVfxAppear.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		objVfxCard.SetActive(true);
	}

	private void ShowCloseButton() {
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		NGUITools.SetActive(btnClose.gameObject, true);
		NGUITools.SetActive(objBtnShadow.gameObject,true);
	}

	private void HideCloseButton() {
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		NGUITools.SetActive(btnClose.gameObject, false);
		NGUITools.SetActive(objBtnShadow.gameObject,false);
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public override void Close() {
		if(!IsCloseBtnEnabled()) {return;}

		_onClickClose();
	}

	/// <summary>
	/// Raises the click close event.
	/// </summary>
	protected override void OnClick_Close() {
		Close();
	}
}
