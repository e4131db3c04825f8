/*
 * Fills one row of a race ranking scroll list from a DUserPvp: name, rank, profile picture,
 * optional car and pet images, and two buttons. The show button opens the friend info popup, and
 * the challenge button is hidden on the player's own row. Awake binds the show button and caches
 * the picture setter that SetData then uses, so Awake must run first.
 */
using UnityEngine;

public class ItemSocialRaceRankList : ScrollViewItemBase {
	#region Serialize Field
	[SerializeField] private UITexture texCar;
	[SerializeField] private UITexture texPet;
	[SerializeField] private UILabel lblName, lblRank;
	[SerializeField] private UIButton btnShow, btnChallenge;
	#endregion
	
	#region Data
	public class Data : ScrollViewItemBase.DataBase {
        public DUserPvp info;
		/// <summary>
		/// Supplies the owner and history that the challenge popup is opened with.
		/// </summary>
		public BasePanel parentPanel;	// Challenge 버튼에 사용될 부모 패널
		
		public Data( int _dataID )
			: base( _dataID ) { }
	}
	#endregion
	
	#region Private Field
	private Data realData;
	private ProfilePictureSetter pictureSetter;
	#endregion
	
	public override void SetData( ScrollViewItemBase.DataBase _data ) {
		base.SetData( _data );
		
		// Null unless the data passed in is this item's own Data type.
		realData = _data as Data;
		SetPicture();
		SetChallengeButton();
		
		lblName.text = realData.info.name;
		lblRank.text = realData.info.rank.ToString();
		
		// Only texCar is checked, so a prefab that has texCar must also have texPet.
		if ( null != texCar ) {
            ResourceUtil.SetTexture( texCar, PrefabUtil.GetCarImg( realData.info.carMid ) );
			ResourceUtil.SetTexture( texPet, PrefabUtil.GetPetImg( realData.info.petMid ) );
        }
	}
	
	//================================================================================
	// Event Handling
	//================================================================================
	
	#region Unity
	private void Awake() {
		EventDelegate.Set( btnShow.onClick, OnClick_Show );
		pictureSetter = GetComponent<ProfilePictureSetter>();
	}
	#endregion
	
	private void SetPicture() {
		pictureSetter.Set( realData.info );
	}
	
	/// <summary> 내 정보일 경우 챌린지 버튼 비활성화 </summary>
	private void SetChallengeButton() {
		// Visibility is set both ways on every call because SetData is public and can run again on
		// the same row with different data.
		if ( G.ME.uid == realData.info.uid ) {
            NGUITools.SetActive( btnChallenge.gameObject, false );
        }
		else {
			NGUITools.SetActive( btnChallenge.gameObject, true );
			EventDelegate.Set( btnChallenge.onClick, OnClick_Challenge );
		}
	}
	
	private void OnClick_Show() {
		PanelFriendInfo panel = PopupControl.OpenPopup( TYPE_POPUP.friendInfo, gameObject ) as PanelFriendInfo;
		panel.Init( realData.info );
	}
	
	private void OnClick_Challenge() {
		PanelGameReadyPvp2B panel = PopupControl.OpenPopup( TYPE_POPUP.gameReadyRace2B, realData.parentPanel.owner, realData.parentPanel.historyWithMe ) as PanelGameReadyPvp2B;
		// Opens the ready popup in challenge mode, targeting this row's uid.
		panel.Init( TYPE_PVP.challenge , realData.info.uid );
	}
}
