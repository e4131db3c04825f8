// The player's place in a race result, and on the race clear/fail screens whether he won.
using UnityEngine;

public class ResultMyRank : MonoBehaviour
{
	[SerializeField] private UILabel lblRank = null;
	[SerializeField] private GameObject clearMark = null;

	public void Init()
	{
		Init(Game.result.rank);
	}

	public void Init(int _rank)
	{
		lblRank.text = _rank.ToString();
	}

	public void Init(bool _isClear)
	{
		Init();
		NGUITools.SetActive(clearMark, _isClear);
	}
}
