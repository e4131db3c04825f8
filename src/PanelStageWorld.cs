/*
 * World map panel listing chapters. Init wires the close button and event listeners after the open
 * delay; once the tween completes, it initializes the chapter list, optionally hides itself and
 * dispatches a completion event. Choosing a chapter shows a loading indicator and dispatches a
 * click event. The panel closes when the stage map creation event arrives, and a focus change
 * replays a scale tween.
 */
using System;
using UnityEngine;

public class PanelStageWorld : BasePanel
{
	[SerializeField] private StageWorldList stageWorldList;
	[SerializeField] private UIButton btnClose;
	[SerializeField] private TweenScale focusTween;

	public override void Close()
	{
		DestroyWithTween();
	}

	public void Init()
	{
		Init(false);
	}

	public void InitWithHide()
	{
		Init(true);
	}

	public void HideCloseButton()
	{
		NGUITools.SetActive(btnClose.gameObject, false);
	}

	public void PlayFocusedChapterUnlockAct(Action _onEnd)
	{
		stageWorldList.PlayUnlockAct(_onEnd);
	}
	
	public void GoToChapter(int _chapterID)
	{
		PopupControl.ToggleMiniLoadingPopup(true);

		// The loading indicator stays until OnCompleteStageMapCreation turns it off.
		G.ED.DispatchEvent(EventCreator.ClickStageChapter(_chapterID));
	}
	
	protected override void InitPanel()
	{
		autoStartTween = false;
		
		focusTween.enabled = false;
		
		base.InitPanel();
	}
	
	private void Init(bool _hideAfterInit)
	{
		StartTweenDelay(() =>
		{
			EventDelegate.Set(btnClose.onClick, OnClick_Close);

			AddListeners();
		});
		
		DoAfterTweenCompleted(() =>
		{
			stageWorldList.Init(this);
			
			if (_hideAfterInit == true)
			{
				// The panel is deactivated rather than destroyed, so its listeners stay
				// registered.
				base.gameObject.SetActive(false);
			}
			
			G.DispatchEvent(EventCreator.CompleteStageWorldInit());
		});
	}

	private void OnDestroy()
	{
		RemoveListeners();
	}

	private void AddListeners()
	{
		G.ED.AddEventListener(CubieEventType.COMPLETE_STAGE_MAP_CREATION, OnCompleteStageMapCreation);
		G.ED.AddEventListener(CubieEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);
	}

	private void RemoveListeners()
	{
		// Removal is skipped when G.ED is already null at destroy time.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener(CubieEventType.COMPLETE_STAGE_MAP_CREATION, OnCompleteStageMapCreation);
			G.ED.RemoveEventListener(CubieEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);
		}
	}

	private void OnClick_Close()
	{
		Close();
	}

	private void OnCompleteStageMapCreation(EUIEvent _e)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		Close();
	}

	private void OnChangeChapterFocus(EUIEvent _e)
	{
		focusTween.ResetToBeginning();
		focusTween.PlayForward();
	}
}
