// The collection level gauge of the inventory: owned/total of the group and its reward button, which
// works once the level reaches the collection's condition.
using UnityEngine;

public class CollectionLevelGuage : MonoBehaviour
{
	[SerializeField] private UIProgressBar bar = null;
	[SerializeField] private UILabel lblLevel = null;
	[SerializeField] private UIButton btnReward = null;
	[SerializeField] private GameObject completeMark = null;

	private PanelInvenBase inven;

	public void Init(PanelInvenBase _inven)
	{
		inven = _inven;
		EventDelegate.Set(btnReward.onClick, OnClick_Reward);
		Set();
	}

	public void Set()
	{
		int _level = inven.GetCollectionLevel();
		int _max = inven.GetCollectionMaxLevel();
		bar.value = (0 < _max) ? (float)_level / _max : 0f;
		lblLevel.text = string.Format("{0}/{1}", _level, _max);

		PanelInvenBase.RewardState _state = inven.GetRewardState();
		btnReward.isEnabled = PanelInvenBase.RewardState.Possible == _state;
		NGUITools.SetActive(completeMark, PanelInvenBase.RewardState.Complete == _state);
	}

	void OnClick_Reward()
	{
		G.DispatchEvent(EventCreator.ClickCollectionRewardBtn());
	}
}
