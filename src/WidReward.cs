/*
 * Displays one reward's icon, name and amount. When texture widgets are assigned it chooses a car
 * texture, pet texture or sprite; otherwise it uses a plain sprite.
 */
using UnityEngine;
using DG.Tweening;

public class WidReward : MonoBehaviour
{
	public UISprite sprIcon;
	public UITexture texIconCar;
	public UITexture texIconPet;
	public UITexture texIconEmb;
	public UILabel lblName;
	public UILabel lblCount;

	private DReward info;

	public void Init(DReward _info)
	{
		Init (_info, false);
	}

	public void Init(DReward _info, bool _withAmount)
	{
		info = _info;

		// texIconCar marks the full layout. Every icon is hidden first, so only the one for this
		// reward's type ends up visible.
		if (texIconCar != null) 
        {
			NGUITools.SetActive(sprIcon.gameObject, false);
			NGUITools.SetActive(texIconCar.gameObject, false);
			NGUITools.SetActive(texIconPet.gameObject, false);
			
			if (info.type == TYPE_REWARD.car) 
            {
				NGUITools.SetActive(texIconCar.gameObject, true);
				ResourceUtil.SetTexture(texIconCar, info.texture, "image/car");
				// Car and pet rewards hide the count label, though the label is still filled in
				// below.
				NGUITools.SetActive(lblCount.gameObject, false);				
			} 
            else if (info.type == TYPE_REWARD.pet) 
			{
				NGUITools.SetActive(texIconPet.gameObject, true);
				ResourceUtil.SetTexture(texIconPet, info.texture, "image/pet");
				NGUITools.SetActive(lblCount.gameObject, false);					
			} 
            else 
			{
				NGUITools.SetActive(sprIcon.gameObject, true);
				sprIcon.spriteName = info.icon;				
			}
		}
		else
		{
			sprIcon.spriteName = info.icon;
		}

		if (lblName != null) 
		{
			if (_withAmount)
			{
				// For example, amount 5 named Coins shows as "5 Coins".
				lblName.text = string.Format("{0} {1}", info.amount, info.name);	
			}
			else
			{
				lblName.text = info.name;				
			}
		}
		
        if (lblCount != null) 
		{
            lblCount.text = "×" + info.amount.ToString();
		}
	}
}
