/*
 * Error and confirm popup. Awake hides every button and the block widget; SetOkCallback or
 * SetConfirmCallback then reveals only the buttons that mode needs. SetType and SetMessage choose
 * the text. OnClick_OK either carries out the fixed action tied to the error type or runs the
 * callback and closes. Init and Start keep the block widget covering the buttons for a delay that
 * grows with the retry count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CommonErrorPanel : BasePanel
{
	public UILabel lblMessage;
	public UIButton btnOk;
	public UIButton btnYes;
	public UIButton btnNo;
	public UIWidget widBlock;

	[NonSerialized]
	public string linkUrl;

	private TYPE_ERROR_MSG currErrorType;
	private Action<TYPE_ERROR_MSG> okCallback;
	private Action<bool> confirmCallback;

	public bool isConfirmPopup { get; private set; }

	private int retryCount;

	void Awake()
	{
		NGUITools.SetActive( btnOk.gameObject, false );
		NGUITools.SetActive( btnYes.gameObject, false );
		NGUITools.SetActive( btnNo.gameObject, false );

		NGUITools.SetActive(widBlock.gameObject, false);
	}

	/// <summary>
	/// Call before Start runs, which is usually the same frame the panel is created, or the retry
	/// delay is ignored.
	/// </summary>
	public void Init(int _retryCount = 0)
	{
		NGUITools.SetActive(widBlock.gameObject, true);
		retryCount = _retryCount;
	}

	void Start()
	{
		if(retryCount > 0)
		{
			// The block widget stays up for 1.1 s per retry; for example, 2 retries give 2.2 s
			// before the buttons can be pressed.
			StartCoroutine(ProcDelay_Internal(retryCount * 1.1f));
		}
		else
		{
			NGUITools.SetActive(widBlock.gameObject, false);
		}
	}
	IEnumerator ProcDelay_Internal(float _dealy)
	{
		yield return new WaitForSeconds( _dealy );
		
		NGUITools.SetActive(widBlock.gameObject, false);
	}

	public CommonErrorPanel SetType( TYPE_ERROR_MSG _t ) {
		currErrorType = _t;

		switch ( currErrorType )
		{
		case TYPE_ERROR_MSG.offline		: lblMessage.text = Localization.Get( "@UI_DYN_ERROR_DESC_2" ); break;
		case TYPE_ERROR_MSG.maintenance	: lblMessage.text = Localization.Get( "@UI_DYN_ERROR_DESC_1" ); break;
		case TYPE_ERROR_MSG.unauthorized: lblMessage.text = Localization.Get( "@AD_0254" ); break;
		case TYPE_ERROR_MSG.badRequest	: lblMessage.text = Localization.Get( "@AD_0255" ); break;
		case TYPE_ERROR_MSG.server		: lblMessage.text = Localization.Get( "@UI_DYN_ERROR_DESC_3" ); break;
		case TYPE_ERROR_MSG.restart		: lblMessage.text = Localization.Get( "@AD_0256" ); break;
		case TYPE_ERROR_MSG.store		: lblMessage.text = Localization.Get( "@AD_0253" ); break;
		case TYPE_ERROR_MSG.abusing		: lblMessage.text = Localization.Get( "@AD_0257" ); break;
		case TYPE_ERROR_MSG.purchase	: lblMessage.text = Localization.Get( "@AD_0312" ); break;		// 알수 없는 에러 입니다. 게임을 다시 시작해 주세요.
		case TYPE_ERROR_MSG.reqTimeout	: lblMessage.text = Localization.Get( "@UI_DYN_ERROR_DESC_3" ); break;
		// Any type not listed shows the same text as abusing, and reqTimeout reuses the server
		// text.
		default : lblMessage.text = Localization.Get( "@AD_0257" ); break;
		}

		return this;
	}

	public CommonErrorPanel SetMessage( string _msg )
	{
		lblMessage.text = _msg;
		
		return this;
	}

	public CommonErrorPanel SetOkCallback( Action<TYPE_ERROR_MSG> _callback ) {
		okCallback = _callback;
		NGUITools.SetActive( btnOk.gameObject, true );

		return this;
	}
	
	/// <summary>
	/// With _useOk, only OK is shown, and OnClick_OK routes it to OnClick_Yes because
	/// isConfirmPopup is set.
	/// </summary>
	public CommonErrorPanel SetConfirmCallback( Action<bool> _callback, bool _useOk = false ) {
		confirmCallback = _callback;
		if(_useOk)
		{
			NGUITools.SetActive( btnOk.gameObject, true );
		}
		else
		{
			NGUITools.SetActive( btnYes.gameObject, true );
			NGUITools.SetActive( btnNo.gameObject, true );
		}
		
		isConfirmPopup = true;
		
		return this;
	}

	public void OnClick_OK() {
		if ( isConfirmPopup ) {
			OnClick_Yes();
			return;
		}

		switch ( currErrorType ) {
		// These fixed actions neither run okCallback nor close the popup.
		case TYPE_ERROR_MSG.maintenance :
			Application.Quit();
			break;

		case TYPE_ERROR_MSG.store		: Application.OpenURL( Constants.APP_URL ); break;
		case TYPE_ERROR_MSG.unauthorized:
		case TYPE_ERROR_MSG.restart		: SceneChanger.ChangeToSplash(); break;		// 스플래시로 돌아가서 다시 진행 시켜야 한다.
		case TYPE_ERROR_MSG.badRequest	: SceneChanger.ChangeToTitle(); break;		// 그냥 타이틀로 돌아가자.

		default:
			// The callback is cleared after one call, so a second click cannot fire it twice.
			if ( okCallback != null ) {
				okCallback( currErrorType );
			}
			okCallback = null;
			
			PopupControl.CloseErrorPopup( this, true );
			
			DestroyWithoutTween();
			
			break;
		}
	}

	public void OnClick_Yes() {
		if ( confirmCallback != null ) {
			confirmCallback( true );
		}
		
		// Cleared before closing so the confirm answer is delivered only once.
		confirmCallback = null;

		PopupControl.CloseErrorPopup( this, true );
		DestroyWithoutTween();
	}

	public void OnClick_No() {
		if ( confirmCallback != null ) {
			confirmCallback( false );
		}
		
		confirmCallback = null;

		PopupControl.CloseErrorPopup( this, true );
		DestroyWithoutTween();
	}
}
