/*
 * Collects a coupon code typed into four fields and sends it for verification. Submit is triggered
 * by the button or by Enter in any field. It trims and upper-cases each field, and goes on only if
 * every part is exactly four characters. A nonzero verification result shows a localized error,
 * and the panel closes after any result.
 */
using UnityEngine;
using DG.Tweening;

public class PanelCoupon : BasePanel
{
	[SerializeField] private UIButton			btnClose;
	
	[SerializeField] private UIInput			lblField1;
	[SerializeField] private UIInput			lblField2;
	[SerializeField] private UIInput			lblField3;
	[SerializeField] private UIInput			lblField4;
	
	[SerializeField] private UIButton			btnSubmit;

	// MONOBEHAVIOR
	private void CheckField()
	{
		if ( null == btnClose )
		{
			Debug.LogError( "btnClose is null" );
		}
	}

	public override void Close()
	{
		DestroyWithTween();
	}

	protected override void InitPanel()
	{
		// NGUI's EventDelegate.Set replaces whatever delegates the list held, so each event has
		// only the handler set here.
		EventDelegate.Set( btnClose.onClick			, OnClick_Close );

		EventDelegate.Set( lblField1.onSubmit		, OnClick_Submit );
		EventDelegate.Set( lblField2.onSubmit		, OnClick_Submit );
		EventDelegate.Set( lblField3.onSubmit		, OnClick_Submit );
		EventDelegate.Set( lblField4.onSubmit		, OnClick_Submit );

		EventDelegate.Set( btnSubmit.onClick		, OnClick_Submit );

		base.InitPanel();
	}

	private void OnClick_Submit()
	{
		string inputStr1				= lblField1.value.Trim().ToUpper();
		string inputStr2				= lblField2.value.Trim().ToUpper();
		string inputStr3				= lblField3.value.Trim().ToUpper();
		string inputStr4				= lblField4.value.Trim().ToUpper();

		// Example: "ab12 " becomes "AB12" with length 4. If any field has another length, the
		// submit does nothing, with no message.
		if ( inputStr1.Length == 4 && inputStr2.Length == 4 && inputStr3.Length == 4 && inputStr4.Length == 4 )
		{
			UDWManager.VerifyCoupon( inputStr1 + inputStr2 + inputStr3 + inputStr4, OnVerifyCoupon );
		}
	}

	private void OnClick_Close()
	{
		Close();
	}

	private void OnVerifyCoupon( int _result )
	{
		if ( _result != 0 )
		{
			// The result code picks the message key; for example, 3 gives "@UDW_C3".
			string msg					= Localization2.Get( string.Format( "@UDW_C{0}", _result ) );
			PopupControl.OpenErrorPopup().SetType( TYPE_ERROR_MSG.none ).SetMessage( msg ).SetOkCallback( null ).Init( 0 );
		}
		
		Close();
	}
}
