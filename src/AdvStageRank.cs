// The stage ranking (friends' best scores and the player's own rank) on the adventure ready and clear screens.
// rankAll rows are user dicts plus "rank" and "score"; rankMe holds the player's "rank" and "score".
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvStageRank : MonoBehaviour
{
	[SerializeField] private List<UILabel> lblRows = null;
	[SerializeField] private UILabel lblMe = null;
	[SerializeField] private TweenScale tweenShow = null;

	public void Reset()
	{
		for (int i = 0; i < lblRows.Count; i++)
		{
			NGUITools.SetActive(lblRows[i].gameObject, false);
		}
		NGUITools.SetActive(lblMe.gameObject, false);
		tweenShow.enabled = false;
	}

	public void Init(List<object> _rankAll, Dictionary<string, object> _rankMe)
	{
		Reset();
		for (int i = 0; null != _rankAll && i < _rankAll.Count && i < lblRows.Count; i++)
		{
			var _row = _rankAll[i] as Dictionary<string, object>;
			DUser _user = new DUser(string.Empty);
			_user.UpdateByJson(_row);
			lblRows[i].text = GetRankText(_row, _user.name);
			NGUITools.SetActive(lblRows[i].gameObject, true);
		}
		if (null != _rankMe)
		{
			lblMe.text = GetRankText(_rankMe, G.ME.name);
			NGUITools.SetActive(lblMe.gameObject, true);
		}
	}

	public void PlayAct(Action _onEnd)
	{
		tweenShow.enabled = true;
		tweenShow.SetOnFinished(() => { _onEnd(); });
		tweenShow.ResetToBeginning();
		tweenShow.PlayForward();
	}

	public void SkipAct(Action _onEnd)
	{
		tweenShow.Sample(1f, true);
		tweenShow.enabled = false;
		_onEnd();
	}

	string GetRankText(Dictionary<string, object> _row, string _name)
	{
		string _rank = _row.Has("rank") ? _row["rank"].ToString() : "-";
		int _score = _row.Has("score") ? int.Parse(_row["score"].ToString()) : 0;
		return string.Format("{0}. {1}  {2:N0}", _rank, _name, _score);
	}
}
