// The turning 3D model in the item info card, for a cubie or pet reward; other rewards show none.
using UnityEngine;

public class ItemZoom : MonoBehaviour
{
	[SerializeField] private Character3DView cubieView = null;
	[SerializeField] private Pet3DView petView = null;

	public void Init(DReward _reward)
	{
		bool _cubie = TYPE_REWARD.car == _reward.type || TYPE_REWARD.carGatcha == _reward.type;
		bool _pet = TYPE_REWARD.pet == _reward.type || TYPE_REWARD.petGatcha == _reward.type;
		NGUITools.SetActive(cubieView.gameObject, _cubie);
		NGUITools.SetActive(petView.gameObject, _pet);
		if (_cubie)
		{
			cubieView.CreateModel(_reward.param);
		}
		else if (_pet)
		{
			petView.CreateModel(_reward.param);
		}
	}
}
