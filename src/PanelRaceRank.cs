/*
 * Race ranking panel with three tabs: personal records, global ranking and rank rewards. Each tab
 * is built by its initializer the first time it is clicked, and flagged done only when its
 * callback reports success; any failure closes the panel. A frame after Start, the tween callback
 * wires tab clicks and opens the global ranking tab. A coroutine refreshes the reset countdown
 * each second, and a listener stores the total user count used by the rewards tab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelRaceRank : BasePanel
{
	#region Serialize Fields
	[SerializeField] private		UIButton				btnClose				= null;
	[SerializeField] private		UILabel					lblReset				= null;
	[SerializeField] private		TabView					tabView					= null;
	[SerializeField] private		MyRaceRecordList		myRaceRecordList		= null;
	[SerializeField] private		GlobalRaceRankList		globalRaceRankList		= null;
	[SerializeField] private		RankRewardList			rankRewardList			= null;
	#endregion

	#region Private Variables
	private		List<System.Action>			tabInitializerList;
	private		List<bool>					tabInitCheckList;
	private		int							totalRaceUserCount				= 0;
	#endregion

	#region  Public Functions
	public override void Close()
	{
		DestroyWithTween();
    }
	#endregion

    #region Overrides
    protected override void InitPanel()
    {
        autoStartTween = false;
        EventDelegate.Set(btnClose.onClick, OnClick_Close);

        G.ED.AddEventListener<EUIEvent>(CubieEventType.RECEIVE_TOTAL_RACE_USER_COUNT_FROM_SERVER, OnReceiveTotalRaceUserCountFromServer);

		InitTabInitializer();
		InitTabInitCheckList();
		StartCoroutine(UpdateRemainTime());

		base.InitPanel();
    }

	private void Start()
	{
		StartCoroutine(DoDelay());
	}

	private void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.RECEIVE_TOTAL_RACE_USER_COUNT_FROM_SERVER, OnReceiveTotalRaceUserCountFromServer);
		}
	}

	// Tab 초기화를 시작시키는 Coroutine 입니다. (한 틱 쉬고 실행시키기 위함)
	private IEnumerator DoDelay()
	{
		yield return null;

		StartTweenDelay(() =>
		{
			tabView.onClickTab = OnClick_Tab;
			tabView.Click_Tab((int)TabType.GlobalRaceRank);
		});
	}
	#endregion

	private void InitTabInitializer()
	{
		// Order must match TabType, because OnClick_Tab indexes this list and tabInitCheckList by
		// tab index.
		tabInitializerList = new List<System.Action>()
		{
			() => { myRaceRecordList.Init(this, OnInit_MyRaceRecordList); },
			() => { globalRaceRankList.Init(OnInit_GlobalRaceRankList); },
			() =>
			{
				// Uses the count received so far, 0 if the event has not arrived; once flagged
				// done this tab is not rebuilt with a later count.
				rankRewardList.Init(totalRaceUserCount);
				OnInit_RankRewardList(true);
			}
		};
	}

	private void InitTabInitCheckList()
	{
		tabInitCheckList = new List<bool>();
		// One false flag per tab, sized by TabType.Count.
		for (int i = 0, end = (int)TabType.Count; i < end; ++i)
		{
			tabInitCheckList.Add(false);
		}
	}
	#region On Init Tab
	// 특정 탭을 초기화 시키는 함수입니다.
	private void OnClick_Tab(int _tabIndex)
	{
		// 이미 초기화된 탭에 대해서는 중복하여 초기화시키지 않습니다.
		if (tabInitCheckList[_tabIndex] == true)
		{
			return;
		}

		// Flags are set only in the success callbacks, so a tab whose initialization has not
		// reported yet reruns its initializer on another click.
		tabInitializerList[_tabIndex]();
	}

	// 내 기록 탭 초기화 콜백
	private void OnInit_MyRaceRecordList(bool _success) { OnInit(_success, TabType.MyRaceRecord); }

	// 레이스 리그 탭 초기화 콜백
	private void OnInit_GlobalRaceRankList(bool _success) { OnInit(_success, TabType.GlobalRaceRank); }

	// 리워드 정보 탭 초기화 콜백
	private void OnInit_RankRewardList(bool _success) { OnInit(_success, TabType.RankReward); }

	private void OnInit(bool _success, TabType _tabType)
	{
		if (_success == true)
		{
			tabInitCheckList[(int)_tabType] = true;
		}
		else
		{
			Close();
		}
	}
	#endregion

	#region Event Handler
	// 전체 유저 수 서버에게 받아옴
	private void OnReceiveTotalRaceUserCountFromServer(EUIEvent _e) { totalRaceUserCount = _e.num; }
	#endregion

	#region Coroutine
	private IEnumerator UpdateRemainTime()
	{
		// Runs for the panel's lifetime; Unity stops the coroutine when this object is destroyed.
		while (true) {
			lblReset.text = TimeUtil.ConvertTimeDetail(G.LOBBY_RAC.remainTime);
			yield return new WaitForSeconds(1f);
		}
	}
	#endregion

	private void OnClick_Close()													{ Close(); }

	private enum TabType
	{
		MyRaceRecord,
		GlobalRaceRank,
		RankReward,
		Count
	}
}
