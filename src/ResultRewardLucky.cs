// The lucky reward on the crazy and race fail screens (none: hidden).
using UnityEngine;

public class ResultRewardLucky : MonoBehaviour
{
	[SerializeField] private WidReward widReward = null;

	public void Init(DReward _reward)
	{
		gameObject.SetActive(null != _reward);
		if (null != _reward)
		{
			widReward.Init(_reward, true);
		}
	}
}
