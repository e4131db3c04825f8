/*
 * Confirms the purchase of an event-shop package. Init fills the reward slots, the name and the
 * payment view once the open tween delay ends. The Buy button looks up a handler by the package's
 * money type. Goods purchases compare the local balance with the price, then either open a
 * shortfall popup or call the BUY_EVENT API. Cash purchases go through StoreManager, and guests
 * must confirm first. Both paths end in one shared success handler, which opens the result panel,
 * or one shared error handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 패키지 상품 구매 확인 패널.
/// </summary>
public class PanelPackagePurchaseConfirm: BasePanel
{
	[SerializeField] private UIButton		btnClose		= null;
	[SerializeField] private UIButton		btnBuy			= null;
	[SerializeField] private UILabel		lbName			= null;
	[SerializeField] private EventShopPurchaseWay	purchaseWay	= null;
	[SerializeField] private List<ItemInfo>	itemInfoList	= null;
	[SerializeField] private UIGrid			itemInfoGrid	= null;
	
	/// <summary>
	/// Set only inside Init's delayed callback, so it stays null until StartTweenDelay runs that
	/// callback.
	/// </summary>
	private ItemEventShopList.Data			data			= null;
	/// <summary>
	/// Makes Close run once; it is never reset, so a second click while pending purchases are being
	/// checked does nothing.
	/// </summary>
	private bool							isCloseFired	= false;

	/// <summary>
	/// Filled once in InitPanel; OnClick_Buy indexes it by data.moneyType, so a money type without
	/// an entry makes the dictionary indexer throw KeyNotFoundException.
	/// </summary>
	private Dictionary<TYPE_MONEY, System.Action>	purchaseRequester	= new Dictionary<TYPE_MONEY, System.Action>();
	/// <summary>
	/// Holds entries for the three goods types only; it is read only from RequestPurchaseByGoods,
	/// which the cash type never reaches.
	/// </summary>
	private Dictionary<TYPE_MONEY, System.Action>	goodsNeedPopupOpener = new Dictionary<TYPE_MONEY, System.Action>();
	
	/////////////////////////////////////////////////////////////////////////////////////////
	// public

	public override void Close()
	{
		if( isCloseFired )
			return;

		isCloseFired = true;

		// With a dirty store the panel stays open behind a loading popup until the
		// pending-purchase check calls back, and it is destroyed whatever that result is.
		if( StoreManager.isDirty )
		{
			PopupControl.ToggleMiniLoadingPopup( true );
			StoreManager.CheckPendingPurchases( OnComplete_CheckPendingPurchases );
		}
		else
		{
			DestroyWithTween();
		}
	}

	public void Init( ItemEventShopList.Data _data )
	{
		StartTweenDelay( ()=>
						{
							data = _data;
							
							InitItemInfoList();
							SetName();
							SetPurchaseWay();
						} );
	}


	/////////////////////////////////////////////////////////////////////////////////////////
	// virtule

	protected override void InitPanel()
	{
		autoStartTween = false;
		
		EventDelegate.Set( btnClose.onClick, OnClick_Close );
		EventDelegate.Set( btnBuy.onClick, OnClick_Buy );
		InitPurchaseRequester();
		InitGoodsNeedPopupOpener();

		base.InitPanel();
	}



	/////////////////////////////////////////////////////////////////////////////////////////
	// private

	private void OnComplete_CheckPendingPurchases( bool _success )
	{
		PopupControl.ToggleMiniLoadingPopup( false );
		DestroyWithoutTween();
	}

	private void InitPurchaseRequester()
	{
		purchaseRequester.Add( TYPE_MONEY.bube, RequestPurchaseByGoods );
		purchaseRequester.Add( TYPE_MONEY.coin, RequestPurchaseByGoods );
		purchaseRequester.Add( TYPE_MONEY.cube, RequestPurchaseByGoods );
		purchaseRequester.Add( TYPE_MONEY.cash, RequestPurchaseByCash );
	}

	private void InitGoodsNeedPopupOpener()
	{
		goodsNeedPopupOpener.Add( TYPE_MONEY.bube, OpenNeedPopup_BlackGem );
		goodsNeedPopupOpener.Add( TYPE_MONEY.coin, OpenNeedPopup_Coin );
		goodsNeedPopupOpener.Add( TYPE_MONEY.cube, OpenNeedPopup_Gem );
	}


	/// <summary>
	/// 보상 리스트 표시
	/// </summary>
	private void InitItemInfoList()
	{
		HideAllItemInfo();
		
		// Each reward takes the ItemInfo slot with the same index and is moved under the grid, so
		// itemInfoList needs at least as many slots as rewardList; unused slots stay hidden.
		for( int i=0; i<data.rewardList.Count; ++i )
		{
			NGUITools.SetActive( itemInfoList[i].gameObject, true );
			itemInfoList[i].transform.parent = itemInfoGrid.transform;
			itemInfoList[i].Init( data.rewardList[i] );
		}

		itemInfoGrid.Reposition();	
	}


	/// <summary>
	/// 보상 아이템 전체 숨김
	/// </summary>
	private void HideAllItemInfo()
	{
		for( int i=0; i<itemInfoList.Count; ++i )
			NGUITools.SetActive( itemInfoList[i].gameObject, false );
	}


	/// <summary>
	/// 이름 표시
	/// </summary>
	private void SetName()
	{
		lbName.text = data.name;
	}

	/// <summary>
	/// 구매 방식 표시
	/// </summary>
	private void SetPurchaseWay()
	{
		purchaseWay.Init( data );
	}


	/// <summary>
	/// 지불 재화의 보유 수량 반환
	/// </summary>
	private int GetGoods()
	{
		// Cash and any other type fall through the switch and report 0.
		int haveGoods = 0;
		switch( data.moneyType )
		{
		case TYPE_MONEY.bube: haveGoods = G.MONEY.bube; break;
		case TYPE_MONEY.coin: haveGoods = G.MONEY.coin; break;
		case TYPE_MONEY.cube: haveGoods = G.MONEY.cube; break;
		}

		return haveGoods;	
	}


	/// <summary>
	/// 블랙젬 노티 팝업 띄움
	/// </summary>
	private void OpenNeedPopup_BlackGem()
	{
		PopupControl.OpenPopup( TYPE_POPUP.needBlackCube, owner, historyWithMe );
	}


	/// <summary>
	/// 코인 노티 팝업 띄움
	/// </summary>
	private void OpenNeedPopup_Coin()
	{
		var panel = PopupControl.OpenPopup( TYPE_POPUP.needCoin, owner, historyWithMe ) as PanelNeedCoin;
		panel.Init( data.price );
	}


	/// <summary>
	/// 젬 노티 팝업 띄움
	/// </summary>
	private void OpenNeedPopup_Gem()
	{
		PopupControl.OpenPopup( TYPE_POPUP.needCube, owner, historyWithMe );
	}


	private void RequestPurchaseByGoods()
	{
		// Example: a price of 100 with a balance of 80 opens the shortfall popup for
		// data.moneyType and sends no request; a balance of 100 or more goes on to the API call.
		if( GetGoods() < data.price )
		{
			goodsNeedPopupOpener[data.moneyType]();
		}
		else
		{
			PopupControl.ToggleMiniLoadingPopup( true );

			// TrackBuy is sent before the request and TrackBuyComplete only on success, both with
			// the id prefixed by EVENT_.
			AnalyticService.TrackBuy( "EVENT_" + data.id, 1, string.Empty );

			var req = new DRequestParam();
			req.Add( "pcode", data.id );
			// Every API error type is collapsed into the shared error handler.
			RequestUtil.Api( "BUY_EVENT", req.ToForm(), OnSuccess_RequestPurchaseByGoods, ( TYPE_ERROR_MSG _type )=> { OnError_RequestPurchase(); } );
		}
	}

	private void RequestPurchaseByCash()
	{
		// When neither login flag is set, the purchase waits for the guest warning popup, and the
		// store call runs only if the player presses Play there.
		if( false == SocialPlatformManager.isGameLoggedIn
		&&	false == SocialPlatformManager.isFriendLoggedIn )
		{
			var panel = PopupControl.OpenPopup( TYPE_POPUP.WarnGuestPay, this.gameObject ) as PanelWarnGuestPay;
			panel.onClick_Play = ()=>
								{
									PopupControl.ToggleStoreLoadingPopup( true );
									StoreManager.Purchase( data.id, OnResult_RequestPurchaseByCash, data.name );
								};
		}
		else
		{
			// This path shows the store loading popup rather than the mini one, which is why the
			// shared handlers hide both.
			PopupControl.ToggleStoreLoadingPopup( true );
			StoreManager.Purchase( data.id, OnResult_RequestPurchaseByCash, data.name );
		}
	}

	private void OnResult_RequestPurchaseByCash( bool _success )
	{
		if( _success )
			OnSuccess_RequestPurchase();
		else
			OnError_RequestPurchase();
	}
	
	
	private void OnSuccess_RequestPurchaseByGoods( Dictionary<string, object> _json )
	{
		AnalyticService.TrackBuyComplete( "EVENT_" + data.id, 1, string.Empty );

		OnSuccess_RequestPurchase();
	}

	private void OnSuccess_RequestPurchase()
	{
		PopupControl.ToggleMiniLoadingPopup( false );
		PopupControl.ToggleStoreLoadingPopup( false );
		
		DestroyWithoutTween();
		
		// Opened after the destroy call with this panel's history, and given the same data so it
		// can show the same rewards.
		var panel = PopupControl.OpenPopup( TYPE_POPUP.packagePurchaseResult, this.gameObject, this.history ) as PanelPackagePurchaseResult;
		panel.Init( data );
	}

	private void OnError_RequestPurchase()
	{
		PopupControl.ToggleMiniLoadingPopup( false );
		PopupControl.ToggleStoreLoadingPopup( false );
		
		// A purchase the store recorded as cancelled only closes the loading popups; any other
		// state opens the purchase error popup.
		if( StoreManager.lastPurchaseState != TYPE_PURCHASE.cancel )
			PopupControl.OpenPopup( TYPE_POPUP.purchaseError, owner, history );
	}


	/// <summary>
	/// 닫기 버튼 클릭시 호출됨
	/// </summary>
	private void OnClick_Close()
	{
		Close();
	}


	/// <summary>
	/// 구매 버튼 클릭시 호출됨
	/// </summary>
	private void OnClick_Buy()
	{
		// Dispatches to the goods or cash path registered in InitPurchaseRequester.
		purchaseRequester[data.moneyType]();
	}
}
