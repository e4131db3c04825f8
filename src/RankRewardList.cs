// The league reward table of the race ranking (rows from TableRaceReward, best tier first). The player's
// row is the tier of his place among all racers, the tiers taken as equal shares of the ranking.
using System.Collections.Generic;
using UnityEngine;

public class RankRewardList : ScrollViewBase
{
	public void Init(int _totalRaceUserCount)
	{
		List<RowRaceReward> _rows = Singleton<TableRaceReward>.instance.GetInfos();
		int _myIndex = -1;
		if (0 < G.LOBBY_RAC.rank && 0 < _totalRaceUserCount)
		{
			_myIndex = Mathf.Clamp((G.LOBBY_RAC.rank - 1) * _rows.Count / _totalRaceUserCount, 0, _rows.Count - 1);
		}

		List<ScrollViewItemBase.DataBase> _dataList = new List<ScrollViewItemBase.DataBase>();
		for (int i = 0; i < _rows.Count; i++)
		{
			ItemRankRewardList.Data _data = new ItemRankRewardList.Data(i);
			_data.info = _rows[i];
			_data.reward = new DReward((TYPE_REWARD)_rows[i].rewardType, _rows[i].rewardParam, _rows[i].rewardAmount);
			_data.myRankDataID = _myIndex;
			_dataList.Add(_data);
		}
		Init("Scene/PanelItems/ItemRankRewardList", _dataList);
	}
}
