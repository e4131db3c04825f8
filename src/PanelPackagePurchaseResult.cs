/*
 * Shows the rewards of a completed event-shop package purchase one card at a time. Init first
 * records new cars and pets through UserStorage. It then hides the close button behind a blocking
 * screen. After the tween delay it fills the cards and starts a coroutine that reveals them with
 * sound. When the reveal ends, a completion popup opens and the close button returns; closing
 * dispatches the event-shop purchase success event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 패키지 상품 구매 완료 패널.
/// </summary>
public class PanelPackagePurchaseResult: BasePanel
{
	[SerializeField] private UIButton		btnClose		= null;
	[SerializeField] private GameObject 	objBtnShadow	= null;
	[SerializeField] private UILabel		lbName			= null;
	[SerializeField] private List<ItemInfo>	itemInfoList	= null;
	[SerializeField] private UIGrid			itemInfoGrid	= null;
	/// <summary>
	/// Indexed per reward in parallel with itemInfoList and objCards, so each list needs an entry
	/// for every reward.
	/// </summary>
	[SerializeField] private List<AudioSource> sfxCardAppear = null;
	[SerializeField] private List<GameObject> objCards		= null;

	private ItemEventShopList.Data			data			= null;
	
	/////////////////////////////////////////////////////////////////////////////////////////
	// public

	public override void Close()
	{
		DestroyWithTween();
		// The success event is dispatched on every close, right after the tween-out is started.
		G.DispatchEvent<EUIEvent>( EventCreator.SuccessEventShopPurchase() );
	}
	
	public void Init( ItemEventShopList.Data _data )
	{
		data = _data;
		
		InitNewCharacter();
		
		HideCloseButton();
		StartTweenDelay( ()=>
						{
							InitItemInfoList();
							SetName( _data.name );

							CardEffects();
						} );

		DoAfterTweenCompleted(()=>
								{
								} );
	}

    private void CardEffects()
    {
        StartCoroutine("ShowCardEffects");
    }

    private IEnumerator ShowCardEffects()
    {
        yield return new WaitForSeconds( 0.1f );

        // Timing example: three rewards appear at 0.4, 0.7 and 1.0 seconds, and the completion
        // popup and close button follow at 1.3 seconds.
        for (int i = 0; i < data.rewardList.Count; ++i)
        {
            yield return new WaitForSeconds(0.3f);
            itemInfoList[i].gameObject.SetActive(true);

            sfxCardAppear[i].Play();
        }

		yield return new WaitForSeconds( 0.3f );
		PopupControl.OpenPopup( TYPE_POPUP.buyCompleteEventShop );

		ShowCloseButton();
	}
	
    /////////////////////////////////////////////////////////////////////////////////////////
	// virtual

	protected override void InitPanel()
	{
		autoStartTween = false;

		EventDelegate.Set( btnClose.onClick, OnClick_Close );

		base.InitPanel();
	}



	/////////////////////////////////////////////////////////////////////////////////////////
	// private


	/// <summary>
	/// 보상 리스트 표시
	/// </summary>
	private void InitItemInfoList()
	{
		HideAllItemInfo();
		
		for( int i=0; i<data.rewardList.Count; ++i )
		{
            // The card holder is activated and moved under the grid here, but its ItemInfo stays
            // hidden until ShowCardEffects turns it on.
            objCards[i].gameObject.SetActive(true);
            objCards[i].transform.parent = itemInfoGrid.transform;
            itemInfoList[i].Init( data.rewardList[i] );
		}

		itemInfoGrid.Reposition();
	}


	/// <summary>
	/// 새로 얻은 녀석 저장, 이하 UI에 표시
	/// </summary>
	private void InitNewCharacter()
	{
		DReward reward = null;
		for( int i=0; i<data.rewardList.Count; ++i )
		{
			reward = data.rewardList[i];

			// Car and car gatcha rewards are stored as new cars, pet and pet gatcha rewards as new
			// pets, keyed by reward.param; other types are ignored.
			switch ( reward.type )
			{
			case TYPE_REWARD.car : case TYPE_REWARD.carGatcha :
				UserStorage.SetKey_NewCars( reward.param );
				break;
			case TYPE_REWARD.pet : case TYPE_REWARD.petGatcha :
				UserStorage.SetKey_NewPets( reward.param );
				break;
			}
		}
	}


	/// <summary>
	/// 보상 아이템 전체 숨김
	/// </summary>
	private void HideAllItemInfo()
	{
		for( int i=0; i<itemInfoList.Count; ++i )
        {
            NGUITools.SetActive( itemInfoList[i].gameObject, false );
            // Indexes objCards with itemInfoList's count, so objCards must be at least as long.
            NGUITools.SetActive(objCards[i].gameObject, false);
        }
	}


	/// <summary>
	/// 이름 표시
	/// </summary>
	private void SetName( string _name )
	{
		lbName.text = _name;
	}



	/// <summary>
	/// 닫기 버튼 클릭시 호출됨
	/// </summary>
	private void OnClick_Close()
	{
		Close();
	}

	/// <summary>
	/// 24.12.18 닫기 버튼 보이기
	/// </summary>
	private void ShowCloseButton()
	{
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );

		NGUITools.SetActive( btnClose.gameObject, true );
		NGUITools.SetActive( objBtnShadow.gameObject, true );
	}

	/// <summary>
	/// 24.12.18 닫기 버튼 숨기기
	/// </summary>
	private void HideCloseButton()
	{
		// Opened here and closed in ShowCloseButton, so input stays blocked for the whole card
		// reveal.
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.normal );

		NGUITools.SetActive( btnClose.gameObject, false );
		NGUITools.SetActive( objBtnShadow.gameObject, false );
	}
}
