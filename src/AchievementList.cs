/*
 * Builds the achievement scroll list. Achievements that share a quest type are collapsed into one
 * entry, and the list is ordered by status. When a reward-claimed event arrives, the list is
 * rebuilt. originItemDataList keeps the full, uncollapsed set, and every rebuild starts from it.
 * Because of that, closing one entry lets the next entry of the same quest type take its place.
 * Each rebuild runs SortOverlapAchievements and then SortDataList, in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementList : ScrollViewBase {

	/// <summary>
	/// Holds every achievement passed to Init. It is never filtered, so rebuilds can start from the
	/// complete set.
	/// </summary>
	private List<ScrollViewItemBase.DataBase> originItemDataList;

	public AchievementList() { }

	public void Init(List<ScrollViewItemBase.DataBase> _itemDataList) {
		// The copy must be taken first. SortOverlapAchievements clears and refills the list it is
		// given, so without the copy the collapsed-away entries would be lost.
		originItemDataList = new List<ScrollViewItemBase.DataBase>(_itemDataList);
		SortOverlapAchievements(_itemDataList);
		SortDataList(_itemDataList);
		Init("Scene/PanelItems/ItemAchievementList", _itemDataList);
	}

	/// <summary>
	/// For each quest type, the group is sorted by ascending limit. The first entry whose status is
	/// open or clear is kept. If no entry qualifies, the one with the highest limit is kept.
	/// Example: limits 10/50/100 with statuses close/open/close keeps 50, and all-close keeps 100.
	/// </summary>
	private void SortOverlapAchievements(List<ScrollViewItemBase.DataBase> _targetList) {
		// classify all achievement for quest type

		Dictionary<int, List<ScrollViewItemBase.DataBase>> q = new Dictionary<int, List<ScrollViewItemBase.DataBase>>();
		for (int i = 0; i < _targetList.Count; i++) {
			int key = (_targetList[i] as ItemAchievementList.Data).info.questType;
			if (!q.ContainsKey(key)) q.Add(key, new List<ScrollViewItemBase.DataBase>());
			q[key].Add(_targetList[i]);
		}

		// sort overlap achievements by limit and get acceded one
		_targetList.Clear();
		foreach (KeyValuePair<int, List<ScrollViewItemBase.DataBase>> _item in q) {
			List<ScrollViewItemBase.DataBase> itemList = _item.Value;
			itemList.Sort((a, b) => (a as ItemAchievementList.Data).info.limit - (b as ItemAchievementList.Data).info.limit);
			ScrollViewItemBase.DataBase target = null;
			for (int j = 0; j < itemList.Count; j++) {
				ItemAchievementList.Data item = itemList[j] as ItemAchievementList.Data;
				if (item.info.status == TYPE_QUEST_STATUS.open || item.info.status == TYPE_QUEST_STATUS.clear) {
					target = item;
					break;
				}
			}
			// A group is never empty, because a key is only created together with its first item.
			if (target == null) target = itemList[itemList.Count - 1];
			_targetList.Add(target);
		}
	}

	private void Awake() {
		G.ED.AddEventListener<EUIEvent>(CubieEventType.SUCCESS_ACHIEVEMENT_REWARD, OnSuccessAchievementReward);
	}

	private void OnDestroy() {
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.SUCCESS_ACHIEVEMENT_REWARD, OnSuccessAchievementReward);
		}
	}

	private int FindDataIndex(int _achievementID) {
		return itemDataList.FindIndex(e => (e as ItemAchievementList.Data).info.id == _achievementID);
	}

	/// <summary>
	/// Ranks statuses as clear 0, open 1 and close 2. List.Sort is not stable, so entries with
	/// equal status may change order. A status missing from the map throws KeyNotFoundException.
	/// </summary>
	public void SortDataList(List<ScrollViewItemBase.DataBase> _target) {
		_target.Sort(delegate (ScrollViewItemBase.DataBase _aBase, ScrollViewItemBase.DataBase _bBase) {
			var _a = _aBase as ItemAchievementList.Data;
			var _b = _bBase as ItemAchievementList.Data;
			Dictionary<TYPE_QUEST_STATUS, int> d = new Dictionary<TYPE_QUEST_STATUS, int>();
			d.Add(TYPE_QUEST_STATUS.clear, 0);
			d.Add(TYPE_QUEST_STATUS.open, 1);
			d.Add(TYPE_QUEST_STATUS.close, 2);
			return d[_a.info.status] - d[_b.info.status];
		});
	}

	private void OnSuccessAchievementReward(EUIEvent _e) {
		int index = FindDataIndex(_e.achievementID);
		var data = itemDataList[index] as ItemAchievementList.Data;
		// The rebuilt list below is a shallow copy of originItemDataList, so it holds this same
		// object. Once it is set to close, the next collapse skips it and picks the next open or
		// clear entry of that quest type.
		data.info.status = TYPE_QUEST_STATUS.close;
		itemDataList = new List<ScrollViewItemBase.DataBase>(originItemDataList);
		SortOverlapAchievements(itemDataList);
		SortDataList(itemDataList);

		PanelAchievementReward panel = PopupControl.OpenPopup(TYPE_POPUP.achievementReward, gameObject) as PanelAchievementReward;
		panel.Init(data.info);
		// The scroll view only shows the rebuilt list after the reward popup closes.
		panel.OnClosePanel = () => SetDataList(itemDataList);
	}
}
