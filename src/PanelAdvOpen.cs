using UnityEngine;
using System;



/// <summary>
/// 라운지 연출 UI
/// </summary>
public class PanelAdvOpen : BasePanel {
	// _Field:	필드
	// 닫기(취소) 버튼
	[SerializeField]	private UIButton btnClose;

	// 타이틀 레이블
	[SerializeField]	private UILabel lblTitle;

	// 라운지 이름 레이블
	[SerializeField]	private UILabel lblChapterName;

	// 모델링 표시될 위치 트랜스폼 캐싱
	[SerializeField]	private Transform modelPivot;

	// State:	Variables
	// Chapter id which is new opened.
	private int chapterID;

	// Callback
	private Action onClickClose = delegate{};

	// Init:	초기화 :: constructor --------------------------------
	/// <summary>
	/// 화면 닫기
	/// </summary>
	public override void Close() {
		onClickClose();
	}

	public void CloseOnly() {
		DestroyWithTween();
	}

	// _Init:	#!내부호출 :: 초기화 --------------------------------
	/// <summary>
	/// 라운지 개방 연출 초기화
	/// </summary>
	/// <param name="_chapterID">Chapter ID.</param>
	/// <param name="_onClickClose">Callback of a close button is clicked</param>
	public void Init( int _chapterID, Action _onClickClose ) {
		StartTweenDelay(
			delegate {
				// 개장된 라운지 ID
				chapterID = _chapterID;

				// 콜백
				onClickClose = _onClickClose;

				// 제목, 모델, 라운지 이름
				SetTitle();
				SetChapterName();
				SetModel();
			}
		);
	}

	/// <summary>
	/// 팝업 초기화
	/// </summary>
	protected override void InitPanel() {
		autoStartTween = false;

		// 버튼 이벤트 설정
		EventDelegate.Set( btnClose.onClick, OnClick_Close );

		base.InitPanel();
	}

	/// <summary>
	/// 제목
	/// </summary>
	private void SetTitle() {
		lblTitle.text = string.Format( Localization2.Get("@UI_DYN_REWARD_4"), chapterID - 1 );
	}

	/// <summary>
	/// 라운지 이름
	/// </summary>
	private void SetChapterName() {
		lblChapterName.text = Singleton<TableStage>.instance.GetChapterInfo(chapterID).chapterName;
	}

	/// <summary>
	/// 라운지 모델
	/// </summary>
	private void SetModel() {
		GameObject model = ResourceUtil.CreateGameObject(modelPivot,  PrefabUtil.GetAdventureWorldIcon(chapterID), "lobbykit/adventure");

		model.transform.localPosition = Vector3.zero;
		model.transform.localScale = Vector3.one;
		model.transform.localRotation = Quaternion.identity;
		model.SetLayer(8);
	}

	// _Action:	Action function
	/// <summary>
	/// 닫기 버튼을 눌렀을 때
	/// </summary>
	private void OnClick_Close() {
		Close();
	}
}
