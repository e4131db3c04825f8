/*
 * Drives popup controls with a game controller: popups opened while a controller is connected are
 * pushed with every button and toggle found under them, and the stick moves a select mark through
 * the topmost popup's controls. Two coroutines started in Awake poll for connected joysticks each
 * second and accumulate horizontal axis input into swipes, while Update turns joystick button 14
 * into presses. Closing a popup removes its entry and resets selection to the first control of the
 * new top popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class InputManager : MonoBehaviour {

	/// <summary>
	/// One open popup and the controls collected from it, in button then toggle order.
	/// </summary>
	protected class PopupInfo {
		public TYPE_POPUP type;
		public List<GameObject> controlList;

		public PopupInfo( TYPE_POPUP _type , List<GameObject> _controlList ) {
			type = _type;
			controlList = _controlList;
		}
	}

	/// <summary>
	/// Accumulated axis magnitude needed to trigger one swipe.
	/// </summary>
	private const float BASE_SWIPE_VALUE = 2f;

	protected GameObject inputTarget;

	protected List<PopupInfo> popupInfoList = new List<PopupInfo>();

	private bool controllerConnected = false;

	/// <summary>
	/// Index into the controls of the last popup in popupInfoList.
	/// </summary>
	private int inputTargetIndex = 0;
	private GameObject selectMark;

	private float leftSwipeValue = 0f;
	private float rightSwipeValue = 0f;

	protected virtual void OnSwipe_Left() {
		if ( popupInfoList.Count == 0 ) {
			return;
		}
		// Moving left past 0 wraps to the last control; e.g. with 4 controls, index 0 becomes 3.
		inputTargetIndex--;
		if ( inputTargetIndex < 0 ) {
			PopupInfo popupInfo = popupInfoList[ popupInfoList.Count - 1 ];
			inputTargetIndex = popupInfo.controlList.Count - 1;
		}
		UpdateInputTarget();
	}

	protected virtual void OnSwipe_Right() {
		if ( popupInfoList.Count == 0 ) {
			return;
		}
		inputTargetIndex++;
		PopupInfo popupInfo = popupInfoList[ popupInfoList.Count - 1 ];
		// e.g. with 4 controls, index 3 plus one wraps to 0.
		inputTargetIndex = inputTargetIndex % popupInfo.controlList.Count;
		UpdateInputTarget();
	}

	protected virtual void OnPressBtn( bool _isDown ) {
		if ( !_isDown || null == inputTarget ) return;

		inputTarget.SendMessage( "OnClick" , SendMessageOptions.DontRequireReceiver );
	}

	protected virtual void OnOpenPopup( EUIEvent _e ) {
		// Popups opened with no controller connected are never tracked.
		if ( !controllerConnected ) {
			return;
		}


		List<GameObject> controlList = new List<GameObject>();
		UIButton[] uiButtons = _e.trans.GetComponentsInChildren<UIButton>( true );
		foreach ( UIButton button in uiButtons ) {
			controlList.Add( button.gameObject );
		}

		UIToggle[] uiToggles = _e.trans.GetComponentsInChildren<UIToggle>( true );
		foreach ( UIToggle toggle in uiToggles ) {
			controlList.Add( toggle.gameObject );
		}

		// Popups without buttons or toggles are not tracked.
		if ( 0 < controlList.Count ) {
			popupInfoList.Add( new PopupInfo( _e.popupType , controlList ) );
			inputTargetIndex = 0;
			UpdateInputTarget();
		}
	}

	protected virtual void UpdateInputTarget() {
		// With no popups left, the mark hides and the target clears.
		if ( popupInfoList.Count == 0 ) {
			selectMark.SetActive( false );
			inputTarget = null;
			inputTargetIndex = 0;
			return;
		}

		PopupInfo popupInfo = popupInfoList[ popupInfoList.Count - 1 ];

		inputTarget = popupInfo.controlList[ inputTargetIndex ].gameObject;
		UpdateSelectMark();
	}

	protected void UpdateSelectMark() {
		selectMark.SetActive( true );
		selectMark.transform.position = inputTarget.transform.position;

		// The mark is resized to the target's sprite, then to its texture if it also has one, so a
		// texture size wins.
		UISprite sprite = selectMark.GetComponentInChildren<UISprite>( true );

		UISprite inputSprite = inputTarget.GetComponentInChildren<UISprite>( true );
		if ( null != inputSprite ) {
			sprite.width = inputSprite.width;
			sprite.height = inputSprite.height;
		}
		UITexture inputTexture = inputTarget.GetComponentInChildren<UITexture>( true );
		if ( null != inputTexture ) {
			sprite.width = inputTexture.width;
			sprite.height = inputTexture.height;
		}
	}

	private void Awake() {
		StartCoroutine( CheckForControllers() );
		StartCoroutine( CheckSwipe() );
	}

	private void Start() {
		selectMark = ResourceUtil.CreateGameObject( "Scene/SelectMark" );
		Transform uiRoot = FindObjectOfType<UIRoot>().transform;
		selectMark.transform.parent = uiRoot;
		selectMark.transform.localPosition = Vector3.one;
		selectMark.transform.localScale = Vector3.one;
		selectMark.transform.localRotation = Quaternion.identity;
		selectMark.SetActive( false );

		// Listeners are added here, after selectMark exists, since UpdateInputTarget uses it.
		G.ED.AddEventListener<EUIEvent>( CubieEventType.OPEN_POPUP , OnOpenPopup );
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CLOSE_POPUP , OnClosePopup );
	}

	private void Update() {
		if ( Input.GetKeyDown( KeyCode.JoystickButton14 ) ) {
			OnPressBtn( true );
		}
		if ( Input.GetKeyUp( KeyCode.JoystickButton14 ) ) {
			OnPressBtn( false );
		}
	}

	IEnumerator CheckForControllers() {
		while ( true ) {
			string[] controllers = Input.GetJoystickNames();
			if ( !controllerConnected && controllers.Length > 0 ) {
				controllerConnected = true;
			} else if ( controllerConnected && controllers.Length == 0 ) {
				controllerConnected = false;
			}

			yield return new WaitForSeconds( 1f );
		}
	}

	IEnumerator CheckSwipe() {
		while ( true ) {
			if ( !controllerConnected ) {
				yield return new WaitForSeconds( 1f );
				continue;
			}

			float horizontal = Input.GetAxis( "Horizontal" );

			// e.g. full-left input of -1 per frame passes the threshold of 2 on the third frame,
			// then both sums reset and input pauses 0.1 seconds.
			if ( horizontal < 0f ) {
				leftSwipeValue += horizontal;
				if ( BASE_SWIPE_VALUE < Mathf.Abs( leftSwipeValue ) ) {
					OnSwipe_Left();
					leftSwipeValue = 0f;
					rightSwipeValue = 0f;
					yield return new WaitForSeconds( 0.1f );
				}
			}

			if ( horizontal > 0f ) {
				rightSwipeValue += horizontal;
				if ( BASE_SWIPE_VALUE < Mathf.Abs( rightSwipeValue ) ) {
					OnSwipe_Right();
					leftSwipeValue = 0f;
					rightSwipeValue = 0f;
					yield return new WaitForSeconds( 0.1f );
				}
			}

			yield return null;
		}
	}

	private void OnClosePopup( EUIEvent _e ) {
		if ( !controllerConnected ) {
			return;
		}

		// Only the first entry of that popup type is removed, wherever it sits in the list.
		int index = popupInfoList.FindIndex( e => e.type == _e.popupType );
		if ( -1 != index ) {
			popupInfoList.RemoveAt( index );
			inputTargetIndex = 0;
			UpdateInputTarget();
		}
	}
}
