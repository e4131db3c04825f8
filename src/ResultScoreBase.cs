/*
 * Holds the total score counter and runs a subclass's ordered list of play/skip steps through a
 * ScheduleControl. Init builds the scheduler, so it must run before PlayAct or SkipAct. Overrides
 * of Init reach it through base.Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public abstract class ResultScoreBase : MonoBehaviour
{
    [SerializeField]
    protected NumberPlusActor totalScore;
    
    private ScheduleControl scheduleControl;

    public virtual void Init()
    {
        InitActScheduler();
    }
    
    public void PlayAct(Action _onEnd)
    {
        scheduleControl.Play(_onEnd);
    }
    
    public void SkipAct(Action _onEnd)
    {
        scheduleControl.Skip(_onEnd);
    }
    
    protected virtual List<Schedule> GetScheduleList()
    {
        return new List<Schedule>();
    }

    protected IEnumerator DoAfterDelay(float _delay, Action _do)
    {
        yield return new WaitForSeconds(_delay);
        
        _do();
    }

    private void InitActScheduler()
    {
        scheduleControl = new ScheduleControl();
        scheduleControl.AddSchedule(GetScheduleList());
    }
}
