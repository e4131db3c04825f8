/*
 * Offers to continue a failed crazy-mode run, by spending a free retry item or cube money, or by
 * watching an ad. InitPrice chooses between the free-count display and the price display before
 * the open tween. The ad buttons and the continue sound are set up once the delayed tween starts.
 * Both the buy path and the ad path hold a block screen until the server replies. Both success
 * paths end in OnSuccess_Continue, which sets the crazy lobby flags and goes back to the lobby
 * ready screen.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class PanelCrazyContinue : BasePanel
{
	[SerializeField] private UIWidget			widAdValid;
	[SerializeField] private UIWidget			widAdInvalid;


	[SerializeField] private UIButton			btnMoney;

	[SerializeField] private Transform			pivotMoneyAU;

	[SerializeField] private AudioSource		sfxContinue;

	[SerializeField] private GameObject			freeRoot;
	[SerializeField] private UILabel			lblFreeCount;
	[SerializeField] private GameObject			noFreeRoot;
	[SerializeField] private LabelStyleBuyable	noFreePrice;
	[SerializeField] private UILabel			lblNoFreePrice;

	// MONOBEHAVIOR
	public override void Close()
	{
		DestroyWithoutTween();
	}
	
	protected override void InitPanel()
	{
		autoStartTween = false;
		InitPrice();
		base.InitPanel();
		
		StartTweenDelay( delegate {
			
			sfxContinue.Play();
			InitButtons();
		});
	}
	
	private void InitPrice()
	{
		NGUITools.SetActive( freeRoot, false );
		NGUITools.SetActive( noFreeRoot, false );

		// The number of free retries owned decides which root is visible. Exactly one of freeRoot
		// and noFreeRoot ends up active.
		int count = G.ME.GetItemCount( TYPE_REWARD.retryCrazy );
		if ( 0 < count ) {
			NGUITools.SetActive( freeRoot, true );
			lblFreeCount.text = count.ToString();
		} else {
			NGUITools.SetActive( noFreeRoot, true );
			noFreePrice.Init( lblNoFreePrice );
			// The price is read back from the label's text, so that text must be a plain integer
			// or int.Parse throws.
			noFreePrice.SetData( TYPE_MONEY.cube, int.Parse( lblNoFreePrice.text ) );
		}
	}

	private void InitButtons()
	{
		NGUITools.SetActive( widAdValid.gameObject, false );
		NGUITools.SetActive( widAdInvalid.gameObject, false );
		
		// After a failed ad request, FyberManager is reset and the invalid ad widget is shown.
		if ( SingletonMB< FyberManager >.instance.requestFail == true )
		{
			SingletonMB< FyberManager >.instance.Reset();
			NGUITools.SetActive( widAdInvalid.gameObject, true );
		}
		else
		{
			NGUITools.SetActive( widAdValid.gameObject, true );
		}
	}
	
	public void OnClick_Close()
	{
		Close();
	}
	
	public void OnClick_Play()
	{
		// Owning a free retry skips the money check and the buy tracking. Both paths send the same
		// server request.
		if ( G.ME.GetItemCount( TYPE_REWARD.retryCrazy ) > 0 )
		{
			ProcBuy();
		}
		else
		{
			if ( G.MONEY.IsEnough( G.PRICE.retryRevive ) == true )
			{
				AnalyticService.TrackBuy( "RETRY_CRAZY", 1, G.stageId.ToString() );
				ProcBuy();
			}
			else
			{
				// 재화부족
				PopupControl.OpenPopup( TYPE_POPUP.needCube, owner, historyWithMe );
			}
		}
	}
	
	public void OnClick_Watch()
	{
		ProcWatch();
	}
	
	// PURCHASE
	private void ProcBuy()
	{
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.normal );
		
		DRequestParam param				= new DRequestParam();
		// The request carries the current crazy chapter id.
		param.Add( "crazy"				, G.LOBBY_CRA.id );
		RequestUtil.Api( "ITEM_BUY_RETRY_CRAZY", param.ToForm(), ProcBuy_Complete, ProcBuy_Error );
	} 
	
	private void ProcBuy_Error( TYPE_ERROR_MSG _type )
	{
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
		Close();
	}
	
	private void ProcBuy_Complete( Dictionary< string, object > _json )
	{
		// Only use is tracked here. OnSuccess_Continue lifts the block screen that ProcBuy opened.
		AnalyticService.TrackUse( "RETRY_CRAZY", 1, G.stageId.ToString() );
		
		OnSuccess_Continue();
	}
	// PURCHASE
	
	// WATCH
	private void ProcWatch()
	{
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.normal );
		
		AnalyticService.TrackWatch( "RETRY_CRAZY", G.LOBBY_CRA.id.ToString() );
		
		SingletonMB< FyberManager >.instance.WatchAd( ProcWatch_Complete );
	}
	
	private void ProcWatch_Complete( TYPE_AD_RESULT _result )
	{
		if ( _result == TYPE_AD_RESULT.success )
		{
			DRequestParam goodsParam	= new DRequestParam();
			goodsParam.Add( "scene", ( int )TYPE_AD_SCENE.retryCrazy );
			goodsParam.Add( "pcode", ( int )G.LOBBY_CRA.id );
			
			RequestUtil.Api( "WATCH_AD", goodsParam.ToForm(), ProcClaim_Complete, ProcClaim_Error );
		}
		else
		{
			// Any result that is neither success nor error just lifts the block screen, and the
			// panel stays open.
			PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
			
			if ( _result == TYPE_AD_RESULT.error )
			{
				PopupControl.OpenPopup( TYPE_POPUP.adError, gameObject );
			}
		}
	}
	
	private void ProcClaim_Error( TYPE_ERROR_MSG _type )
	{
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
		
		Close();
	}
	
	private void ProcClaim_Complete( Dictionary< string, object > _json )
	{
		AnalyticService.TrackWatchComplete( "RETRY_CRAZY", G.LOBBY_CRA.id.ToString() );

		OnSuccess_Continue();
	}
	// WATCH

	// PLAY
	private void OnSuccess_Continue()
	{
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.normal );
		DestroyWithoutTween();
		
		// These static flags are set just before the scene change, so they carry over into the
		// lobby load.
		DCrazyLobby.IsCrazyFailed	= false;
		DCrazyLobby.Continue		= true;
		SceneChanger.ChangeIntoLobbyAndOpenReady( Game.gameMode );
	}
	// PLAY
}
