/*
 * Race ranking row for one player that shows the rank number, the name and, when texCar is wired,
 * car and pet images loaded from the player's car and pet ids.
 */
using UnityEngine;

public class ItemPvpRankUser : MonoBehaviour
{
	public UILabel	lblRank;
	public UITexture sprFace;
	public UILabel	lblName;
	public UITexture texCar;
    public UITexture texPet;

	[System.NonSerialized]
	public DUserPvp	info;

	public void Init(DUserPvp _info)
	{
		info = _info;
		lblRank.text = info.racRank.ToString();
		lblName.text = info.name;

		if (texCar != null)
		{
            ResourceUtil.SetTexture(texCar, PrefabUtil.GetCarImg(info.carMid), "image/car");
            ResourceUtil.SetTexture(texPet, PrefabUtil.GetPetImg(info.petMid), "image/pet");
		}
	}
}
