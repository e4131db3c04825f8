/*
 * An abstract collection inventory panel: derived classes supply the grouped entries, the current
 * character PID, NEW-mark removal and the reward request arguments, and this class wires them into
 * the group list, detail list, detail info and level gauge. Awake subscribes to global UI events
 * and OnDestroy unsubscribes, so the panel reacts to group clicks, item focus, reward clicks and
 * tutorial close requests. invenDataList is never assigned in this class, yet the getters and
 * reward logic index it, so it must be filled before they run. A successful reward request opens a
 * popup, and the panel's state is updated only when that popup closes.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PanelInvenBase : BasePanel
{
	/// <summary>
	/// 닫기 버튼
	/// </summary>
	[SerializeField] private UIButton btnClose;
	/// <summary>
	/// GID 리스트(좌측 리스트)
	/// </summary>
	[SerializeField] private InvenGroupListBase invenGroupList;
	/// <summary>
	/// 상세 정보 리스트(중앙 리스트)
	/// </summary>
	[SerializeField] private InvenGroupDetailListBase groupDetailList;
	/// <summary>
	/// 인벤 상세 정보(우측 하단 상세 정보)
	/// </summary>
	[SerializeField] private InvenDetailInfoBase invenDetailInfo;
	/// <summary>
	/// 도감 레벨 게이지
	/// </summary>
	[SerializeField] private CollectionLevelGuage collectionlevelGuage;

	/// <summary>
	/// 현재 선택된 GID
	/// </summary>
	protected int curGID = -1;

	/// <summary>
	/// 조각 리스트
	/// </summary>
	protected List<PanelInvenBase.DataBase> invenDataList;

    /// <summary>
    /// 오픈 시 현재 선택된 아이템의 CharacterPID, Tween 시간 차이로 인해 Info창에서 텍스트만 업데이트 시켜주기 위한 용도
    /// </summary>
    protected int oldCharacterPID = -1;

    #region 구현 영역

    /// <summary>
    /// 그룹화된 리스트 생성
    /// </summary>
    /// <param name="_gid">그룹화 키</param>
    /// <returns>캐릭터, 무기, 방어구, 아바타를 _gid별로 그룹화한 리스트</returns>
    public abstract List<PanelInvenBase.DataBase> GetInvenDataList(int _gid);

	/// <summary>
	/// CharacterPID를 가져옴
	/// </summary>
	/// <returns>CharacterPID</returns>
	protected abstract int GetCurCharacterPID();

	/// <summary>
	/// 도감 NEW! 제거 요청
	/// </summary>
	protected abstract void RemoveNew(int _pid);

	/// <summary>
	/// 도감 보상 네트워크 통신 인자 값
	/// </summary>
	protected abstract DRequestParam GetCollectionRewardParam();

	#endregion


	#region MonoBehaviour

	private void Awake()
	{
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_GROUP_BTN, OnClickGroupBtn);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_COLLECTION_REWARD_BTN, OnClickCollectionRewardBtn);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, OnFocusGroupDetailListItem);
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL, OnClick_InvenCloseByTutorial);
	}

	private void OnDestroy()
	{
		// Skips unsubscribing when the dispatcher no longer exists.
		if (G.ED == null) return;
		G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_GROUP_BTN, OnClickGroupBtn);
		G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_COLLECTION_REWARD_BTN, OnClickCollectionRewardBtn);
		G.ED.RemoveEventListener<EUIEvent>(CubieEventType.FOCUS_GROUP_DETAIL_LIST_ITEM, OnFocusGroupDetailListItem);
		G.ED.RemoveEventListener<EUIEvent>(CubieEventType.CLICK_INVEN_CLOSE_BY_TUTORIAL, OnClick_InvenCloseByTutorial);
	}

	#endregion

	#region 기본 함수

	public override void Close()
	{
		// Closing always destroys the panel at once, without the closing tween.
		DestroyWithoutTween();
	}

	#endregion

	#region 데이터 함수

	/// <summary>
	/// PID 첫 오픈
	/// </summary>
	/// <param name="_selectedGID">호출하는 GID</param>
	public void Init(int _selectedGID)
	{
		Init(_selectedGID, GetCurCharacterPID());
	}

	/// <summary>
	/// PID 첫 오픈(튜토리얼 체크)
	/// </summary>
	public void Init(int _selectedGID, bool _tutorialCheck)
	{
		Init(_selectedGID, GetCurCharacterPID(), _tutorialCheck);
	}

	/// <summary>
	/// PID 빠른장착 오픈
	/// </summary>
	/// <param name="_selectedGID">호출하는 GID</param>
	/// <param name="_focusPID">포커스 PID</param>
	public void Init(int _selectedGID, int _focusPID)
	{
		Init(_selectedGID, _focusPID, false);
	}

	/// <summary>
	/// PID 빠른장착 오픈(튜토리얼 체크)
	/// </summary>
	public void Init(int _selectedGID, int _focusPID, bool _tutorialCheck)
	{
		// Recorded before the child widgets are initialized, so they can read it during their own
		// Init.
		oldCharacterPID = GetCurCharacterPID();

		invenGroupList.Init(_selectedGID);
		groupDetailList.Init(this, _selectedGID, _focusPID);

		// Both widgets receive the panel itself, so they can read data back through its public
		// getters.
		invenDetailInfo.Init(this);
		collectionlevelGuage.Init(this);

		// Starts the opening tween by hand, because InitPanel turns off autoStartTween.
		StartTweenDelay(() =>
		{
		});

		DoAfterTweenCompleted(() =>
		{
			if(_tutorialCheck)
			{
				// A focus PID other than the current character means a quick-equip open and runs
				// CheckTutorial; otherwise CheckTutorialCollection runs. Init(gid, true) passes
				// GetCurCharacterPID as the focus, so it takes the collection branch when that PID
				// has not changed.
				if(_focusPID != GetCurCharacterPID())
					CheckTutorial();
				else
					CheckTutorialCollection();
			}
		});
	}

	/// <summary>
	/// No-op hooks that derived panels override to start tutorial steps.
	/// </summary>
	public virtual void CheckTutorial()
	{
	}

	public virtual void CheckTutorialCollection()
	{
	}

	/// <summary>
	/// PID에 해당하는 데이터를 가져옴
	/// </summary>
	/// <param name="_pid"></param>
	/// <returns></returns>
	public PanelInvenBase.DataBase GetInvenData(int _pid)
	{
		// FindIndex returns -1 for an absent PID, and indexing with -1 throws
		// ArgumentOutOfRangeException.
		var idx = invenDataList.FindIndex(e => e.GetPID() == _pid);
		return invenDataList[idx];
	}

	#endregion

	#region Getter

	public int GetCollectionLevel()
	{
		// Reading the first entry is enough, because SetCollectionLevelData writes the same level
		// to every entry; an empty list throws.
		return invenDataList[0].collectionLevel;
	}

	public int GetCollectionMaxLevel()
	{
		return invenDataList[0].collectionMaxLevel;
	}
	public int GetCollectionCondition()
	{
		return invenDataList[0].GetCollectionInfo().cond;
	}

	#endregion

	public RewardState GetRewardState()
	{
		// Complete 조건 먼저 체크
		var idx = invenDataList.FindIndex(e => e.IsReward() && e.has);
		// Complete means the reward entry is already owned. Otherwise, with cond 5, a level of 5
		// gives Possible and a level of 4 gives Impossible.
		if (idx != -1) return RewardState.Complete;

		// Possible 조건 체크
		if (GetCollectionCondition() <= GetCollectionLevel()) return RewardState.Possible;

		// Impossible 조건 체크
		return RewardState.Impossible;
	}

	public PanelInvenBase.DataBase GetRewardInvenData()
	{
		// Assumes exactly one entry reports IsReward; with none, the -1 index throws.
		var idx = invenDataList.FindIndex(e => e.IsReward());
		return invenDataList[idx];
	}

	#region 화면 설정

	protected override void InitPanel()
	{
		// Must be set before base.InitPanel runs, so the base does not start the tween before Init
		// has set up the lists.
		autoStartTween = false;
		SetButtonCallback();

		base.InitPanel();
	}

	protected void SetCollectionLevelData()
	{
		// The level is the number of owned entries and the max level is the list size. For
		// example, 10 entries with 3 owned store 3/10 on every entry.
		var lv = invenDataList.FindAll(e => e.has).Count;
		var maxLv = invenDataList.Count;

		for (var i = 0; i < invenDataList.Count; ++i)
		{
			invenDataList[i].collectionLevel = lv;
			invenDataList[i].collectionMaxLevel = maxLv;
		}
	}

	/// <summary>
	/// 닫기 버튼 콜백 설정 함수
	/// </summary>
	private void SetButtonCallback()
	{
		EventDelegate.Set(btnClose.onClick, Close);
	}
	#endregion

	#region Call Back

	private void OnClickGroupBtn(EUIEvent _e)
	{
		var gid = _e.id;

		// Refocuses the detail list on the first item of the clicked group and redraws the gauge.
		groupDetailList.SetWithFirstItemFocus(gid);
		collectionlevelGuage.Set();
	}

	private void OnClickCollectionRewardBtn(EUIEvent _e)
	{
		// The loading popup stays up until either network callback hides it.
		PopupControl.ToggleMiniLoadingPopup(true);

		var param = GetCollectionRewardParam();
		RequestUtil.Api("COLLECTION_GET", param.ToForm(), OnComplete_Reward, OnError_Reward);
	}

	private void OnFocusGroupDetailListItem(EUIEvent _e)
	{
		var pid = _e.id;
		var data = GetInvenData(pid);

		// new! 마크 제거
		if (data.isNew == true)
		{
			// The server is asked to clear the mark, and the local flags are cleared at once. The
			// current group's hasNew flag is also cleared once no item in that group is still new,
			// so the group list loses its mark.
			RemoveNew(pid);

			data.isNew = false;
			groupDetailList.UpdateNewMark();

			var ggData = invenGroupList.GetData(curGID);
			if (ggData.hasNew == true && !invenDataList.Exists(e => e.isNew))
			{
				ggData.hasNew = false;
			}
			invenGroupList.UpdateNewMark();
		}
	}

	private void OnClick_InvenCloseByTutorial(EUIEvent _e)
	{
		Close();
	}

	#endregion

	#region Network Callback

	/// <summary>
	/// CharacterPID 도감 보상 요청 성공 콜백
	/// </summary>
	private void OnComplete_Reward(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		var rewardInvenData = GetRewardInvenData();
		var characterPID = rewardInvenData.GetPID();
		// The reward always has an amount of 1 and uses the reward entry's PID.
		var reward = new DReward(rewardInvenData.GetRewardType(), characterPID, 1);

		var popup = PopupControl.OpenPopup(TYPE_POPUP.invenReward) as PanelInvenReward;
		popup.Init(reward);
		// Ownership is changed only after the popup closes. The entry is marked owned, levels are
		// recomputed, the new level is copied into the current group's data, and the lists and
		// gauge are refreshed.
		popup.OnClosePanel = () =>
		{
			rewardInvenData.has = true;
			SetCollectionLevelData();

			var oldData = invenGroupList.GetData(curGID);
			oldData.level = rewardInvenData.collectionLevel;
			oldData.maxLevel = rewardInvenData.collectionMaxLevel;
			invenGroupList.UpdateAmount();

			groupDetailList.SetWithRewardItemFocus(curGID);
			collectionlevelGuage.Set();

			// 튜토리얼 체크를 위해 Event Dispatch 진행
			G.DispatchEvent(EventCreator.CompleteInvenReward(characterPID));
		};
	}

	/// <summary>
	/// CharacterPID 도감 보상 요청 실패 콜백
	/// </summary>
	private void OnError_Reward(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		// A failed reward request closes the whole panel.
		Close();
	}

	#endregion

	#region Enum

	/// <summary>
	/// The states are checked in reverse order: Complete first, then Possible, otherwise
	/// Impossible.
	/// </summary>
	public enum RewardState
	{
		Impossible,
		Possible,
		Complete,
	}

	#endregion

	#region Base Class

	/// <summary>
	/// One collection entry. collectionLevel and collectionMaxLevel stay at -1 until
	/// SetCollectionLevelData fills them.
	/// </summary>
	public abstract class DataBase
	{
		/// <summary>
		/// 보유여부
		/// </summary>
		public bool has;
		/// <summary>
		/// 최초있여부
		/// </summary>
		public bool isNew;
		/// <summary>
		/// 분류하고자 하는 Category Level
		/// </summary>
		public int collectionLevel = -1;
		/// <summary>
		/// Category의 Max Level
		/// </summary>
		public int collectionMaxLevel = -1;

		public abstract int GetPID();
		public abstract int GetMID();
		public abstract int GetGID();
		public abstract int GetGrade();

		public abstract string GetName();
		public abstract string GetDetailInfo();
		public abstract string GetDescGet();

		public abstract RowCollection GetCollectionInfo();
		public abstract RowCollectionSkill GetCollectionSkillInfo();

		public abstract bool IsPlaying();
		public abstract bool IsReward();
		public abstract TYPE_REWARD GetRewardType();

		#region 구현 영역

		/// <summary>
		/// Defaults to empty strings for entry types that have no unique skill.
		/// </summary>
		public virtual string GetUniqueSkillDesc()
		{
			return string.Empty;
		}

		public virtual string GetUniqueSkillIconName()
		{
			return string.Empty;
		}

		#endregion

		public int GetCollectionCondition()
		{
			// Gives the same result as the panel's GetCollectionCondition, but per entry.
			return GetCollectionInfo().cond;
		}
	}

	#endregion
}
