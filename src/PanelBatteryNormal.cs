/*
 * Shows how many normal batteries the player has and the time until the next one, and offers three
 * ways to get more: buy with money, watch an ad, or open the key ask popup. Init waits for the
 * delayed open tween, then draws the state and starts a coroutine that polls G.BATTERY every
 * frame. The widgets are swapped only when the count changes, but the remaining-time labels are
 * rewritten on every poll. A successful buy or ad claim closes this panel and opens the key
 * purchase confirm popup with the granted count and the callback given to Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class PanelBatteryNormal : BasePanel
{
	[SerializeField] private UISprite			moneyIcon;

	[SerializeField] private GameObject			btnBuy;
	[SerializeField] private GameObject			btnAd;
	[SerializeField] private GameObject			btnInvaildAd;

	[SerializeField] private UIWidget			widBattery0;
	[SerializeField] private UIWidget			widBattery1234;
	[SerializeField] private UIWidget			widBattery5;
	
	[SerializeField] private UIWidget			widBattery1234AU;
	[SerializeField] private UIWidget			widBattery5AU;
	[SerializeField] private Transform			pivotMoneyAU;
		
	[SerializeField] private UILabel[]			lblCount;
	[SerializeField] private UILabel[]			lblRemain;

	[SerializeField] private UILabel			lblPrice;
	
	// UTIL
	private LabelStyleBuyable			labelStyleBuyable;
	// UTIL
	// DATA
	private int							batteryCount		= -1;
	/// <summary>
	/// Read once in InitPanel from G.BATTERY.GetMax. It sets the thresholds between the empty,
	/// partial and full widget groups, and it is the count granted after a money purchase.
	/// </summary>
	private int							keyMaxCount;
	// DATA
	
	private bool						batteryCheck			= false;
	
	/// <summary>
	/// Defaults to a no-op, so OpenPanel_Purchase can always pass it on, even when the
	/// parameterless Init was used.
	/// </summary>
	private System.Action onFinishPurchasingKey				= delegate {  };

	// MONOBEHAVIOR
	public override void Close()
	{
		DestroyWithTween();
	}
	// MONOBEHAVIOR

	public void Init()
	{
		Init( delegate { } );
	}

	public void Init( System.Action _onFinishPurchasingKey )
	{
		onFinishPurchasingKey = _onFinishPurchasingKey;

		// InitPanel sets autoStartTween to false, so nothing is drawn or polled until a caller
		// runs Init.
		StartTweenDelay( delegate {

			SetBatteryState();
			StartCoroutine( CheckBatteryState() );

		});
	}

	protected override void InitPanel()
	{
		autoStartTween = false;

		labelStyleBuyable = gameObject.AddComponent< LabelStyleBuyable >();
		labelStyleBuyable.Init( lblPrice );
		
		keyMaxCount			= G.BATTERY.GetMax( TYPE_BATTERY.normal );
		
		base.InitPanel();
	}
	
	public override void LazyStart()
	{
		base.LazyStart();
		
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
	}

	private void OnEnable()
	{
		if ( batteryCheck == true )
		{
			// Unity stops coroutines when the object is deactivated. Re-enabling restarts polling,
			// but only if Init had already started the loop once, which sets batteryCheck.
			StopCoroutine( CheckBatteryState() );
			StartCoroutine( CheckBatteryState() );
		}
	}

	private IEnumerator CheckBatteryState()
	{
		batteryCheck					= true;
		
		// Runs once per frame until the object is disabled or destroyed.
		while ( true )
		{
			SetBatteryState();

			yield return null;
		}
	}
	
	private void SetBatteryState()
	{
		int curBatteryCount				= G.BATTERY.GetCount( TYPE_BATTERY.normal );

		// batteryCount starts at -1, so the first call always enters this branch and builds the
		// widgets. Later calls rebuild only when the count has changed.
		if ( batteryCount != curBatteryCount )
		{
			// 상태변경
			batteryCount				= curBatteryCount;

			// There are three states. At 0, the empty widget shows the max count, the ad button
			// and the price. Between 1 and max-1, the partial widget shows the count. At max or
			// above, the full widget shows it. Example: with max 5, a count of 3 shows
			// widBattery1234 with "3".
			if ( batteryCount == 0 )
			{
				NGUITools.SetActive( widBattery1234.gameObject, false );
				NGUITools.SetActive( widBattery5.gameObject, false );
				
				NGUITools.SetActive( widBattery1234AU.gameObject, false );
				NGUITools.SetActive( widBattery5AU.gameObject, false );
				
				NGUITools.SetActive( widBattery0.gameObject, true );

				lblCount[ 0 ].text		= keyMaxCount.ToString();
				
				btnAd.SetActive(false);
				btnInvaildAd.SetActive(false);
				
				// If the ad provider's last request failed, the inactive ad button is shown
				// instead of the working one.
				if ( SingletonMB< FyberManager >.instance.requestFail == true )
				{
					btnInvaildAd.SetActive(true);
				}
				else
				{
					btnAd.SetActive(true);
				}

				SetPrice();
			}
			else if ( batteryCount < keyMaxCount )
			{
				NGUITools.SetActive( widBattery0.gameObject, false );
				NGUITools.SetActive( widBattery1234AU.gameObject, false );
				NGUITools.SetActive( widBattery5.gameObject, false );
				NGUITools.SetActive( widBattery1234.gameObject, true );

				NguiUtil.SetText( lblCount, batteryCount.ToString() );
			}
			else
			{
				NGUITools.SetActive( widBattery0.gameObject, false );
				NGUITools.SetActive( widBattery1234.gameObject, false );
				NGUITools.SetActive( widBattery1234AU.gameObject, false );
				NGUITools.SetActive( widBattery5.gameObject, true );

				NguiUtil.SetText( lblCount, batteryCount.ToString() );
			}
		}

		string remainTime				= "00:00";

		// Example: at count 3 of max 5 with 125 seconds left, the labels show
		// TimeUtil.ConvertTime(125). At count 5, or when the remaining time is 0 or less, they
		// show 00:00.
		if ( batteryCount < keyMaxCount )
		{
			int remainSec				= G.BATTERY.GetRemainTime( TYPE_BATTERY.normal );

			if ( remainSec > 0 )
			{
				remainTime				= TimeUtil.ConvertTime( remainSec );
			}
		}

		NguiUtil.SetText( lblRemain, remainTime );
	}

	public void OnClick_Close()
	{
		Close();
	}

	public void OnClick_Buy()
	{
		// ProcBuy is named by a string here, so its name must stay in step with this literal.
		if ( G.MONEY.IsEnough( G.PRICE.key1 ) == true )
		{
			PanelBuyConfirm panel		= PopupControl.OpenPopup( TYPE_POPUP.buyConfirm, gameObject ) as PanelBuyConfirm;
			panel.InitBatteryBuy( G.PRICE.key1.type, G.PRICE.key1.price, "ProcBuy" );
		}
		else
		{
			// When money is short, the price currency decides between the need-cube popup and the
			// need-coin popup, which is told the price.
			if ( G.PRICE.key1.type == TYPE_MONEY.cube )
			{
				PopupControl.OpenPopup( TYPE_POPUP.needCube, owner, historyWithMe );
			}
			else
			{
				PanelNeedCoin needCoin				= PopupControl.OpenPopup( TYPE_POPUP.needCoin, owner, historyWithMe ) as PanelNeedCoin;
				needCoin.Init( G.PRICE.key1.price );
			}
		}
	}

	public void OnClick_Watch()
	{
		ProcWatch();
	}

	public void OnClick_Ask()
	{
		// Opens the key ask popup with this panel's history, then clears the history and removes
		// this panel without a tween.
		PopupControl.OpenPopup( TYPE_POPUP.keyAsk, owner, history );

		ClearHistory();
		DestroyWithoutTween();
	}

	// PRICE
	private void SetPrice()
	{
		SetMoneyIcon();

		int price						= G.PRICE.key1.price;
		lblPrice.text					= price.ToString();
		
		labelStyleBuyable.SetData( G.PRICE.key1.type, price );
	}

	/// <summary>
	/// Only coin and cube have icons. Any other currency type leaves the sprite unchanged.
	/// </summary>
	private void SetMoneyIcon()
	{
		switch ( G.PRICE.key1.type )
		{
		case TYPE_MONEY.coin:
			moneyIcon.spriteName		= "Icon_Coin";
			break;
		case TYPE_MONEY.cube:
			moneyIcon.spriteName		= "Icon_Gem";
			break;
		}
	}
	// PRICE

	// WATCH
	private void ProcWatch()
	{
		// The block screen stays up until ProcWatch_Complete, ProcClaim_Complete or
		// ProcClaim_Error closes it.
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.normal );
		
		AnalyticService.TrackWatch( "KEY_1", string.Empty );
		
		// When no ad is available, FyberManager is reset, but WatchAd is still attempted right
		// after.
		bool isAvailable				= SingletonMB< FyberManager >.instance.available;
		
		if ( isAvailable == false )
		{
			SingletonMB< FyberManager >.instance.Reset();
		}
		
		SingletonMB< FyberManager >.instance.WatchAd( ProcWatch_Complete );
	}
	
	private void ProcWatch_Complete( TYPE_AD_RESULT _result )
	{
		if ( _result == TYPE_AD_RESULT.success )
		{
			DRequestParam goodsParam	= new DRequestParam();
			goodsParam.Add( "scene", ( int )TYPE_AD_SCENE.battery );
			// The ad path claims one key, and ProcClaim_Complete matches that by opening the
			// confirm popup with a count of 1.
			goodsParam.Add( "pcode", ( int ) 1 );
			
			RequestUtil.Api( "WATCH_AD", goodsParam.ToForm(), ProcClaim_Complete, ProcClaim_Error );
		}
		else
		{
			PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
			
			// Any result that is neither success nor error just lifts the block screen.
			if ( _result == TYPE_AD_RESULT.error )
			{
				PopupControl.OpenPopup( TYPE_POPUP.adError, gameObject );
			}
		}
	}
	
	public void ProcClaim_Error( TYPE_ERROR_MSG _type )
	{
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
		Close();
	}
	
	public void ProcClaim_Complete( Dictionary< string, object > _json )
	{
		AnalyticService.TrackWatchComplete( "KEY_1", string.Empty );
		
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
		
		Close();

		OpenPanel_Purchase( 1 );
	}

	// WATCH

	// PURCHASE
	private void ProcBuy()
	{
		// The mini loading popup is turned off in both ProcBuy callbacks.
		PopupControl.ToggleMiniLoadingPopup( true );

		// The analytics key is "KEY_" followed by the integer value of TYPE_BATTERY.normal.
		AnalyticService.TrackBuy( "KEY_" + ( ( int )TYPE_BATTERY.normal ).ToString(), 1, string.Empty );

		DRequestParam param				= new DRequestParam();
		param.Add( "bt"					, ( int )TYPE_BATTERY.normal );

		RequestUtil.Api( "BUY_BATTERY", param.ToForm(), ProcBuy_Complete, ProcBuy_Error );
	} 

	private void ProcBuy_Error( TYPE_ERROR_MSG _type )
	{
		PopupControl.ToggleMiniLoadingPopup( false );

		DestroyWithTween();
	}
	
	private void ProcBuy_Complete( Dictionary< string, object > _json )
	{
		PopupControl.ToggleMiniLoadingPopup( false );

		AnalyticService.TrackBuyComplete( "KEY_" + ( ( int )TYPE_BATTERY.normal ).ToString(), 1, string.Empty );

		Close();

		// A money purchase grants keyMaxCount keys, unlike the single key from the ad path.
		OpenPanel_Purchase( keyMaxCount );
	}
	// PURCHASE

	// PLAY
	private void OpenPanel_Purchase( int _purchaseCount )
	{
		PanelKeyPurchaseConfirm popup	= PopupControl.OpenPopup( TYPE_POPUP.keyPurchaseConfirm, gameObject ) as PanelKeyPurchaseConfirm;
		popup.Init( TYPE_BATTERY.normal, _purchaseCount, onFinishPurchasingKey );
	}
	// PLAY
}
