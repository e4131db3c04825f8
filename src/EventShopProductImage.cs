// The picture of an event shop product: the package image downloaded from its URL, else the reward icons.
using System.Collections.Generic;
using UnityEngine;

public class EventShopProductImage : MonoBehaviour
{
	[SerializeField] private UITexture texImage = null;
	[SerializeField] private List<WidReward> rewardIcons = null;

	public void Set(string _imgUrl, List<DReward> _rewards)
	{
		bool _hasImg = !string.IsNullOrEmpty(_imgUrl);
		NGUITools.SetActive(texImage.gameObject, _hasImg);
		if (_hasImg)
		{
			RequestUtil.Texture(_imgUrl, texImage);
		}
		for (int i = 0; i < rewardIcons.Count; i++)
		{
			bool _show = !_hasImg && i < _rewards.Count;
			NGUITools.SetActive(rewardIcons[i].gameObject, _show);
			if (_show)
			{
				rewardIcons[i].Init(_rewards[i], true);
			}
		}
	}
}
