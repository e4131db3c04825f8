// The league points after a race: the points, or the points before counting by the change.
using UnityEngine;

public class ResultRankPoint : MonoBehaviour
{
	[SerializeField] private NumberPlusActor score = null;
	[SerializeField] private UILabel lblDelta = null;

	public void Init(int _score)
	{
		score.Init(_score);
		NGUITools.SetActive(lblDelta.gameObject, false);
	}

	public void Init(int _before, int _delta)
	{
		score.Init(_before);
		score.Plus(_delta, 1f, () => { });
		NGUITools.SetActive(lblDelta.gameObject, true);
		lblDelta.text = (0 <= _delta ? "+" : string.Empty) + _delta.ToString("N0");
	}
}
