/*
 * Base class for NGUI popup panels, covering their open and close sequence. Initialize runs
 * InitPanel, which hides the direct children, collects their open tweens and, three frames later,
 * registers the panel with PopupControl and starts the tweens. LazyStart then unblocks input,
 * hides the previous screen in the history and fires onEndOpening. A DestroyWith* call blocks
 * input, re-shows the previous screen and, after reversed tweens or at once, reaches LazyDestroy.
 * LazyDestroy sends the owner's callback, resets state, then destroys or deactivates the object.
 * Each OpenBlockPopup is matched by the CloseBlockPopup in LazyStart or LazyDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class BasePanel : MonoBehaviour {
	#region Variables.
	
	public bool destroy = true;		// 닫을 때 파괴하는 지 아니면 보이지 않게 하는 지.
	
	[System.NonSerialized]
	public TYPE_POPUP popupType;
	
	#endregion

	[System.NonSerialized]
	public Action OnClosePanel;
	[System.NonSerialized]
	public GameObject owner;
	public PopupDepthControl.PopupInfo popupInfo;		// PopupControl에서 생성되는 정보

	public Action<PopupDepthControl.PopupInfo> onDestroy = ( PopupDepthControl.PopupInfo _popupInfo ) => { };			// 파괴될 때 호출됨.
	public Action<PopupDepthControl.PopupInfo> onEndOpening = ( PopupDepthControl.PopupInfo _popupInfo ) => { };		// 열리는 연출 완료 후. 즉 Lazy작업 후 실행됨.
	public Action<PopupDepthControl.PopupInfo> onStartClosing = ( PopupDepthControl.PopupInfo _popupInfo ) => { };
	
	public bool isTweenCompleted { get; private set; }	// 열기 연출 끝났는 지.
	public bool isClosing { get; private set; }			// 닫기 연출 중 인지.

	/// <summary>
	/// Subclasses set this false before base.InitPanel to start the panel themselves, through
	/// StartTweenDelay or by calling BeforeLazyStart, SetActiveChildren and LazyStart directly;
	/// otherwise InitPanel schedules the start.
	/// </summary>
	protected bool autoStartTween = true;

	public virtual void Close() {

	}
	
	#region default.

	protected Dictionary<TYPE_POPUP_NAV, BaseNav> navDict;		// 생성된 네비를 가지고 있음.

	protected List<BasePanel> prevPanels;		// 이전 화면들.
	protected UIRect[] children;
	protected UITweener[] tweens;				// 애니메이션들. 파괴하면서 넘기는 중 에러 발생시킴.
	/// <summary>
	/// Method name sent to owner through SendMessage in LazyDestroy; empty or null sends nothing.
	/// </summary>
	protected string onEndCallback;				// 화면이 파괴될 때 실행할 콜백.
	protected object onEndCallbackParam;		// 콜백에 넘길 파라미터.
	protected bool onEndCallbackWithParam;

	/// <summary>
	/// Returns the cached nav for a type or builds it once. Only NavTL_CC has a prefab, so any
	/// other type returns null and is not cached.
	/// </summary>
	protected BaseNav CreateNav(TYPE_POPUP_NAV _t, bool _historyWithMe) {

		if ( navDict == null ) {
			navDict = new Dictionary<TYPE_POPUP_NAV, BaseNav>();
		}

		if ( navDict.Has(_t) ) {
			return navDict[_t];
		}

		var panel = gameObject;
		BaseNav nav = null;

		switch ( _t )
		{
		case TYPE_POPUP_NAV.NavTL_CC: nav = NGUITools.AddChild( gameObject, Resources.Load<GameObject>( "Scene/Panels/Bar/NavTL_CC" )).GetComponent<BaseNav>(); break;
		}

		if ( nav != null ) {
			nav.GetComponent<UIRect>().SetAnchor(panel);

			nav.Init( this );
			nav.historyWithMe = _historyWithMe;
			navDict[ _t ] = nav;
		}

		return nav;
	}

	#endregion
	
	public void Initialize()
	{
		InitPanel();
	}

	/// <summary>
	/// Leaves every active direct child inactive with its UIRect alpha at 0, so nothing shows until
	/// SetActiveChildren restores both.
	/// </summary>
	protected virtual void InitPanel()
	{
		var panel = this;
		
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.panel );

		Transform tf = transform;

		var titleTween = new List<UITweener>();
		
		#region childSetting.
		childOriginAlphas = new Dictionary<UIRect, float>();
		var uiRects = new List<UIRect>();

		foreach(var item in tf)
		{
			var child = item as Transform;
			if (child.gameObject.GetActive())
			{
				var childRect = child.gameObject.GetComponent<UIRect>();
				if (childRect != null)
				{
					uiRects.Add(childRect);
					childOriginAlphas.Add(childRect, childRect.alpha);
					childRect.alpha = 0f;
				}
			}
		}
		children = uiRects.ToArray();
		#endregion
		
		// Only tweens on the panel itself or on a direct child, and only active ones, count as
		// opening tweens.
		var components = gameObject.GetComponentsInChildren<UITweener>();
		
		foreach ( var _comp in components ) {
			var child = _comp.gameObject;
			if(child.transform == tf || child.transform.parent == tf)
			{
				if(_comp.gameObject.GetActive())
				{
					titleTween.Add(_comp);
				}
			}
		}

		GameObject child2 = null;
		visiableChild = new List<GameObject>();
		for ( int ii = 0; ii < transform.childCount; ii++ ) {

			child2 = transform.GetChild( ii ).gameObject;

			if ( !child2.activeSelf ) continue;

			child2.SetActive( false );
			visiableChild.Add( child2 );
		}

		if(titleTween.IsNullOrEmpty())
		{
			tweens = new UITweener[0];
			if(autoStartTween)
				StartWithoutTweenDelay();
		}
		else
		{
			// Sorts by delay + duration, longest first. For example, A (0.2 + 0.3 = 0.5) comes
			// before B (0 + 0.4 = 0.4), so tweens[0] is the last to finish and its OnFinished
			// marks the end of the whole animation.
			titleTween.Sort(
				(_a, _b) =>
				{
					float time1 = _a.delay + _a.duration;
					float time2 = _b.delay + _b.duration;

					if(time1 > time2)
						return -1;
					else if(time1 < time2)
						return 1;
					else
						return 0;
				});
			
			tweens = titleTween.ToArray();
			tweens[0].SetOnFinished( OnCompleteTween );
			
			foreach ( var t in tweens ) {
				// Tweens stay disabled until the delayed start below, or until StartTweenDelay
				// plays them.
				t.enabled = false;
			}
			
			if(autoStartTween)
			{
				DoAfterThreeFrame( () => {
					PopupControl.AddPopup( panel );
					foreach ( var t in tweens ) { t.enabled = true; }
					G.DispatchEvent( EventCreator.StartPopupOpeningTween( popupType ) );
					
					SetActiveChildren();
				});
			}
		}
	}

	/// <summary>
	/// The first finish of tweens[0] ends the opening and runs LazyStart. Its next finish, when
	/// DestroyWithTween plays it in reverse, runs LazyDestroy instead. LazyDestroy resets
	/// isTweenCompleted, so a reused panel starts over at the opening branch.
	/// </summary>
	protected void OnCompleteTween()
	{
		if ( !isTweenCompleted ) {
			isTweenCompleted = true;
			G.DispatchEvent( EventCreator.EndPopupOpeningTween() );
			LazyStart();
		}
		else {
			LazyDestroy();
		}
	}

	private void DoAfterOneFrame( Action _do ) {
		new Task ( DoAfterDelay( _do, 1 ) );
	}

	private void DoAfterTwoFrame( Action _do ) {
		new Task ( DoAfterDelay( _do, 2 ) );
	}

	private void DoAfterThreeFrame( Action _do ) {
		new Task ( DoAfterDelay( _do, 3 ) );
	}

	/// <summary>
	/// Yields null _frame times before invoking. With 3, the action runs on the third frame after
	/// the call.
	/// </summary>
	private IEnumerator DoAfterDelay( Action _do, int _frame ) {
		var frame = 0;
		while ( frame < _frame ) {
			yield return null;
			frame++;
		}
		_do.Invoke();
	}


	/// <summary>
	/// 연출이 끝나는 것을 타다가 후 작업.Coroutine
	/// </summary>
	protected void DoAfterTweenCompleted( Action _do ) {
		new Task( DoAfterTweenCompleted_Coroutine( _do ) );
	}

	/// <summary>
	/// Polls every 0.1 s rather than every frame; the action runs at most once.
	/// </summary>
	private IEnumerator DoAfterTweenCompleted_Coroutine( Action _do ) {
		while ( true ) {
			if ( isTweenCompleted ) {
				_do.Invoke();
				break;
			}
			yield return new WaitForSeconds( .1f );
		}
	}

	private List<GameObject> visiableChild;
	private Dictionary<UIRect, float> childOriginAlphas;
	
	/// <summary>
	/// Must follow InitPanel, which fills visiableChild and childOriginAlphas.
	/// </summary>
	public void SetActiveChildren()
	{
		for ( int ii = 0; ii < visiableChild.Count; ii++ )
		{
			visiableChild[ ii ].SetActive( true );
		}

		if ( children.IsNullOrEmpty() ) return;
		foreach(var childRect in children)
			childRect.alpha = childOriginAlphas[childRect];
	}
	
	private void StartWithoutTweenDelay()
	{
		DoAfterThreeFrame( () => {
			PopupControl.AddPopup( this );
			
			BeforeLazyStart();
			
			SetActiveChildren();

			isTweenCompleted = true;
			LazyStart();
		});
	}
	
	/// <summary>
	/// With no tweens, the content is shown and _doBeforeTweenStart runs after two frames, then the
	/// panel is registered and finished one frame later. With tweens, all of that happens after
	/// three frames, each tween restarts from factor 0, and completion arrives through
	/// OnCompleteTween.
	/// </summary>
	public void StartTweenDelay( Action _doBeforeTweenStart )
	{
		if(tweens.IsNullOrEmpty())
		{
			DoAfterTwoFrame( () => {
				
				BeforeLazyStart();
				
				SetActiveChildren();
				
				_doBeforeTweenStart();
				
				DoAfterOneFrame( () => {
					PopupControl.AddPopup( this );

					isTweenCompleted = true;
					LazyStart();
				});
				
			});
		}
		else
		{
			DoAfterThreeFrame( () => {
				PopupControl.AddPopup( this );
				
				BeforeLazyStart();
				
				SetActiveChildren();
				
				_doBeforeTweenStart();
				
				foreach ( var t in tweens ) { 
					t.ResetToBeginning();
					t.tweenFactor = 0f;
					t.PlayForward(); 
				}
				G.DispatchEvent( EventCreator.StartPopupOpeningTween( popupType ) );
			});
		}
	}

	/// <summary>
	/// 연출이 해당 클래스에서 제어되는 경우.
	/// </summary>
	public virtual void BeforeLazyStart() { }

	/// <summary>
	/// 연출이 시작된 후 Lazy작업.
	/// </summary>
	public virtual void LazyStart()
	{
		// Balances the OpenBlockPopup from InitPanel.
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.panel );
		
		if ( !prevPanels.IsNullOrEmpty() ) {
			// Only the most recent previous panel is hidden here; the history setter hides all of
			// them.
			prevPanels[ prevPanels.Count - 1 ].Hide();
		}
		onEndOpening( popupInfo );
	}

	public virtual void LazyDestroy() {
		// Clears only the reference this panel holds; the panels in the history are not closed.
		if(prevPanels != null) prevPanels.Clear();
		prevPanels = null;

		if(owner != null && !string.IsNullOrEmpty(onEndCallback))
		{
			if(onEndCallbackWithParam)
			{
				// DontRequireReceiver means an owner without that method raises no error. Without
				// a param, the panel's own GameObject is sent as the argument.
				owner.SendMessage(onEndCallback, onEndCallbackParam, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				owner.SendMessage(onEndCallback, gameObject, SendMessageOptions.DontRequireReceiver);
			}
			
		}
		
		tweens = null;
		owner = null;
		onEndCallbackParam = null;
		onEndCallbackWithParam = false;
		isClosing = false;
		isTweenCompleted = false;
		
		if (destroy) {
			NGUITools.Destroy( gameObject );
		}
		else
			gameObject.SetActive(false);
		
		onDestroy( popupInfo );
		PopupControl.CloseBlockPopup( TYPE_BLOCK_SCREEN.panel );

		if(OnClosePanel != null)
		{
			// Fired once, then dropped, so a panel reused with destroy = false needs a fresh
			// handler.
			OnClosePanel();
			OnClosePanel = null;
		}

		G.DispatchEvent( EventCreator.ClosePopup( popupType ) );
	}

	public virtual void Show() 
	{
		NGUITools.SetActive( gameObject, true );
		Refresh();
	}

	public virtual void Hide() 	{ 
		NGUITools.SetActive( gameObject, false ); 
	}

	public virtual void Refresh() {

	}

	public void ClearHistory() {
		if ( prevPanels != null ) {
			prevPanels.Clear();
		}
		prevPanels = null;
	}

	public List<BasePanel> history
	{								
		// Returns a copy, or null when the history is empty, so callers can't change prevPanels
		// through it.
		get {
			if ( prevPanels.IsNullOrEmpty() ) {
				return null;
			}

			var _prevPanels = new List<BasePanel>();
			for ( int ii = 0; ii < prevPanels.Count; ii++ ) {
				_prevPanels.Add( prevPanels[ ii ] );
			}
			return _prevPanels;
		}
		// Keeps the list given and hides every panel in it, last to first.
		set {
			prevPanels = value;
			
			if ( !prevPanels.IsNullOrEmpty() ) {
				for ( int ii = prevPanels.Count - 1; ii > -1; ii-- ) {
					prevPanels[ ii ].Hide();
				}
			}
		}
	}

	/// <summary>
	/// Unlike history, never returns null. An empty history gives a list holding only this panel.
	/// </summary>
	public List<BasePanel> historyWithMe {
		get {
			var _prevPanels = new List<BasePanel>();

			if ( prevPanels.IsNullOrEmpty() ) {
				_prevPanels.Add( this );
				return _prevPanels;
			}

			for ( int ii = 0; ii < prevPanels.Count; ii++ ) {
				_prevPanels.Add( prevPanels[ ii ] );
			}
			_prevPanels.Add( this );
			return _prevPanels;
		}
	}

	// 기본이 Tween으로 닫는거.
	public void DestroyWithTween() {
		DestroyWithTween( string.Empty );
	}

	/// <summary>
	/// Waits three frames like the opening path, so input is blocked in the meantime by the block
	/// popup.
	/// </summary>
	public void DestroyWithTween( string _callback ) {
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.panel );
		
		DoAfterThreeFrame( () => {
			// 닫기 플레그가 켜져 있으면 버튼 입력을 막는다.
			isClosing = true;
			onStartClosing( popupInfo );

			if ( !prevPanels.IsNullOrEmpty() && null != prevPanels[ prevPanels.Count - 1 ] ) {
				prevPanels[ prevPanels.Count - 1 ].Show();
			}
			
			onEndCallback = _callback;
			
			// 버튼 입력을 막아버려야 한다.
			if ( !tweens.IsNullOrEmpty() ) {
				for ( int ii = 0; ii < tweens.Length; ii++ ) {
					if ( tweens != null && null != tweens[ ii ] ) {
						// Reversing the tweens ends in OnCompleteTween, which calls LazyDestroy
						// because isTweenCompleted is already true.
						tweens[ ii ].PlayReverse();
					}
				}
				G.DispatchEvent( EventCreator.StartPopupClosingTween( popupType ) );
			}
			else {
				LazyDestroy();
			}
		} );
	}

	/// <summary>
	/// The param and flag are set before the shared path runs; LazyDestroy resets both.
	/// </summary>
	public void DestroyWithTween( string _callback, object _param ) {
		onEndCallbackParam = _param;
		onEndCallbackWithParam = true;
		DestroyWithTween(_callback);
	}

	/// <summary>
	/// 기본이 Tween으로 닫는거. 얘는 한 프레임 없이 바로 파괴. 즉 직전 화면을 다음 프레임 없이 보여줘야 하는 경우에 사용.
	/// </summary>
	public void DestroyWithoutTween() {
		DestroyWithoutTween( string.Empty );
	}

	/// <summary>
	/// Same delayed setup as DestroyWithTween, but it goes straight to LazyDestroy in that same
	/// deferred frame without reversing any tween.
	/// </summary>
	public void DestroyWithoutTween( string _callback ) {
		PopupControl.OpenBlockPopup( TYPE_BLOCK_SCREEN.panel );
		
		DoAfterThreeFrame( () => {
			// 닫기 플레그가 켜져 있으면 버튼 입력을 막는다.
			isClosing = true;
			onStartClosing( popupInfo );

			if ( !prevPanels.IsNullOrEmpty() && null != prevPanels[ prevPanels.Count - 1 ] ) {
				prevPanels[ prevPanels.Count - 1 ].Show();
			}
			
			onEndCallback = _callback;
			
			LazyDestroy();
		} );
	}

	public void DestroyWithoutTween( string _callback, object _param ) {
		onEndCallbackParam = _param;
		onEndCallbackWithParam = true;
		DestroyWithoutTween(_callback);
	}
}
