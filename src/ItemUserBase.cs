/*
 * Base friend-list row. Init stores the owner and the user and keeps a DUserFriend view for anyone
 * but the local player. It sets the profile picture when a remote face URL exists and then calls
 * the virtual UpdateProductState. That method fills the name and, for game friends only, the car
 * and pet images and the last cleared stage. For other users those are hidden, and the slogan is
 * always hidden.
 */
using UnityEngine;

public class ItemUserBase : MonoBehaviour
{
	public UILabel lblStage;
	public UILabel lblName;
	public UILabel lblSlogan;
	public UITexture texCar;
	public UITexture texPet;

	[System.NonSerialized]
	public DUser info;

	/// <summary>
	/// 친구 정보.
	/// </summary>
	/// <remarks>
	/// info 객체가 DUser 타입으로 다루어 지면서 불편해져서 DUserFriend 타입으로 따로 담아둠.
	/// </remarks>
	[System.NonSerialized]
	public DUserFriend infoFriend;

	protected GameObject owner;





	/// <summary>
	/// 아이템 초기화.
	/// </summary>
	/// <param name="_owner">상위 게임오브젝트</param>
	/// <param name="_info">정보</param>
	public void Init(GameObject _owner, DUser _info)
	{
		owner = _owner;

		info = _info;

		if (info.uid != G.ME.uid) {
			// For the local player infoFriend is left as it was, which is null on a fresh row. The
			// 'as' cast also gives null for a user that is not a DUserFriend.
			infoFriend	= info as DUserFriend;
		}

		if(!string.IsNullOrEmpty(info.faceRemoteUrl))
		{
			gameObject.GetComponent<ProfilePictureSetter>().Set(this.info);
		}

		UpdateProductState();
	}


	/// <summary>
	/// 제품 정보를 갱신합니다.
	/// </summary>
	public virtual void UpdateProductState()
	{
		// texPet is only touched inside this check, so a row with texCar is expected to have
		// texPet too.
		if (texCar != null)
		{
			if (info.isGameFriend)
			{
				ResourceUtil.SetTexture(texCar, PrefabUtil.GetCarImg(info.carMid), "image/car");
				ResourceUtil.SetTexture(texPet, PrefabUtil.GetPetImg(info.petMid), "image/pet");
			}
			else
			{
				NGUITools.SetActive(texCar.gameObject, false);
				NGUITools.SetActive(texPet.gameObject, false);
			}
		}

		lblName.text	= info.name;
		if (lblSlogan != null)
		{
			NGUITools.SetActive(lblSlogan.gameObject, false);
		}

		// Optional labels are checked for null, so rows built without them still work.
		if (lblStage != null)
		{
			if (info.isGameFriend)
			{
				lblStage.text = info.finalClearedStageId.ToString();
			}
			else
			{
				NGUITools.SetActive(lblStage.gameObject, false);
			}
		}
	}
}
