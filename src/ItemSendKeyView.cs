/*
 * Paged friend row for sending keys with the name, the picture, and either a send-key toggle or a
 * blocked marker. The friend's batterySendable flag decides which one appears. Toggle clicks go
 * out through G.ED as an event with the friend and the check state. A select-all event makes the
 * toggle re-read targetToSendKey. Unlike the scrolling friend list, this row has no target cap.
 */
using UnityEngine;

public class ItemSendKeyView : PageViewItemBase
{
	public class Data : PageViewItemBase.DataBase
	{
		public DUserFriend friendInfo;
		public bool targetToSendKey;
	}
	
	[SerializeField]
	private UILabel		lbName;			// 친구 이름
	[SerializeField]
	private UIButton	btnKey;			// 키 보내기
	[SerializeField]
	private GameObject	blocked;		// 차단전
	
	private Data		data;
	private ProfilePictureSetter pictureSetter;

	public override void SetData( DataBase _data)
	{
		this.data = _data as Data;
		
		lbName.text = this.data.friendInfo.name;

		// pictureSetter comes from Awake, which must have run before SetData.
		pictureSetter.Set(this.data.friendInfo);

		// Hiding both first leaves exactly one of them visible after the branch.
		btnKey.gameObject.SetActive(false);
		blocked.SetActive( false);

		
		if( this.data.friendInfo.batterySendable)
		{
			// 키 보내기 가능
			btnKey.gameObject.SetActive(true);
			
			btnKey.GetComponent<UIToggle>().value = this.data.targetToSendKey;
		}
		else
		{
			// 키 보내기 불가
			blocked.SetActive(true);
		}

	}
	
	private void Awake()
	{
		CheckField();
		
		EventDelegate.Set(btnKey.onClick, OnClick_Key);

		G.ED.AddEventListener<EUIEvent>(CubieEventType.TOGGLE_KEY_SEND_ALL, OnToggleKeySendAll);

		this.pictureSetter = GetComponent<ProfilePictureSetter>();
	}
	
	
	private void OnDestroy()
	{
		if ( G.ED != null)
		{
			// G.ED is checked because it may already be gone when this object is destroyed.
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.TOGGLE_KEY_SEND_ALL, OnToggleKeySendAll);
		}
	}
		
	private void CheckField()
	{
		if( null == lbName)
		{
			Debug.LogError("lbName is null");
		}
		
		
		if( null == btnKey)
		{
			Debug.LogError("btnKey is null");
		}

		if( null == blocked)
		{
			Debug.LogError("blocked is null");
		}
		

	}
	
	private void OnClick_Key()
	{
		// 버튼을 클릭하면 체크박스를 직접 조작하지 않고,
		// 이벤트에 데이터를 넘긴다.
		bool isChecked = btnKey.GetComponent<UIToggle>().value;
		
		G.ED.DispatchEvent(EventCreator.ToggleKeySendTarget(data.friendInfo, isChecked));
	}
	
	private void OnToggleKeySendAll( EUIEvent _e)
	{
		// 전체 선택시 수신
		
		// 기본 설정으로 체크상태 변경
		btnKey.GetComponent<UIToggle>().value = data.targetToSendKey;
	}
	
}
