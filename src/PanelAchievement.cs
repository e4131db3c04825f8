using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// 퀘스트(업적) 목록 연출
/// </summary>
public class PanelAchievement : BasePanel {
	// _Const:	상수
	// _Field:	필드
	// 닫기 버튼
	[SerializeField]	private UIButton btnClose;

	// 퀘스트(업적) 목록 스크롤뷰 연출 커버
	[SerializeField]	private AchievementList achievementList;

	// Init:	초기화 :: constructor --------------------------------
	public override void Close() {
		DestroyWithTween();
	}

	protected override void InitPanel() {
		autoStartTween = false;

		base.InitPanel();

		StartTweenDelay(
			delegate {
				// 서버에 보상 정보 요청
				RequestAchievementInfo();

				// 필드
				CheckField();

				// 이벤트 리스너 설정
				G.ED.AddEventListener<EUIEvent>(CubieEventType.ERROR_ACHIEVEMENT_REWARD, OnErrorAchievementReward);

				// 버튼 이벤트 설정
				EventDelegate.Set( btnClose.onClick, Close );
			}
		);
	}

	private void OnDestroy() {
		if(null != G.ED) {
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.ERROR_ACHIEVEMENT_REWARD, OnErrorAchievementReward);
		}
	}

	/// <summary>
	/// Checks the field.
	/// </summary>
	private void CheckField() {
		// 필드 체크
		if(null == btnClose) {Debug.LogError("btnClose is null");}
	}

	/// <summary>
	/// RequestAchievementInfo
	/// </summary>
	private void RequestAchievementInfo() {
		// 로딩 중 팝업 표시
		PopupControl.ToggleMiniLoadingPopup(true);

		// 전송 할 파라미터 설정
		DRequestParam reqData = new DRequestParam();
			reqData.Add( "cq", UserStorage.Game.closedQuests.IsNullOrEmpty() ? "1" : string.Empty );

		// 요청
		RequestUtil.Api( "QUEST", reqData.ToForm(),
			OnSuccess_RequestAchievementInfo, OnError_RequestAchievementInfo
		);
	}

	/// <summary>
	/// 업적 정보 요청 에러 처리
	/// </summary>
	private void OnError_RequestAchievementInfo( TYPE_ERROR_MSG _type ) {
		// 로딩 중 팝업 제거
		DoAfterTweenCompleted(
			delegate {
				PopupControl.ToggleMiniLoadingPopup(false);
				Close();
			}
		);
	}

	/// <summary>
	/// 업적 정보 요청 성공
	/// </summary>
	/// <param name="_json">Json.</param>
	private void OnSuccess_RequestAchievementInfo( Dictionary<string, object> _json ) {
		// 로딩 중 팝업 제거
		DoAfterTweenCompleted(
			delegate {
				PopupControl.ToggleMiniLoadingPopup(false);

				// 값 채우기
				achievementList.Init( ParseAchievementInfo(_json) );
			}
		);
	}

	private List<ScrollViewItemBase.DataBase> ParseAchievementInfo( Dictionary<string, object> _json ) {
		List<ScrollViewItemBase.DataBase> cellDataList = new List<ScrollViewItemBase.DataBase>();
		List<DQuest> questList = new List<DQuest>();
		// 업적 목록 파싱
		var cnt = 0;
		foreach(var v in _json["items"] as List<object>) {
			ItemAchievementList.Data achievementData = new ItemAchievementList.Data(cnt++);
			achievementData.info = new DQuest(v as Dictionary<string, object>);
			questList.Add(achievementData.info);
			cellDataList.Add(achievementData);
		}

		// 업적 정보 테이블 갱신
		Singleton<TableQuest>.instance.InjectInfo( questList.ToArray() );

		return cellDataList;
	}

	private List<ScrollViewItemBase.DataBase> GetAchievementDatas() {
		List<ScrollViewItemBase.DataBase> cellDataList = new List<ScrollViewItemBase.DataBase>();
		return cellDataList;
	}

	/// <summary>
	/// 업적 보상 오류가 발생했을 때
	/// </summary>
	/// <param name="_e">Event Object.</param>
	private void OnErrorAchievementReward(EUIEvent _e) {
		Close();
	}
}
