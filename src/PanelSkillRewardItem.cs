// The lobby pot rewards, one card each; OK sends the coins and gems flying to the lobby counters and closes.
using System.Collections.Generic;
using UnityEngine;

public class PanelSkillRewardItem : BasePanel
{
	[SerializeField] private UIButton btnOk = null;
	[SerializeField] private List<ItemInfo> itemInfoList = null;

	private int cardCount = 0;
	private int addedCount = 0;

	public override void Close()
	{
		DestroyWithTween();
	}

	public void Init()
	{
		EventDelegate.Set(btnOk.onClick, OnClick_Ok);
		NGUITools.SetActive(btnOk.gameObject, false);
	}

	/// Prepares the empty cards; they appear as the rewards are added.
	public void SetCardTable(int _count)
	{
		cardCount = Mathf.Min(_count, itemInfoList.Count);
		addedCount = 0;
		for (int i = 0; i < itemInfoList.Count; i++)
		{
			NGUITools.SetActive(itemInfoList[i].gameObject, false);
		}
	}

	public void AddItemInfo(DReward _reward)
	{
		if (cardCount <= addedCount)
			return;
		ItemInfo _card = itemInfoList[addedCount++];
		_card.Init(_reward, GetRewardActTargetPos(_reward.type));
		_card.Open();
	}

	public void ShowOkBtns()
	{
		NGUITools.SetActive(btnOk.gameObject, true);
	}

	// coins fly to the lobby coin counter, everything else to the gem counter
	Vector3 GetRewardActTargetPos(TYPE_REWARD _type)
	{
		if (TYPE_REWARD.coin == _type)
		{
			LobbyCoin _coin = FindObjectOfType<LobbyCoin>();
			return (null != _coin) ? _coin.GetIconPos() : Vector3.zero;
		}
		LobbyCubistal _cube = FindObjectOfType<LobbyCubistal>();
		return (null != _cube) ? _cube.GetIconPos() : Vector3.zero;
	}

	void OnClick_Ok()
	{
		NGUITools.SetActive(btnOk.gameObject, false);
		int _remain = addedCount;
		if (0 == _remain)
		{
			Finish();
			return;
		}
		for (int i = 0; i < addedCount; i++)
		{
			itemInfoList[i].Close(() => {
				if (0 == --_remain)
					Finish();
			});
		}
	}

	// the counters paused by START_SKILL_REWARD_ACT resume even when no coin or gem was won
	void Finish()
	{
		G.DispatchEvent(EventCreator.EndSkillRewardActCoin());
		G.DispatchEvent(EventCreator.EndSkillRewardActGem());
		Close();
	}
}
