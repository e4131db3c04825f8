/*
 * Friend race ranking row that shows the name and, when texCar is wired, the car and pet images.
 * texPet must then be wired too, because only texCar is checked.
 */
using UnityEngine;

public class ItemPvpRankSocial : MonoBehaviour
{
	public UITexture	sprFace;
	public UITexture	texCar;
    public UITexture    texPet;
	public UILabel		lblName;
	public UIButton		btnShow;
	public UIButton		btnChallenge;

	[System.NonSerialized]
	public DUserPvp		info;

	public void Init(DUserPvp _info)
	{
		info = _info;
		lblName.text = info.name;

		if (texCar != null)
		{
            ResourceUtil.SetTexture(texCar, PrefabUtil.GetCarImg(info.carMid), "image/car");
            ResourceUtil.SetTexture(texPet, PrefabUtil.GetPetImg(info.petMid), "image/pet");
		}
	}
}
