/*
 * Sets a spin-wheel slot's icon and shadow to the same sprite. The no-argument Init shows a gift
 * with no amount, and the reward overload shows the reward's icon and amount.
 */
using UnityEngine;

public class ItemSpinWheel : MonoBehaviour
{
	[SerializeField]
	private UISprite			sprIcon;

	[SerializeField]
	private UISprite			sprShadow;

	[SerializeField]
	private UILabel			lblAmount;




	public void Init()
	{
		sprIcon.spriteName		= "Icon_Gift";
		sprShadow.spriteName	= "Icon_Gift";
		NGUITools.SetActive(lblAmount.gameObject, false);
	}

	public void Init(DReward _reward)
	{
		sprIcon.spriteName		= _reward.icon;
		sprShadow.spriteName	= _reward.icon;
		// Car and pet rewards get a plus sign, so an amount of 1 reads "+1"; other types show the
		// bare number.
		if ((_reward.type == TYPE_REWARD.car) || (_reward.type == TYPE_REWARD.carGatcha) || (_reward.type == TYPE_REWARD.pet) || (_reward.type == TYPE_REWARD.petGatcha)) {
			lblAmount.text	= "+" + _reward.amount.ToString();
		} else {
			lblAmount.text	= _reward.amount.ToString();
		}
	}
}
