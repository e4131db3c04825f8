/*
 * Fills a PvP ready-screen tag from a DUser: name, rank, a highlighted frame for the local player
 * and a car image under the profile picture. The detail button opens a friend info popup for that
 * user.
 */
using UnityEngine;

public class WidPvpReadyUserTag : MonoBehaviour 
{
	[SerializeField]
	private UISprite imgFrame;

	[SerializeField]
	private UITexture defaultPicture;

	[SerializeField]
	private UILabel lblRank;

	[SerializeField]
	private UIButton btnDetail;

	public UILabel lblName;

	private DUser info;

	private readonly Color COLOR_ME = new Color(1, 1, 0.23137255F);
	private readonly Color COLOR_OTHER = Color.white;

	public void Init(DUser _info)
	{
		info = _info;

		lblName.text = _info.name;
		// Set replaces any earlier handler, so calling Init again doesn't stack clicks.
		EventDelegate.Set(btnDetail.onClick, OnClick_Detail);

		SetRank(_info);
		SetFrameColor(_info);        
		SetPicture(_info);
	}

	private bool IsMe(DUser _info)
	{
		return _info.uid == G.ME.uid;
	}

	private void SetFrameColor(DUser _info)
	{
		if (IsMe(_info))
			imgFrame.color = COLOR_ME;		
		else						
			imgFrame.color = COLOR_OTHER;		
	}

	private void SetPicture(DUser _info)
	{
		ResourceUtil.SetTexture(defaultPicture, PrefabUtil.GetCarImg(_info.carMid), "image/car");
		GetComponent<ProfilePictureSetter>().Set(_info);
	}

	private void SetRank(DUser _info)
	{
		string rank = string.Empty;

		// Rank 0 shows as a dash. Other ranks use grouped digits; for example, 12345 becomes
		// 12,345 under a culture with comma grouping.
		if (_info.racRank == 0)
			rank = "-";
		else
			rank = _info.racRank.ToString("N0");

        lblRank.text = rank;
	}

	private void OnClick_Detail()
	{
        PanelFriendInfo popup = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, gameObject) as PanelFriendInfo;
        popup.Init(info);
	}
}
