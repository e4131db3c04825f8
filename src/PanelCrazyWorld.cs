/*
 * Shows the crazy chapter map with the player's total stars. Once the delayed tween begins, Init
 * wires the close button, the event listeners and the star label. After the tween completes, it
 * builds the chapter list focused on the given chapter and runs the open callback. Picking a
 * chapter shows mini loading and dispatches a click event. The panel closes when CREATE_CRAZY_MAP
 * arrives, and CHANGE_CHAPTER_FOCUS replays the focus scale tween.
 */
using UnityEngine;
using DG.Tweening;

public class PanelCrazyWorld : BasePanel
{
	[SerializeField] private UILabel lblAmtStar;
	[SerializeField] private CrazyWorldList crazyWorldList;
	[SerializeField] private UIButton	btnClose;
	[SerializeField] private TweenScale	focusTween;

	// MONOBEHAVIOR
	public override void Close()
	{
		DestroyWithTween();
		G.DispatchEvent<EUIEvent>( EventCreator.ClosePanelCrazyWorld( G.LOBBY_CRA.id ) );
	}

	public void Init()
	{
		Init( G.LOBBY_CRA.id, delegate {} );
	}

	public void Init(int _focusChapterID, System.Action _onOpen)
	{
		StartTweenDelay( delegate {
			EventDelegate.Set (btnClose.onClick, OnClick_Close);
			AddListeners();
			lblAmtStar.text = string.Format ("{0}", G.ME.totalStar);
		} );
		  
		DoAfterTweenCompleted( delegate {
			crazyWorldList.Init (this, _focusChapterID);
			_onOpen ();
		});
	}

	public void GoToChapter(int _chapterID)
	{
		PopupControl.ToggleMiniLoadingPopup( true );
		G.ED.DispatchEvent<EUIEvent>( EventCreator.ClickCrazyChapter( _chapterID ) );
	}

	protected override void InitPanel()
	{
		autoStartTween = false;
		// The focus tween stays disabled until a focus change event plays it.
		focusTween.enabled = false;
		base.InitPanel();
	}
	
	// MONOBEHAVIOUR
	void OnDestroy()
	{
		// Listeners are removed when the panel is destroyed. The null check skips removal when
		// G.ED is null.
		RemoveListeners();
	}
	// MONOBEHAVIOUR
	
	// EVENT
	private void AddListeners()
	{
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CREATE_CRAZY_MAP, OnCreateCrazyMap);
		G.ED.AddEventListener<EUIEvent>( CubieEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);
	}
	
	private void RemoveListeners()
	{
		if ( G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent> (CubieEventType.CREATE_CRAZY_MAP, OnCreateCrazyMap);
			G.ED.RemoveEventListener<EUIEvent> (CubieEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);
		}
	}
	// EVENT
	
	private void OnClick_Close()
	{
		Close();
	}

	private void OnCreateCrazyMap(EUIEvent _e)
	{
		PopupControl.ToggleMiniLoadingPopup( false );
		OnClick_Close();
	}

	private void OnChangeChapterFocus(EUIEvent _e)
	{
		focusTween.ResetToBeginning();
		focusTween.PlayForward();
	}
}
