/*
 * Shows one friend in a scrolling friend list: name, picture, star total, a button that opens a
 * detail popup, and a send-key toggle. SetSendKeyState picks one of three send-key outcomes. It
 * uses the friend's batterySendable flag, the row's targetToSendKey and a shared cap flag. The CAN
 * and CAN_NOT key-send-target events flip that cap flag on every row at once, and each row then
 * redraws itself. Toggle clicks go out as events and do not change the Data directly.
 */
using UnityEngine;


/// <summary>
/// PanelMyFriendList에 나오는 각각의 친구에 대한 정보표시.
/// </summary>
public class ItemMyFriendList : ScrollViewItemBase
{
	public class Data : ScrollViewItemBase.DataBase
	{
		public DUserFriend friendInfo;
		public bool targetToSendKey;		// 키보내기 목록으로 자동 설정됨
		
		public Data( int _dataID) : base( _dataID)
		{
			
		}
		
	}
	
	[SerializeField]
	private UILabel lbName;				// 친구이름
	[SerializeField]
	private UILabel lbStar;				// 스타
	[SerializeField]
	private UILabel lbRank;				// 순위
	[SerializeField]
	private UIButton btnDetail;			// 상세정보 버튼
	[SerializeField]
	private UIButton btnKey;			// 키 보내기 버튼
	[SerializeField]
	private GameObject blocked;			// 차단전

	private ItemMyFriendList.Data realData;

	/// <summary>
	/// Taken from the same GameObject in Awake, so SetData must run after Awake.
	/// </summary>
	private ProfilePictureSetter pictureSetter;

	/// <summary>
	/// Starts true, so rows drawn before any cap event show their toggle.
	/// </summary>
	private bool _canTargetAdd = true;


	public override void SetData( DataBase _data)
	{
		base.SetData( _data);

		this.realData = _data as ItemMyFriendList.Data;

		lbName.text = this.realData.friendInfo.name;

		SetPicture ();

		lbStar.text = this.realData.friendInfo.totalStar.ToString();

		// The rank label is always set to "0" here.
		lbRank.text = "0";

		SetSendKeyState();

	}


	private void Awake()
	{
		CheckField();

		EventDelegate.Set(btnDetail.onClick, OnClick_Detail);
		EventDelegate.Set(btnKey.onClick, OnClick_Key);

		G.ED.AddEventListener<EUIEvent>(CubieEventType.TOGGLE_KEY_SEND_ALL, OnClickSelectAllItemSendKeyView);

		G.ED.AddEventListener<EUIEvent>( CubieEventType.CAN_KEY_SEND_TARGET_ADD, OnCanKeySendTargetAdd);
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CAN_NOT_KEY_SEND_TARGET_ADD, OnCannotKeySendTargetAdd);

		this.pictureSetter = GetComponent<ProfilePictureSetter>();
	}


	private void OnDestroy()
	{
		if ( G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(CubieEventType.TOGGLE_KEY_SEND_ALL, OnClickSelectAllItemSendKeyView);

			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CAN_KEY_SEND_TARGET_ADD, OnCanKeySendTargetAdd);
			G.ED.RemoveEventListener<EUIEvent>( CubieEventType.CAN_NOT_KEY_SEND_TARGET_ADD, OnCannotKeySendTargetAdd);
		}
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

		if( null == btnKey)
		{
			Debug.LogError("btnKey is null");
		}

		if( null == blocked)
		{
			Debug.LogError("blocked is null");
		}

	}

	private void SetSendKeyState()
	{
		// Cap events can arrive before SetData has given this row its Data.
		if ( realData == null)
		{
			return;
		}

		// 보내기버튼과... 2가지 상태에 따른 처리가 필요하다..
		btnKey.gameObject.SetActive(false);
		blocked.SetActive( false);


		// Worked case: if the friend is sendable, the cap is reached and targetToSendKey is false,
		// the row shows the blocked marker. If targetToSendKey is true for that same friend, the
		// toggle stays visible and can still be unchecked.
		if( realData.friendInfo.batterySendable)
		{
			// 키 보내기 가능
			btnKey.GetComponent<UIToggle>().value = realData.targetToSendKey;

			// 다른 상태가 우선순위가 더 높으므로 버튼이 보이지 않게 하고
			if ( !_canTargetAdd && !realData.targetToSendKey)
			{
				blocked.SetActive(true);
			}
			else
			{
				btnKey.gameObject.SetActive(true);
			}

		}
		else
		{
			// 키 보내기 불가
			blocked.SetActive(true);
		}

	}


	private void SetPicture ()
	{
		pictureSetter.Set(realData.friendInfo);
	}


	void OnClick_Detail()
	{
		PanelFriendInfo panel = PopupControl.OpenPopup(TYPE_POPUP.friendInfo, gameObject) as PanelFriendInfo;
		panel.Init(realData.friendInfo);
	}

	void OnClick_Key()
	{
		// 버튼을 클릭하면 체크박스를 직접 조작하지 않고,
		// 이벤트에 데이터를 넘긴다.
		bool isChecked = btnKey.GetComponent<UIToggle>().value;
		
		G.ED.DispatchEvent(EventCreator.ToggleKeySendTarget(realData.friendInfo, isChecked));
	}

	/// <summary>
	/// Resets the toggle to targetToSendKey from the Data held by reference, so changes made to
	/// that object after SetData show here.
	/// </summary>
	void OnClickSelectAllItemSendKeyView( EUIEvent _e)
	{
		// 전체 선택시 수신
		
		// 기본 설정으로 체크상태 변경
		btnKey.GetComponent<UIToggle>().value = realData.targetToSendKey;
	}

	
	/// <summary>
	/// Both cap handlers only store the flag and redraw; the decision itself is made in
	/// SetSendKeyState.
	/// </summary>
	void OnCanKeySendTargetAdd( EUIEvent _e)
	{
		_canTargetAdd = true;

		SetSendKeyState();
	}

	void OnCannotKeySendTargetAdd( EUIEvent _e)
	{
		_canTargetAdd = false;

		SetSendKeyState();
	}



}
