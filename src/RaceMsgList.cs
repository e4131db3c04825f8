// The 1:1 race lobby's list ("msgs" of GAME_RACE2_READY): race messages from friends (with "msgId": wait
// or rematch) and friends to challenge (with "ghost" 1 when their record can be raced).
using System.Collections.Generic;

public class RaceMsgList : ScrollViewBase
{
	public void Init(PanelGameReadyPvp2 _panel, Dictionary<string, object> _json)
	{
		List<ScrollViewItemBase.DataBase> _dataList = new List<ScrollViewItemBase.DataBase>();
		List<object> _msgs = _json.Has("msgs") ? _json["msgs"] as List<object> : new List<object>();
		for (int i = 0; i < _msgs.Count; i++)
		{
			var _msg = _msgs[i] as Dictionary<string, object>;
			ItemRaceMsgList.Data _data = new ItemRaceMsgList.Data(i);
			_data.parentPanel = _panel;
			_data.info = _msg.Has("msgId") ? new DUserPvp(string.Empty) : new DUser(string.Empty);
			_data.info.UpdateByJson(_msg);
			_data.hasGhost = _msg.Has("ghost") && "1" == _msg["ghost"].ToString();
			_dataList.Add(_data);
		}
		Init("Scene/PanelItems/ItemRaceMsgList", _dataList);
	}
}
