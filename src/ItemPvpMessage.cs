/*
 * Race message row: sender name, message text and, if texCar is wired, the sender's car and pet
 * images.
 */
using UnityEngine;

public class ItemPvpMessage : MonoBehaviour
{
	public UITexture	sprFace;
	public UITexture	texCar;
    public UITexture    texPet;
	public UILabel		lblName;
	public UILabel		lblMessage;
	public UIButton		btnRevenge;
	public UIButton		btnReplay;

	[System.NonSerialized]
	public DUserPvp		info;

	public void Init(DUserPvp _info)
	{
		info = _info;
		lblName.text = info.name;
		lblMessage.text = info.msgBody;

		// texCar alone gates both images, so texPet must be wired whenever texCar is.
		if (texCar != null)
		{
            ResourceUtil.SetTexture(texCar, PrefabUtil.GetCarImg(info.carMid), "image/car");
            ResourceUtil.SetTexture(texPet, PrefabUtil.GetPetImg(info.petMid), "image/pet");
		}
	}
}
