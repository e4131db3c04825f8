/*
 * Read-only friend card for a paged view that shows name, picture and star total. Its button opens
 * the friend info popup for this friend. Unlike the scrolling list row, it has no send-key toggle
 * and listens to no events.
 */
using UnityEngine;


public class ItemMyFriends : PageViewItemBase
{
	public class Data : PageViewItemBase.DataBase
	{
        public DUserFriend friendInfo;
	}
	
	[SerializeField]
	private UILabel lbName;				// 친구이름
	[SerializeField]
	private UILabel lbStar;				// 스타
	[SerializeField]
	private UILabel lbRank;				// 순위
	[SerializeField]
	private UIButton btnDetail;			// 상세정보 버튼

	private Data data;

    private ProfilePictureSetter pictureSetter;


	public override void SetData( DataBase _data)
	{
		this.data = _data as Data;

		lbName.text = this.data.friendInfo.name;

        // pictureSetter is fetched in Awake, so Awake must have run before this.
        pictureSetter.Set(this.data.friendInfo);

        lbStar.text = this.data.friendInfo.totalStar.ToString();
		
		// Rank is always shown as "0".
		lbRank.text = "0";
	}

    private void Awake()
    {
        CheckField();

        EventDelegate.Set(btnDetail.onClick, OnClick_Detail);

        this.pictureSetter = GetComponent<ProfilePictureSetter>();
    }


	private void CheckField()
	{
		if( null == lbName)
		{
			Debug.LogError("lbName is null");
		}
		
		if( null == lbStar)
		{
			Debug.LogError("lbStar is null");
		}
		
		if( null == lbRank)
		{
			Debug.LogError("lbRank is null");
		}

		if( null == btnDetail)
		{
			Debug.LogError("btnDetail is null");
		}
	}
	

	void OnClick_Detail()
	{
		// OpenPopup receives this GameObject, and the returned panel is then given the friend to
		// show.
		PanelFriendInfo panel = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, gameObject) as PanelFriendInfo;
		panel.Init(data.friendInfo);
	}

}
