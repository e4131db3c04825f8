// The player's global race rank after a race, with an arrow for the change.
using UnityEngine;

public class ResultGlobalRank : MonoBehaviour
{
	[SerializeField] private UILabel lblRank = null;
	[SerializeField] private GameObject upMark = null;
	[SerializeField] private GameObject downMark = null;

	public void Init(int _rankOld, int _rankNow)
	{
		lblRank.text = _rankNow.ToString("N0");
		// a smaller number is a better rank
		NGUITools.SetActive(upMark, _rankNow < _rankOld);
		NGUITools.SetActive(downMark, _rankOld < _rankNow);
	}
}
