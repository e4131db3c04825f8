/*
 * Base for result screens that run registered schedule lists one at a time. A skip button either
 * finishes the running list or starts the next one. Subclasses call AddScheduleList from Init and
 * use the tween and delay helpers inside their steps. Play, Skip and the button handler share
 * curScheduleListIndex, isActing and isSkipping. When the last list ends, the skip button is
 * hidden and onEndAllAct fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ResultActBase : MonoBehaviour {

    [SerializeField]private UIButton btnSkip;
    public Action onEndAllAct = () => {};
    private List<ScheduleControl> scheduleControlList = new List<ScheduleControl>();
    private Action onEndPlay = () => {};
    /// <summary>
    /// Index of the list to run next. It equals Count once every list has ended.
    /// </summary>
    private int curScheduleListIndex = 0;
    private bool isActing = false;
    private bool isSkipping = false;

    public abstract void Init();

	void Awake(){
        NGUITools.SetActive(btnSkip.gameObject, true);
        EventDelegate.Set(btnSkip.onClick, OnClick_Skip);
	}

    /// <summary>
    /// With one list registered, index 0 plays it. Its callback moves the index to 1, and since 1
    /// &gt;= Count, the skip button is hidden and onEndAllAct runs before _onEnd.
    /// </summary>
    public void Play(Action _onEnd){
        if(IsAllActEnd()){
            _onEnd();
            return;
        }

        isActing = true;
        scheduleControlList[curScheduleListIndex].Play(() => {
            curScheduleListIndex++;
            isActing = false;
            if(IsAllActEnd()){
                NGUITools.SetActive(btnSkip.gameObject, false);
                onEndAllAct();
            }
            _onEnd();
        });
    }

    private void Skip(Action _onEnd){
        if(!IsSkipable()){
            _onEnd();
            return;
        }

        isSkipping = true;
        scheduleControlList[curScheduleListIndex].Skip(() => {
            curScheduleListIndex++;
            isSkipping = false;
            isActing = false;
            if(IsAllActEnd()){
                NGUITools.SetActive(btnSkip.gameObject, false);
                onEndAllAct();
            }
            _onEnd();
        });
    }

    /// <summary>
    /// One button serves both roles: while a list is running it skips that list, and otherwise it
    /// starts the next one.
    /// </summary>
    public void OnClick_Skip(){
        if(IsActing()){
            Skip(() => {});
        } else {
            Play(() => {});
        }
    }

    protected void DoAfterDelay(float _delay, Action _do){
        StartCoroutine(DoAfterDelay_Coroutine(_delay, _do));
    }

    protected void PlayTween(UITweener _tween, Action _onEnd){
        _tween.enabled = true;
        _tween.ResetToBeginning();
        _tween.PlayForward();
        // EventDelegate.Set replaces any earlier onFinished handler, so reusing a tween does not
        // stack callbacks from earlier plays.
        EventDelegate.Set(_tween.onFinished, () => {
            _onEnd();
        });
    }

    protected void StopTween(UITweener _tween){
        _tween.enabled = false;
        // Handles TweenPosition and TweenScale, resetting to the from value, which is the opposite
        // of SkipTween's to value.
        if(_tween is TweenPosition){
            _tween.transform.localPosition = (_tween as TweenPosition).from;
        } else {
            _tween.transform.localScale = (_tween as TweenScale).from;
        }
    }

    protected void SkipTween(UITweener _tween){
        _tween.enabled = false;
        if(_tween is TweenPosition){
            _tween.transform.localPosition = (_tween as TweenPosition).to;
        } else {
            _tween.transform.localScale = (_tween as TweenScale).to;
        }
    }


    private bool IsActing(){
        return isActing;
    }

    private bool IsAllActEnd(){
        return (scheduleControlList.Count <= curScheduleListIndex);
    }

    private IEnumerator DoAfterDelay_Coroutine(float _delay, Action _do){
        yield return new WaitForSeconds(_delay);
        _do();
    }

    protected void AddScheduleList(List<Schedule> _scheduleList){
        ScheduleControl scheduleControl = new ScheduleControl();
        scheduleControl.AddSchedule(_scheduleList);
        scheduleControlList.Add(scheduleControl);
    }

    /// <summary>
    /// A second skip while the first is still finishing is refused, but its callback is still
    /// called.
    /// </summary>
    private bool IsSkipable(){
        if(!isSkipping && !IsAllActEnd()){
            return true;
        }
        return false;
    }

    private void PlayNextScheduleList(){
        curScheduleListIndex++;
        if(scheduleControlList.Count <= curScheduleListIndex){
            curScheduleListIndex = 0;
            onEndPlay();
            return;
        }
        scheduleControlList[curScheduleListIndex].Play(PlayNextScheduleList);
    }

}
