/*
 * Shows one friend row on the invite page with the friend's name and either an invited marker or
 * an invite toggle. A click on the toggle is not handled here. It is reported through G.ED as an
 * event that carries the friend and the check state. A select-all event makes every row re-read
 * its Data.
 */
using UnityEngine;

public class ItemInvitationView : PageViewItemBase
{
	public class Data : DataBase
	{
		public DUserFriend friendInfo;
		public bool targetToInvite;
	}
		
	[SerializeField]
	private UITexture picture;
	[SerializeField]
	private UILabel lbName;				// 친구이름
	[SerializeField]
	private UIButton btnInvitation;		// 친구초대 버튼
	[SerializeField]
	private GameObject invited;			// 초대됨
	
	/// <summary>
	/// Held by reference, so a later change to targetToInvite in this Data object is what the
	/// select-all handler re-applies.
	/// </summary>
	private Data data;
	
	
	
	public override void SetData( DataBase _data)
	{
		this.data = _data as Data;
		
		lbName.text = this.data.friendInfo.name;
		
		
		// Both are hidden first so that exactly one of them is visible after the branch below.
		btnInvitation.gameObject.SetActive(false);
		invited.SetActive(false);
		
		
		// 초대되어 있는가?
		// -> 버튼이 보이지 않는다.

		if( this.data.friendInfo.invited)
		{
			invited.SetActive(true);	// 초대됨
		}
		else
		{
			// 초대된것이 없다.
			btnInvitation.gameObject.SetActive(true);
			
			// 체크박스 갱신
			btnInvitation.GetComponent<UIToggle>().value = this.data.targetToInvite;

		}
		
		
		
	}
	
	
	
	private void Awake()
	{
		CheckField();
		
		
		EventDelegate.Set(btnInvitation.onClick, OnClick_Invitation);
		
		G.ED.AddEventListener<EUIEvent>(CubieEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW, OnClickSelectAllItemInvitationView);

	}
	
	
	private void OnDestroy()
	{
		if ( G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent> (CubieEventType.CLICK_SELECT_ALL_ITEM_INVITATION_VIEW, OnClickSelectAllItemInvitationView);
		}
	}
	
	
	
	private void CheckField()
	{
		if( null == lbName)
		{
			Debug.LogError("lbName is null");
		}
		
		if( null == picture)
		{
			Debug.LogError("picture is null");
		}
		
		if( null == btnInvitation)
		{
			Debug.LogError("btnInvitation is null");
		}
		
		if( null == invited)
		{
			Debug.LogError("invited is null");
		}

	}
	
	private void OnClick_Invitation()
	{
		// 버튼을 클릭하면 체크박스를 직접 조작하지 않고,
		// 이벤트에 데이터를 넘긴다.
		bool isChecked = btnInvitation.GetComponent<UIToggle>().value;
		
		// Carries the friend and the toggle's current value; nothing in this row changes
		// targetToInvite.
		G.ED.DispatchEvent(EventCreator.ClickItem_InvitationView( data.friendInfo, isChecked));
	}
	
	private void OnClickSelectAllItemInvitationView( EUIEvent _e)
	{
		// 전체 선택시 수신
		
		// 기본 설정으로 체크상태 변경
		btnInvitation.GetComponent<UIToggle>().value = data.targetToInvite;
	}
	
	
}
